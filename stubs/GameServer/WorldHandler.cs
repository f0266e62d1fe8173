// The game server stand-in's answers to messages sent to GameWorld (object ID 1).
using System;
using System.Collections.Generic;
using W = GameWorld.MsgType;

namespace GameServer
{
	public static class WorldHandler
	{
		public static bool Handle(Session s, Msg msg)
		{
			switch ((W)msg.Type)
			{
				case W.eMT_c2s_EnterDefense:
				case W.eMT_c2s_GetBossInfo:
				case W.eMT_c2s_AttackBoss:
				case W.eMT_c2s_AddBuff:
				case W.eMT_c2s_ResetCD:
				case W.eMT_c2s_autoAttackBoss:
				case W.eMT_c2s_WK_Battle:
				case W.eMT_c2s_GetWKReward:
				case W.eMT_c2s_SearchPlane:
				case W.eMT_c2s_AttackPlane:
					return ModeState.World(s, msg);
				case W.eMT_c2s_Ping:
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_PingAck, null);
					return true;
				case W.eMT_c2s_Login:
					Login(s, msg.BodyToObject<GameWorld.Msg_c2s_Login>());
					return true;
				case W.eMT_c2s_CreatePlayer:
					CreatePlayer(s, msg.BodyToObject<GameWorld.Msg_c2s_CreatePlayer>());
					return true;
				case W.eMT_c2s_EnterLevel:
					EnterLevel(s, msg.BodyToObject<GameWorld.Msg_c2s_EnterLevel>());
					return true;
				case W.eMT_c2s_BindAccount:
					BindAccount(s, msg.BodyToObject<GameWorld.Msg_c2s_BindAccount>());
					return true;
				case W.eMT_c2s_Chat:
				case W.eMT_c2s_ClickLink:
					return ChatHandler.Handle(s, msg);
				case W.eMT_c2s_ChangeName:
				case W.eMT_c2s_ChangeIcon:
				case W.eMT_c2s_GetPlatformReward:
				case W.eMT_c2s_SendQuestion:
					return SettingsHandler.Handle(s, msg);
				case W.eMT_c2s_GetRecommendedFriends:
				case W.eMT_c2s_SearchFriend:
					return FriendActions.HandleWorld(s, msg);
				case W.eMT_c2s_iosCanPlaceOrder:
				case W.eMT_c2s_iosDeliverOrder:
					return ShopHandler.HandleWorld(s, s.Player, msg);
				case W.eMT_c2s_GetArenaInfo:
				case W.eMT_c2s_ArenaGetOpponent:
				case W.eMT_c2s_ArenaGetRank:
				case W.eMT_c2s_ArenaCheckLog:
				case W.eMT_c2s_ArenaBattle:
				case W.eMT_c2s_ChangeBattleGroup:
				case W.eMT_c2s_ResetJJC_CD:
				case W.eMT_c2s_BuyAreanFightNum:
				case W.eMT_c2s_PlayVideo:
				case W.eMT_c2s_ShareVideo:
					return Arena.Handle(s, msg);
				case W.eMT_c2s_LuckyChouJiang:
				case W.eMT_c2s_GetLuckyChouJiangInfo:
				case W.eMT_c2s_GetHolidayRank:
				case W.eMT_c2s_HolidayChouka:
				case W.eMT_c2s_GetHolidayReward:
					return GachaHandler.HandleWorld(s, s.Player, msg);
			}
			return false;
		}

