using GameServer;
using Xunit;

[Collection("engine")]
public class RobotTests
{
	/// <summary>
	/// A new role whose tutorial the server counts as passed, logged in again up to the main menu.
	/// </summary>
	static Player ToMainMenu(string user)
	{
		Play.NewAccount(user);
		Play.Do("type UICreatRolePanel/rolename " + user);
		Play.Do("click UICreatRolePanel/btnconfirm");
		Play.Until(() => UnityEngine.Application.loadedLevelName == DataSet.GetLevel(1).staticMap, "tutorial scene");
		Player p = GameServer.Program.World.FindPlayerByName(user);
		lock (GameServer.Program.World)
			p.Score[0] = 3;
		Play.Start();
		Play.UntilShown("SelectLanguage/Content/English");
		Play.Do("click English");
		Play.Do("click ConfirmBtn");
		Play.UntilShown("Login/loginBtn = [button]");
		Play.Do("click Login/loginBtn");
		Play.UntilShown("UIPanelCreateAccount/btnOK");
		Play.Do("type UIPanelCreateAccount/account " + user);
		Play.Do("type UIPanelCreateAccount/password secret1");
		Play.Do("click UIPanelCreateAccount/btnOK");
		Play.Until(() => MainTable.Instance != null, "main menu");
		return p;
	}

	/// <summary>
	/// Items the server hands the player (as a reward would), pushed to the client.
	/// </summary>
	static void Give(Player p, int item, int count)
	{
		lock (GameServer.Program.World)
			Purse.Give(p.Account.Online, p, item, count);
		Play.Until(() => GamePlayer.LocalPlayer.Package.ItemNumber(item) == p.Item(item), "item " + item);
	}

	static void ToFactory()
	{
		Play.Do("click btns/factoryBtn");
		Play.Until(() => UIFactory.Instance != null, "factory");
		Play.UntilShown("UIFactory/btns/uplvBtn");
	}

	[Fact]
	public void ExpPillsLevelTheRobotUp()
	{
		Player p = ToMainMenu("robot1");
		Give(p, 44, 1);
		ToFactory();
		Play.Do("click UIFactory/btns/uplvBtn");
		Play.Do("click uplvpanel/pills/pill2/use");
		Play.Until(() => p.Cards[0].Level == 6, "card level 6 on the server");
		Play.Until(() => GamePlayer.LocalPlayer.Package.cards[0].level() == 6 && GamePlayer.LocalPlayer.Package.ItemNumber(44) == 0, "level 6 on the client");
		Assert.Equal(0, p.Item(44));
		Assert.Contains("UIFactory/attributes/hp = HP 1250", Play.Screen());
	}
}
