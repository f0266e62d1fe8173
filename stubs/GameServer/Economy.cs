// The server stand-in's economy records (daily buy counts, draw timers, lucky-draw and holiday state)
// and the money moves shared by its shop, buy and draw handlers: each change is pushed to the client
// as GamePackage ChangeItem, as the client's package applies it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	public partial class Player
	{
		public DateTime EconomyDay;
		public int BuyGoldCount;
		public int BuyPowerCount;
		public bool VipRewardTaken;
		public int FreeGoldChoukaCount;
		public DateTime FreeGoldChoukaAt;
		public DateTime FreeDiamondChoukaAt;
		public int GoldChoukaCount;
		public int DiamondChoukaCount;
		public int Vip8ChoukaCount;
		public int LuckyHalfCount;
		public List<string> LuckyLogs = new List<string>();
		public DateTime HolidayFreeAt;
		public bool HolidayRewardTaken;
		public int SpentDiamonds;
	}

	public partial class World
	{
		public int LuckyStore;
		public List<string> LuckyLogs = new List<string>();
	}

	public static class Purse
	{
		public const string NOT_ENOUGH = "error_money_less";

		static readonly Random random = new Random();

		public static int Roll(int max)
		{
			return random.Next(max);
		}

		/// <summary>
		/// The daily counts start again on a new day.
		/// </summary>
		public static void NewDay(Player p)
		{
			if (p.EconomyDay == DateTime.Today)
				return;
			p.EconomyDay = DateTime.Today;
			p.BuyGoldCount = 0;
			p.BuyPowerCount = 0;
			p.VipRewardTaken = false;
			p.FreeGoldChoukaCount = 0;
			p.LuckyHalfCount = 0;
			foreach (Shop s in p.Shops)
				s.RefreshCount = 0;
			Array.Clear(p.Count, 0, p.Count.Length);
			Array.Clear(p.LevelResetCount, 0, p.LevelResetCount.Length);
		}

		/// <summary>
		/// Takes count of the item when the player has it; false (nothing taken) otherwise.
		/// </summary>
		public static bool Pay(Session s, Player p, int itemId, int count)
		{
			if (p.Item(itemId) < count)
				return false;
			if (itemId == GamePlayer.ITEM_DIAMOND_ID)
				p.SpentDiamonds += count;
			Give(s, p, itemId, -count);
			return true;
		}

		/// <summary>
		/// Adds count (negative takes) and tells the client when online, clamped to the item's max_count as the client clamps it.
		/// </summary>
		public static void Give(Session s, Player p, int itemId, int count)
		{
			config_item cfg = DataSet.GetItem(itemId);
			if (count == 0 || cfg == null || itemId > p.Items.Length)
				return;
			int n = p.Items[itemId - 1] + count;
			if (cfg.max_count > 0)
				n = Math.Max(0, Math.Min(n, cfg.max_count));
			p.Items[itemId - 1] = n;
			s?.Send(p.PackageId, 0, new { id = itemId, count = count });
		}

		public static void SyncBuyCount(Session s, Player p)
		{
			GamePlayer.Msg_s2c_SyncBuyCount m = new GamePlayer.Msg_s2c_SyncBuyCount();
			m.buy_gold_count_today = p.BuyGoldCount;
			m.buy_power_count_today = p.BuyPowerCount;
			s.Send(p.Id, (int)GamePlayer.MsgType.eMT_s2c_SyncBuyCount, m);
		}

		public static void SyncChouka(Session s, Player p)
		{
			GamePlayer.Msg_s2c_SyncChouka m = new GamePlayer.Msg_s2c_SyncChouka();
			m.free_gold_chouka_count_today = p.FreeGoldChoukaCount;
			m.free_gold_chouka_timer = Left(p.FreeGoldChoukaAt);
			m.free_diamond_chouka_timer = Left(p.FreeDiamondChoukaAt);
			m.gold_chouka_count = p.GoldChoukaCount;
			m.diamond_chouka_count = p.DiamondChoukaCount;
			m.vip8_chouka_count = p.Vip8ChoukaCount;
			s.Send(p.Id, (int)GamePlayer.MsgType.eMT_s2c_SyncChouka, m);
		}

		/// <summary>
		/// Whole seconds until the time (a part counts as one), 0 once it has passed.
		/// </summary>
		public static double Left(DateTime at)
		{
			return Math.Max(0, Math.Ceiling((at - DateTime.Now).TotalSeconds));
		}

		/// <summary>
		/// Whether today lies within the dates (yyyy-MM-dd, either may be empty).
		/// </summary>
		public static bool InDates(string start, string end)
		{
			DateTime d;
			if (!string.IsNullOrEmpty(start) && DateTime.TryParse(start, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) && DateTime.Today < d)
				return false;
			if (!string.IsNullOrEmpty(end) && DateTime.TryParse(end, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) && DateTime.Today > d)
				return false;
			return true;
		}

		public static bool HolidayOpen()
		{
			return InDates(null, DataSet.world.holiday_end_time);
		}

		public static bool LuckyOpen()
		{
			return InDates(DataSet.world.luckyprize_start_time, DataSet.world.luckyprize_end_time);
		}

		/// <summary>
		/// The player document's economy keys, as GamePlayer.OnSerialize loads them.
		/// </summary>
		public static void Write(Player p, Document.SNode n)
		{
			NewDay(p);
			n.put("getVipRewardToday", p.VipRewardTaken);
			n.put("buy_gold_count_today", p.BuyGoldCount);
			n.put("buy_power_count_today", p.BuyPowerCount);
			n.put("free_gold_chouka_count_today", p.FreeGoldChoukaCount);
			n.put("free_gold_chouka_timer", Left(p.FreeGoldChoukaAt));
			n.put("free_diamond_chouka_timer", Left(p.FreeDiamondChoukaAt));
			n.put("gold_chouka_count", p.GoldChoukaCount);
			n.put("diamond_chouka_count", p.DiamondChoukaCount);
			n.put("vip8_chouka_count", p.Vip8ChoukaCount);
		}

		/// <summary>
		/// The economy's flags of CheckNewInfoAck: the lucky draw and the holiday event open by their
		/// dates, the welfare button while the task table has top-up or spend tasks (show_type 10/11),
		/// and the first top-up rewards' states (0: not topped up yet; no payment reaches this server).
		/// </summary>
		public static void NewInfo(Player p, GamePlayer.Msg_s2c_CheckNewInfoAck ack)
		{
			ack.choujiang = LuckyOpen();
			ack.holiday = HolidayOpen();
			ack.holiday_free = ack.holiday && Left(p.HolidayFreeAt) == 0;
			ack.topupcost = DataSet.task.Exists(t => t.showType == 10 || t.showType == 11);
			ack.pay_reward = new int[DataSet.world.id_task_pay_first != null ? DataSet.world.id_task_pay_first.Length : 0];
		}
	}
}
