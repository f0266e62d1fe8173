// The server stand-in's shops (GameShop Buy 0->1, Refresh 2->3), buying gold and stamina with
// diamonds (P 37->38, 35->36), the daily VIP reward (P 46->47) and the top-up order check (W 97->98,
// 99->100). Shop rows belong to shop id/100 and fill its slot pos, one row a slot by weight.
using System;
using System.Collections.Generic;
using P = GamePlayer.MsgType;
using W = GameWorld.MsgType;

namespace GameServer
{
	public static class ShopHandler
	{
		/// <summary>
		/// What each shop (Shop0..Shop5) charges; Shop0 charges gold for rows without a diamond price.
		/// </summary>
		static readonly int[] currency = { GamePlayer.ITEM_DIAMOND_ID, GamePlayer.ITEM_UB_ID, GamePlayer.ITEM_MEDAL_ID,
			GamePlayer.ITEM_VB_ID, GamePlayer.ITEM_DIAMOND_ID, GamePlayer.ITEM_ID_KN };

		static int[] RefreshCost(int type)
		{
			config_world w = DataSet.world;
			switch (type)
			{
				case 0: return w.shop_item_refresh_cost;
				case 1: return w.shop_union_refresh_cost;
				case 2: return w.shop_arena_refresh_cost;
				case 3: return w.shop_def_refresh_cost;
				case 4: return w.shop_vip_refresh_cost;
			}
			return null;
		}

		public static Shop Find(Player p, long id)
		{
			return p == null ? null : Array.Find(p.Shops, s => s.Id == id);
		}

		/// <summary>
		/// New goods for a shop: for each slot, one of the shop's rows at that pos, picked by weight.
		/// </summary>
		public static int[] Roll(int type)
		{
			SortedDictionary<int, List<config_shop>> slots = new SortedDictionary<int, List<config_shop>>();
			for (int id = type * 100 + (type == 0 ? 1 : 0); id < type * 100 + 100; id++)
			{
				config_shop row = DataSet.GetShop(id);
				if (row == null)
					continue;
				if (!slots.ContainsKey(row.pos))
					slots[row.pos] = new List<config_shop>();
				slots[row.pos].Add(row);
			}
			List<int> goods = new List<int>();
			foreach (List<config_shop> rows in slots.Values)
			{
				int total = 0;
				foreach (config_shop r in rows)
					total += Math.Max(1, r.weight);
				int pick = Purse.Roll(total);
				foreach (config_shop r in rows)
				{
					pick -= Math.Max(1, r.weight);
					if (pick < 0)
					{
						goods.Add(r.id);
						break;
					}
				}
			}
			return goods.ToArray();
		}

