// The event dungeons (GamePlayer 91, 55, 44, 60): which events are open, bought and used attempts,
// the battle map of the chosen difficulty and the reward of a win.
using System;
using System.Collections.Generic;
using P = GamePlayer.MsgType;

namespace GameServer
{
	public static class ActivityHandler
	{
		public static void Handle(Session s, Player p, Msg msg)
		{
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_CheckActivityLevel:
					Check(s, p);
					break;
				case P.eMT_c2s_BuyActivityTicket:
					Buy(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_BuyActivityTicket>());
					break;
				case P.eMT_c2s_EnterActivityLevel:
					Enter(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_EnterActivityLevel>());
					break;
				case P.eMT_c2s_PassActivityLevel:
					Pass(s, p, msg.BodyToObject<GamePlayer.Msg_c2s_PassActivityLevel>());
					break;
			}
		}

		/// <summary>
		/// An event is open on the weekdays (1 Monday .. 7 Sunday) its openTime lists, "1|3|5";
		/// an empty openTime opens it every day. Each event's state is synced (SyncActivity), then
		/// the open events' ids answer.
		/// </summary>
		static void Check(Session s, Player p)
		{
			string today = ((int)DateTime.Now.DayOfWeek == 0 ? 7 : (int)DateTime.Now.DayOfWeek).ToString();
			List<int> open = new List<int>();
			for (int i = 0; i < DataSet.activity.Count && i < p.ActivityOpenState.Length; i++)
			{
				config_activity a = DataSet.activity[i];
				p.ActivityOpenState[i] = string.IsNullOrEmpty(a.openTime) || Array.IndexOf(a.openTime.Split('|'), today) >= 0;
				if (p.ActivityOpenState[i])
					open.Add(a.id);
				Sync(s, p, a.id);
			}
			GamePlayer.Msg_s2c_CheckActivityLevelAck ack = new GamePlayer.Msg_s2c_CheckActivityLevelAck();
			ack.error = string.Empty;
			ack.openActivityLevelIds = open.ToArray();
			s.Send(p.Id, (int)P.eMT_s2c_CheckActivityLevelAck, ack);
		}

		static void Sync(Session s, Player p, int activityId)
		{
			GamePlayer.Msg_s2c_SyncActivity m = new GamePlayer.Msg_s2c_SyncActivity();
			m.activity_id = activityId;
			m.count = p.ActivityBattleCount[activityId - 1];
			m.buy_count = p.ActivityBuyCount[activityId - 1];
			m.open_state = p.ActivityOpenState[activityId - 1];
			s.Send(p.Id, (int)P.eMT_s2c_SyncActivity, m);
		}

		/// <summary>
		/// One more attempt for world.activity_buy_cost diamonds, up to the VIP level's daily count.
		/// </summary>
		static void Buy(Session s, Player p, GamePlayer.Msg_c2s_BuyActivityTicket req)
		{
			GamePlayer.Msg_s2c_BuyActivityTicketAck ack = new GamePlayer.Msg_s2c_BuyActivityTicketAck();
			ack.activity_id = req.activity_id;
			config_vip vip = DataSet.GetVip(p.VipLevel);
			if (DataSet.GetActivity(req.activity_id) == null || req.activity_id > p.ActivityBuyCount.Length)
				ack.error = "error_activity_not_open";
			else if (vip == null || p.ActivityBuyCount[req.activity_id - 1] >= vip.buy_activity_count_everyday)
				ack.error = "error_activity_buy_limit";
			else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.activity_buy_cost))
				ack.error = Purse.NOT_ENOUGH;
			else
			{
				ack.error = string.Empty;
				p.ActivityBuyCount[req.activity_id - 1]++;
			}
			if (req.activity_id > 0 && req.activity_id <= p.ActivityBuyCount.Length)
				ack.buy_count = p.ActivityBuyCount[req.activity_id - 1];
			s.Send(p.Id, (int)P.eMT_s2c_BuyActivityTicketAck, ack);
		}

		/// <summary>
		/// An open event, a difficulty the player's level reaches, an attempt left (the daily ones
		/// plus those bought) and at least one own card: the map has the cards at the difficulty's
		/// start cells and its enemy group waiting to be summoned.
		/// </summary>
		static void Enter(Session s, Player p, GamePlayer.Msg_c2s_EnterActivityLevel req)
		{
			GamePlayer.Msg_s2c_EnterActivityLevelAck ack = new GamePlayer.Msg_s2c_EnterActivityLevelAck();
			config_activity_level lv = DataSet.GetActivityLevel(req.activity_level_id);
			int a = lv != null ? lv.activityId - 1 : -1;
			List<Card> cards = ModeMap.Cards(p, req.group, 5);
			if (lv == null || a < 0 || a >= p.ActivityOpenState.Length || !p.ActivityOpenState[a])
				ack.error = "error_activity_not_open";
			else if (p.Level < lv.level)
				ack.error = "error_level_locked";
			else if (p.ActivityBattleCount[a] >= GamePlayer.ACTIVITY_MAX_BATTLE_COUNT + p.ActivityBuyCount[a])
				ack.error = "error_activity_no_count";
			else if (cards.Count == 0)
				ack.error = "error_group_empty";
			else
			{
				ack.error = string.Empty;
				p.ActivityBattleCount[a]++;
				p.ModeLevel = lv.id;
				ModeMap map = new ModeMap(s.World);
				map.AddCards(p, cards, lv.playerStart);
				map.AddMonsters(lv.enemyGroup, true);
				ack.scene = map.Finish(Factory.ClassType.CLASS_TYPE_ACTIVITY_MAP, p, DataSet.activity[a].name, true, n =>
				{
					n.put("level", lv.id);
					n.put("enemys", map.Waiting.ToArray());
				}).ToBytes();
			}
			if (a >= 0 && a < p.ActivityBattleCount.Length)
			{
				ack.activity_id = lv.activityId;
				ack.count = p.ActivityBattleCount[a];
			}
			s.Send(p.Id, (int)P.eMT_s2c_EnterActivityLevelAck, ack);
		}

		/// <summary>
		/// The result of the battle entered last; a win gives one item 21 for each of its enemies.
		/// </summary>
		static void Pass(Session s, Player p, GamePlayer.Msg_c2s_PassActivityLevel req)
		{
			GamePlayer.Msg_s2c_PassActivityLevelAck ack = new GamePlayer.Msg_s2c_PassActivityLevelAck();
			config_activity_level lv = DataSet.GetActivityLevel(p.ModeLevel);
			ack.activity_level_id = p.ModeLevel;
			ack.items = new int[0];
			if (lv == null)
				ack.error = "error_no_battle";
			else
			{
				ack.error = string.Empty;
				ack.result = req.result && req.activity_level_id == lv.id;
				if (ack.result)
				{
					List<int> items = new List<int>();
					foreach (string e in MapDocument.Split(lv.enemyGroup, '|'))
						items.Add(21);
					ack.items = items.ToArray();
					Purse.Give(s, p, 21, items.Count);
				}
			}
			p.ModeLevel = 0;
			s.Send(p.Id, (int)P.eMT_s2c_PassActivityLevelAck, ack);
		}
	}
}
