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
		public static bool Handle(Session s, Player p, Msg msg)
		{
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_PassLevel:
					PassLevel(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_PassLevel>());
					return true;
				case P.eMT_c2s_CheckNewInfo:
				{
					GamePlayer.Msg_s2c_CheckNewInfoAck ack = new GamePlayer.Msg_s2c_CheckNewInfoAck();
					Purse.NewInfo(p, ack);
					s.Send(p.Id, (int)P.eMT_s2c_CheckNewInfoAck, ack);
					return true;
				}
			}
			return false;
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
					ack.items = new int[0];
				}
				p.BattleCards = new List<Card>();
			}
			s.Send(p.Id, (int)P.eMT_s2c_PassLevelAck, ack);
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
		/// A level takes commander[level-1].exp; a new level may open functions.
		/// </summary>
		static void AddPlayerExp(Session s, Player p, int exp)
		{
			p.Exp += exp;
			int old = p.Level;
			while (p.Level < DataSet.commander.Count && p.Exp >= DataSet.commander[p.Level - 1].exp)
			{
				p.Exp -= DataSet.commander[p.Level - 1].exp;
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
