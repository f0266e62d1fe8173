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
