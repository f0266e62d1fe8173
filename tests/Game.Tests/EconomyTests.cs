/*
 * Drives the client through its spending screens (card draws, shops, stamina and gold buys,
 * top-up, lucky draw and holiday event) and checks each result both on the server's player and on
 * the client's screen. Each test starts with a new role whose diamonds are granted on the server,
 * then waits for the client to show that amount before clicking. Server state is changed under a
 * lock on the world, because the server accepts on its own thread. Most expected numbers are
 * computed from DataSet tables.
 */
using GameServer;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class EconomyTests
{
	/// <summary>
	/// Finds the server's player by the client's role name, which Play.ToMainMenu sets to the user
	/// name; if no player matches, List.Find returns null.
	/// </summary>
	static Player ServerPlayer()
	{
		lock (GameServer.Program.World)
			return GameServer.Program.World.Players.Find(p => p.Name == GamePlayer.LocalPlayer.name);
	}

	/// <summary>
	/// The server-side count of an item for the current role, the value that client displays are
	/// compared against.
	/// </summary>
	static int Has(int itemId)
	{
		lock (GameServer.Program.World)
			return ServerPlayer().Item(itemId);
	}

	/// <summary>
	/// The main menu of a new role, with diamonds given by the server as a reward would give them.
	/// </summary>
	static void Menu(string user, int diamonds)
	{
		Play.ToMainMenu(user);
		Player sp = ServerPlayer();
		lock (GameServer.Program.World)
			Purse.Give(sp.Account.Online, sp, GamePlayer.ITEM_DIAMOND_ID, diamonds);
		// Waits until the client shows exactly the granted amount. This holds only if a new role
		// starts with no diamonds.
		Play.Until(() => GamePlayer.LocalPlayer.diamond == diamonds, "diamonds");
	}

	/// <summary>
	/// The prize counts as shown only once its confirm button is active in the hierarchy, not just
	/// once the panel exists.
	/// </summary>
	static void PrizeShown()
	{
		Play.Until(() => PopGetOnePanel.Instance != null && PopGetOnePanel.Instance.confirmbtn.gameObject.activeInHierarchy, "prize");
	}

	[Fact]
	public void OneCardAndTenCardsAreDrawnAndShown()
	{
		Menu("econgacha", 2000);
		// The card count before the draws, which the ten-draw must raise.
		int cards = ServerPlayer().Cards.Count;
		Play.Do("click MainTable/btns/gainCardBtn");
		Play.UntilShown("GainCardPanel/gold1");
		Play.Do("click GainCardPanel/gold1");
		PrizeShown();
		Assert.Equal(1, ServerPlayer().FreeGoldChoukaCount);
		// Click instead of Do: the robot popup may not appear, and Click only returns false then.
		Play.Click("PopGetRobotPanel/state1");
		Play.Do("click PopGetOnePanel/confirmbtn");
		Play.Until(() => PopGetOnePanel.Instance == null, "prize closed");

		Play.Do("click GainCardPanel/diamond10");
		// Each turn dismisses any robot popup, then tries the ten-prize confirm. The loop ends on
		// the first turn whose confirm click lands.
		Play.Until(() => { Play.Click("PopGetRobotPanel/state1"); return Play.Click("PopGetTenPanel/confirmbtn"); }, "ten prizes", 20000);
		// The ten-draw costs 1800 of the 2000 granted diamonds, which leaves 200. The draw panel
		// must show the same 200.
		Assert.Equal(2000 - 1800, Has(GamePlayer.ITEM_DIAMOND_ID));
		Assert.Equal(10, ServerPlayer().DiamondChoukaCount);
		Assert.Equal(ServerPlayer().Cards.Count, GamePlayer.LocalPlayer.Package.cards.Count);
		Assert.True(ServerPlayer().Cards.Count > cards);
		Assert.Contains("GainCardPanel/diamond = 200", Play.Screen());
	}

	[Fact]
	public void ShopItemIsBoughtAndTheShopRefreshed()
	{
		Menu("econshop", 100);
		// One gold buy comes first, so the role has gold for the shop item. It costs
		// GetBuyGold(0).cost diamonds, which the refresh check below subtracts.
		Play.Do("click MainTable/addgold");
		Play.UntilShown("BuyAttentionPanel/buybtn");
		Play.Do("click BuyAttentionPanel/buybtn");
		Play.UntilShown("BuyAttentionPanel/logs/log/gold_gain");
		Play.Do("click BuyAttentionPanel/backbtn");
		Play.Do("click MainTable/btns/shopBtn");
		Play.UntilShown("ShopPanel/goods/item#1/name");
		int gold = Has(GamePlayer.ITEM_GOLD_ID);
		// The first good of the regular shop. Its table row gives the gold price, the item and the
		// number received.
		config_shop row = DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[0]);
		Play.Do("click ShopPanel/goods/item#1");
		Play.UntilShown("PopBuyPanel/btnbuy");
		Play.Do("click PopBuyPanel/btnbuy");
		Play.Until(() => PopBuyPanel.Instance == null, "bought");
		Assert.True(ServerPlayer().Shops[0].Sold[0]);
		Assert.Equal(gold - row.gold, Has(GamePlayer.ITEM_GOLD_ID));
		Assert.Equal(row.number, Has(row.itemId));
		Assert.Contains("ShopPanel/gold = " + (gold - row.gold), Play.Screen());

		Play.Do("click ShopPanel/btnrefresh");
		Play.UntilShown("Dialog/btnRoot/btnGreen");
		Play.Do("click Dialog/btnRoot/btnGreen");
		// The refresh shows as the first slot no longer being sold.
		Play.Until(() => !GamePlayer.LocalPlayer.Shop0.sold[0], "refreshed");
		Assert.Equal(1, ServerPlayer().Shops[0].RefreshCount);
		// 100 granted, minus the first gold buy, minus the first refresh price.
		Assert.Equal(100 - DataSet.GetBuyGold(0).cost - DataSet.world.shop_item_refresh_cost[0], Has(GamePlayer.ITEM_DIAMOND_ID));
		Assert.Contains("ShopPanel/diamond = " + Has(GamePlayer.ITEM_DIAMOND_ID), Play.Screen());
	}

	[Fact]
	public void ArenaShopSellsForMedals()
	{
		Menu("econmedal", 0);
		Player sp = ServerPlayer();
		lock (GameServer.Program.World)
			Purse.Give(sp.Account.Online, sp, GamePlayer.ITEM_MEDAL_ID, 100);
		Play.Until(() => GamePlayer.LocalPlayer.medal == 100, "medals");
		Play.Do("click MainTable/btns/jjcBtn");
		Play.UntilShown("UIJJCPanel/medalshopbtn");
		Play.Do("click UIJJCPanel/medalshopbtn");
		Play.UntilShown("MedalShopPanel/goods/item#1/name");
		// The medal shop's price is the row's diamond field: the coin count shown must fall from
		// 100 by it.
		config_shop row = DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[0]);
		Play.Do("click MedalShopPanel/goods/item#1");
		Play.UntilShown("PopBuyPanel/btnbuy");
		Play.Do("click PopBuyPanel/btnbuy");
		Play.UntilShown("MedalShopPanel/coin = " + (100 - row.diamond));
		Assert.True(ServerPlayer().Shops[2].Sold[0]);
		Assert.Equal(row.number, Has(row.itemId));
	}

	[Fact]
	public void StaminaIsBoughtUpToTheVipTiersDailyCount()
	{
		Menu("econpower", 1000);
		int power = GamePlayer.LocalPlayer.power;
		int count = DataSet.GetVip(0).buy_power_count_everyday;
		int spent = 0;
		// Makes count + 1 attempts. Attempt i, for i below count, costs player_buy_power_cost[i],
		// and the last attempt must be refused. For example, with count 2 the test pays cost[0]
		// and cost[1], and the third attempt shows the full-count message.
		for (int i = 0; i <= count; i++)
		{
			Play.Do("click MainTable/addpowerbtn");
			Play.UntilShown("BuyAttentionPanel/buybtn");
			Play.Do("click BuyAttentionPanel/buybtn");
			Play.UntilShown("Dialog/labelText");
			if (i < count)
				spent += DataSet.world.player_buy_power_cost[i];
			else
				Assert.Contains(DataSet.text("error_buy_count_full"), Play.Screen());
			Play.Do("click Dialog");
			// Closed here so that the next turn opens the panel again from the menu button.
			BuyAttentionPanel.Close();
		}
		Assert.Equal(count, ServerPlayer().BuyPowerCount);
		Assert.Equal(1000 - spent, Has(GamePlayer.ITEM_DIAMOND_ID));
		Assert.Equal(power + count * DataSet.world.player_buy_power_number, Has(GamePlayer.ITEM_PWOER_ID));
		Play.Do("wait 40");
		// Only the part before the slash is checked, the stamina now held; what follows it is not.
		Assert.Contains("MainTable/power = " + Has(GamePlayer.ITEM_PWOER_ID) + "/", Play.Screen());
	}

	/// <summary>
	/// A ten-buy takes what its confirmation counted (the buys at today's price within the VIP tier's
	/// count); one buy past buy_gold_count_everyday is refused.
	/// </summary>
	[Fact]
	public void GoldIsBoughtAsConfirmedUpToTheVipTiersDailyCount()
	{
		Menu("econgold", 1000);
		int limit = DataSet.GetVip(0).buy_gold_count_everyday;
		// Among the first limit rows of the buy-gold table, counts those priced like the first
		// row. For example, prices 10,10,10,20 with a limit of 4 give a batch of 3, the count the
		// confirmation must show.
		int batch = DataSet.buygold.Take(limit).Count(r => r.cost == DataSet.GetBuyGold(0).cost);
		Play.Do("click MainTable/addgold");
		Play.UntilShown("BuyAttentionPanel/buytenbtn");
		Play.Do("click BuyAttentionPanel/buytenbtn");
		Play.UntilShown("tips_show/buycount = " + string.Format(DataSet.text("ui_buy_count_1"), batch));
		Play.Do("click BuyAttentionPanel/tips_show/okbtn");
		Play.Until(() => ServerPlayer().BuyGoldCount == batch, "the confirmed buys");
		// Single buys from batch up to limit. Each one below limit waits for the client's count to
		// rise by one; the buy at i == limit must be refused.
		for (int i = batch; i <= limit; i++)
		{
			Play.Do("click BuyAttentionPanel/buybtn");
			if (i < limit)
				Play.Until(() => GamePlayer.LocalPlayer.buy_gold_count_today == i + 1, "one buy");
		}
		Play.UntilShown("Dialog/labelText = " + DataSet.text("error_buy_count_full"));
		Assert.Equal(limit, ServerPlayer().BuyGoldCount);
		// Every allowed buy is paid at its own row's cost.
		Assert.Equal(1000 - DataSet.buygold.Take(limit).Sum(r => r.cost), Has(GamePlayer.ITEM_DIAMOND_ID));
	}

	[Fact]
	public void TopUpIsRefusedAsUnpaidAndAPaidAnswerAddsNothingByItself()
	{
		Menu("econtopup", 0);
		Play.Do("click MainTable/topupbtn");
		Play.UntilShown("TopUpPanel/panel1/orders/order#1/title");
		Play.Do("click TopUpPanel/panel1/orders/order#1");
		Play.UntilShown("Dialog/labelText");
		Assert.Contains("Dialog/labelText = " + DataSet.text("ui_pay_fail"), Play.Screen());
		Play.Do("click Dialog");

		// The next payment answers as paid. Even then no dialog may show and no diamonds may
		// appear on either side.
		anysdk.AnySDKIAP.SetNextPaymentPaidForTest();
		Play.Do("click TopUpPanel/panel1/orders/order#1");
		Play.Do("wait 20");
		Assert.DoesNotContain("Dialog/labelText", Play.Screen());
		Assert.Equal(0, Has(GamePlayer.ITEM_DIAMOND_ID));
		Assert.Equal(0, GamePlayer.LocalPlayer.diamond);
	}

	[Fact]
	public void LuckyDrawTakesTheHalfPriceOnceAndLogsThePrize()
	{
		Menu("econlucky", 500);
		Play.Do("click MainTable/ChouJiang");
		Play.UntilShown("UILuckyPrizePanel/buyone/price");
		Play.Do("click UILuckyPrizePanel/buyone");
		PrizeShown();
		// Integer halving, so an odd full price rounds down.
		int half = DataSet.world.luckyprize_choujiang_diamond / 2;
		Assert.Equal(500 - half, Has(GamePlayer.ITEM_DIAMOND_ID));
		Assert.Equal(1, ServerPlayer().LuckyHalfCount);
		Play.Do("click PopGetOnePanel/confirmbtn");
		// The shown super-egg amount is compared with the server's shared LuckyStore after the
		// draw.
		Play.UntilShown("UILuckyPrizePanel/superegg_diamond = " + GameServer.Program.World.LuckyStore);
		Play.Until(() => PopGetOnePanel.Instance == null, "prize closed");

		Play.Do("click UILuckyPrizePanel/buyone");
		// The second draw charges the full price on top of the half already paid.
		Play.Until(() => Has(GamePlayer.ITEM_DIAMOND_ID) == 500 - half - DataSet.world.luckyprize_choujiang_diamond, "full price");
		PrizeShown();
		Play.Do("click PopGetOnePanel/confirmbtn");
		Play.Do("click UILuckyPrizePanel/mybuylog");
		Play.UntilShown("mylogspanel/Panel/logs");
		// The server's second log entry must appear in the shown log list.
		Assert.Contains(ServerPlayer().LuckyLogs[1], Play.Screen());
	}

	[Fact]
	public void HolidayEventOpensAndRefusesTheRewardBeforeThePoints()
	{
		Menu("econholiday", 0);
		Play.Do("click MainTable/actbtn");
		Play.UntilShown("NationalDay/playerrank");
		Assert.Contains("NationalDay/actname = " + DataSet.world.holiday_name, Play.Screen());
		Play.Do("click NationalDay/getrewardbtn");
		Play.UntilShown("Dialog/labelText = " + DataSet.text("error_holiday_score_low"));
		// With no points, the request is refused and the reward stays untaken.
		Assert.False(ServerPlayer().HolidayRewardTaken);
	}

	[Fact]
	public void ShopRefreshWithoutDiamondsIsRefused()
	{
		Menu("econpoor", 0);
		Play.Do("click MainTable/btns/shopBtn");
		Play.UntilShown("ShopPanel/btnrefresh");
		Play.Do("click ShopPanel/btnrefresh");
		Play.UntilShown("Dialog/btnRoot/btnGreen");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown("Dialog/labelText = " + DataSet.text("error_money_less"));
		// A refresh refused for lack of diamonds is not counted.
		Assert.Equal(0, ServerPlayer().Shops[0].RefreshCount);
	}
}
