using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

// Tests share the engine's and the game's static state: they run one after another.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>
/// Runs the program as the host does, against the server stand-in started in this process on its
/// default port, and types the commands a player would.
/// </summary>
public static class Play
{
	static TcpListener listener;

	public static void Start()
	{
		if (listener == null)
		{
			listener = GameServer.Program.Start(9000);
			new Thread(() => { while (true) GameServer.Program.Accept(listener); }) { IsBackground = true }.Start();
		}
		string dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_USERDATA", Path.Combine(dir, "userdata"));
		UnityEngine.Internal.Player.Reset();
		Program.RegisterScenes();
		UnityEngine.Internal.Player.LoadScene("start");
	}

	public static string Screen()
	{
		StringWriter w = new StringWriter();
		UnityEngine.Internal.Player.Command("screen", w);
		return w.ToString();
	}

	/// <summary>
	/// The objects drawn in the world, with their position.
	/// </summary>
	public static string World()
	{
		StringWriter w = new StringWriter();
		UnityEngine.Internal.Player.Command("world", w);
		return w.ToString();
	}

	/// <summary>
	/// The text is on screen; a path in it without #N stands for any of the rows of that name.
	/// </summary>
	public static bool Shows(string text)
	{
		string screen = Screen();
		return screen.Contains(text) || System.Text.RegularExpressions.Regex.Replace(screen, "#[0-9]+", "").Contains(text);
	}

	public static void Do(string command)
	{
		StringWriter w = new StringWriter();
		UnityEngine.Internal.Player.Command(command, w);
		Assert.DoesNotContain("inactive", w.ToString());
		Assert.DoesNotContain("no object", w.ToString());
		UnityEngine.Internal.Player.Frame();
	}

	/// <summary>
	/// Runs frames, a few milliseconds apart for the network, until the condition holds.
	/// </summary>
	public static void Until(Func<bool> done, string what, int frames = 3000)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done())
				return;
			UnityEngine.Internal.Player.Frame();
			Thread.Sleep(2);
		}
		Assert.Fail("never happened: " + what + "\n" + Screen());
	}

	/// <summary>
	/// Waits until the text is on screen, then one frame more, so a panel just opened has started.
	/// </summary>
	public static void UntilShown(string text)
	{
		Until(() => Shows(text), text);
		UnityEngine.Internal.Player.Frame();
	}

	/// <summary>
	/// From the first start to the role creation screen of a new own account.
	/// </summary>
	public static void NewAccount(string user)
	{
		Start();
		UntilShown("SelectLanguage/Content/English");
		Do("click English");
		Do("click ConfirmBtn");
		UntilShown("Login/loginBtn = [button]");
		Do("click Login/loginBtn");
		UntilShown("UIPanelCreateAccount/btnOK");
		Do("type UIPanelCreateAccount/account " + user);
		Do("type UIPanelCreateAccount/password secret1");
		Do("click UIPanelCreateAccount/btnOK");
		UntilShown("UICreatRolePanel/btnconfirm");
	}

	/// <summary>
	/// From the first start to the main menu: a new role (named as the user) plays tutorial level 1
	/// (its script turns auto-battle on), returns from the win and reads the main menu's guide.
	/// </summary>
	public static void ToMainMenu(string user)
	{
		NewAccount(user);
		Do("type UICreatRolePanel/rolename " + user);
		Do("click UICreatRolePanel/btnconfirm");
		Until(() => Screen().Contains("UIPanelBattleSuccess/gold = "), "tutorial level won", 20000);
		Until(() => { Click("UIPanelBattleSuccess/btnReturn"); return Screen().Contains("MainTable/playername"); }, "main menu");
		Until(() => Click("UIGuide/mask"), "main menu guide");
		Until(() => !Click("UIGuide/mask"), "main menu guide read");
	}

	/// <summary>
	/// In a battle the player plays by hand (auto-battle is off after the tutorial), turns auto-battle
	/// on with the HUD's toggle once it shows.
	/// </summary>
	public static void AutoBattle()
	{
		UntilShown("UIPanelHUD/Control");
		if (!GameMap.IsAIControl)
			Do("click UIPanelHUD/Control");
	}

	/// <summary>
	/// Clicks the object when it is on screen; false when it is not.
	/// </summary>
	public static bool Click(string path)
	{
		StringWriter w = new StringWriter();
		UnityEngine.Internal.Player.Command("click " + path, w);
		return w.ToString().Length == 0;
	}
}
