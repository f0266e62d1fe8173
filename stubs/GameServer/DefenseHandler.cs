// Defense mode (GameWorld 36, GameMapDefense 0, GamePlayer 40): the battle of a difficulty the
// player's level reaches, its waves cleared as the map reports them, one reward a cleared wave.
using System;
using CT = Factory.ClassType;

namespace GameServer
{
	public static class DefenseHandler
	{
		/// <summary>
		/// The map document holds only the defense id and an open grid: GameMapDefense.InitCreate makes
		/// the groups, the team (MapInfo's cards) and the waves (DataSet.defLevelMap) itself.
		/// </summary>
		public static void Enter(Session s, Player p, GameWorld.Msg_c2s_EnterDefense req)
		{
			GameWorld.Msg_s2c_EnterDefenseAck ack = new GameWorld.Msg_s2c_EnterDefenseAck();
			config_defense def = DataSet.GetDefense(req.defenseId);
			if (def == null || !DataSet.defLevelMap.ContainsKey(def.id))
				ack.error = "error_level_not_exist";
			else if (p.Level < def.level)
				ack.error = "error_defense_locked";
			else
			{
				ack.error = string.Empty;
				if (p.DefIdToday != def.id)
				{
					p.DefIdToday = def.id;
					p.DefPassed = 0;
					Array.Clear(p.DefBattleReward, 0, p.DefBattleReward.Length);
				}
				ModeMap map = new ModeMap(s.World);
				p.DefenseMaps.Add(map.MapId);
				ack.map = map.Finish(CT.CLASS_TYPE_MAP_DEFENSE, p, def.name, false, n =>
				{
					n.put("defense", def.id);
					n.put("group_index", 0);
					n.put("enemys", new long[0]);
				}).ToBytes();
			}
			s.Send(World.WORLD_ID, (int)GameWorld.MsgType.eMT_s2c_EnterDefenseAck, ack);
		}

		/// <summary>
		/// passlevel is the index of the last wave cleared: the map sends its wave index less one.
		/// </summary>
		public static void Result(Session s, Player p, GameMapDefense.Msg_c2s_BattleResult req)
		{
			int waves = DataSet.defLevelMap.ContainsKey(p.DefIdToday) ? DataSet.defLevelMap[p.DefIdToday].Count : 0;
			p.DefPassed = Math.Max(p.DefPassed, Math.Min(req.passlevel + 1, waves));
			Sync(s, p);
		}

		static void Sync(Session s, Player p)
		{
			GamePlayer.Msg_s2c_SyncDefense m = new GamePlayer.Msg_s2c_SyncDefense();
			m.def_battle_count = p.DefIdToday;
			m.def_battle_reward = p.DefBattleReward;
			s.Send(p.Id, (int)GamePlayer.MsgType.eMT_s2c_SyncDefense, m);
		}

		/// <summary>
		/// A cleared wave's gold, its drop item and defense money (item 4) as many as the wave's number.
		/// </summary>
		public static void Reward(Session s, Player p, GamePlayer.Msg_c2s_DefGetReward req)
		{
			GamePlayer.Msg_s2c_DefGetRewardAck ack = new GamePlayer.Msg_s2c_DefGetRewardAck();
			int n = req.enemyGroupNumber;
			if (n < 1 || n > p.DefPassed || n > p.DefBattleReward.Length)
				ack.error = "error_defense_not_passed";
			else if (p.DefBattleReward[n - 1])
				ack.error = "error_defense_reward_taken";
			else
			{
				config_def_level wave = DataSet.defLevelMap[p.DefIdToday][n - 1];
				ack.error = string.Empty;
				ack.gold = wave.gold;
				ack.def_money = n;
				ack.items = new[] { wave.drop };
				p.DefBattleReward[n - 1] = true;
				Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, ack.gold);
				Purse.Give(s, p, GamePlayer.ITEM_VB_ID, ack.def_money);
				Purse.Give(s, p, wave.drop, 1);
				Sync(s, p);
			}
			s.Send(p.Id, (int)GamePlayer.MsgType.eMT_s2c_GetDefRewardAck, ack);
		}
	}
}
