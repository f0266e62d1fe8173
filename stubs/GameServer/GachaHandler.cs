// The server stand-in's draws: card draws (P Chouka 32->33, SyncChouka 34), the lucky capsule draw
// (W 125->126, 123->124, P 83->84) and the holiday event (W 63->64, 65->66, 67->68). Cards come from
// the card table: a robot the player already has turns into its fragments (the card's ssId item).
using System;
using System.Collections.Generic;
using P = GamePlayer.MsgType;
using W = GameWorld.MsgType;

namespace GameServer
{
	public static class GachaHandler
	{
		// The tables name no draw prices or free-draw intervals: these are the client's own prices
		// (GainCardPanel, NationalDay's analytics) and the stand-in's intervals.
		const int GOLD_ONE = 10000, GOLD_TEN = 90000, DIAMOND_ONE = 200, DIAMOND_TEN = 1800, VIP8_ONE = 400;
		const int VIP8_LEVEL = 8, FRAGMENTS = 10, LUCKY_GOLD = 5000, LUCKY_OTHER = 10, HOLIDAY_POINTS = 10;
		static readonly TimeSpan goldFree = TimeSpan.FromMinutes(10), diamondFree = TimeSpan.FromHours(48), holidayFree = TimeSpan.FromHours(24);

		public static bool HandlePlayer(Session s, Player p, Msg msg)
		{
			Purse.NewDay(p);
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_Chouka:
					Chouka(s, p, msg.Body != null ? msg.BodyToObject<GamePlayer.Msg_c2s_Chouka>().type : -1);
					return true;
				case P.eMT_c2s_GetSelfChouJiangLogs:
				{
					GamePlayer.Msg_s2c_GetSelfChouJiangLogsAck ack = new GamePlayer.Msg_s2c_GetSelfChouJiangLogsAck();
					ack.player_choujiang_logs = p.LuckyLogs;
					s.Send(p.Id, (int)P.eMT_s2c_GetSelfChouJiangLogsAck, ack);
					return true;
				}
			}
			return false;
		}

