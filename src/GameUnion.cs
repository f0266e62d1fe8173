/*
 * Client-side state of the player's union: its profile, gold and arena-log list, plus the request
 * and ack message shapes exchanged with the server. Each instance that is constructed or loaded
 * becomes the static Instance, and a successful leave destroys the object and clears it. Saving
 * writes the logs as link ids and loading resolves them back through the serializer. Server acks
 * are passed on to listeners by method name, and only AddLog and LeaveUnion change local state in
 * this class.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class GameUnion : NetObject
{
	public enum LevelType
	{
		Soldier,
		Captain,
		Colonel,
		Commander,
	}

	/// <summary>
	/// Each request value is followed by its ack, and AddLog has no request. The values are
	/// implicit and msg.Type is cast straight to this enum, so inserting or reordering members
	/// changes the numbers on the wire.
	/// </summary>
	public enum MsgType
	{
		eMT_c2s_SetNotice,
		eMT_s2c_SetNoticeAck,

		eMT_c2s_LevelUp,
		eMT_s2c_LevelUpAck,

		eMT_c2s_LevelDown,
		eMT_s2c_LevelDownAck,

		eMT_c2s_LeaveUnion,
		eMT_s2c_LeaveUnionAck,

		eMT_c2s_SendMercenary,
		eMT_s2c_SendMercenaryAck,

		eMT_c2s_RecvMercenary,
		eMT_s2c_RecvMercenaryAck,

		eMT_c2s_AcceptPlayer,
		eMT_s2c_AcceptPlayerAck,

		eMT_c2s_GetAskList,
		eMT_s2c_GetAskListAck,

		eMT_c2s_GetMemberList,
		eMT_s2c_GetMemberListAck,

		eMT_c2s_SetAskInfo,
		eMT_s2c_SetAskInfoAck,

		eMT_c2s_SendMercenaryToLevel,
		eMT_s2c_SendMercenaryToLevelAck,

		eMT_c2s_CancelMercenaryFromLevel,
		eMT_s2c_CancelMercenaryFromLevelAck,

		eMT_c2s_ChangeGold,
		eMT_s2c_ChangeGoldAck,

		eMT_s2c_AddLog,

		eMT_c2s_GetAvliableMCList,
		eMT_s2c_GetAvliableMCListAck,
	}

	/// <summary>
	/// Set by the constructor and by every load, and cleared after a successful leave, so it points
	/// at the union most recently created or loaded.
	/// </summary>
	public static GameUnion Instance;
  
  	public class MemberInfo
	{
		public long id;
		public PlayerInfo pi;
		public int level;
		/// <summary>
		/// Null for a member with no mercenaries; GetMercenaryInfo skips such members.
		/// </summary>
		public MercenaryInfo[] mercenary = null;
		public int active_value;
	}

	public class MercenaryInfo
	{
		public MemberInfo owner;
		public int price;
		public int attacker_money;
		public int defenser_money;

		public int level_id;
		public bool declare_war;
		public bool guard;

		public float timeElpased = 0;
		public CardInfo card;
	}

	public class Msg_s2c_LeaveUnionAck
	{
		public string error;
	}

	public class Msg_s2c_AddLog
	{
		public long logId;
	}

	public class Msg_c2s_ChangeGold
	{
		public bool save;
		public int gold;
	}

	public class Msg_s2c_ChangeGoldAck
	{
		public string error;
		public int now_gold;
	}

	public class Msg_c2s_SendMercenaryToLevel
	{
		public long card_id;
		public int level_id;
		public int pos_index;
	}

	public class Msg_s2c_SendMercenaryToLevelAck
	{
		public string error;
		public MercenaryInfo mc;
	}

	public class Msg_c2s_CancelMercenaryFromLevel
	{
		public int level_id;
		public int pos_index;
	}

	public class Msg_s2c_CancelMercenaryFromLevelAck
	{
		public string error;
		public MercenaryInfo mc;
	}

	public class Msg_c2s_SetAskInfo
	{
		public string icon;
		public string declaration;
		public int condition;
		public int minLevel;
	}

	public class Msg_s2c_SetAskInfoAck
	{
		public string error;
	}

	public class Msg_c2s_SetNotice
	{
		public string notice;
	}

	public class Msg_s2c_SyncNotice
	{
		public string error;
	}

	public class Msg_c2s_LevelUp
	{
		public long targetId;
	}

	public class Msg_s2c_LevelUpAck
	{
		public string error;
	}

	public class Msg_c2s_LevelDown
	{
		public long targetId;
	}

	public class Msg_s2c_LevelDownAck
	{
		public string error;
	}

	public class Msg_c2s_SendMercenary
	{
		public long cardId;
	}

	public class Msg_s2c_SendMercenaryAck
	{
		public string error;
		public MemberInfo mi;
	}

	public class Msg_c2s_RecvMercenary
	{
		public long cardId;
	}

	public class Msg_s2c_RecvMercenaryAck
	{
		public string error;
		public MemberInfo mi;
	}

	public class Msg_c2s_AcceptPlayer
	{
		public long playerId;
		public bool accept;
	}

	public class Msg_s2c_AcceptPlayerAck
	{
		public string error;
	}

	public class Msg_s2c_GetAskListAck
	{
		public PlayerInfo[] asks;
	}

	public class Msg_s2c_GetMemberListAck
	{
		public MemberInfo[] members;
	}

	public int guid;
	public string icon;
	public string name;
	public string notice;
	public int condition;
	public int minLevel;
	public string declaration;

	public int gold;
	public List<GameArenaLog> logs;

	/// <summary>
	/// 有对象销毁的时候 这种东西有不安全的因素 
	/// </summary>
	public static MercenaryInfo GetMercenaryInfo (MemberInfo[] mi, long card_id)
	{
		// A linear scan over every member and each of their mercenary slots that returns the first
		// mercenary whose card id matches, or null if none does. Null mercenary arrays and null
		// slots are skipped, but mi itself and each non-null slot's card must be non-null.
		for (int i = 0; i < mi.Length; ++i) {
			if (mi [i].mercenary == null) {
				continue;
			}
			for (int j = 0; j < mi [i].mercenary.Length; ++j) {
				if (mi [i].mercenary [j] != null && mi [i].mercenary [j].card.id == card_id) {
					return mi [i].mercenary [j];
				}
			}
		}
		return null;
	}


	public GameUnion ()
	{
		Instance = this;
		// logs starts empty, so loading and AddLog can fill it without a null check.
		logs = new List<GameArenaLog> ();
	}

	public override int GetClassType ()
	{
		return (int)ClassType.eCT_GameUnion;
	}

	public override void OnSerialize (bool load, Serialize owner, Document.SNode node)
	{
		if (load) {
			guid = node.get ("guid", guid);
			// String fields fall back to empty when the key is missing, while the numeric fields
			// keep their current values.
			icon = node.get ("icon", string.Empty);
			name = node.get ("name", string.Empty);
			notice = node.get ("notice", string.Empty);
			condition = node.get ("condition", condition);
			minLevel = node.get ("minLevel", minLevel);
			declaration = node.get ("declaration", string.Empty);

			gold = node.get ("gold", gold);

			// A missing key gives an empty array. Clearing first makes a reload replace the list
			// rather than append to it, and an id that doesn't resolve to a GameArenaLog adds a
			// null entry.
			long[] ids = node.get ("logs", new long[0]);
			logs.Clear ();
			for (int i = 0; i < ids.Length; ++i) {
				logs.Add (owner.ResolveLinkID (ids [i]) as GameArenaLog);
			}
			// A loaded union takes over the singleton from any earlier instance.
			Instance = this;
		} else {
			node.put ("guid", guid);
			node.put ("icon", icon);
			node.put ("name", name);
			node.put ("notice", notice);
			node.put ("condition", condition);
			node.put ("minLevel", minLevel);
			node.put ("declaration", declaration);

			node.put ("gold", gold);
			// Each log is written as its link id in list order, which the load branch reads back
			// in the same order.
			long[] ids = new long[logs.Count];
			for (int i = 0; i < ids.Length; ++i) {
				ids [i] = owner.SaveLinkID (logs [i]);
			}
			node.put ("logs", ids);
		}
	}

	public override void ProcessNetMessage (Msg msg)
	{
		base.ProcessNetMessage (msg);
		// The if chain and the switch below handle disjoint message types, so this method makes at
		// most one listener call per message; request-side types are ignored.
		if (msg.Type == (int)MsgType.eMT_s2c_GetMemberListAck) {
			Debug.Log ("成员");
			SendMessage ("OnGetUnionMemberAck", msg);
		}
		if (msg.Type == (int)MsgType.eMT_s2c_GetAskListAck) {
			SendMessage ("OnGetApplicantAck", msg);
		}
		if (msg.Type == (int)MsgType.eMT_s2c_AcceptPlayerAck)
		{
			SendMessage ("OnAcceptAck", msg);
		}
		if (msg.Type == (int)MsgType.eMT_s2c_SendMercenaryAck) {
			SendMessage ("OnSendRobotAck", msg);
		}
		if (msg.Type == (int)MsgType.eMT_s2c_RecvMercenaryAck) {
			SendMessage ("OnRecvRobotAck", msg);
		}
		if (msg.Type == (int)MsgType.eMT_s2c_LevelUpAck) {
			SendMessage ("OnPosUpAck", msg);
		}
		if (msg.Type == (int)MsgType.eMT_s2c_LevelDownAck) {
			SendMessage ("OnPosDownAck", msg);
		}
		if (msg.Type == (int)MsgType.eMT_s2c_SetNoticeAck) {
			SendMessage ("OnSetNoticeAck", msg);
		}

		switch ((MsgType)msg.Type) {
		case MsgType.eMT_s2c_SendMercenaryToLevelAck: {
				SendMessage ("OnUnionRobotSet18", msg);				
				Debug.Log ("SendMercenaryToLevel");
			}			
			break;
		case MsgType.eMT_s2c_CancelMercenaryFromLevelAck: {
				SendMessage ("OnUnionRobotUnSet18", msg);
				Debug.Log ("CancelMercenaryFromLevel");
			}
			break;
		case MsgType.eMT_s2c_ChangeGoldAck: {
				SendMessage ("OnUnionChangeGold", msg);
			}
			break;
		case MsgType.eMT_s2c_AddLog: {
				var ack = msg.BodyToObject<Msg_s2c_AddLog> ();
				// Appends whatever Find returns for the id, with no duplicate check, and notifies
				// no listener.
				logs.Add (ObjectManager.Find<GameArenaLog> (ack.logId));
			}
			break;
		case MsgType.eMT_s2c_LeaveUnionAck: {
				var ack = msg.BodyToObject<Msg_s2c_LeaveUnionAck> ();
				// A null or empty error means success, and only then are the union destroyed and
				// the singleton cleared; listeners are notified in either case.
				if (string.IsNullOrEmpty (ack.error)) {
					ObjectManager.DestroyGameObject (this);
					Instance = null;
				}
				SendMessage ("OnLeaveUnionAck", msg);
			}
			break;
		case MsgType.eMT_s2c_GetAvliableMCListAck: {
				SendMessage ("OnGetAvliableMCListAck", msg);
			}
			break;
		case MsgType.eMT_s2c_SetAskInfoAck: {
				SendMessage ("OnSetAskInfoAck", msg);
			}
			break;
		}
	}

}
