using GameServer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class SocialTests
{
	readonly ITestOutputHelper output;
	public SocialTests(ITestOutputHelper output) { this.output = output; }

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
		Menu("social1");
		Play.Do("wait 10");
		output.WriteLine(Play.Screen());
		Play.Do("click MainTable/com/switchbtn");
		Play.Do("type MainTable/com/bigcommunity/input GMTool");
		Play.Do("click MainTable/com/bigcommunity/deliver");
		Play.UntilShown("UIPanelGM/labelName");
		Play.Do("click UIPanelGM/btnSendMail");
		Play.Do("click UIPanelGM/gbSendMail/receiver");
		Play.Do("type UIPanelGM/gbSendMail/inputReceiverName social1");
		Play.Do("type UIPanelGM/gbSendMail/inputTitle Gift");
		Play.Do("type UIPanelGM/gbSendMail/inputContent Hello pilot");
		Play.Do("type UIPanelGM/gbSendMail/inputItems 1*50,2*5");
		Play.Do("type UIPanelGM/gbSendMail/inputKeepTime 7");
		Play.Do("click UIPanelGM/gbSendMail/btnSend");
		Play.Until(() => GamePlayer.LocalPlayer.MailBox.mails.Count == 1, "mail");
		Play.Do("wait 5");
		output.WriteLine(Play.Screen());
		Play.Do("click UIPanelGM/btnClose");
		Play.Do("wait 3");
		Play.Do("click MainTable/btns/mailBtn");
		Play.UntilShown("UIPanelMailBox/list/mail/title = Gift");
		output.WriteLine(Play.Screen());
		Play.Do("click UIPanelMailBox/list/mail");
		Play.UntilShown("UIPanelMail/content");
		output.WriteLine(Play.Screen());
		Play.Do("click UIPanelMail/btnClose");
		Play.Until(() => GamePlayer.LocalPlayer.diamond >= 5, "diamonds");
		Play.Do("wait 5");
		output.WriteLine(Play.Screen());
	}
}
