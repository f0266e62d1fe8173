// The relics floors (GameWorld 104, 106; GamePlayer 88, 79, 81): the next floor fought for a key as a
// replay, its reward on a win, keys bought, the floors reset and swept.
using System;
using System.Collections.Generic;
using W = GameWorld.MsgType;
using P = GamePlayer.MsgType;

namespace GameServer
{
	public static class WkHandler
	{
		static config_wk Floor(int level)
		{
			return DataSet.wk.Find(f => f.level == level);
		}

		public static void Handle(Session s, Player p, Msg msg)
		{
			if (msg.Type == (int)W.eMT_c2s_WK_Battle)
				Battle(s, p, msg.BodyToObject<GameWorld.Msg_c2s_WK_Battle>());
			else
				Reward(s, p, msg.BodyToObject<GameWorld.Msg_c2s_GetWKReward>());
		}

		/// <summary>
		/// Only the lowest floor not cleared is open; a fight costs one key (item 13). Ten turns a side.
		/// </summary>
		static void Battle(Session s, Player p, GameWorld.Msg_c2s_WK_Battle req)
		{
			GameWorld.Msg_s2c_WK_BattleAck ack = new GameWorld.Msg_s2c_WK_BattleAck();
			ack.level = req.level;
			config_wk floor = Floor(req.level);
			List<Card> cards = ModeMap.Cards(p, req.group, 5);
			int open = Array.IndexOf(p.WkState, 0) + 1;
			if (floor == null || req.level != open)
				ack.error = "error_wk_locked";
			else if (cards.Count == 0)
				ack.error = "error_group_empty";
			else if (!Purse.Pay(s, p, GamePlayer.ITEM_ID_YS, 1))
				ack.error = "error_wk_no_key";
			else
			{
				ModeMap map = new ModeMap(s.World);
				map.AddCards(p, cards, floor.player_start);
				map.AddMonsters(floor.enemys, false);
				bool win;
				ack.scene = map.Finish(Factory.ClassType.CLASS_TYPE_MAP_WK, p, floor.name, true, n => n.put("level_id", floor.level)).ToJSON();
				ack.video = map.Video(10, out win);
				ack.error = string.Empty;
				p.WkWon = win ? floor.level : 0;
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_WK_BattleAck, ack);
		}

		/// <summary>
		/// The floor's gold and item_num of its item after a won fight, which clears the floor; after
		/// a lost one nothing.
		/// </summary>
		static void Reward(Session s, Player p, GameWorld.Msg_c2s_GetWKReward req)
		{
			GameWorld.Msg_s2c_GetWKRewardAck ack = new GameWorld.Msg_s2c_GetWKRewardAck();
			config_wk floor = Floor(req.level);
			ack.error = string.Empty;
			ack.items = new int[0];
			if (floor != null && p.WkWon == floor.level)
			{
				ack.gold = floor.gold;
				List<int> items = new List<int>();
				for (int i = 0; i < floor.item_num; i++)
					items.Add(floor.item_id);
				ack.items = items.ToArray();
				Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, floor.gold);
				Purse.Give(s, p, floor.item_id, floor.item_num);
				p.WkState[floor.level - 1] = 1;
				GamePlayer.Msg_s2c_SyncWKLevelState sync = new GamePlayer.Msg_s2c_SyncWKLevelState();
				sync.level = floor.level;
				sync.state = 1;
				s.Send(p.Id, (int)P.eMT_s2c_SyncWKLevelState, sync);
			}
			p.WkWon = 0;
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetWKRewardAck, ack);
		}

		public static void HandlePlayer(Session s, Player p, Msg msg)
		{
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_BuyYaoShiWk:
				{
					// The keys missing to the commander level's maxYs, world.buyYSExpendDiamond each.
					GamePlayer.Msg_s2c_BuyYaoShiAck ack = new GamePlayer.Msg_s2c_BuyYaoShiAck();
					config_commander c = p.Level <= DataSet.commander.Count ? DataSet.commander[p.Level - 1] : null;
					int missing = c != null ? c.maxYs - p.Item(GamePlayer.ITEM_ID_YS) : 0;
					if (missing <= 0)
						ack.error = "error_wk_keys_full";
					else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, missing * DataSet.world.buyYSExpendDiamond))
						ack.error = Purse.NOT_ENOUGH;
					else
					{
						ack.error = string.Empty;
						Purse.Give(s, p, GamePlayer.ITEM_ID_YS, missing);
					}
					s.Send(p.Id, (int)P.eMT_s2c_BuyYaoShiWkAck, ack);
					break;
				}
				case P.eMT_c2s_ResetWK:
				{
					GamePlayer.Msg_s2c_ResetWKAck ack = new GamePlayer.Msg_s2c_ResetWKAck();
					if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.wk_reset_diamond))
						ack.error = Purse.NOT_ENOUGH;
					else
					{
						ack.error = string.Empty;
						Array.Clear(p.WkState, 0, p.WkState.Length);
						Array.Clear(p.WkCount, 0, p.WkCount.Length);
						CardHandler.Sync(s, p, (p.Id, n => PlayerDocument.WritePlayer(p, n)));
					}
					s.Send(p.Id, (int)P.eMT_s2c_ResetWKAck, ack);
					break;
				}
				case P.eMT_c2s_SweepWK:
					Sweep(s, p);
					break;
			}
		}

		/// <summary>
		/// Each cleared floor not swept yet, lowest first, for its power in stamina: its item and
		/// sd_kn of item 11. Out of stamina the sweep stops there (error_not_power, sweep_now_level).
		/// </summary>
		static void Sweep(Session s, Player p)
		{
			GamePlayer.Msg_s2c_SweepWKAck ack = new GamePlayer.Msg_s2c_SweepWKAck();
			List<int> ids = new List<int>(), counts = new List<int>();
			ack.error = string.Empty;
			foreach (config_wk floor in DataSet.wk)
			{
				int i = floor.level - 1;
				if (p.WkState[i] == 0 || p.WkCount[i] != 0)
					continue;
				if (!Purse.Pay(s, p, GamePlayer.ITEM_PWOER_ID, floor.power))
				{
					ack.error = "error_not_power";
					ack.sweep_now_level = floor.level;
					break;
				}
				p.WkCount[i] = 1;
				ids.Add(floor.item_id);
				counts.Add(floor.item_num);
				ids.Add(GamePlayer.ITEM_ID_KN);
				counts.Add(floor.sd_kn);
				Purse.Give(s, p, floor.item_id, floor.item_num);
				Purse.Give(s, p, GamePlayer.ITEM_ID_KN, floor.sd_kn);
			}
			if (ids.Count == 0 && ack.error.Length == 0)
				ack.error = "error_wk_nothing_to_sweep";
			ack.item_ids = ids.ToArray();
			ack.item_counts = counts.ToArray();
			CardHandler.Sync(s, p, (p.Id, n => PlayerDocument.WritePlayer(p, n)));
			s.Send(p.Id, (int)P.eMT_s2c_SweepWKAck, ack);
		}
	}
}
