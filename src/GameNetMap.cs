/*
 * Keeps the list of networked actors on a map. The list is saved and restored as link ids. Server
 * AddActor and RemoveActor messages look an actor up by id and add it to or remove it from the
 * list. Update sets the send flag on the first frame a local player exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameNetMap : ObjectBase
{
    private enum MsgType : int
    {
        AddActor = 0,
        RemoveActor = 1,
    }

    public class Msg_s2c_AddActor
    {
        public long id;
    }

    public class Msg_s2c_RemoveActor
    {
        public long id;
    }

    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_NET_MAP;
    }

    public List<GameNetActor> actors;

    // Use this for initialization
    void Start()
    {
        var msg = new Msg();
    }

    bool
        send;

    // Update is called once per frame
    void Update()
    {
        if (send == false && GamePlayer.LocalPlayer != null)
        {
            send = true;
        }
    }

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
        if (load)
        {
            // A missing entry falls back to an empty array, which gives an empty list.
            var list = node.get("actors", new long[0]);
            this.actors = new List<GameNetActor>();
            for (int i = 0; i < list.Length; ++i)
            {
                // A link id that does not resolve to a GameNetActor adds a null entry.
                this.actors.Add(s.ResolveLinkID(list[i]) as GameNetActor);
            }
        }
        else
        {
            var list = new long[this.actors.Count];
            for (int i = 0; i < list.Length; ++i)
            {
                list[i] = s.SaveLinkID(this.actors[i]);
            }
            node.put("actors", list);
        }
    }

    public override void ProcessNetMessage(Msg msg)
    {
        MsgType type = (MsgType)msg.Type;
        switch (type)
        {
            case MsgType.AddActor:
                {
                    var m = msg.BodyToObject<Msg_s2c_AddActor>();
                    // Find's result is added as it comes, and List allows duplicates, so a
                    // repeated add for the same id adds a second entry.
                    this.actors.Add(ObjectManager.Find<GameNetActor>(m.id));
                    break;
                }
            case MsgType.RemoveActor:
                {
                    var m = msg.BodyToObject<Msg_s2c_RemoveActor>();
                    // Remove drops only the first matching entry.
                    this.actors.Remove(ObjectManager.Find<GameNetActor>(m.id));
                    break;
                }
            default:
                break;
        }
    }
}
