/*
 * End-to-end arena tests that drive the client through Play's scripted clicks, waits and screen
 * reads while checking the in-process server World, which they read and change only under its
 * lock. They cover ranked fights with their logs and replays, replay links shared in world chat,
 * live matches with their turn countdown, refusals when no fights are left or during a cooldown,
 * buying a fight, and the rank-swap rule. Each test starts with Play.Start and uses its own user
 * and rival names, because the World and DataSet stay shared across tests in the process.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one at a time, which these need because all of them use
/// the static World and the single client engine.
/// </summary>
[Collection("engine")]
public class ArenaTests
{
	static World W { get { return GameServer.Program.World; } }

	/// <summary>
	/// Returns null when no player of that name exists, since List.Find gives the default on no
	/// match.
	/// </summary>
	static Player ServerPlayer(string name)
	{
		lock (W)
			return W.Players.Find(p => p.Name == name);
	}

	static void Menu(string user)
	{
		Play.ToMainMenu(user);
		Play.Do("wait 2");
	}

	/// <summary>
	/// Another player of the server, made as a new role is: the arena's opponent.
	/// </summary>
	static Player Rival(string name)
	{
		// The rival is created straight in the World and never logs in, so it is only ever met as
		// an opponent.
		lock (W)
			return W.CreatePlayer(W.CreateAccount(name, "x", false), name, "", 1);
	}

	static ArenaFight OnServerFight(Player p)
	{
		// Matches the player on either side; with no match Find gives null and reading .Fight
		// throws a NullReferenceException.
		lock (W)
			return W.ArenaMatches.Find(m => m.Side(p) >= 0).Fight;
	}

	static void CloseDialog()
	{
		// Uses the green button when the dialog has one; otherwise a click on the dialog itself
		// closes it.
		Play.Do(Play.Screen().Contains("Dialog/btnRoot/btnGreen") ? "click Dialog/btnRoot/btnGreen" : "click Dialog");
	}

	/// <summary>
	/// The arena screen with its opponents; the slot that shows the named one.
	/// </summary>
	static int OpenArena(string opponent)
	{
		Play.Do("click MainTable/btns/jjcBtn");
		// The wait covers the panel instance, its loaded rank and the rival in the list, because
		// the returned slot index is used to build the "opponent" + slot paths.
		Play.Until(() => UIJJC.Instance != null && UIJJC.Instance.rank != null && UIJJC.Instance.opponent.Exists(o => o.name == opponent), "opponents");
		Play.Do("wait 1");
		return UIJJC.Instance.opponent.FindIndex(o => o.name == opponent);
	}

	static bool BattleOver()
	{
		string s = Play.Screen();
		// Either result panel ends the fight, since a fight can be won or lost.
		return s.Contains("UIPanelBattleFailed/spriteBG") || s.Contains("UIPanelBattleSuccess");
	}

	[Fact]
	public void ArenaFightIsRankedLoggedAndReplayed()
	{
		Play.Start();
		Player rival = Rival("rivalA");
		Menu("arena1");
		Player me = ServerPlayer("arena1");
		// Both ranks are read before the fight, so the rank rule can be checked after it.
		int myRank = me.ArenaRank, rivalRank = rival.ArenaRank;
		int slot = OpenArena("rivalA");
		Assert.Contains("UIJJCPanel/fighters/opponent" + slot + "/name = rivalA", Play.Screen());
		Assert.Contains("UIJJCPanel/rankforrewards = Your rank: " + myRank, Play.Screen());

		Play.Do("click UIJJCPanel/fighters/opponent" + slot + "/fightbtn");
		Play.Do("click UIJJCPanel/PopOpponentPanel/fightbtn");
		Play.Until(() => GameMap.Instance is GameMapArena, "arena map");
		Play.Until(BattleOver, "fight result", 6000);
		Play.Do("wait 2");
		Play.Do(Play.Screen().Contains("UIPanelBattleFailed") ? "click UIPanelBattleFailed/spriteBG" : "click UIPanelBattleSuccess/spriteBG");
		// One fight of the five allowed per day has been used, which shows that the server counted
		// it.
		Play.UntilShown("UIJJCPanel/lefttimes = Fights left today: 4/5");
		lock (W)
		{
			bool won = me.ArenaLogs[0].Victory;
			// The player has only this one log. For example, with myRank 10 and rivalRank 3, a win
			// gives me rank 3; a loss, or a rival with a worse rank, leaves me at 10.
			Assert.Equal(won && rivalRank < myRank ? rivalRank : myRank, me.ArenaRank);
			Assert.Single(rival.ArenaLogs);
			// The rival's log records the opposite outcome of the same fight.
			Assert.Equal(!won, rival.ArenaLogs[0].Victory);
		}
		Assert.Contains("UIJJCPanel/rankforrewards = Your rank: " + me.ArenaRank, Play.Screen());

		Play.Do("click UIJJCPanel/tabs/fightrecordbtn");
		Play.UntilShown("PopFightRecordPanel/list/recordRow/playername = rivalA");
		Play.Do("click UIJJCPanel/PopFightRecordPanel/list/recordRow/replaybtn");
		Play.UntilShown("UIPanelBattleVideo/btnExit");
		Assert.Contains("UIPanelBattleVideo/labelTargetName = rivalA", Play.Screen());
		Assert.True(me.ArenaLogs[0].Check);
	}

	[Fact]
	public void AReplaySharedToTheWorldChatIsAskedForFromItsLink()
	{
		Play.Start();
		Rival("rivalS");
		Menu("linker1");
		int slot = OpenArena("rivalS");
		Play.Do("click UIJJCPanel/fighters/opponent" + slot + "/fightbtn");
		Play.Do("click UIJJCPanel/PopOpponentPanel/fightbtn");
		Play.Until(BattleOver, "fight result", 6000);
		Play.Do("wait 2");
		Play.Do(Play.Screen().Contains("UIPanelBattleFailed") ? "click UIPanelBattleFailed/spriteBG" : "click UIPanelBattleSuccess/spriteBG");
		Play.UntilShown("UIJJCPanel/lefttimes = Fights left today: 4/5");
		Play.Do("click UIJJCPanel/tabs/fightrecordbtn");
		Play.UntilShown("PopFightRecordPanel/list/recordRow/sharebtn");
		Play.Do("click UIJJCPanel/PopFightRecordPanel/list/recordRow/sharebtn");
		Play.Do("click Dialog/btnRoot/btnGreen");
		// The shared replay arrives as a world chat line flagged as a video.
		Play.Until(() => PopCommunicationPanel.worldcommunicatelist.Exists(l => l.isvideo), "the shared line");
		Play.Do("click UIJJCPanel/PopFightRecordPanel/closebtn");
		Play.Do("click UIJJCPanel/backbtn");
		Play.UntilShown("MainTable/com/switchbtn");
		Play.Do("click MainTable/com/switchbtn");
		// The link names both sides of the fight, and clicking it asks the server for the replay.
		Play.UntilShown("lines/line/content2/videobtn/linkname = [linker1 vs rivalS]");
		Play.Do("click MainTable/com/bigcommunity/lines/line/content2/videobtn");
		// The server answers the link (114) with the replay.
		Play.UntilShown("UIPanelBattleVideo/btnExit");
	}

	[Fact]
	public void LiveMatchIsMadeLeftRemadeAndPlayedToItsEnd()
	{
		Play.Start();
		Rival("rivalB");
		Menu("arena2");
		Player me = ServerPlayer("arena2");
		// The battle's auto button shows from level 5.
		lock (W) me.Level = 5;
		GamePlayer.LocalPlayer.level = 5;
		Play.Do("click MainTable/btns/groupBtn");
		Play.UntilShown("UIPanelGroup/panel/start/btnSearch");
		Play.Do("click UIPanelGroup/panel/start/btnSearch");
		Play.UntilShown("UIPanelGroup/panel/searchNo/btnLeave");
		// Searching, leaving and then searching again checks that a left match can be made again.
		Play.Do("click UIPanelGroup/panel/searchNo/btnLeave");
		Play.UntilShown("Dialog/labelText = You left the match.");
		CloseDialog();
		Play.Do("click UIPanelGroup/panel/start/btnSearch");
		Play.UntilShown("Dialog/labelText = An opponent was found.");
		Player other;
		lock (W)
			other = W.ArenaMatches.Find(m => m.Side(me) == 0).Players[1];
		// The sum of both win counts should rise by exactly one when the match ends, as checked at
		// its close.
		int wins = me.ArenaWinCount + other.ArenaWinCount;
		Assert.Contains("searchOk/member/labelName = " + other.Name, Play.Screen());

		Play.Do("click Dialog/btnRoot/btnGreen");
		// An idle turn passes to the other side once arena2_action_time is over.
		float actionTime = DataSet.world.arena2_action_time;
		// The shared DataSet is restored in the finally block, so that later tests get the normal
		// turn time even if this wait fails.
		DataSet.world.arena2_action_time = 1;
		try
		{
			Play.Do("click UIPanelGroup/panel/searchOk/btnReadyStart");
			Play.Until(() => GameMap.Instance is GameMapArena2, "live map");
			Play.Until(() => OnServerFight(me).Tuns > 1, "idle turn passed");
		}
		finally
		{
			DataSet.world.arena2_action_time = actionTime;
		}
		Play.UntilShown("UIPanelHUD/Control");
		// The auto button plays the rest of the match, so it can reach its end.
		Play.Do("click UIPanelHUD/Control");
		Play.Until(BattleOver, "live result", 6000);
		lock (W)
		{
			// The finished match is removed from the World.
			Assert.DoesNotContain(W.ArenaMatches, m => m.Side(me) >= 0);
			Assert.Equal(wins + 1, me.ArenaWinCount + other.ArenaWinCount);
		}
	}

	/// <summary>
	/// Played by hand: the first turn passes idle and the server-played side closes in; the robot walks up
	/// to it and attacks, which ends its action and the turn and restarts the countdown as a Wait does.
	/// </summary>
	[Fact]
	public void ALiveTurnEndedByAnAttackStartsAFullCountdown()
	{
		Play.Start();
		Rival("rivalT");
		Menu("liveturn");
		Player me = ServerPlayer("liveturn");
		// Turning AI control off leaves the local side to the test's taps.
		GameMap.IsAIControl = false;
		Play.Do("click MainTable/btns/groupBtn");
		Play.UntilShown("UIPanelGroup/panel/start/btnSearch");
		Play.Do("click UIPanelGroup/panel/start/btnSearch");
		Play.UntilShown("Dialog/labelText = An opponent was found.");
		Play.Do("click Dialog/btnRoot/btnGreen");
		// Only the first, idle turn is short.
		float actionTime = DataSet.world.arena2_action_time;
		DataSet.world.arena2_action_time = 1;
		try
		{
			Play.Do("click UIPanelGroup/panel/searchOk/btnReadyStart");
			// The time is restored as soon as the fight exists, so only the first turn is short.
			Play.Until(() => OnServerFight(me) != null, "fight begun");
		}
		finally
		{
			DataSet.world.arena2_action_time = actionTime;
		}
		// The wait also requires the map's ID to equal the server fight's MapId.
		Play.Until(() => GameMap.Instance is GameMapArena2 && GameMap.Instance.GetID() == OnServerFight(me).MapId, "live map");
		GameMapArena2 map = (GameMapArena2)GameMap.Instance;
		int firstTurn = map.Tuns;
		string tile = null;
		// The wait needs three things at once: the grid tile at 6.5 0.1 3.5, the turn after the
		// first, and the local camp to play with no pending actions.
		Play.Until(() => (tile = Play.World().Split('\n').FirstOrDefault(l => l.Contains("PathRoot/Grid") && l.EndsWith(" at 6.5 0.1 3.5"))) != null
			&& map.Tuns == firstTurn + 1 && map.PlayCamp == map.LocalPlayerGroup.id && map.actions.Count == 0, "the robot's second turn");
		// The tap target is the object path, which is the part of the line before " at ".
		Play.Do("tap " + tile.Substring(0, tile.IndexOf(" at ")));
		Play.Until(() => Play.World().Contains("GameCharactor#1/robot_striker at 6.5") && map.actions.Count == 0, "next to the other robot");
		// The time left is recorded before the attack; a later, larger value shows that the
		// countdown restarted.
		float left = map.operator_time;
		Play.Do("tap GameMapArena2/GameCharactor#2");
		Play.Until(() => OnServerFight(me).Tuns == 3, "the turn ended by the attack");
		Play.Until(() => map.operator_time > left, "countdown restarted", 300);
	}

	/// <summary>
	/// The server refuses a fight with no fights left today and one during the cooldown; buying a fight
	/// and ending the cooldown cost diamonds the new player lacks. The countdown restarts from each cooldown
	/// the server sends.
	/// </summary>
	[Fact]
	public void ArenaRefusesFightsWithoutAttemptsOrDuringCooldown()
	{
		Play.Start();
		Rival("rivalC");
		Menu("arena3");
		Player me = ServerPlayer("arena3");
		// Setting the count to the daily maximum uses up every fight for the day.
		lock (W) me.ArenaBattleCount = DataSet.world.arena_max_battle_count;
		OpenArena("rivalC");
		// Slot 0 is enough here because the server refuses the fight whoever the opponent is.
		Play.Do("click UIJJCPanel/fighters/opponent0/fightbtn");
		Play.Do("click UIJJCPanel/PopOpponentPanel/fightbtn");
		Play.UntilShown("Dialog/labelText = No arena fights left today.");
		CloseDialog();
		Play.Do("click UIJJCPanel/buybtn");
		Play.UntilShown("Dialog/btnRoot/btnGreen");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown("Dialog/labelText = Not enough diamonds.");
		CloseDialog();

		lock (W)
		{
			me.ArenaBattleCount = 0;
			// A five-minute cooldown is set while fights remain, so the refusal that follows comes
			// from the cooldown alone.
			me.ArenaCDEnd = System.DateTime.Now.AddMinutes(5);
		}
		Play.Do("click UIJJCPanel/backbtn");
		Play.UntilShown("MainTable/btns/jjcBtn");
		OpenArena("rivalC");
		Play.Do("click UIJJCPanel/fighters/opponent0/fightbtn");
		Play.Do("click UIJJCPanel/PopOpponentPanel/fightbtn");
		Play.UntilShown("Dialog/labelText = The arena is cooling down.");
		CloseDialog();
		Play.Do("click UIJJCPanel/resetbtn");
		Play.UntilShown("Dialog/btnRoot/btnGreen");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown("Dialog/labelText = Not enough diamonds.");
		CloseDialog();
		// A minute counted down on the screen, then a team change brings the server's cooldown again.
		Play.Do("wait 1800");
		Play.Do("click UIJJCPanel/groupsetbtn");
		Play.UntilShown("PopSetGroupPanel/savegroupbtn");
		Play.Do("click PopSetGroupPanel/savegroupbtn");
		// After about a minute of a five-minute cooldown, the time sent by the server reads
		// 00:04:xx.
		Play.UntilShown("UIJJCPanel/cdtime = Next fight in 00:04:");
		lock (W)
		{
			// Nothing was fought: the count is still 0, there are no logs, and the cooldown is
			// still running.
			Assert.Equal(0, me.ArenaBattleCount);
			Assert.Empty(me.ArenaLogs);
			Assert.True(me.ArenaCDEnd > System.DateTime.Now);
		}
	}

	/// <summary>
	/// A bought fight shows at once: the purchases left and today's fights come from the synced player and member.
	/// </summary>
	[Fact]
	public void ABoughtFightShowsAtOnce()
	{
		Play.Start();
		Rival("rivalD");
		Menu("arena4");
		Player me = ServerPlayer("arena4");
		lock (W)
		{
			me.ArenaBattleCount = DataSet.world.arena_max_battle_count;
			// The player gets exactly the diamonds for the first purchase.
			Purse.Give(me.Account.Online, me, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.arean_buy_num_cost_diamond[0]);
		}
		OpenArena("rivalD");
		Play.UntilShown("UIJJCPanel/vipbuycut = Purchases left today: 1/1");
		Play.Do("click UIJJCPanel/buybtn");
		Play.UntilShown("Dialog/btnRoot/btnGreen");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown("Dialog/labelText = Bought.");
		Assert.Contains("UIJJCPanel/vipbuycut = Purchases left today: 0/1", Play.Screen());
		// The bought fight brings today's count down from the maximum by one.
		Assert.Equal(DataSet.world.arena_max_battle_count - 1, GamePlayer.LocalPlayer.ArenaMember.arenaBattleCountToday);
	}

	/// <summary>
	/// Only a win over a better rank swaps the ranks; each side keeps at most MAX_LOG_COUNT logs.
	/// </summary>
	[Fact]
	public void OnlyAWinOverABetterRankSwapsRanks()
	{
		Play.Start();
		Player a = Rival("rankA"), b = Rival("rankB");
		ArenaVideo v = new ArenaVideo();
		lock (W)
		{
			int ra = a.ArenaRank, rb = b.ArenaRank;
			// Neither of the first two results moves the ranks. The third, a win by b, swaps them,
			// so a held the better rank. For example, with ra 5 and rb 6, a ends at 6 and b at 5,
			// and their logs show shifts of 1 and −1.
			Arena.Result(W, b, a, false, v);
			Arena.Result(W, a, b, true, v);
			Assert.Equal((ra, rb), (a.ArenaRank, b.ArenaRank));
			Arena.Result(W, b, a, true, v);
			Assert.Equal((rb, ra), (a.ArenaRank, b.ArenaRank));
			Assert.Equal((rb - ra, ra - rb), (a.ArenaLogs[^1].RankShift, b.ArenaLogs[^1].RankShift));
			// Both players already hold three logs, so MAX_LOG_COUNT more results push past the
			// limit, and the counts must stay capped.
			for (int i = 0; i < GameArenaMember.MAX_LOG_COUNT; i++)
				Arena.Result(W, a, b, false, v);
			Assert.Equal(GameArenaMember.MAX_LOG_COUNT, a.ArenaLogs.Count);
			Assert.Equal(GameArenaMember.MAX_LOG_COUNT, b.ArenaLogs.Count);
		}
	}
}
