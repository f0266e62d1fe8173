/*
 * Networked character that works in two modes, chosen by whether a player link is set. With a
 * player, Start adds a CharactorController, and Update sends the current fields to the server
 * every tickPeriod seconds. Without one, OnMove snaps the fields to each server position and
 * estimates a velocity, and Update extrapolates along it between updates. Both modes end each
 * frame by copying the fields to the transform.
 */
using UnityEngine;

public class GameNetCharactor : GameNetBattler
{
    GamePlayer
        player;

    public float
        tickPeriod = 0.5f;

    float
        _tickTimer;

    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_NET_CHARACTOR;
    }

    // Use this for initialization
    public void Awake()
    {
        if (player != null)
        {
            this.enabled = false;
        }
        // The first OnMove measures its speed from the position held at Awake.
        latestCorrectPos = transform.position;
    }
    Vector3
        lastMovement = Vector3.zero,
        latestCorrectPos = Vector3.zero;

    float
        lastTime;

    protected override void OnMove(Msg msg)
    {
        var m = msg.BodyToObject<Msg_Move>();
        Vector3 srv_pos = new Vector3(m.tx, m.ty, m.tz);
        // Speed between the last two server updates. With a 0.5 s gap and a 2-unit move this gives
        // 4 units/s. A gap of zero keeps the previous speed.
        float dt = Time.time - lastTime;
        if (dt > 0f)
        {
            lastMovement = (srv_pos - latestCorrectPos) / dt;
        }
        // This update's time and position become the base for the next speed estimate; since
        // lastTime starts at 0, a first update at 3 s with a 6-unit move gives 2 units/s.
        lastTime = Time.time;
        latestCorrectPos = srv_pos;
        this.x = latestCorrectPos.x;
        this.y = latestCorrectPos.y;
        this.z = latestCorrectPos.z;
        this.d = m.td;
    }

    void Start()
    {
        if (player != null)
        {
            this.gameObject.AddComponent<CharactorController>();           
        }     
  
    }

    public override void Update()
    {
        if (player != null)
        {
            this._tickTimer += Time.deltaTime;
            // The timer resets to 0 and drops the overshoot, so sends come out slightly less often
            // than every tickPeriod.
            if (this._tickTimer > this.tickPeriod)
            {
                this._tickTimer = 0;
                var m = new Msg_Move();
                m.tx = this.x;
                m.ty = this.y;
                m.tz = this.z;
                m.td = this.d;
                Client.Instance.SendMessage(GetID(), (int)MsgType.c2s_Move, m);
            }
        }
        else
        {
            // Remote characters move by the last estimated velocity each frame, so 4 units/s over
            // a 0.02 s frame moves 0.08 units, and the next OnMove snaps them back to the server
            // position.
            Vector3 pos = new Vector3(this.x, this.y, this.z);
            pos += lastMovement * Time.deltaTime;
            this.x = pos.x;
            this.y = pos.y;
            this.z = pos.z;
        }

        UpdateTransform();
    }

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
        base.OnSerialize(load, s, node);

        if (load)
        {
            this.player = s.ResolveLinkID(node.get("player", 0L)) as GamePlayer;
        }
        else
        {
            node.put("player", s.SaveLinkID(this.player));
        }
    }
}
