using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class UnionTests
{
	readonly ITestOutputHelper output;
	public UnionTests(ITestOutputHelper output) { this.output = output; }

	static World W { get { return GameServer.Program.World; } }

	static Player ServerPlayer()
	{
		lock (W)
			return W.Players.Find(p => p.Name == GamePlayer.LocalPlayer.name);
	}

	static void Menu(string user)
	{
		Play.NewAccount(user);
		Play.Do("type UICreatRolePanel/rolename " + user);
		Play.Do("click UICreatRolePanel/btnconfirm");
		Play.Until(() => Application.loadedLevelName == DataSet.GetLevel(1).staticMap, "tutorial scene");
		lock (W) { ServerPlayer().Score[0] = 3; }
		GamePlayer.LocalPlayer.score[0] = 3;
		Engine.Instance.LoadLevelAsync("Main", () => MainTable.Open());
		Play.Until(() => MainTable.Instance != null, "menu");
		Play.Do("wait 2");
	}

	[Fact]
	public void Scratch()
	{
		Menu("union1");
		Player p = ServerPlayer();
		lock (W) Purse.Give(p.Account.Online, p, GamePlayer.ITEM_DIAMOND_ID, 100);
		Play.Until(() => GamePlayer.LocalPlayer.diamond >= 100, "diamonds");
		Play.Do("click MainTable/btns/unionBtn");
		Play.UntilShown("union1/createbtn");
		output.WriteLine(Play.Screen());
		Play.Do("click union1/createbtn");
		Play.Do("type partcreateunionpanel/unionname Iron Wolves");
		Play.Do("click partcreateunionpanel/confirmbtn");
		Play.Do("wait 30");
		Player b;
		lock (W)
		{
			b = W.CreatePlayer(W.CreateAccount("unionb", "x", false), "Bravo", "", 0);
			p.Union.Asks.Add(b);
			Purse.Give(p.Account.Online, p, GamePlayer.ITEM_GOLD_ID, 5000);
		}
		Play.Do("click UIUnionPanel/backbtn");
		Play.Do("click MainTable/btns/unionBtn");
		Play.Do("wait 10");
		Play.Do("click partunion2/managebtn");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		ClickRow("Join requests");
		Play.Do("wait 5");
		output.WriteLine(Play.Screen());
		Play.Do("click acceptbtn");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		Play.Do("click partapplicantpanel/backbtn");
		Play.Do("wait 10");
		Play.Do("click partunion2/managebtn");
		Play.Do("wait 10");
		ClickRow("Members");
		Play.Do("wait 5");
		output.WriteLine(Play.Screen());
		Play.Do("click uppositionbtn");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		Play.Do("click UIDialog/btnRoot/btnGreen");
		Play.Do("click partmembermanagepanel/backbtn");
		Play.Do("click partunion2/managebtn");
		Play.Do("wait 10");
		ClickRow("Notice");
		Play.Do("type partalternoticepanel/input Meet at dawn");
		Play.Do("click partalternoticepanel/confirmbtn");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		Play.Do("click partunion2/managebtn");
		Play.Do("wait 10");
		ClickRow("Bank");
		Play.Do("wait 2");
		Play.Do("type bank/input 1200");
		Play.Do("click bank/savebtn");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		Play.Do("click bank/closebtn");
		Play.Do("click partunion2/battlesbtn");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		Play.Do("click lands/land");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		Play.Do("click fightbtn");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		Play.Do("click btnCheckMap");
		Play.Do("wait 60");
		output.WriteLine(Play.Screen());
	}

	static void ClickRow(string text)
	{
		UILabel label = Object.FindObjectsOfType<UILabel>().First(l => l.gameObject.activeInHierarchy && l.text == text);
		label.transform.parent.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Play.Do("wait 1");
	}
}
