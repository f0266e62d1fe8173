/*
 * Tests union features end to end. Each test starts at the main menu under its own account name
 * and sets up server state directly while holding the World lock. It then drives the client UI
 * with Play commands and checks both the screen text and the server's objects. The helpers create
 * other players and unions on the server, add members at a given rank, open the union screen, and
 * pick a management entry by its label. One test shortens the static DeclarePeriod and restores it
 * in a finally block, so later tests see the usual value.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The union jobs from the main menu. Other accounts and unions are made in the server's state.
[Collection("engine")]
public class UnionTests
{
	/// <summary>
	/// The World object also serves as the lock that the tests take around their server reads and
	/// writes.
	/// </summary>
	static World W { get { return GameServer.Program.World; } }

	/// <summary>
	/// Runs f while holding the World lock and returns its result, so a single server query or
	/// change made from the test is done under the same lock as the other server access in these
	/// tests.
	/// </summary>
	static T OnServer<T>(Func<T> f)
	{
		lock (W)
			return f();
	}

	static Player Me()
	{
		return OnServer(() => W.Players.Find(p => p.Name == GamePlayer.LocalPlayer.name));
	}

	static Player Other(string name)
	{
		// Creates another participant only in server state, as an account and a player with the
		// same name; no client logs in for it here.
		return OnServer(() => W.CreatePlayer(W.CreateAccount(name, "x", false), name, string.Empty, 0));
	}

	static Union NewUnion(Player commander, string name)
	{
		// Creates the union on the server under the lock, with a fixed icon name.
		Union u = OnServer(() => UnionHandler.NewUnion(W, commander, name, "union_icon_2", string.Empty));
		// When the commander has no online client, there is nothing on the client to wait for, so
		// the union is returned at once.
		if (commander.Account.Online != null)
			Play.Until(() => GameUnion.Instance != null && GameUnion.Instance.name == name, "union object");
		return u;
	}

	static void Join(Union u, Player p, GameUnion.LevelType rank)
	{
		// Adds the player directly as a member at the given rank, with no request or acceptance;
		// callers wait for GameUnion.Instance themselves when the player is the local one.
		lock (W)
			UnionHandler.AddMember(W, u, p, (int)rank);
	}

	static void OpenUnion(string shown)
	{
		Play.Do("click MainTable/btns/unionBtn");
		// The expected text depends on whether the player already belongs to a union: the union1
		// screen when not, partunion2 when so.
		Play.UntilShown(shown);
	}

	// The management menu's entries are clones of one row: the entry is picked by its text, as
	// `screen` shows it (btn#1, btn#2...).
	static void Manage(string entry)
	{
		Play.Do("click partunion2/managebtn");
		// Waits until the wanted entry's text appears before searching the screen for its row.
		Play.Until(() => Play.Screen().Contains("/name = " + entry), entry);
		// Takes the row's path, the part before "/name = ", and clicks it; for the line
		// ".../list/btn#2/name = Members" the click goes to ".../list/btn#2".
		string line = Play.Screen().Split('\n').First(l => l.Contains("UnionManagementBtns/list/btn") && l.EndsWith("/name = " + entry));
		Play.Do("click " + line.Substring(0, line.IndexOf("/name = ")));
		Play.Do("wait 1");
	}

	[Fact]
	public void APlayerCreatesAUnionAndDismissesIt()
	{
		Play.ToMainMenu("unionc1");
		Player me = Me();
		// Adds exactly the creation price in diamonds; the later check for zero diamonds relies on
		// the account holding none before this.
		lock (W)
			Purse.Give(me.Account.Online, me, GamePlayer.ITEM_DIAMOND_ID, DataSet.world.union_create_diamond);
		OpenUnion("union1/createbtn = [button]");
		Play.Do("click union1/createbtn");
		Play.Do("type partcreateunionpanel/unionname Iron Wolves");
		Play.Do("click partcreateunionpanel/confirmbtn");
		Play.UntilShown("partunion2/unionname = Iron Wolves");
		// Waits until the creator appears as Commander in the member list before checking the
		// server.
		Play.UntilShown("members/member/memberposition = Commander");
		lock (W)
		{
			Assert.Equal("Iron Wolves", me.Union.Name);
			Assert.Equal((int)GameUnion.LevelType.Commander, me.Union.Find(me.Id).Rank);
			Assert.Equal(0, me.Item(GamePlayer.ITEM_DIAMOND_ID));
		}

		// Dismissing takes the management entry, then the panel's confirm, then the dialog's green
		// button.
		Manage("Dismiss union");
		Play.Do("click partdissolvepanel/confirmbtn");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.UntilShown("Dialog/labelText = The union has been dismissed.");
		Assert.Null(GameUnion.Instance);
		// The union must be gone from the server's list as well as from the client.
		Assert.Null(OnServer(() => W.Unions.Find(u => u.Name == "Iron Wolves")));
	}

	[Fact]
	public void APlayerFindsAUnionByItsIdAndAsksToJoin()
	{
		Play.ToMainMenu("uniona1");
		Union u = NewUnion(Other("Xenia"), "Night Owls");
		// A second union makes the search have to narrow the list down.
		NewUnion(Other("Yannick"), "Day Larks");
		// Waiting for the other union's row shows that the list is filled before the search.
		OpenUnion("union1/list/union/unionname = Day Larks");
		// Searches by the union's Guid, not by its name.
		Play.Do("type union1/searchinput " + u.Guid);
		Play.Do("click union1/searchbtn");
		// The search counts as done only when exactly one union row remains and that row is Night
		// Owls.
		Play.Until(() => Play.Screen().Split('\n').Count(l => l.Contains("list/union/unionname = ")) == 1 && Play.Screen().Contains("union/unionname = Night Owls"), "search result");
		Play.Do("wait 1");
		Play.Do("click union1/list/union/joinbtn");
		Player me = Me();
		// The request is kept on the server in the union's Asks; the button's label then turns to
		// Applied.
		Play.Until(() => OnServer(() => u.Asks.Contains(me)), "request kept");
		Play.UntilShown("union/joinbtn/Label = Applied");
	}

	[Fact]
	public void TheCommanderAcceptsARequestPromotesAndSetsTheNotice()
	{
		Play.ToMainMenu("unionm1");
		Player me = Me();
		Union u = NewUnion(me, "Steel Hawks");
		Player bruno = Other("Bruno");
		lock (W)
			u.Asks.Add(bruno);
		OpenUnion("partunion2/unionname = Steel Hawks");

		Manage("Join requests");
		Play.UntilShown("applicant/applicantname = Bruno");
		Play.Do("click applicant/state1/acceptbtn");
		// Acceptance is checked on the server: Bruno's Union becomes this union.
		Play.Until(() => OnServer(() => bruno.Union == u), "accepted");
		Play.Do("click partapplicantpanel/backbtn");
		Play.UntilShown("members/member/membername = Bruno");

		Manage("Members");
		// One promotion of the accepted member is expected to give the Captain rank, as the checks
		// below show.
		Play.Do("click membercontrol/state1/uppositionbtn");
		Play.UntilShown("Dialog/labelText = Rank changed.");
		Play.UntilShown("members/member/memberposition = Captain");
		Assert.Equal((int)GameUnion.LevelType.Captain, OnServer(() => u.Find(bruno.Id).Rank));
		// The rank dialog is closed before the panel's back button is clicked.
		Play.Do("click Dialog");
		Play.Do("click partmembermanagepanel/backbtn");

		Manage("Notice");
		Play.Do("type partalternoticepanel/input Meet at dawn");
		Play.Do("click partalternoticepanel/confirmbtn");
		Play.UntilShown("partunion2/unionnotice = Meet at dawn");
		Assert.Equal("Meet at dawn", OnServer(() => u.Notice));
	}

	[Fact]
	public void AMemberDepositsGoldAndPostsARobotToTheBarracks()
	{
		Play.ToMainMenu("unionk1");
		Player me = Me();
		Union u = NewUnion(me, "Gold Fist");
		lock (W)
			Purse.Give(me.Account.Online, me, GamePlayer.ITEM_GOLD_ID, 5000 - me.Item(GamePlayer.ITEM_GOLD_ID));
		OpenUnion("partunion2/unionname = Gold Fist");
		Manage("Bank");
		Play.Do("type bank/input 1200");
		Play.Do("click bank/savebtn");
		Play.UntilShown("bank/lableGold = Union gold: 1200");
		lock (W)
		{
			Assert.Equal(1200, u.Gold);
			Assert.Equal(3800, me.Item(GamePlayer.ITEM_GOLD_ID));
		}
		Play.Do("click bank/closebtn");

		// Posts the first robot in the barracks list to the first slot, which then shows its
		// robotback button.
		Play.Do("click partunion2/barracksbtn");
		Play.UntilShown("partbarrackspanel/list/robot/name");
		Play.Do("click partbarrackspanel/list/robot");
		Play.Do("click piece1/robotset");
		Play.UntilShown("piece1/robotback = [button]");
		// The mercenary in the member's first slot holds the player's first card.
		Assert.Equal(me.Cards[0], OnServer(() => u.Find(me.Id).Mercenaries[0].Card));
	}

	[Fact]
	public void TheCommanderDeclaresWarOnALandAndChecksItsMap()
	{
		Play.ToMainMenu("uniont1");
		Player me = Me();
		Union u = NewUnion(me, "Red Lances");
		lock (W)
			u.Gold = 1000;
		OpenUnion("partunion2/unionname = Red Lances");
		Play.Do("click partunion2/battlesbtn");
		// The first land row is the level named by the first id in UnionLandIDList.
		Play.UntilShown("lands/land/landname = " + DataSet.GetLevel(DataSet.UnionLandIDList()[0]).name);
		Play.Do("click lands/land");
		Play.UntilShown("op1/fightbtn = [button]");
		Play.Do("click op1/fightbtn");
		Play.UntilShown("Dialog/labelText = War declared.");
		Land land = OnServer(() => W.GetLand(DataSet.UnionLandIDList()[0]));
		lock (W)
		{
			Assert.Same(u, land.Declarer);
			Assert.Equal(1000 - land.DeclareGold, u.Gold);
		}

		// Check map must load the land's level scene and create a GameMapUnionCheck.
		Play.Do("click btnCheckMap");
		Play.Until(() => UnityEngine.Object.FindObjectOfType<GameMapUnionCheck>() != null, "union check map");
		Assert.Equal(DataSet.GetLevel(land.LevelId).staticMap, Application.loadedLevelName);
	}

	/// <summary>
	/// The bidding and then the placing time pass: the bidder's robot beats the empty land, which its
	/// union then holds, and the war's log reaches the member and replays as a union battle.
	/// </summary>
	[Fact]
	public void ADeclaredWarEndsWithAnOwnerAndALog()
	{
		Play.ToMainMenu("unionw1");
		Player me = Me();
		Union u = NewUnion(me, "War Hounds");
		Land land = OnServer(() => W.GetLand(DataSet.UnionLandIDList()[1]));
		TimeSpan period = UnionHandler.DeclarePeriod;
		// DeclarePeriod is static and shared by all the tests. It is cut to two seconds so that
		// the bidding and placing times pass within this test, and the finally block restores it.
		UnionHandler.DeclarePeriod = TimeSpan.FromSeconds(2);
		try
		{
			lock (W)
			{
				u.Gold = 1000;
				// Posts the player's first card as a mercenary, so there is a robot to place in
				// the war.
				u.Find(me.Id).Mercenaries[0] = new Mercenary { Owner = u.Find(me.Id), Card = me.Cards[0], Posted = DateTime.Now };
			}
			OpenUnion("partunion2/unionname = War Hounds");
			Play.Do("click partunion2/battlesbtn");
			Play.UntilShown("lands/land#2/landname");
			Play.Do("click lands/land#2");
			Play.UntilShown("op1/fightbtn = [button]");
			Play.Do("click op1/fightbtn");
			Play.UntilShown("Dialog/labelText = War declared.");
			lock (W)
			{
				// After the declaration, the mercenary is placed by hand in the land's first slot
				// for this land's level and marked for the war.
				Mercenary m = u.Find(me.Id).Mercenaries[0];
				m.LevelId = land.LevelId;
				m.DeclareWar = true;
				land.Slots[0] = m;
			}
			// The log reaching the client, within 6000, shows that both periods ran out and the
			// war was fought.
			Play.Until(() => GameUnion.Instance.logs.Count == 1 && GameUnion.Instance.logs[0] != null, "war log pushed", 6000);
		}
		finally
		{
			UnionHandler.DeclarePeriod = period;
		}
		lock (W)
		{
			// The bidder now owns the land, the declaration is cleared, the log records a victory,
			// and the robot in slot 0 stands guard.
			Assert.Same(u, land.Owner);
			Assert.Null(land.Declarer);
			Assert.True(u.Logs[0].Victory);
			Assert.True(land.Slots[0].Guard);
		}
		Play.Do("click Dialog");
		Play.Do("click partunion2/salarybtn");
		// The war's record names ui_gwzl as its player; replaying it must load a GameMapUnion.
		Play.UntilShown("RecordPanel/list/record/playername = " + DataSet.text("ui_gwzl"));
		Play.Do("click RecordPanel/list/record/replaybtn");
		Play.Until(() => UnityEngine.Object.FindObjectOfType<GameMapUnion>() != null, "war replay");
	}

	/// <summary>
	/// Another member's barracks robot, hired for a story level, fights beside the team; its price
	/// goes from the hirer's gold to the robot's earnings.
	/// </summary>
	[Fact]
	public void AHiredUnionRobotFightsBesideTheTeamForItsPrice()
	{
		Play.ToMainMenu("unionh1");
		Player me = Me();
		Player hank = Other("Hank");
		Union u = NewUnion(hank, "Hired Guns");
		// The local player joins Hank's union as a Soldier, so Hank's posted robot belongs to
		// another member.
		Join(u, me, GameUnion.LevelType.Soldier);
		Play.Until(() => GameUnion.Instance != null, "union object");
		Mercenary m = new Mercenary { Owner = u.Find(hank.Id), Card = hank.Cards[0], Posted = DateTime.Now };
		// The price is computed from the same Mercenary object that is then posted, so the
		// expected cost matches what the server charges for it.
		int price = UnionHandler.Price(m), gold;
		lock (W)
		{
			u.Find(hank.Id).Mercenaries[0] = m;
			Purse.Give(me.Account.Online, me, GamePlayer.ITEM_GOLD_ID, price);
			// Gold is read after the price is given, so gold minus price is what should remain
			// after the hire.
			gold = me.Item(GamePlayer.ITEM_GOLD_ID);
		}
		Play.Do("click MainTable/btns/fightingBtn");
		Play.UntilShown("UIFighting/Gateslist/Gate#1");
		Play.Do("click UIFighting/Gateslist/Gate#1");
		Play.UntilShown("PopFightPanel/frirt");
		Play.Do("click PopFightPanel/frirt");
		Play.UntilShown("PopFightPanel/list/UnionRobot");
		Play.Do("click PopFightPanel/list/UnionRobot");
		// The hired robot's card id goes into team slot 5.
		Assert.Equal(m.Card.Id, PopFightPanel.Instance.rtid[5]);
		Play.Do("click PopFightPanel/fighting");
		// Starting the fight first asks the player to confirm the hire cost, formatted from
		// ui_hire_cost_1 with the price.
		Play.UntilShown("Dialog/labelText = " + string.Format(DataSet.text("ui_hire_cost_1"), price));
		Play.Do("click Dialog/btnRoot/btnGreen");
		// In the battle, the hired robot is the local player's character that has no card.
		Play.Until(() => GameMap.Instance is GameMapFB && GameMap.Instance.aStar._actors.OfType<GameCharactor>().Any(c => c.card == null && c.player == GamePlayer.LocalPlayer), "the hired robot in the battle");
		lock (W)
		{
			Assert.Equal(gold - price, me.Item(GamePlayer.ITEM_GOLD_ID));
			// The whole price moves from the hirer's gold to the mercenary's AttackerMoney.
			Assert.Equal(price, m.AttackerMoney);
		}
	}

	[Fact]
	public void AMemberLeavesTheUnionFromTheSettings()
	{
		Play.ToMainMenu("unionl1");
		Player me = Me();
		Union u = NewUnion(Other("Yuri"), "Blue Moon");
		Join(u, me, GameUnion.LevelType.Soldier);
		Play.Until(() => GameUnion.Instance != null, "union object");
		// Leaving goes through the settings panel, which names the player's union.
		Play.Do("click MainTable/set");
		Play.UntilShown("stui/playerunionbelong = Union: Blue Moon");
		Play.Do("click stui/outunionbtn");
		Play.UntilShown("Dialog/labelText = You have left the union.");
		Assert.Null(GameUnion.Instance);
		lock (W)
		{
			Assert.Null(me.Union);
			// The player must be gone both from its own Union reference and from the union's
			// member lookup.
			Assert.Null(u.Find(me.Id));
		}
	}

	[Fact]
	public void CreatingIsRefusedForAnEmptyOrTakenNameOrTooFewDiamonds()
	{
		Play.ToMainMenu("unionr1");
		NewUnion(Other("Zed"), "Taken Name");
		OpenUnion("union1/createbtn = [button]");
		Play.Do("click union1/createbtn");
		// Each case types a name, confirms, and expects its error dialog: an empty name, the name
		// of Zed's union, and a fresh name with no diamonds given.
		foreach (var (name, error) in new[] { ("", "error_union_name_empty"), ("Taken Name", "error_union_name_exists"), ("Fresh Name", Purse.NOT_ENOUGH) })
		{
			Play.Do("type partcreateunionpanel/unionname " + name);
			Play.Do("click partcreateunionpanel/confirmbtn");
			Play.UntilShown("Dialog/labelText = " + DataSet.GetErrorString(error));
			// Closes the error dialog so the next name can be typed into the same panel.
			Play.Do("click Dialog");
		}
		// No attempt may leave the player in a union or create a union named Fresh Name.
		Assert.Null(Me().Union);
		Assert.Null(OnServer(() => W.Unions.Find(u => u.Name == "Fresh Name")));
	}

	[Fact]
	public void ACaptainMayNotPromoteASoldierToItsOwnRank()
	{
		Play.ToMainMenu("unionp1");
		Player me = Me();
		Union u = NewUnion(Other("Cora"), "Grey Wolves");
		Player dex = Other("Dex");
		// The local player is a Captain and Dex a Soldier, so promoting Dex would raise him to the
		// promoter's own rank, and the server refuses it.
		Join(u, me, GameUnion.LevelType.Captain);
		Join(u, dex, GameUnion.LevelType.Soldier);
		Play.Until(() => GameUnion.Instance != null, "union object");
		OpenUnion("partunion2/unionname = Grey Wolves");
		Manage("Members");
		Play.UntilShown("membercontrol/state1/uppositionbtn = [button]");
		Play.Do("click membercontrol/state1/uppositionbtn");
		Play.UntilShown("Dialog/labelText = " + DataSet.GetErrorString("error_union_no_rank"));
		// Dex's rank must still be Soldier after the refusal.
		Assert.Equal((int)GameUnion.LevelType.Soldier, OnServer(() => u.Find(dex.Id).Rank));
	}
}
