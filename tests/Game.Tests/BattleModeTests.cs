using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle modes of the main menu: event dungeons, defense, world boss, mirror levels, relics
/// floors and star trade, each from its menu button to its battle and result.
/// </summary>
[Collection("engine")]
public class BattleModeTests
{
	static Player Menu(string user)
	{
		Play.ToMainMenu(user);
		Play.Until(() => MainTable.Instance != null && MainTable.Instance.btns[0].GetComponent<UIEventListener>() != null, "main menu");
		return GameServer.Program.World.FindPlayerByName(user);
	}

	static void Give(Player p, int item, int count)
	{
		lock (GameServer.Program.World)
			Purse.Give(p.Account.Online, p, item, count);
		Play.Until(() => GamePlayer.LocalPlayer.Package.ItemNumber(item) == p.Item(item), "item " + item);
	}

	/// <summary>
	/// Clicks the group panel's first robot into the team and sends it.
	/// </summary>
	static void TeamGo()
	{
		Play.Until(() => PopSetGroupPanel.Instance != null && PopSetGroupPanel.Instance.robotObj.Count > 0, "team setup");
		Play.Do("click PopSetGroupPanel/list/robot");
		Play.Do("click PopSetGroupPanel/savegroupbtn");
	}

	/// <summary>
	/// Leaves the battle's result panel until the mode's screen shows again.
	/// </summary>
	static void Return(string shown)
	{
		Play.Until(() =>
		{
			UnityEngine.Internal.Player.Command("click UIPanelBattleSuccess/btnReturn", new System.IO.StringWriter());
			return Play.Screen().Contains(shown);
		}, shown);
		UnityEngine.Internal.Player.Frame();
	}

	/// <summary>
	/// The first event dungeon's first difficulty, entered with the team.
	/// </summary>
	static void EnterEvent()
	{
		Play.Do("click btns/carbonBtn");
		Play.UntilShown("UICarbonPanel/cards/carbon");
		Play.Until(() => GamePlayer.LocalPlayer.activity_open_state[0], "event open");
		Play.Do("click UICarbonPanel/cards/carbon");
		Play.UntilShown("popdifpanel/dif0");
		Play.Do("click popdifpanel/dif0");
		TeamGo();
	}

	[Fact]
	public void EventDungeonIsEnteredWithATeamAndItsAttemptsAreCounted()
	{
		Player p = Menu("carbon1");
		EnterEvent();
		Play.Until(() => Application.loadedLevelName == DataSet.GetActivityLevel(1).static_map, "event battle scene");
		Assert.Equal(1, p.ActivityBattleCount[0]);
		Play.AutoBattle();
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/gold = "), "event battle won", 20000);
		Play.Until(() => p.Item(21) == 2, "reward kept");
	}

	[Fact]
	public void EventDungeonWithoutAttemptsLeftIsRefused()
	{
		Player p = Menu("carbon2");
		lock (GameServer.Program.World)
			p.ActivityBattleCount[0] = GamePlayer.ACTIVITY_MAX_BATTLE_COUNT;
		EnterEvent();
		Play.UntilShown("Dialog/labelText = No attempts left today.");
		Assert.Equal(GamePlayer.ACTIVITY_MAX_BATTLE_COUNT, p.ActivityBattleCount[0]);
		Assert.Equal(0, p.ModeLevel);
	}

