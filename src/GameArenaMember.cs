/*
 * Tracks the local player's arena state: queueing, the matched-ready countdown, battle logs and
 * chosen card IDs. OnSerialize loads the server's snapshot, resolving link IDs into object
 * references or plain IDs; saving writes nothing. ProcessNetMessage turns server replies into
 * changes of the start and ready flags. It then forwards most replies through SendMessage to a
 * handler named after them. Each call to UpdateWaitTime counts waiting time up while started and
 * the ready countdown down while ready. ArenaMemberInfo and CardInfo are plain data carriers for
 * an opponent and its cards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using cs;

public class ArenaMemberInfo
{
    public long id;
    public string name;
    public int level;
    public int score;
    public string icon;
    public int rank;
    public int winCount;
    public float battleCD;
    public int battleCountToday;
	public CardInfo[] cards;

    /// <summary>
    /// Sums fc over cards, skipping null slots; cards with fc 100, null and 250 give 350.
    /// </summary>
    public int fc()
    {
        int fc = 0;
        for(int i = 0; i < cards.Length; i++)
        {
            if (cards[i] != null)
            {
                fc += cards[i].fc;
            }
        }
        return fc;
    }
}

public class GameArenaMember : NetObject
{
    public enum MsgType
    {
        eMT_c2s_Start,
        eMT_s2c_StartAck,
        eMT_s2c_NotifyReady,
        eMT_s2c_NotifyRestart,
        eMT_c2s_Ready,
        eMT_s2c_ReadyAck,
        eMT_c2s_Leave,
        eMT_s2c_LeaveAck,
        eMT_s2c_AddLog,
        eMT_c2s_ChangeRealBattleGroup,
        eMT_s2c_ChangeRealBattleGroupAck,
        eMT_c2s_ClearArenaVideoCheckState,
    }

    public class Msg_c2s_Start
    {
        public bool shake;
    }
    public class Msg_s2c_StartAck
    {
        public string error;
        public float av_wait_time;
    }
    public class Msg_s2c_LeaveAck
    {
        public string error;
    }
    public class Msg_s2c_ReadyAck
    {
        public string error;
        public string scene;
    }
    public class Msg_s2c_NotifyReady
    {
        public ArenaMemberInfo target;
    }
    public class Msg_s2c_AddLog
    {
        public long logId;
    }
	
	public override int GetClassType()
	{
		return (int)GameClass.GC_ARENAMEMBER;
	}
	
	static public int MAX_LOG_COUNT = 10;

	public GamePlayer player;
	public List<GameArenaLog> logs;
	public long[] cards; //5 cards
    public int rank;
    public int winCount;
	public bool start;
    public bool ready;
	public int score;
	public float waitTimer;
	public float av_wait_time;
	public float readyTimer; //Time until battle
    public long[] realbattle_cards; //5 cards
    public float arenaBattleCD;
    public int arenaBattleCountToday;

    public GameArenaMember()
	{
		logs = new List<GameArenaLog>();
		// Both card arrays start with five slots, and OnSerialize fills them by index instead of
		// replacing them.
		cards = new long[5];
        realbattle_cards = new long[5];
	}

	/// <summary>
	/// Each call adds or subtracts RealTime.deltaTime. waitTimer grows without limit while start is
	/// set. readyTimer counts down and is clamped at 0, so 0.1 left minus 0.3 gives 0, not -0.2.
	/// </summary>
	public void UpdateWaitTime()
	{
		if (start)
		{
			waitTimer += RealTime.deltaTime;
		}
		if (ready)
		{
            readyTimer -= RealTime.deltaTime;
            if (readyTimer < 0)
            {
                readyTimer = 0;
            }
        }
    }

    /// <summary>
    /// Unlike ArenaMemberInfo.fc, this resolves each stored ID through ObjectManager. IDs that Find
    /// does not resolve add nothing.
    /// </summary>
    public int fc()
    {
        int fc = 0;
        for (int i = 0; i < cards.Length; i++)
        {
            GameCard card = ObjectManager.Find<GameCard>(cards[i]);
            if (card != null)
            {
                fc += card.fc();
            }
        }
        return fc;
    }

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
	{
        base.OnSerialize(load, s, node);
		if (load)
		{
			player = (GamePlayer)s.ResolveLinkID(node.get ("player", (long)0));
			long[] ids;
			ids = node.get ("logs", new long[0]);
			// The list is rebuilt from scratch so a reload does not duplicate entries; it keeps
			// whatever ResolveLinkID returns for each ID.
			logs.Clear();
			for (int i = 0; i < ids.Length; i++)
			{
				logs.Add ((GameArenaLog)s.ResolveLinkID (ids[i]));
			}
			// Each slot stores the resolved object's own ID, or 0 when the link does not resolve.
			// A missing key gives five zero IDs. Slots past the node's array length keep their
			// previous values.
			ids = node.get ("cards", new long[5]);
			for (int i = 0; i < ids.Length; i++)
			{
				IObject o = s.ResolveLinkID (ids[i]);
				if (o != null)
				{
					cards[i] = o.GetID ();
				}
				else
				{
					cards[i] = 0;
				}
			}
            ids = node.get("real_cards", new long[5]);
            for (int i = 0; i < ids.Length; i++)
            {
                IObject o = s.ResolveLinkID(ids[i]);
                if (o != null)
                {
                    realbattle_cards[i] = o.GetID();
                }
                else
                {
                    realbattle_cards[i] = 0;
                }
            }
            // battleCD is read as a double and narrowed to float.
            arenaBattleCD = (float)node.get("battleCD", (double)arenaBattleCD);
            arenaBattleCountToday = node.get("battleCountToday", arenaBattleCountToday);
            winCount = node.get("winCount", winCount);
            rank = node.get ("rank", rank);
		}
		else
		{
		}
	}
	
	public override void ProcessNetMessage(Msg msg)
	{
        base.ProcessNetMessage(msg);
		// Base handling runs first. Every handled case except AddLog forwards the raw message
		// through SendMessage after the flags change, so listeners see the new state.
		switch ((MsgType)msg.Type)
		{
		case MsgType.eMT_s2c_LeaveAck:
		{
			waitTimer = 0;
			start = false;
            ready = false;
			SendMessage("OnLeaveAck", msg);
		}
			break;
		case MsgType.eMT_s2c_NotifyReady:
		{
			// NotifyReady is read with the ReadyAck body shape, so only its error field matters.
			// An empty error ends the queue wait and starts the ready countdown from
			// DataSet.world.arena2_wait_time.
			Msg_s2c_ReadyAck body = msg.BodyToObject<Msg_s2c_ReadyAck>();
			if (string.IsNullOrEmpty(body.error))
			{
				waitTimer = 0;
				start = false;
                ready = true;
				readyTimer = DataSet.world.arena2_wait_time;
			}
			SendMessage("OnNotifyReady", msg);
		}break;
		case MsgType.eMT_s2c_NotifyRestart:
		{
			start = true;
			ready = false;
			SendMessage("OnNotifyRestart", msg);
		}break;
		case MsgType.eMT_s2c_StartAck:
		{
			Msg_s2c_StartAck body = msg.BodyToObject<Msg_s2c_StartAck>();
			if (string.IsNullOrEmpty(body.error))
			{
                start = true;
				ready = false;
				av_wait_time = body.av_wait_time;
			}
			else
			{
				// An error clears both flags, so UpdateWaitTime stops changing either timer.
				start = false;
                ready = false;
			}
			SendMessage("OnStartAck", msg);
		}break;
		case MsgType.eMT_s2c_ReadyAck:
		{
			Msg_s2c_ReadyAck body = msg.BodyToObject<Msg_s2c_ReadyAck>();
			// A successful ReadyAck resets waitTimer and clears both flags; readyTimer keeps its
			// last value.
			if (string.IsNullOrEmpty(body.error))
			{
				waitTimer = 0;
				start = false;
                ready = false;
			}
			SendMessage("OnReadyAck", msg);
		}break;
		case MsgType.eMT_s2c_AddLog:
		{
			Msg_s2c_AddLog body = msg.BodyToObject<Msg_s2c_AddLog>();
			// The log is looked up in ObjectManager by ID, so it must already exist locally for a
			// non-null entry to be added.
			logs.Add (ObjectManager.Find<GameArenaLog>(body.logId));
		}break;
        default:
            break;
        }
	}
}

public class CardInfo
{
	public long id;
	public int baseId;
	public int star;
    public int level;
    public int fc;
}
