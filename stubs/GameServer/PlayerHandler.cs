// The game server stand-in's answers to messages sent to a player's objects: GamePlayer, its
// GameFriendMgr and its GameAntiAddiction.
using System;
using System.Collections.Generic;
using P = GamePlayer.MsgType;
using F = GameFriendMgr.MsgType;

namespace GameServer
{
	public static class PlayerHandler
	{
		public static bool Handle(Session s, Player p, Msg msg)
		{
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_BuyGold:
				case P.eMT_c2s_BuyPower:
				case P.eMT_c2s_GetVipReward:
					return ShopHandler.HandlePlayer(s, p, msg);
				case P.eMT_c2s_Chouka:
				case P.eMT_c2s_GetSelfChouJiangLogs:
					return GachaHandler.HandlePlayer(s, p, msg);
				case P.eMT_c2s_UpgradeCard:
				case P.eMT_c2s_AddSkillLevel:
				case P.eMT_c2s_ResetSkillPoint:
				case P.eMT_c2s_EquipCard:
				case P.eMT_c2s_AdvanceCard:
				case P.eMT_c2s_AddStar:
				case P.eMT_c2s_SuperEvolution:
				case P.eMT_c2s_UseItem:
				case P.eMT_c2s_SellItem:
				case P.eMT_c2s_CompoundEquip:
				case P.eMT_c2s_CompoundCard:
				case P.eMT_c2s_BreakEquip:
					return CardHandler.Handle(s, p, msg);
				case P.eMT_c2s_SettingLanguage:
				{
					GamePlayer.Msg_c2s_SettingLanguage req = msg.BodyToObject<GamePlayer.Msg_c2s_SettingLanguage>();
					GamePlayer.Msg_c2s_SettingLanguageAck ack = new GamePlayer.Msg_c2s_SettingLanguageAck();
					if (System.Enum.IsDefined(typeof(UserSetting.Langulage), req.type))
					{
						p.Language = req.type;
						ack.error = string.Empty;
					}
					else
						ack.error = "error_language_unknown";
					s.Send(p.Id, (int)P.eMT_s2c_SettingLanguageAck, ack);
					return true;
				}
				case P.eMT_c2s_CheckActivityLevel:
				case P.eMT_c2s_BuyActivityTicket:
				case P.eMT_c2s_EnterActivityLevel:
				case P.eMT_c2s_PassActivityLevel:
				case P.eMT_c2s_GetDefReward:
				case P.eMT_c2s_PassMirrorLevel:
				case P.eMT_c2s_BuyYaoShiWk:
				case P.eMT_c2s_ResetWK:
				case P.eMT_c2s_SweepWK:
					return ModeState.Player(s, p, msg);
				case P.eMT_c2s_GetTaskList:
				case P.eMT_c2s_GetTaskReward:
				case P.eMT_c2s_NotifyGuideEnd:
					return TaskHandler.Handle(s, p, msg);
			}
			return false;
		}
	}

	public static class FriendHandler
	{
		public static bool Handle(Session s, Player p, Msg msg)
		{
			switch ((F)msg.Type)
			{
				case F.eMT_c2s_GetFriendList:
					SendList(s, p, F.eMT_s2c_GetFriendListAck, p.Friends);
					return true;
				case F.eMT_c2s_GetAskList:
					SendList(s, p, F.eMT_s2c_GetAskListAck, p.Asks);
					return true;
				case F.eMT_c2s_GetBlackList:
					SendList(s, p, F.eMT_s2c_GetBlackListAck, p.Blacks);
					return true;
				case F.eMT_c2s_GetAskOtherList:
					SendList(s, p, F.eMT_s2c_GetAskOtherListAck, p.AskOthers);
					return true;
				default:
					return FriendActions.Handle(s, p, msg);
			}
			return false;
		}

		static void SendList(Session s, Player p, F type, List<Player> players)
		{
			GameFriendMgr.Msg_s2c_GetPlayerInfoList ack = new GameFriendMgr.Msg_s2c_GetPlayerInfoList();
			ack.pi = players.ConvertAll(o => FriendActions.Info(p, o)).ToArray();
			s.Send(p.FriendMgrId, (int)type, ack);
		}

		public static GameFriendMgr.Friend Friend(Player o)
		{
			GameFriendMgr.Friend f = new GameFriendMgr.Friend();
			f.player = new PlayerInfo();
			f.player.id = o.Id;
			f.player.name = o.Name;
			f.player.icon = o.Icon;
			f.player.vipLevel = o.VipLevel;
			f.player.level = o.Level;
			f.player.union = string.Empty;
			f.cards = o.Cards.ConvertAll(c =>
			{
				CardInfo ci = new CardInfo();
				ci.id = c.Id;
				ci.baseId = c.BaseId;
				ci.star = c.Star;
				ci.level = c.Level;
				return ci;
			}).ToArray();
			return f;
		}

		/// <summary>
		/// The cards of a five-slot team as Friend lists them, null for an empty slot.
		/// </summary>
		public static CardInfo[] Team(Player o, long[] ids)
		{
			CardInfo[] cards = Friend(o).cards;
			return Array.ConvertAll(ids, id => Array.Find(cards, c => c.id == id));
		}
	}

	/// <summary>
	/// GameAntiAddiction's only message (0) tells whether the player is a minor; it has no reply.
	/// </summary>
	public static class AntiAddictionHandler
	{
		public static bool Handle(Session s, Player p, Msg msg)
		{
			if (msg.Type != 0)
				return false;
			p.NoAdult = msg.BodyToObject<GameAntiAddiction.MSg_c2s_NotifyAntiAddiction>().noadult;
			return true;
		}
	}
}