	/// <summary>
	/// A defense goes on past its third wave, also when it was left at a wave's prompt and resumed, and
	/// ends after the 15 that its screen draws: Fight turns off. The robot is raised to level 15 so that one robot lasts all the waves.
	/// </summary>
	[Fact]
	public void DefenseWavesAreFoughtAndEachClearedWaveRewardedOnce()
	{
		Player p = Menu("defense1");
		lock (GameServer.Program.World)
			p.Cards[0].Level = GamePlayer.LocalPlayer.Package.cards[0]._level = 15;
		Play.Do("click btns/defenseBtn");
		Play.UntilShown("PopVFightChoiceDifficultyPanel/dif0");
		Play.Do("click PopVFightChoiceDifficultyPanel/dif0");
		Play.UntilShown("UIVFightingPanel/setgroup6");
		Play.Do("click UIVFightingPanel/fightbtn");
		Play.UntilShown("Dialog/labelText = Set your team first.");
		Play.Do("click Dialog");
		Play.Do("click UIVFightingPanel/setgroup6");
		Play.UntilShown("PopVFightingSetGroup6/list/robot");
		Play.Do("click PopVFightingSetGroup6/list/robot");
		Play.Do("click PopVFightingSetGroup6/confirm");
		Play.Do("click UIVFightingPanel/fightbtn");
		Play.Until(() => Application.loadedLevelName == DataSet.GetDefense(1).static_map, "defense battle scene");
		Play.AutoBattle();
		// Left at the second wave's prompt, the defense is resumed from its screen and goes on.
		Play.UntilShown("Dialog/labelText = Wave 2 is coming. Go on?");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown("UIVFightingPanel/fightbtn = [button]");
		Play.Do("click UIVFightingPanel/fightbtn");
		Play.Until(() => GameMap.Instance is GameMapDefense, "defense resumed");
		Play.Until(() =>
		{
			if (Play.Screen().Contains("Dialog/btnRoot/btnRed"))
				Play.Do("click Dialog/btnRoot/btnRed");
			return p.DefPassed == GamePlayer.MAX_DEF_LEVEL_COUNT;
		}, "every wave cleared", 30000);
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/btnReturn"), "defense won");
		Return("UIVFightingPanel/gates/gate2");
		Play.UntilShown("UIVFightingPanel/fightbtn = [button off]");
		int gold = p.Item(GamePlayer.ITEM_GOLD_ID);
		Play.Do("click UIVFightingPanel/gates/gate2");
		Play.Until(() => p.DefBattleReward[2], "third wave's reward kept");
		Play.UntilShown("popvfightrewardpanel/goldnum = X" + DataSet.defLevelMap[1][2].gold);
		Play.Do("click UIVFightingPanel/getall");
		Play.UntilShown("Dialog/labelText = All rewards went to your storage.");
		Play.Until(() => p.DefBattleReward[0] && p.DefBattleReward[1], "the other waves' rewards kept");
		lock (GameServer.Program.World)
			Assert.Equal(gold + DataSet.defLevelMap[1].Sum(w => w.gold), p.Item(GamePlayer.ITEM_GOLD_ID));
	}

	/// <summary>
	/// The boss button shows once the relics screen's guide has been seen; its panel opens ready to fight.
	/// </summary>
	static void OpenBoss()
	{
		Play.Do("click MainTable/relicsbtn");
		Play.UntilShown("UIRelics/backbtn");
		Play.Do("click UIRelics/backbtn");
		Play.Until(() => Play.Screen().Contains("MainTable/worldbossbtn"), "boss button");
		Play.Until(() => !Play.Click("UIGuide/mask"), "boss guide read");
		Play.Do("click MainTable/worldbossbtn");
		Play.UntilShown("UIWorldBossPanel/cdtime = Ready to fight");
	}

	[Fact]
	public void WorldBossIsAttackedAsAReplayAndTheDamageRanked()
	{
		Player p = Menu("bosses1");
		OpenBoss();
		Play.Do("click UIWorldBossPanel/challengebtn");
		TeamGo();
		Play.Until(() => Application.loadedLevelName == DataSet.world.world_boss_static_map, "boss battle scene");
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/btnReturn"), "boss fight over", 20000);
		int damage = GameServer.Program.World.BossDamage[p];
		Assert.True(damage > 0);
		Return("UIWorldBossPanel/mydamage = " + damage);
		Play.UntilShown("UIWorldBossPanel/rank/rankrow/name = bosses1");
		Play.Do("click UIWorldBossPanel/challengebtn");
		Play.UntilShown("Spend " + DataSet.world.world_boss_reset_cd_diamond + " diamonds to end the cooldown?");
	}

	/// <summary>
	/// Auto-attack, once bought, attacks with the team when the cooldown is over; a rank row shows
	/// that team in its five slots.
	/// </summary>
	[Fact]
	public void BossAutoAttackAddsDamageAndTheRankRowShowsTheTeam()
	{
		Player p = Menu("bosses2");
		// The only row of the rank list: other tests' damage on the same boss is cleared.
		lock (GameServer.Program.World)
			GameServer.Program.World.BossDamage.Clear();
		Give(p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.world_boss_auto_atk_cost_diamond);
		OpenBoss();
		Play.Do("click UIWorldBossPanel/autobtn");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown("Dialog/labelText = Auto attack is on.");
		Play.Do("click Dialog");
		Play.Until(() => { lock (GameServer.Program.World) return GameServer.Program.World.BossDamage.ContainsKey(p); }, "auto attack");
		Play.UntilShown("UIWorldBossPanel/rank/rankrow/name = bosses2");
		Play.Do("click UIWorldBossPanel/rank/rankrow/groupviewbtn");
		Play.UntilShown("UIWorldBossPanel/detailbub/playername = bosses2");
		DetailBubble team = UIWorldBoss.Instance.detailbub;
		Assert.True(team.kuang[0].gameObject.activeSelf);
		Assert.Equal(p.Cards[0].Level, team.showlevel[0].number);
		Assert.False(team.kuang[1].gameObject.activeSelf);
		lock (GameServer.Program.World)
			p.AutoBoss = false;
	}

