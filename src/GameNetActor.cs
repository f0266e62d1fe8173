/*
 * Base for networked actors with a float position and a heading in degrees. ProcessNetMessage
 * passes server move syncs to OnMove, which subclasses override. Update copies the fields onto the
 * transform each frame. The map link and fields are saved, with the numbers stored as doubles.
 */
using UnityEngine;

public abstract class GameNetActor : ObjectBase
{
    public enum MsgType : int
    {
        c2s_Move = 0,
        s2c_SyncMove = 1,
    }

    public class Msg_Move
    {
        public int time;
        public float tx;
        public float ty;
        public float tz;
        public float td;
    }

    public float x;
    public float y;
    public float z;

    public float d;

    public GameNetMap map;

    public override void ProcessNetMessage(Msg msg)
    {
        MsgType type = (MsgType)msg.Type;
        switch (type)
        {
            case MsgType.s2c_SyncMove:
                this.OnMove(msg);
                break;
            default:
                break;
        }
    }

    protected void UpdateTransform()
    {
        this.transform.localPosition = new Vector3(x, y, z);
        // d is in degrees about world up, unlike GameActor's count of quarter turns.
        this.transform.localRotation = Quaternion.AngleAxis(d, Vector3.up);
    }

    protected virtual void OnMove(Msg msg)
    {
        // The body is parsed but not applied; GameNetCharactor overrides this to use the values.
        var m = msg.BodyToObject<Msg_Move>();
    }

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
        if (load)
        {
            this.map = s.ResolveLinkID(node.get("map", 0L)) as GameNetMap;
            // Each value is stored as a double and narrowed back to float on load, with the
            // current field as the default.
            this.x = (float)node.get("x", (double)x);
            this.y = (float)node.get("y", (double)y);
            this.z = (float)node.get("z", (double)z);
            this.d = (float)node.get("d", (double)d);
        }
        else
        {
            node.put("map", s.SaveLinkID(this.map));
            node.put("x", (double)this.x);
            node.put("y", (double)this.y);
            node.put("z", (double)this.z);
            node.put("d", (double)this.d);
        }
    }

    public virtual void Update()
    {
        this.UpdateTransform();
    }
}