		public static bool Handle(Session s, Player p, Shop shop, Msg msg)
		{
			Purse.NewDay(p);
			switch ((GameShop.MsgType)msg.Type)
			{
				case GameShop.MsgType.eMT_c2s_BuyItem:
					Buy(s, p, shop, msg.Body != null ? msg.BodyToObject<GameShop.Msg_c2s_BuyItem>().index : -1);
					return true;
				case GameShop.MsgType.eMT_c2s_RefreshShop:
					Refresh(s, p, shop);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Result 1 bought (the slot is sold, except in the crystal shop Shop5, whose goods stay),
		/// 0 too little money, -1 no such or sold goods; error names the refusal.
		/// </summary>
		static void Buy(Session s, Player p, Shop shop, int index)
		{
			GameShop.Msg_c2s_BuyItemAck ack = new GameShop.Msg_c2s_BuyItemAck();
			ack.index = index;
			config_shop row = index >= 0 && index < shop.Goods.Length && !shop.Sold[index] ? DataSet.GetShop(shop.Goods[index]) : null;
			if (row == null)
			{
				ack.result = -1;
				ack.error = "error_goods_sold";
			}
			else
			{
				int money = currency[shop.Type];
				int price = row.diamond;
				if (shop.Type == 0 && row.diamond == 0)
				{
					money = GamePlayer.ITEM_GOLD_ID;
					price = row.gold;
				}
				if (!Purse.Pay(s, p, money, price))
				{
					ack.result = 0;
					ack.error = Purse.NOT_ENOUGH;
				}
				else
				{
					if (shop.Type != 5)
						shop.Sold[index] = true;
					Purse.Give(s, p, row.itemId, row.number);
					ack.result = 1;
				}
			}
			s.Send(shop.Id, (int)GameShop.MsgType.eMT_s2c_BuyItemAck, ack);
		}

		/// <summary>
		/// A refresh costs the shop's cost table at today's count (its last entry past the end), in the
		/// shop's money; the VIP shop allows the VIP tier's reset_shop_count_everyday a day.
		/// </summary>
		static void Refresh(Session s, Player p, Shop shop)
		{
			GameShop.Msg_c2s_RefreshShopAck ack = new GameShop.Msg_c2s_RefreshShopAck();
			int[] cost = RefreshCost(shop.Type);
			config_vip vip = DataSet.GetVip(p.VipLevel);
			if (cost == null || cost.Length == 0)
				ack.error = "error_shop_no_refresh";
			else if (shop.Type == 4 && (vip == null || shop.RefreshCount >= vip.reset_shop_count_everyday))
				ack.error = "error_refresh_count_full";
			else if (!Purse.Pay(s, p, currency[shop.Type], cost[Math.Min(shop.RefreshCount, cost.Length - 1)]))
				ack.error = Purse.NOT_ENOUGH;
			else
			{
				shop.RefreshCount++;
				shop.Goods = Roll(shop.Type);
				shop.Sold = new bool[shop.Goods.Length];
				SyncShop(s, p, shop);
				ack.result = 1;
			}
			s.Send(shop.Id, (int)GameShop.MsgType.eMT_s2c_RefreshShopAck, ack);
		}

		/// <summary>
		/// The shop's whole state through GamePlayer's SyncObject, which reloads the object in place.
		/// </summary>
		static void SyncShop(Session s, Player p, Shop shop)
		{
			JSDocument.JSNode root = new JSDocument.JSNode("root");
			Document.SNode n = root.putChildren("objects", 1)[0];
			n.put("__id", shop.Id);
			n.put("Owner", p.Id);
			n.put("type", shop.Type);
			n.put("goods", shop.Goods);
			n.put("sold", shop.Sold);
			n.put("refreshCountToDay", shop.RefreshCount);
			GamePlayer.Msg_s2c_SyncObject m = new GamePlayer.Msg_s2c_SyncObject();
			m.data = root.toJSONString();
			s.Send(p.Id, (int)P.eMI_s2c_SyncObject, m);
		}

		public static bool HandlePlayer(Session s, Player p, Msg msg)
		{
			Purse.NewDay(p);
			switch ((P)msg.Type)
			{
				case P.eMT_c2s_BuyGold:
					BuyGold(s, p, msg.Body != null ? msg.BodyToObject<GamePlayer.Msg_c2s_BuyGold>().count : 1);
					return true;
				case P.eMT_c2s_BuyPower:
					BuyPower(s, p);
					return true;
				case P.eMT_c2s_GetVipReward:
					VipReward(s, p);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Up to count purchases, each at the buygold row of today's count, at most the VIP tier's
		/// buy_gold_count_everyday a day, giving player_buy_gold_number times a lucky multiplier. A batch
		/// buys only the purchases at the first one's price, as BuyAttentionPanel's confirmation counts them.
		/// </summary>
		static void BuyGold(Session s, Player p, int count)
		{
			GamePlayer.Msg_s2c_BuyGoldAck ack = new GamePlayer.Msg_s2c_BuyGoldAck();
			int[] booms = { 1, 1, 1, 1, 1, 1, 2, 2, 4, 10 };
			List<int> gold = new List<int>();
			List<int> boom = new List<int>();
			config_vip vip = DataSet.GetVip(p.VipLevel);
			for (int i = 0; i < Math.Max(1, count); i++)
			{
				config_buygold row = DataSet.GetBuyGold(p.BuyGoldCount);
				if (row == null || vip == null || p.BuyGoldCount >= vip.buy_gold_count_everyday)
				{
					ack.error = "error_buy_count_full";
					break;
				}
				if (i > 0 && row.cost != DataSet.GetBuyGold(p.BuyGoldCount - 1).cost)
					break;
				if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, row.cost))
				{
					ack.error = Purse.NOT_ENOUGH;
					break;
				}
				p.BuyGoldCount++;
				ack.dia_cost += row.cost;
				boom.Add(booms[Purse.Roll(booms.Length)]);
				gold.Add(DataSet.world.player_buy_gold_number * boom[boom.Count - 1]);
				Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, gold[gold.Count - 1]);
			}
			if (gold.Count > 0)
			{
				ack.error = null;
				Purse.SyncBuyCount(s, p);
			}
			ack.goldnum = gold.ToArray();
			ack.boom = boom.ToArray();
			s.Send(p.Id, (int)P.eMT_s2c_BuyGoldAck, ack);
		}

		/// <summary>
		/// The VIP tier's buy_power_count_everyday a day, at player_buy_power_cost of today's count. The
		/// count is synced after the ack, which reads the cost at the count before this purchase.
		/// </summary>
		static void BuyPower(Session s, Player p)
		{
			GamePlayer.Msg_s2c_BuyPowerAck ack = new GamePlayer.Msg_s2c_BuyPowerAck();
			int[] cost = DataSet.world.player_buy_power_cost;
			config_vip vip = DataSet.GetVip(p.VipLevel);
			if (vip == null || p.BuyPowerCount >= vip.buy_power_count_everyday || p.BuyPowerCount >= cost.Length)
				ack.error = "error_buy_count_full";
			else if (!Purse.Pay(s, p, GamePlayer.ITEM_DIAMOND_ID, cost[p.BuyPowerCount]))
				ack.error = Purse.NOT_ENOUGH;
			else
				Purse.Give(s, p, GamePlayer.ITEM_PWOER_ID, DataSet.world.player_buy_power_number);
			s.Send(p.Id, (int)P.eMT_s2c_BuyPowerAck, ack);
			if (string.IsNullOrEmpty(ack.error))
			{
				p.BuyPowerCount++;
				Purse.SyncBuyCount(s, p);
			}
		}

		/// <summary>
		/// Once a day from VIP 1 on: the tier's gold, stamina and two items.
		/// </summary>
		static void VipReward(Session s, Player p)
		{
			GamePlayer.Msg_s2c_GetVipRewardAck ack = new GamePlayer.Msg_s2c_GetVipRewardAck();
			config_vip vip = DataSet.GetVip(p.VipLevel);
			if (vip == null || p.VipLevel == 0)
				ack.error = "error_vip_level_low";
			else if (p.VipRewardTaken)
				ack.error = "error_reward_taken";
			else
			{
				p.VipRewardTaken = true;
				Purse.Give(s, p, GamePlayer.ITEM_GOLD_ID, vip.gold);
				Purse.Give(s, p, GamePlayer.ITEM_PWOER_ID, vip.power);
				Purse.Give(s, p, vip.item1, vip.item1_number);
				Purse.Give(s, p, vip.item2, vip.item2_number);
			}
			s.Send(p.Id, (int)P.eMT_s2c_GetVipRewardAck, ack);
		}

		public static bool HandleWorld(Session s, Player p, Msg msg)
		{
			switch ((W)msg.Type)
			{
				case W.eMT_c2s_iosCanPlaceOrder:
				{
					GameWorld.Msg_s2c_iosCanPlaceOrderAck ack = new GameWorld.Msg_s2c_iosCanPlaceOrderAck();
					ack.result = p != null && msg.Body != null && DataSet.GetOrder(msg.BodyToObject<GameWorld.Msg_c2s_iosCanPlaceOrder>().order_id) != null;
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_iosCanPlaceOrderAck, ack);
					return true;
				}
				case W.eMT_c2s_iosDeliverOrder:
				{
					// No store can confirm a receipt to the stand-in: nothing is delivered.
					GameWorld.Msg_s2c_iosDeliverOrderAck ack = new GameWorld.Msg_s2c_iosDeliverOrderAck();
					ack.error = "error_receipt_invalid";
					ack.status = "fail";
					s.Send(World.WORLD_ID, (int)W.eMT_s2c_iosDeliverOrderAck, ack);
					return true;
				}
			}
			return false;
		}
	}
}
