using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class EconomyTests
{
	readonly ITestOutputHelper output;
	public EconomyTests(ITestOutputHelper output) { this.output = output; }

	static Player ServerPlayer()
	{
		lock (GameServer.Program.World)
			return GameServer.Program.World.Players.Find(p => p.Name == GamePlayer.LocalPlayer.name);
	}

	static void Menu(string user)
	{
		Play.NewAccount(user);
		Play.Do("type UICreatRolePanel/rolename " + user);
		Play.Do("click UICreatRolePanel/btnconfirm");
		Play.Until(() => Application.loadedLevelName == DataSet.GetLevel(1).staticMap, "tutorial scene");
		lock (GameServer.Program.World) { ServerPlayer().Score[0] = 3; }
		GamePlayer.LocalPlayer.score[0] = 3;
		Engine.Instance.LoadLevelAsync("Main", () => MainTable.Open());
		Play.Until(() => MainTable.Instance != null, "menu");
		Play.Do("wait 2");
	}

	[Fact]
	public void Scratch2()
	{
		Menu("econom2");
		Player sp = ServerPlayer();
		lock (GameServer.Program.World) { Purse.Give(sp.Account.Online, sp, 2, 5000); }
		Play.Until(() => GamePlayer.LocalPlayer.diamond == 5000, "diamonds");
		Play.Do("click MainTable/topupbtn");
		Play.UntilShown("TopUpPanel/backbtn");
		output.WriteLine(Play.Screen());
		Play.Do("click TopUpPanel/panel1/orders/order");
		Play.UntilShown("Dialog/labelText");
		output.WriteLine(Play.Screen());
		Play.Do("click Dialog");
		Play.Do("click TopUpPanel/backbtn");
		Play.Until(() => MainTable.Instance != null, "menu");
		Play.Do("wait 2");
		Play.Do("click MainTable/btns/gainCardBtn");
		Play.UntilShown("GainCardPanel/backbtn");
		output.WriteLine(Play.Screen());
		Play.Do("click GainCardPanel/gold1");
		Play.UntilShown("PopGetOnePanel/confirmbtn");
		output.WriteLine(Play.Screen());
		Play.Do("click PopGetRobotPanel/state1");
		Play.Do("click PopGetOnePanel/confirmbtn");
		Play.Do("click GainCardPanel/diamond10");
		Play.Until(() => PopGetTenPanel.Instance != null, "ten");
		for (int i = 0; i < 400 && !Play.Screen().Contains("PopGetTenPanel/confirmbtn"); i++)
		{
			if (PopGetRobotPanel.Instance != null && PopGetRobotPanel.Instance.state1.gameObject.activeInHierarchy)
				Play.Do("click PopGetRobotPanel/state1");
			Play.Do("wait 3");
		}
		output.WriteLine(Play.Screen());
		Play.Do("click PopGetTenPanel/confirmbtn");
		Play.Do("click GainCardPanel/backbtn");
		Play.Until(() => MainTable.Instance != null, "menu");
		Play.Do("wait 2");
		Play.Do("click MainTable/ChouJiang");
		Play.UntilShown("UILuckyPrizePanel/backbtn");
		Play.Do("click UILuckyPrizePanel/buyone");
		Play.UntilShown("PopGetOnePanel/confirmbtn");
		output.WriteLine(Play.Screen());
		Play.Do("click PopGetOnePanel/confirmbtn");
		Play.Do("click UILuckyPrizePanel/mybuylog");
		Play.UntilShown("mylogspanel/Panel/logs");
		output.WriteLine(Play.Screen());
		Play.Do("click UILuckyPrizePanel/backbtn");
		Play.Until(() => MainTable.Instance != null, "menu");
		Play.Do("wait 2");
		Play.Do("click MainTable/actbtn");
		Play.UntilShown("NationalDay/playerrank");
		Play.Do("click NationalDay/randomgetcardbtn");
		Play.UntilShown("PopGetOnePanel/confirmbtn");
		Play.Do("wait 5");
		output.WriteLine(Play.Screen());
		lock (GameServer.Program.World) output.WriteLine("server diamonds " + sp.Item(2) + " gold " + sp.Item(1) + " cards " + sp.Cards.Count + " holiday " + sp.Item(6));
	}

	[Fact]
	public void Scratch()
	{
		Menu("econom1");
		Player sp = ServerPlayer();
		lock (GameServer.Program.World) { sp.Items[1] = 5000; }
		GamePlayer.LocalPlayer.diamond = 5000;
		Play.Do("click MainTable/addgold");
		Play.UntilShown("BuyAttentionPanel/buybtn");
		output.WriteLine(Play.Screen());
		Play.Do("click BuyAttentionPanel/buybtn");
		Play.Until(() => GamePlayer.LocalPlayer.gold > 0, "gold");
		Play.Do("wait 30");
		output.WriteLine(Play.Screen());
		Play.Do("click BuyAttentionPanel/backbtn");
		Play.Do("click MainTable/btns/shopBtn");
		Play.UntilShown("ShopPanel/btnrefresh");
		output.WriteLine(Play.Screen());
		Play.Do("click ShopPanel/goods/item");
		Play.UntilShown("PopBuyPanel/btnbuy");
		output.WriteLine(Play.Screen());
		Play.Do("click PopBuyPanel/btnbuy");
		Play.Until(() => GamePlayer.LocalPlayer.Shop0.sold[0], "sold");
		Play.Do("click ShopPanel/btnrefresh");
		Play.Do("wait 2");
		output.WriteLine(Play.Screen());
	}
}
