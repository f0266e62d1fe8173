using GameServer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class ArenaTests
{
	readonly ITestOutputHelper output;
	public ArenaTests(ITestOutputHelper output) { this.output = output; }

	static Player ServerPlayer(string name)
	{
		lock (GameServer.Program.World)
			return GameServer.Program.World.Players.Find(p => p.Name == name);
	}

	static void Menu(string user)
	{
		Play.NewAccount(user);
		Play.Do("type UICreatRolePanel/rolename " + user);
		Play.Do("click UICreatRolePanel/btnconfirm");
		Play.Until(() => Application.loadedLevelName == DataSet.GetLevel(1).staticMap, "tutorial scene");
		lock (GameServer.Program.World) { ServerPlayer(user).Score[0] = 3; }
		GamePlayer.LocalPlayer.score[0] = 3;
		Engine.Instance.LoadLevelAsync("Main", () => MainTable.Open());
		Play.Until(() => MainTable.Instance != null, "menu");
		Play.Do("wait 2");
	}

	/// <summary>
	/// Another player on the server, made as a new role is.
	/// </summary>
	static Player Rival(string name)
	{
		World w = GameServer.Program.World;
		lock (w)
			return w.CreatePlayer(w.CreateAccount(name, "x", false), name, "", 1);
	}

	[Fact]
	public void Scratch()
	{
		Play.Start();
		Rival("rivalA");
		Menu("arena1");
		output.WriteLine(Play.Screen());
		Play.Do("click MainTable/btns/jjcBtn");
		Play.UntilShown("UIJJCPanel/fighters/opponent0/name = rivalA");
		output.WriteLine(Play.Screen());
		Play.Do("click UIJJCPanel/fighters/opponent0/fightbtn");
		Play.Do("click UIJJCPanel/PopOpponentPanel/fightbtn");
		Play.Until(() => Application.loadedLevelName == "map_arena", "arena map");
		for (int i = 0; i < 20; i++) Play.Do("wait 50");
		output.WriteLine(Play.Screen());
	}
}
