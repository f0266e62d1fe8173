// The game server stand-in's story levels: the battle result (P PassLevel), buying attempts
// (P BuyLevelTicket), sweeping a cleared level (W SweepLevel) and the main menu's CheckNewInfo.
// Rewards come from the level's row; stamina is item ITEM_PWOER_ID, gold ITEM_GOLD_ID.
using System;
using System.Collections.Generic;
using P = GamePlayer.MsgType;

namespace GameServer
{
	public static class LevelHandler
	{
		const int SWEEP_TICKET = 41;

		public static bool Handle(Session s, Player p, Msg msg)
		{
			Purse.NewDay(p);
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_PassLevel:
					PassLevel(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_PassLevel>());
					return true;
				case P.eMT_c2s_BuyLevelTicket:
					BuyLevelTicket(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_BuyLevelTicket>());
					return true;
				case P.eMT_c2s_CheckNewInfo:
				{
					GamePlayer.Msg_s2c_CheckNewInfoAck ack = new GamePlayer.Msg_s2c_CheckNewInfoAck();
					Purse.NewInfo(p, ack);
					TaskHandler.NewInfo(p, ack);
					ModeState.NewInfo(s, p, ack);
					s.Send(p.Id, (int)P.eMT_s2c_CheckNewInfoAck, ack);
					return true;
				}
			}
			return false;
		}

		public static bool HandleWorld(Session s, Msg msg)
		{
			if (msg.Type != (int)GameWorld.MsgType.eMT_c2s_SweepLevel || s.Player == null)
				return false;
			Sweep(s, s.Player, msg.BodyToObject<GameWorld.Msg_c2s_SweepLevel>());
			return true;
		}

