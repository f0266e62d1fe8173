/*
 * Networked plane that holds five card slots as object ids, a fly countdown, gold and diamond
 * amounts, a search count, a state, and a list of arena logs. Serialization converts card slots
 * and logs between serializer link ids and live objects. Incoming acks are passed whole to
 * handlers looked up by method name, while log messages append the referenced log. UpdateFlyTimer
 * counts the flight time down locally from the loaded value, and GetInfo builds a PlaneInfo
 * snapshot from the current fields.
 */
using System.Collections.Generic;
using UnityEngine;
using cs;

public class GamePlane : NetObject
{
	public enum State
	{
		Landed, //停靠
		Flying, //飞行
		Protected, //保护
	}
	
	public GamePlayer Owner;
	public int id;
	/// <summary>
	/// Slots store object ids, with 0 meaning empty. They are resolved through ObjectManager only
	/// when a card object is needed.
	/// </summary>
	public long[] cards = new long[5];
	public int flyTime;
	private float _updateFlyTimer;
	public int searchCount;
	public int gold;
	public int diamond;
	public int attack_count;
	public List<GameArenaLog> logs = new List<GameArenaLog>();
	public int state;
	
	public override int GetClassType() { return 37; }
	
	#region Messages
	public class Msg_c2s_GroupCard
	{
		public long[] cards;
	}
	
	public class Msg_s2c_GroupCardAck
	{
		public int result;
	}
	
	public class Msg_s2c_TakeOffAck
	{
		public string result;
	}
	
	public class Msg_s2c_LevelUpAck
	{
		public string result;
	}
	
	public class Msg_s2c_AddLog
	{
		public long logId;
	}
	
	/// <summary>
	/// Values are wire type numbers by position, with client and server types interleaved, so
	/// inserting one shifts every later value.
	/// </summary>
	public enum MsgType
	{
        eMT_c2s_GroupCard,
        eMT_s2c_GroupCardAck,
        eMT_c2s_TakeOff,
        eMT_s2c_TakeOffAck,
        eMT_c2s_LevelUp,
        eMT_s2c_LevelUpAck,
        eMT_s2c_AddLog,
		eMT_c2s_ClearPlaneVideoCheckState,
	}
	#endregion
	
	public override void ProcessNetMessage (Msg msg)
	{
		base.ProcessNetMessage (msg);
		switch((MsgType)msg.Type)
		{
		case MsgType.eMT_s2c_GroupCardAck:
			SendMessage("SetGroupAck", msg);
			break;
		case MsgType.eMT_s2c_LevelUpAck:
			SendMessage("BoatLevelUpAck", msg);
			break;
		case MsgType.eMT_s2c_TakeOffAck:
			SendMessage("OnTakeOffAck", msg);
			break;
		case MsgType.eMT_s2c_AddLog:
			Msg_s2c_AddLog log = msg.BodyToObject<Msg_s2c_AddLog>();
			// The log object must already be registered under logId.
			logs.Add(ObjectManager.Find<GameArenaLog>(log.logId));
			break;
		default:
			Debug.Log("无消息protocol");
			break;
		}
	}
	
	public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
	{
		base.OnSerialize(load, owner, node);
		if(load)
		{
			id = node.get("baseId",id);
			// A link that fails to resolve stores 0, leaving that slot empty.
			long[] node_cards = node.get("cards", new long[5]);
			for(int i=0;i<node_cards.Length;i++)
			{
				IObject obj = owner.ResolveLinkID(node_cards[i]);
				if(obj != null)
				{
					cards[i] = obj.GetID();
				}
				else
				{
					cards[i] = 0L;
				}
			}
			flyTime = node.get("flyTime",0);
			gold = node.get("gold",gold);
			diamond = node.get("diamond",diamond);
			searchCount = node.get("searchCount",searchCount);
			state = node.get("state",state);
			Owner = (GamePlayer)owner.ResolveLinkID(node.get("owner",0L));
			// The local countdown restarts from the loaded whole-second value.
			_updateFlyTimer = flyTime;
			long[] node_logIds = node.get("logs", new long[] {});
			logs.Clear();
			for(int i=0;i<node_logIds.Length;i++)
			{
				logs.Add((GameArenaLog)owner.ResolveLinkID(node_logIds[i]));
			}
			attack_count = node.get("attack_count",attack_count);
		}
		else
		{
			node.put("baseId", id);
			long[] p_cards = new long[cards.Length];
			for(int i=0;i<cards.Length;i++)
			{
				// Each stored object id is turned back into its card and then into a link id for
				// saving.
				p_cards[i] = owner.SaveLinkID(ObjectManager.Find<GameCard>(cards[i]));
			}
			node.put("cards", p_cards);
			node.put("flyTime", flyTime);
			node.put("gold", gold);
			node.put("diamond", diamond);
			node.put("searchCount", searchCount);
			node.put("state", state);
			node.put("owner", owner.SaveLinkID(Owner));
			long[] p_logIds = new long[logs.Count];
			for(int i=0;i<p_logIds.Length;i++)
			{
				p_logIds[i] = owner.SaveLinkID(logs[i]);
			}
			node.put("logs", p_logIds);
			node.put("attack_count", attack_count);
		}
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
		// The plane owns its logs, so destroying it destroys each log too.
		foreach(GameArenaLog log in logs)
		{
			ObjectManager.DestroyGameObject(log);
		}
		logs.Clear();
	}
	
	/// <summary>
	/// Subtracts real frame time while positive, and flyTime takes the truncated value. For
	/// example, 10.0 minus 0.3 gives 9.7, so flyTime becomes 9. A small overshoot such as -0.2
	/// truncates to 0.
	/// </summary>
	public void UpdateFlyTimer()
	{
		if (_updateFlyTimer > 0)
		{
			_updateFlyTimer -= RealTime.deltaTime;
		}
		flyTime = (int)_updateFlyTimer;
	}
	
	public PlaneInfo GetInfo()
	{
		PlaneInfo info = new PlaneInfo();
		info.id = this.GetID();
		info.baseId = id;
		info.gold = gold;
		info.diamond = diamond;
		// Always five entries. Slots whose card is not found stay null, and ownerName and the
		// can_losed fields are not filled here.
		info.cards = new CardInfo[5];
		for (int i=0;i<info.cards.Length;i++)
		{
			GameCard card;
			card = ObjectManager.Find<GameCard>(cards[i]);
			if (card != null)
				info.cards[i] = card.GetInfo();
		}
		return info;
	}

	public class PlaneInfo
	{
		public string	ownerName;
		public long		id;
		public int		baseId;
		public int		gold;
		public int		diamond;
		public int      can_losed_gold;
		public int      can_losed_diamond;
		public CardInfo[] cards;
	}
}