		public static bool HandleWorld(Session s, Player p, Msg msg)
		{
			if (p == null)
				return false;
			Purse.NewDay(p);
			int type = msg.Body != null ? msg.BodyToObject<GameWorld.Msg_c2s_LuckyChouJiang>().type : 0;
			switch ((W)msg.Type)
			{
				case W.eMT_c2s_GetLuckyChouJiangInfo:
				{
					GameWorld.Msg_s2c_GetLuckyChouJiangInfoAck ack = new GameWorld.Msg_s2c_GetLuckyChouJiangInfoAck();
					ack.error = Purse.LuckyOpen() ? null : "error_activity_closed";
					ack.storeDiamond = s.World.LuckyStore;
					ack.Luckiers_logs = s.World.LuckyLogs;
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetLuckyChouJiangInfoAck, ack);
					return true;
				}
				case W.eMT_c2s_LuckyChouJiang:
					Lucky(s, p, type);
					return true;
				case W.eMT_c2s_GetHolidayRank:
					HolidayRank(s, p);
					return true;
				case W.eMT_c2s_HolidayChouka:
					HolidayChouka(s, p, type);
					return true;
				case W.eMT_c2s_GetHolidayReward:
					HolidayReward(s, p);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Types 0/1 gold one/ten (one free draw while the timer is out and the day's free count lasts),
		/// 2/3 diamond one/ten (one free while its timer is out), 4 a VIP8 super robot.
		/// </summary>
		static void Chouka(Session s, Player p, int type)
		{
			GamePlayer.Msg_s2c_ChoukaAck ack = new GamePlayer.Msg_s2c_ChoukaAck();
			bool gold = type == 0 || type == 1;
			bool free = (type == 0 && Purse.Left(p.FreeGoldChoukaAt) == 0 && p.FreeGoldChoukaCount < DataSet.world.chouka_max_gold_count)
				|| (type == 2 && Purse.Left(p.FreeDiamondChoukaAt) == 0);
			int[] prices = { GOLD_ONE, GOLD_TEN, DIAMOND_ONE, DIAMOND_TEN, VIP8_ONE };
			List<int> pool = Pool(type == 4 ? (int)enumCardType.Super : (int)enumCardType.Normal);
			if (type < 0 || type > 4 || pool.Count == 0)
				ack.error = "error_chouka_type";
			else if (type == 4 && p.VipLevel < VIP8_LEVEL)
				ack.error = "error_vip_level_low";
			else if (!free && !Purse.Pay(s, p, gold ? GamePlayer.ITEM_GOLD_ID : GamePlayer.ITEM_DIAMOND_ID, prices[type]))
				ack.error = Purse.NOT_ENOUGH;
			else
			{
				if (type == 0 && free)
				{
					p.FreeGoldChoukaCount++;
					p.FreeGoldChoukaAt = DateTime.Now + goldFree;
				}
				if (type == 2 && free)
					p.FreeDiamondChoukaAt = DateTime.Now + diamondFree;
				int n = type == 1 || type == 3 ? 10 : 1;
				if (type == 4)
					p.Vip8ChoukaCount++;
				else if (gold)
					p.GoldChoukaCount += n;
				else
					p.DiamondChoukaCount += n;
				ack.result = 1;
				ack.data = Draw(s, p, pool, n);
				Purse.SyncChouka(s, p);
			}
			s.Send(p.Id, (int)P.eMT_s2c_ChoukaAck, ack);
		}

		static List<int> Pool(int cardType)
		{
			List<int> pool = new List<int>();
			foreach (config_card c in DataSet.GetCards())
			{
				if (c.type == cardType)
					pool.Add(c.id);
			}
			return pool;
		}

		/// <summary>
		/// n robots from the pool: a new one is made and sent (CreateObject, then the package's AddCard),
		/// one the player has gives its fragments instead, named with the card it belongs to.
		/// </summary>
		static GamePlayer.LotteryData[] Draw(Session s, Player p, List<int> pool, int n)
		{
			GamePlayer.LotteryData[] data = new GamePlayer.LotteryData[n];
			for (int i = 0; i < n; i++)
				data[i] = GiveCard(s, p, pool[Purse.Roll(pool.Count)], 1);
			return data;
		}

		static GamePlayer.LotteryData GiveCard(Session s, Player p, int baseId, int star)
		{
			GamePlayer.LotteryData d = new GamePlayer.LotteryData();
			d.cardStar = star;
			Card had = p.Cards.Find(c => c.BaseId == baseId);
			int ss = DataSet.GetCard(baseId).ssId;
			if (had != null && DataSet.GetItem(ss) != null)
			{
				d.cardId = had.Id;
				d.itemId = ss;
				d.itemNumber = FRAGMENTS;
				Purse.Give(s, p, ss, FRAGMENTS);
				return d;
			}
			Card c = s.World.CreateCard(baseId);
			c.Star = star;
			p.Cards.Add(c);
			Doc doc = new Doc();
			PlayerDocument.AddCard(doc, c, p.Id);
			GamePlayer.Msg_s2c_CreateObject m = new GamePlayer.Msg_s2c_CreateObject();
			m.data = doc.ToJSON();
			s.Send(p.Id, (int)P.eMT_s2c_CreateObject, m);
			s.Send(p.PackageId, 1, new { card = c.Id });
			d.cardId = c.Id;
			return d;
		}

		/// <summary>
		/// Type 0 one draw (half price while the day's half-price draws last), 1 ten at nine prices; the
		/// prizes are world.luckychoujiang_item_show's items, the diamonds spent go to the world's store.
		/// </summary>
		static void Lucky(Session s, Player p, int type)
		{
			GameWorld.Msg_s2c_LuckyChouJiangAck ack = new GameWorld.Msg_s2c_LuckyChouJiangAck();
			config_world w = DataSet.world;
			bool half = type == 0 && p.LuckyHalfCount < w.choujiang_max_half_diamond_count;
			int price = type == 0 ? (half ? w.luckyprize_choujiang_diamond / 2 : w.luckyprize_choujiang_diamond) : w.luckyprize_choujiang_diamond * 9;
			int[] show = w.luckychoujiang_item_show ?? new int[0];
			if (!Purse.LuckyOpen() || show.Length == 0)
				ack.error = "error_activity_closed";
			else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, price))
				ack.error = Purse.NOT_ENOUGH;
			else
			{
				if (half)
					p.LuckyHalfCount++;
				s.World.LuckyStore += price;
				ack.data = new GamePlayer.LotteryData[type == 0 ? 1 : 10];
				for (int i = 0; i < ack.data.Length; i++)
				{
					GamePlayer.LotteryData d = new GamePlayer.LotteryData();
					d.itemId = show[Purse.Roll(show.Length)];
					d.itemNumber = d.itemId == GamePlayer.ITEM_GOLD_ID ? LUCKY_GOLD : LUCKY_OTHER;
					Purse.Give(s, p, d.itemId, d.itemNumber);
					string line = string.Format("{0:MM-dd HH:mm} {1} x{2}", DateTime.Now, DataSet.GetItem(d.itemId).name, d.itemNumber);
					p.LuckyLogs.Insert(0, line);
					s.World.LuckyLogs.Insert(0, p.Name + ": " + line);
					ack.data[i] = d;
				}
				Trim(p.LuckyLogs);
				Trim(s.World.LuckyLogs);
				GamePlayer.Msg_s2c_SyncChouJiang sync = new GamePlayer.Msg_s2c_SyncChouJiang();
				sync.onsale_choujiang_count_today = p.LuckyHalfCount;
				s.Send(p.Id, (int)P.eMT_s2c_SyncChouJiang, sync);
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_LuckyChouJiangAck, ack);
		}