	/// <summary>
	/// The mirror screen with a super robot given to the new player and chosen.
	/// </summary>
	static Player MirrorScreen(string user, int card)
	{
		Player p = Menu(user);
		lock (GameServer.Program.World)
			Social.GiveCard(p.Account.Online, p, card, 1);
		Play.Until(() => GamePlayer.LocalPlayer.Package.cards.Count == 2, "super robot");
		Play.Do("click MainTable/supermirrorbtn");
		Play.UntilShown("UISuperMirrorPanel/icons/icon");
		Play.Do("click UISuperMirrorPanel/icons/icon");
		return p;
	}

	[Fact]
	public void MirrorLevelOfASuperRobotRewardsItsPrizes()
	{
		Player p = MirrorScreen("mirror1", 3);
		Play.Do("click UISuperMirrorPanel/fightbtn");
		Play.Until(() => PopSetGroupPanel.Instance != null && PopSetGroupPanel.Instance.rtid != null, "team setup");
		Play.Do("click PopSetGroupPanel/savegroupbtn");
		Play.Until(() => Application.loadedLevelName == DataSet.GetMirrorLevel(1).static_map, "mirror battle scene");
		Assert.Equal(0, p.MirrorLeft);
		Play.AutoBattle();
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/gold = "), "mirror battle won", 20000);
		Play.Until(() => p.Item(DataSet.GetMirrorLevel(1).prob_item_1) == 1, "prize kept");
		Return("UISuperMirrorPanel/todaycount = 0 times");
		Play.Do("click UISuperMirrorPanel/icons/icon");
		Play.Do("click UISuperMirrorPanel/buybtn");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown(DataSet.text(Purse.NOT_ENOUGH));
		// A bought attempt turns the fight button on again for the robot still picked.
		Play.Do("click Dialog");
		Give(p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.mirror_system_buy_ticket_cost[0]);
		Play.Do("click UISuperMirrorPanel/buybtn");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown("UISuperMirrorPanel/fightbtn = [button]");
	}

	/// <summary>
	/// Leaving the mirror battle through the menu reports the loss (PassMirrorLevel): the battle is
	/// over on the server and nothing is won.
	/// </summary>
	[Fact]
	public void MirrorLevelLeftEarlyReportsTheLoss()
	{
		Player p = MirrorScreen("mirror2", 12);
		Play.Do("click UISuperMirrorPanel/fightbtn");
		Play.Until(() => PopSetGroupPanel.Instance != null && PopSetGroupPanel.Instance.rtid != null, "team setup");
		Play.Do("click PopSetGroupPanel/savegroupbtn");
		Play.Until(() => Play.Click("UIPanelHUD/btnMenu"), "battle menu");
		Play.Until(() => { Play.Click("UIPanelMenu/GameOver"); return p.MirrorLevel == 0; }, "loss reported");
		Play.UntilShown("UISuperMirrorPanel/todaycount = 0 times");
		Assert.Equal(0, p.Item(DataSet.GetMirrorLevel(DataSet.GetCard(12).mirror_level_id).prob_item_1));
	}

	/// <summary>
	/// The wish slider dragged halfway asks for grade 5 and pays its diamonds, not the top grade's.
	/// </summary>
	[Fact]
	public void MirrorWishIsMadeAtTheGradeTheSliderIsSetTo()
	{
		Player p = MirrorScreen("mirror3", 3);
		Give(p, GamePlayer.ITEM_DIAMOND_ID, 1000);
		int diamonds = p.Item(GamePlayer.ITEM_DIAMOND_ID);
		Play.Do("click UISuperMirrorPanel/blessbtn");
		Play.Do("type UISuperMirrorPanel/popblesspanel/bar 50%");
		Play.UntilShown("UISuperMirrorPanel/popblesspanel/costshow = " + DataSet.GetMirrorBless(5).diamond);
		Play.Do("click UISuperMirrorPanel/popblesspanel/confirmbtn");
		Play.Until(() => p.MirrorBless == 5, "wish of grade 5");
		Assert.Equal(diamonds - DataSet.GetMirrorBless(5).diamond, p.Item(GamePlayer.ITEM_DIAMOND_ID));
	}

	[Fact]
	public void RelicFloorIsFoughtForAKeyAndClearedOnAWin()
	{
		Player p = Menu("relics1");
		Play.Do("click MainTable/relicsbtn");
		Play.UntilShown("UIRelics/challengebtn/Label = Enter");
		Play.Do("click UIRelics/challengebtn");
		Assert.Equal(10, p.Item(GamePlayer.ITEM_ID_YS));
		lock (GameServer.Program.World)
			Purse.Give(p.Account.Online, p, GamePlayer.ITEM_ID_YS, -10);
		TeamGo();
		Play.UntilShown("Not enough keys.");
		Give(p, GamePlayer.ITEM_ID_YS, 1);
		Play.Do("click Dialog");
		Play.Do("click PopSetGroupPanel/savegroupbtn");
		Play.Until(() => Application.loadedLevelName == DataSet.world.wk_static_map, "relics battle scene");
		Play.Until(() => p.WkState[0] == 1, "floor 1 cleared", 20000);
		Play.UntilShown("UIPanelBattleSuccess/gold = +" + DataSet.wk[0].gold);
		Return("UIRelics/floortitle = Floor 2");
	}