		/// <summary>
		/// The result of the level entered last. A win keeps the best star count, counts the
		/// attempt, takes the level's stamina and gives its gold, the player's exp and the cards'
		/// exp; each change is synced before the reply. A loss only ends the battle.
		/// </summary>
		static void PassLevel(Session s, Player p, GamePlayer.Msg_c2s_PassLevel req)
		{
			GamePlayer.Msg_s2c_PassLevelAck ack = new GamePlayer.Msg_s2c_PassLevelAck();
			config_level level = DataSet.GetLevel(p.BattleLevel);
			ack.level_id = req.level_id;
			if (level == null || req.level_id != level.id)
				ack.error = "error_level_not_in_battle";
			else if (req.result && p.Item(GamePlayer.ITEM_PWOER_ID) < level.power)
				ack.error = "error_not_power";
			else
			{
				ack.error = string.Empty;
				p.BattleLevel = 0;
				if (req.result)
				{
					ack.star = Math.Max(1, Math.Min(3, req.star));
					p.Score[level.id - 1] = Math.Max(p.Score[level.id - 1], ack.star);
					p.Count[level.id - 1]++;
					SyncScore(s, p, level.id);
					Purse.Give(s, p, GamePlayer.ITEM_PWOER_ID, -level.power);
					Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, level.gold);
					AddPlayerExp(s, p, level.playerExp);
					foreach (Card c in p.BattleCards)
					{
						AddCardExp(p, c, level.exp);
						CardHandler.SyncCard(s, p, c);
					}
					ack.gold = level.gold;
					ack.player_exp = level.playerExp;
					ack.exp = level.exp;
					ack.cards = p.BattleCards.ConvertAll(c => c.Id).ToArray();
					ack.items = GiveDrops(s, p, level.id);
				}
				p.BattleCards = new List<Card>();
			}
			s.Send(p.Id, (int)P.eMT_s2c_PassLevelAck, ack);
		}

		/// <summary>
		/// A cleared three-star level is swept with a sweep ticket (item 41) and the level's stamina;
		/// an elite level also takes one of its daily attempts. Gold, the player's exp and the
		/// level's drops are given as for a win.
		/// </summary>
		static void Sweep(Session s, Player p, GameWorld.Msg_c2s_SweepLevel req)
		{
			GameWorld.Msg_s2c_SweepLevelAck ack = new GameWorld.Msg_s2c_SweepLevelAck();
			config_level level = DataSet.GetLevel(req.levelId);
			if (level == null)
				ack.result = "error_level_not_exist";
			else if (p.Score[level.id - 1] < 3)
				ack.result = "error_level_not_three_star";
			else if (p.Item(SWEEP_TICKET) < 1)
				ack.result = "error_no_sweep_ticket";
			else if (p.Item(GamePlayer.ITEM_PWOER_ID) < level.power)
				ack.result = "error_not_power";
			else if (!HasAttempt(p, level))
				ack.result = "error_level_count_max";
			else
			{
				ack.result = string.Empty;
				Purse.Give(s, p, SWEEP_TICKET, -1);
				Purse.Give(s, p, GamePlayer.ITEM_PWOER_ID, -level.power);
				Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, level.gold);
				AddPlayerExp(s, p, level.playerExp);
				p.Count[level.id - 1]++;
				SyncScore(s, p, level.id);
				ack.gold = level.gold;
				ack.exp = level.playerExp;
				ack.items = GiveDrops(s, p, level.id);
				ack.ext_items = new int[0];
			}
			s.Send(World.WORLD_ID, (int)GameWorld.MsgType.eMT_s2c_SweepLevelAck, ack);
		}

		/// <summary>
		/// Buying an elite level's attempts back: world.instance_elite_buy_cost diamonds by the
		/// resets bought today (the last price after that), at most the VIP level's
		/// reset_instance_count_everyday a day.
		/// </summary>
		static void BuyLevelTicket(Session s, Player p, GamePlayer.Msg_c2s_BuyLevelTicket req)
		{
			GamePlayer.Msg_s2c_BuyLevelTicketAck ack = new GamePlayer.Msg_s2c_BuyLevelTicketAck();
			ack.level_id = req.level_id;
			config_level level = DataSet.GetLevel(req.level_id);
			int[] costs = DataSet.world.instance_elite_buy_cost ?? new int[] { 0 };
			config_vip vip = DataSet.GetVip(p.VipLevel);
			if (level == null || level.difficulty != 1)
				ack.error = "error_level_not_exist";
			else if (vip == null || p.LevelResetCount[level.id - 1] >= vip.reset_instance_count_everyday)
				ack.error = "error_buy_count_max";
			else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, costs[Math.Min(p.LevelResetCount[level.id - 1], costs.Length - 1)]))
				ack.error = Purse.NOT_ENOUGH;
			else
			{
				ack.error = string.Empty;
				p.LevelResetCount[level.id - 1]++;
				p.Count[level.id - 1] = 0;
				SyncScore(s, p, level.id);
			}
			s.Send(p.Id, (int)P.eMT_s2c_BuyLevelTicketAck, ack);
		}

		/// <summary>
		/// An elite level (difficulty 1) may be fought world.instance_elite_max_battle_count times
		/// a day; a normal level has no limit.
		/// </summary>
		public static bool HasAttempt(Player p, config_level level)
		{
			Purse.NewDay(p);
			return level.difficulty != 1 || p.Count[level.id - 1] < DataSet.world.instance_elite_max_battle_count;
		}

		/// <summary>
		/// The level's drops: each item whose level1, level2 or level3 is the level, once for each,
		/// as PopFightPanel lists them.
		/// </summary>
		static int[] GiveDrops(Session s, Player p, int levelId)
		{
			List<int> drops = new List<int>();
			foreach (config_item it in DataSet.item.Values)
			{
				foreach (int l in new[] { it.level1, it.level2, it.level3 })
					if (l == levelId)
						drops.Add(it.id);
			}
			foreach (int id in drops)
				Purse.Give(s, p, id, 1);
			return drops.ToArray();
		}

		public static void SyncScore(Session s, Player p, int levelId)
		{
			GamePlayer.Msg_s2c_SyncScore m = new GamePlayer.Msg_s2c_SyncScore();
			m.levelId = levelId;
			m.score = p.Score[levelId - 1];
			m.count = p.Count[levelId - 1];
			m.reset = p.LevelResetCount[levelId - 1];
			s.Send(p.Id, (int)P.eMT_s2c_SyncScore, m);
		}

		/// <summary>
		/// A level takes commander[level-1].exp and gives its addPower stamina, as LevelupControl shows
		/// it; a new level may open functions.
		/// </summary>
		public static void AddPlayerExp(Session s, Player p, int exp)
		{
			p.Exp += exp;
			int old = p.Level;
			while (p.Level < DataSet.commander.Count && p.Exp >= DataSet.commander[p.Level - 1].exp)
			{
				p.Exp -= DataSet.commander[p.Level - 1].exp;
				Purse.Give(s, p, GamePlayer.ITEM_PWOER_ID, DataSet.commander[p.Level - 1].addPower);
				p.Level++;
			}
			s.Send(p.Id, (int)P.eMT_s2c_SyncExpLevel, new GamePlayer.Msg_s2c_SyncExpLevel { exp = p.Exp, level = p.Level });
			if (p.Level != old)
			{
				World.UpdateOpenStates(p);
				s.Send(p.Id, (int)P.eMT_s2c_SyncFunction, new GamePlayer.Msg_s2c_SyncFunction { open_states = p.OpenStates });
			}
		}

		/// <summary>
		/// As GameCard.AddExp: cardexp[level-1].type1 a level, up to the owner's commander maxCard.
		/// </summary>
		static void AddCardExp(Player p, Card c, int exp)
		{
			int max = DataSet.commander[p.Level - 1].maxCard;
			c.Exp += exp;
			while (c.Level < max && c.Exp >= DataSet.cardexp[c.Level - 1].type1)
			{
				c.Exp -= DataSet.cardexp[c.Level - 1].type1;
				c.Level++;
			}
			c.Exp = Math.Min(c.Exp, DataSet.cardexp[c.Level - 1].type1);
		}
	}
}