		/// <summary>
		/// A visitor logs in by visitor_name, anyone else by user and password; an unknown name
		/// makes a new account. A second login of an account sends the first connection away.
		/// </summary>
		static void Login(Session s, GameWorld.Msg_c2s_Login req)
		{
			GameWorld.Msg_s2c_LoginAck ack = new GameWorld.Msg_s2c_LoginAck();
			ack.lock_date = string.Empty;
			string user = req.visitor ? req.visitor_name : req.user;
			Account a = null;
			if (string.IsNullOrEmpty(user))
				ack.result = req.visitor ? "error_visitor_name_empty" : "error_account_empty";
			else
			{
				a = s.World.FindAccount(user, req.visitor);
				if (a == null)
					a = s.World.CreateAccount(user, req.visitor ? string.Empty : req.password ?? string.Empty, req.visitor);
				else if (!req.visitor && a.Password != (req.password ?? string.Empty))
				{
					ack.result = "error_password_wrong";
					a = null;
				}
			}
			if (a == null)
			{
				s.Send(World.WORLD_ID, (int)W.eMT_s2c_LoginAck, ack);
				return;
			}

			if (a.Online != null && a.Online != s)
			{
				if (a.Player != null)
					a.Online.Send(a.Player.Id, (int)GamePlayer.MsgType.eMT_s2c_NotifyLoginSomewhereElse, null);
				a.Online.Account = null;
				a.Online.Close();
			}
			if (s.Account != null && s.Account != a)
				s.Account.Online = null;
			s.Account = a;
			a.Online = s;

			ack.result = string.Empty;
			ack.account_id = a.Id;
			ack.visitor = a.Visitor;
			ack.unbind = a.Visitor && string.IsNullOrEmpty(a.Question);
			if (a.Player != null)
				ack.playerData = PlayerDocument.Write(a.Player).ToBytes();
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_LoginAck, ack);
		}

		static void CreatePlayer(Session s, GameWorld.Msg_c2s_CreatePlayer req)
		{
			GameWorld.Msg_s2c_CreatePlayerAck ack = new GameWorld.Msg_s2c_CreatePlayerAck();
			string name = req.name != null ? req.name.Trim() : string.Empty;
			if (s.Account == null)
				ack.result = "error_not_login";
			else if (s.Account.Player != null)
				ack.result = "error_player_exists";
			else if (name.Length == 0)
				ack.result = "error_name_empty";
			else if (s.World.FindPlayerByName(name) != null)
				ack.result = "error_name_exists";
			else
			{
				Player p = s.World.CreatePlayer(s.Account, name, req.icon, req.actorIndex);
				if (p == null)
					ack.result = "error_card_not_exist";
				else
				{
					ack.result = string.Empty;
					ack.playerData = PlayerDocument.Write(p).ToBytes();
				}
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_CreatePlayerAck, ack);
		}

		/// <summary>
		/// A story level opens when every earlier level of its difficulty is cleared; the group's
		/// cards must be the player's own (at most the level's maxTroops) and the player needs the
		/// level's power. A union member's barracks robot in group slot 5 fights beside them for its
		/// hire price in gold, paid to its owner's earnings. The reply carries the level's scene and its map document.
		/// </summary>
		static void EnterLevel(Session s, GameWorld.Msg_c2s_EnterLevel req)
		{
			GameWorld.Msg_s2c_EnterLevelAck ack = new GameWorld.Msg_s2c_EnterLevelAck();
			Player p = s.Player;
			config_level level = DataSet.GetLevel(req.levelId);
			List<Card> cards = new List<Card>();
			if (p != null && req.group != null)
			{
				foreach (long id in req.group)
				{
					Card c = p.FindCard(id);
					if (c != null && !cards.Contains(c) && (level == null || level.maxTroops <= 0 || cards.Count < level.maxTroops))
						cards.Add(c);
				}
			}
			Mercenary merc = req.group != null && req.group.Length > 5 ? UnionHandler.Hire(p, req.group[5]) : null;

			if (p == null)
				ack.result = "error_no_player";
			else if (level == null)
				ack.result = "error_level_not_exist";
			else if (!LevelOpen(p, level))
				ack.result = "error_level_locked";
			else if (p.Item(GamePlayer.ITEM_PWOER_ID) < level.power)
				ack.result = "error_not_power";
			else if (!LevelHandler.HasAttempt(p, level))
				ack.result = "error_level_count_max";
			else if (cards.Count == 0)
				ack.result = "error_group_empty";
			else if (merc != null && !Purse.Pay(s, p, GamePlayer.ITEM_GOLD_ID, UnionHandler.Price(merc)))
				ack.result = Purse.NOT_ENOUGH;
			else
			{
				if (merc != null)
					merc.AttackerMoney += UnionHandler.Price(merc);
				for (int i = 0; i < p.Group.Length; i++)
					p.Group[i] = req.group != null && i < req.group.Length && p.FindCard(req.group[i]) != null ? req.group[i] : 0;
				s.Send(p.Id, (int)GamePlayer.MsgType.eMT_s2c_SyncGroup, new GamePlayer.Msg_s2c_SyncGroup { groupMembers = p.Group });
				p.BattleLevel = level.id;
				p.BattleCards = cards;
				ack.result = string.Empty;
				ack.static_map = level.staticMap;
				ack.map = MapDocument.ForLevel(s.World, p, level, merc != null ? new List<Card>(cards) { merc.Card } : cards).ToBytes();
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_EnterLevelAck, ack);
		}

		static bool LevelOpen(Player p, config_level level)
		{
			for (int i = 0; i < DataSet.level.Count; i++)
			{
				config_level l = DataSet.level[i];
				if (l.id == level.id)
					return true;
				if (l.difficulty == level.difficulty && l.id - 1 < p.Score.Length && p.Score[l.id - 1] == 0)
					return false;
			}
			return false;
		}

		static void BindAccount(Session s, GameWorld.Msg_c2s_BindAccount req)
		{
			GameWorld.Msg_s2c_BindAccountAck ack = new GameWorld.Msg_s2c_BindAccountAck();
			if (s.Account == null)
				ack.error = "error_not_login";
			else if (string.IsNullOrEmpty(req.question) || string.IsNullOrEmpty(req.answer))
				ack.error = "error_question_empty";
			else
			{
				s.Account.Question = req.question;
				s.Account.Answer = req.answer;
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_BindAccountAck, ack);
		}
	}
}