	/// <summary>
	/// From level 50 a cleared floor is swept for stamina (its item and crystals), then the floors
	/// are reset for diamonds.
	/// </summary>
	[Fact]
	public void Level50SweepsClearedRelicFloorsThenResetsThem()
	{
		Player p = Menu("relics2");
		config_wk floor = DataSet.wk[0];
		lock (GameServer.Program.World)
		{
			p.Level = GamePlayer.LocalPlayer.level = 50;
			p.WkState[0] = GamePlayer.LocalPlayer.wk_state[0] = 1;
		}
		int power = p.Item(GamePlayer.ITEM_PWOER_ID);
		Play.Do("click MainTable/relicsbtn");
		Play.UntilShown("UIRelics/cagain/challengeagainbtn/Label = Sweep");
		Play.Do("click UIRelics/cagain/challengeagainbtn");
		Play.UntilShown("PopQuickBattleGainPanel");
		Assert.Equal(1, p.WkCount[0]);
		Assert.Equal(floor.item_num, p.Item(floor.item_id));
		Assert.Equal(power - floor.power, p.Item(GamePlayer.ITEM_PWOER_ID));
		Play.UntilShown("UIRelics/cagain/challengeagainbtn/Label = Reset");

		Give(p, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.wk_reset_diamond - p.Item(GamePlayer.ITEM_DIAMOND_ID));
		Play.Do("click UIRelics/cagain/challengeagainbtn");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.Until(() => p.WkState[0] == 0 && p.WkCount[0] == 0, "floors reset");
		Assert.Equal(0, p.Item(GamePlayer.ITEM_DIAMOND_ID));
		Play.UntilShown("UIRelics/cagain/challengeagainbtn/Label = Sweep");
	}

	/// <summary>
	/// Another player's flying ship is found and raided; then the player's own ship, crewed for the
	/// search, takes off and counts its time left down with game time.
	/// </summary>
	[Fact]
	public void StarTradeShipIsRaidedForPartOfItsCargo()
	{
		Player p = Menu("trade1");
		Player other;
		lock (GameServer.Program.World)
		{
			other = GameServer.Program.World.CreatePlayer(GameServer.Program.World.CreateAccount("trader2", "x", false), "Trader2", "", 1);
			other.Planes[0].Cards[0] = other.Cards[0].Id;
			other.Planes[0].Gold = 1000;
			other.Planes[0].LandAt = System.DateTime.Now.AddHours(1);
			p.Cards[0].Level = 40;
		}
		Give(p, GamePlayer.ITEM_GOLD_ID, 500);
		Play.Do("click btns/tradeBtn");
		Play.UntilShown("UITradePanel/setgroupbtn");
		Play.Do("click UITradePanel/setgroupbtn");
		TeamGo();
		Play.Until(() => p.Planes[0].Cards[0] != 0 && PopSetGroupPanel.Instance == null, "ship's team");
		Play.Do("click UITradePanel/searchbtn");
		Play.UntilShown("robboatpanel/boatname = Trader2*Cargo Ship");
		Play.Do("click robboatpanel/robbtn");
		Play.Until(() => Application.loadedLevelName == DataSet.world.star_trade_static_map, "raid battle scene");
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/gold = "), "raid won", 20000);
		Assert.Equal(800, other.Planes[0].Gold);
		Play.UntilShown("UIPanelBattleSuccess/gold = +200");
		Return("UITradePanel/flybtn");
		Play.Do("click UITradePanel/flyrecordbtn");
		Play.UntilShown("UITradePanel/flyrecordpanel/list/record/playername = Trader2");
		lock (GameServer.Program.World)
		{
			// The raid starts the search prices again, as the client's count does.
			Assert.Equal(0, p.SearchCount);
			Assert.True(Assert.Single(p.Planes[0].Logs).Victory);
			Assert.False(Assert.Single(other.Planes[0].Logs).Victory);
		}
		Play.Do("click UITradePanel/flyrecordpanel/btnback");
		GamePlane plane = GamePlayer.LocalPlayer.Planes[0];
		Play.Do("click UITradePanel/flybtn");
		Play.Until(() => plane.flyTime > 0, "take-off");
		int left = plane.flyTime;
		Play.Until(() => plane.flyTime <= left - 2, "time left falls with game time");
	}
}