		static void Trim(List<string> logs)
		{
			if (logs.Count > 20)
				logs.RemoveRange(20, logs.Count - 20);
		}

		/// <summary>
		/// The ten players with the most holiday points (item ITEM_HOLIDAY_SCORE_ID), and the player's own.
		/// </summary>
		static void HolidayRank(Session s, Player p)
		{
			List<Player> ranked = s.World.Players.FindAll(o => o.Item(GamePlayer.ITEM_HOLIDAY_SCORE_ID) > 0);
			ranked.Sort((a, b) => b.Item(GamePlayer.ITEM_HOLIDAY_SCORE_ID).CompareTo(a.Item(GamePlayer.ITEM_HOLIDAY_SCORE_ID)));
			GameWorld.Msg_s2c_GetHolidayRankAck ack = new GameWorld.Msg_s2c_GetHolidayRankAck();
			List<Player> top = ranked.GetRange(0, Math.Min(10, ranked.Count));
			ack.players = top.ConvertAll(o => FriendHandler.Friend(o).player).ToArray();
			ack.scores = top.ConvertAll(o => o.Item(GamePlayer.ITEM_HOLIDAY_SCORE_ID)).ToArray();
			ack.my_rank = ranked.IndexOf(p) + 1;
			ack.my_score = p.Item(GamePlayer.ITEM_HOLIDAY_SCORE_ID);
			ack.my_free_time_left = (float)Purse.Left(p.HolidayFreeAt);
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetHolidayRankAck, ack);
		}

		/// <summary>
		/// Within the holiday's dates: type 0 one draw (free while its timer is out), 1 ten; each draw
		/// gives a robot and HOLIDAY_POINTS points.
		/// </summary>
		static void HolidayChouka(Session s, Player p, int type)
		{
			GameWorld.Msg_s2c_HolidayChoukaAck ack = new GameWorld.Msg_s2c_HolidayChoukaAck();
			bool free = type == 0 && Purse.Left(p.HolidayFreeAt) == 0;
			List<int> pool = Pool((int)enumCardType.Normal);
			if (!Purse.HolidayOpen() || pool.Count == 0)
				ack.error = "error_activity_closed";
			else if (!free && !Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, type == 0 ? DIAMOND_ONE : DIAMOND_TEN))
				ack.error = Purse.NOT_ENOUGH;
			else
			{
				if (free)
					p.HolidayFreeAt = DateTime.Now + holidayFree;
				ack.data = Draw(s, p, pool, type == 0 ? 1 : 10);
				Purse.Give(s, p, GamePlayer.ITEM_HOLIDAY_SCORE_ID, HOLIDAY_POINTS * ack.data.Length);
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_HolidayChoukaAck, ack);
		}

		/// <summary>
		/// The reward robot, once, when the points reach holiday_reward_card_socre.
		/// </summary>
		static void HolidayReward(Session s, Player p)
		{
			GameWorld.Msg_s2c_GetHolidayRewardAck ack = new GameWorld.Msg_s2c_GetHolidayRewardAck();
			config_world w = DataSet.world;
			if (!Purse.HolidayOpen() || DataSet.GetCard(w.holiday_reward_card_id) == null)
				ack.error = "error_activity_closed";
			else if (p.HolidayRewardTaken)
				ack.error = "error_reward_taken";
			else if (p.Item(GamePlayer.ITEM_HOLIDAY_SCORE_ID) < w.holiday_reward_card_socre)
				ack.error = "error_holiday_score_low";
			else
			{
				p.HolidayRewardTaken = true;
				GiveCard(s, p, w.holiday_reward_card_id, Math.Max(1, w.holiday_reward_card_star));
			}
			s.Send(World.WORLD_ID, (int)W.eMT_s2c_GetHolidayRewardAck, ack);
		}
	}
}
