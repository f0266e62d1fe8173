using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class StoryLevelTests
{
	static GameServer.Player Server(string name)
	{
		lock (GameServer.Program.World)
			return GameServer.Program.World.FindPlayerByName(name);
	}

	// From UIFighting: the N-th gate (Gate#N on screen), then "fight".
	static void Fight(int gate)
	{
		Play.Do("click UIFighting/Gateslist/Gate#" + gate);
		Play.UntilShown("PopFightPanel/fighting");
		Play.Do("click PopFightPanel/fighting");
		Play.AutoBattle();
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/gold = ") || Play.Screen().Contains("UIPanelBattleFailed/spriteBG"), "battle result", 20000);
	}

	// A touch begins in one frame and ends in the next.
	static void Tap(string path)
	{
		Play.Do("tap " + path);
		UnityEngine.Internal.Player.Frame();
	}

	/// <summary>
	/// Played by hand (auto-battle off), the robot moves to a tapped tile and attacks the tapped
	/// enemies through the game's touch and ray code until the level is won.
	/// </summary>
	[Fact]
	public void ManualBattleIsWonByTapsOnTheMap()
	{
		Play.ToMainMenu("story3");
		GameMap.IsAIControl = false;
		Play.Do("click MainTable/btns/fightingBtn");
		Play.UntilShown("UIFighting/Gateslist/Gate#2");
		Play.Do("click UIFighting/Gateslist/Gate#2");
		Play.UntilShown("PopFightPanel/fighting");
		Play.Do("click PopFightPanel/fighting");
		Play.Until(() => Play.World().Contains("GameMapFB/PathRoot/Grid#23 at 5.5 0.1 1.5"), "the robot's reachable tiles");
		Tap("GameMapFB/PathRoot/Grid#23");
		Play.Until(() => Play.World().Contains("GameMapFB/GameCharactor/robot_striker at 5.5 0.0 1.5"), "moved to the tile");
		Play.Until(() =>
		{
			string enemy = Play.World().Split('\n').FirstOrDefault(l => l.Contains("/GameEnemy"));
			if (enemy != null)
				Tap(enemy.Substring(0, enemy.IndexOf(" at ")));
			return Play.Shows("UIPanelBattleSuccess/gold = ");
		}, "won by taps", 20000);
	}

	[Fact]
	public void ChosenLevelIsWonWithTheChangedTeamAndTheServerKeepsTheReward()
	{
		Play.ToMainMenu("story1");
		GameServer.Player p = Server("story1");
		config_level level = DataSet.GetLevel(1);
		Assert.Equal(level.gold, p.Item(GamePlayer.ITEM_GOLD_ID));
		Assert.Contains("MainTable/gold = " + level.gold, Play.Screen());

		Play.Do("click MainTable/btns/fightingBtn");
		Play.UntilShown("UIFighting/Gateslist/Gate#1/gatename = " + level.name);
		Play.Do("click UIFighting/Gateslist/Gate#1");
		Play.UntilShown("PopFightPanel/fighting");
		Play.Do("click PopFightPanel/group/slot0");
		Assert.Equal(0, PopFightPanel.Instance.rtid[0]);
		Play.Do("click PopFightPanel/list/Robot");
		Assert.Equal(p.Cards[0].Id, PopFightPanel.Instance.rtid[0]);
		Play.Do("click PopFightPanel/fighting");
		Play.AutoBattle();
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/gold = +" + level.gold), "second win", 20000);

		Assert.Equal(2 * level.gold, p.Item(GamePlayer.ITEM_GOLD_ID));
		Assert.Equal(2, p.Count[0]);
		Assert.Equal(p.Cards[0].Id, p.Group[0]);
		// The tutorial's exp took the new role to level 5, where the HUD shows the auto toggle.
		Assert.Equal(5, GamePlayer.LocalPlayer.level);
		Assert.Equal(level.playerExp, GamePlayer.LocalPlayer.exp);

		// The day's counts start again the next day.
		lock (GameServer.Program.World)
			p.EconomyDay = System.DateTime.Today.AddDays(-1);
		Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_CheckNewInfo, null);
		Play.Until(() => p.Count[0] == 0, "a new day's count");
	}

	[Fact]
	public void LockedLevelsAreRefusedALossKeepsNothingAndASweepTakesATicket()
	{
		Play.ToMainMenu("story2");
		GameServer.Player p = Server("story2");
		Play.Do("click MainTable/btns/fightingBtn");
		Play.UntilShown("UIFighting/Gateslist/Gate");

		// Normal levels have odd ids: 1-3 (id 5) is locked until 1-2 (id 3) is cleared; the gate does nothing.
		Play.Do("click UIFighting/Gateslist/Gate#3");
		Assert.Null(PopFightPanel.Instance);
		Fight(2);
		Assert.True(p.Score[2] > 0);
		Play.Until(() => { Play.Click("UIPanelBattleSuccess/btnReturn"); return Play.Screen().Contains("UIFighting/Gateslist/Gate"); }, "back to the levels");

		// Leaving 1-3 through the battle menu is a loss: no stars, stamina kept.
		int power = p.Item(GamePlayer.ITEM_PWOER_ID);
		Play.Do("click UIFighting/Gateslist/Gate#3");
		Play.UntilShown("PopFightPanel/fighting");
		Play.Do("click PopFightPanel/fighting");
		Play.Until(() => Play.Click("UIPanelHUD/btnMenu"), "battle menu");
		Play.Until(() => { Play.Click("UIPanelMenu/GameOver"); return p.BattleLevel == 0; }, "loss reported");
		Assert.Equal(0, p.Score[4]);
		Assert.Equal(power, p.Item(GamePlayer.ITEM_PWOER_ID));
		Play.UntilShown("UIFighting/Gateslist/Gate");

		// The tutorial's three stars and a ticket allow a sweep; the server refuses one of a level without them.
		Play.Do("click UIFighting/Gateslist/Gate#1");
		Play.UntilShown("PopFightPanel/btnquickattack");
		int gold = p.Item(GamePlayer.ITEM_GOLD_ID), level = p.Level;
		Play.Do("click PopFightPanel/btnquickattack");
		Play.UntilShown("PopQuickBattleGainPanel/onelistpanel/rewardsgold = X" + DataSet.GetLevel(1).gold);
		Assert.Equal(gold + DataSet.GetLevel(1).gold, p.Item(GamePlayer.ITEM_GOLD_ID));
		// The sweep's exp takes the role up a level, which gives that level's stamina.
		Assert.Equal(level + 1, p.Level);
		Assert.Equal(power - DataSet.GetLevel(1).power + DataSet.commander[level - 1].addPower, p.Item(GamePlayer.ITEM_PWOER_ID));
		Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_SweepLevel, new GameWorld.Msg_c2s_SweepLevel { levelId = 5 });
		Play.UntilShown(DataSet.GetErrorString("error_level_not_three_star"));
	}

	[Fact]
	public void EliteLevelOpensAfterItsNormalLevelAndItsAttemptsAreBoughtBack()
	{
		Play.ToMainMenu("story4");
		GameServer.Player p = Server("story4");
		int max = DataSet.world.instance_elite_max_battle_count;
		Play.Do("click MainTable/btns/fightingBtn");
		Play.UntilShown("UIFighting/Gateslist/Gate");
		Play.Do("click UIFighting/difbtn/elite");

		// Elite 1-1 (id 2) opens once normal 1-1 (id 1) is cleared and shows its attempts left today.
		Play.UntilShown("UIFighting/Gateslist/Gate#1/fighttimes = " + max + " left today");
		Fight(1);
		Assert.True(p.Score[1] > 0);
		Assert.Equal(1, p.Count[1]);
		Play.Until(() => { Play.Click("UIPanelBattleSuccess/btnReturn"); return Play.Screen().Contains("UIFighting/Gateslist/Gate"); }, "back to the levels");

		// With the day's attempts used, they are bought back for diamonds.
		int cost = DataSet.world.instance_elite_buy_cost[0];
		lock (GameServer.Program.World)
		{
			p.Count[1] = GamePlayer.LocalPlayer.count[1] = max;
			GameServer.Purse.Give(p.Account.Online, p, GamePlayer.ITEM_DIAMOND_ID, cost - p.Item(GamePlayer.ITEM_DIAMOND_ID));
		}
		Play.Until(() => GamePlayer.LocalPlayer.diamond == cost, "diamonds");
		Play.Do("click UIFighting/Gateslist/Gate#1");
		Play.UntilShown("PopFightPanel/resetbtn/btnBuyCount");
		Play.Do("click PopFightPanel/resetbtn/btnBuyCount");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.Until(() => p.Count[1] == 0 && p.LevelResetCount[1] == 1, "attempts bought back");
		Assert.Equal(0, p.Item(GamePlayer.ITEM_DIAMOND_ID));
		Play.UntilShown("PopFightPanel/timesday = Attempts left " + max + "/" + max);
	}

	[Fact]
	public void ALevelUpShowsItsPopupAndTheMenuKeepsRefreshing()
	{
		Play.ToMainMenu("leveler1");
		GameServer.Player p = Server("leveler1");
		int level = GamePlayer.LocalPlayer.level, power = GamePlayer.LocalPlayer.power;
		lock (GameServer.Program.World)
			GameServer.LevelHandler.AddPlayerExp(p.Account.Online, p, DataSet.commander[level - 1].exp - p.Exp);
		Play.UntilShown("UILevelUp/panel/robotlvmax/new = " + DataSet.commander[level].maxCard);
		Assert.Contains("UILevelUp/panel/power/old = " + power, Play.Screen());
		Play.UntilShown("MainTable/exp = 0/" + DataSet.commander[level].exp);
	}
}
