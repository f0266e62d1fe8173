/*
 * Drives the game client, as a player would, through the robot, pilot, laboratory, gem, handbook
 * and fusion screens of a fresh role, then checks the outcome on the server's player record. Each
 * test makes a new account through Play.ToMainMenu, may seed items or cards directly on the
 * server, and waits until the client's package agrees before clicking. Server state is read and
 * written under a lock on the world, since the server's accept thread runs alongside the test. The
 * tests share the "engine" collection, so they run one after another over the same static engine
 * and game state.
 */
using GameServer;
using Xunit;

// The robot, pilot and item jobs from the main menu. After the tutorial level a role holds 200 gold,
// card 1 (Striker, pilot Ray) and the level's drops: items 22 (Long Rifle), 41 and 48 (Heavy Rifle).
[Collection("engine")]
public class RobotTests
{
	/// <summary>
	/// The player is found by role name, which Play.ToMainMenu types as the user name, so the two
	/// always match.
	/// </summary>
	static Player ToMainMenu(string user)
	{
		Play.ToMainMenu(user);
		return GameServer.Program.World.FindPlayerByName(user);
	}

	/// <summary>
	/// Items the server hands the player (as a reward would), pushed to the client.
	/// </summary>
	static void Give(Player p, int item, int count)
	{
		// The count is changed on the server, then the client is awaited until its package shows
		// the same number; clicks that follow rely on the item already being in the client's
		// storage.
		lock (GameServer.Program.World)
			Purse.Give(p.Account.Online, p, item, count);
		Play.Until(() => GamePlayer.LocalPlayer.Package.ItemNumber(item) == p.Item(item), "item " + item);
	}

	/// <summary>
	/// The level-up tab button stands for the factory having opened; the wait for shown proves the
	/// chosen tab has loaded its content.
	/// </summary>
	static void ToFactory(string tab, string shown)
	{
		Play.Do("click MainTable/btns/factoryBtn");
		Play.UntilShown("UIFactory/btns/uplvBtn");
		Play.Do("click UIFactory/btns/" + tab);
		Play.UntilShown(shown);
	}

	/// <summary>
	/// The dialog must show exactly this text; any other message makes the wait fail after its
	/// frame limit, with the screen printed.
	/// </summary>
	static void CloseDialog(string text)
	{
		Play.UntilShown("Dialog/labelText = " + text);
		Play.Do("click Dialog");
	}

	[Fact]
	public void ExpPillsLevelTheRobotUp()
	{
		Player p = ToMainMenu("robot1");
		Give(p, 44, 1);
		ToFactory("uplvBtn", "uplvpanel/pills/pill2/use = [button]");
		Play.Do("click uplvpanel/pills/pill2/use");
		// The server's level is awaited first; the HP label then proves the client redrew the
		// factory for the new level.
		Play.Until(() => p.Cards[0].Level == 6, "level 6 on the server");
		Play.UntilShown("UIFactory/attributes/hp = HP 1250");
		lock (GameServer.Program.World)
		{
			Assert.Equal(6, p.Cards[0].Level);
			// The one item given is consumed, so its count is back to 0.
			Assert.Equal(0, p.Item(44));
		}
	}

	[Fact]
	public void APartsDropGuideListsItsLevel()
	{
		Player p = ToMainMenu("robotguide");
		Give(p, 49, 1);
		Play.Do("click MainTable/btns/laboratoryBtn");
		Play.Do("click UILaboratory/tabs/equipTab");
		Play.UntilShown("UILaboratory/movepanel/list/Grid/Props");
		Play.Do("click UILaboratory/movepanel/list/Grid/Props");
		Play.Do("click UILaboratory/poppanels/equipment/parts/eq0/piece");
		config_level level = DataSet.GetLevel(DataSet.GetItem(49).level1);
		// The guide's first line names the chapter and section of the level that the item's config
		// gives as level1.
		Play.UntilShown("PopDropGuidePanel/lines/line0/position = Chapter " + level.chapter + "-" + level.section);
		// That level is not cleared yet: no sweep from the guide.
		Assert.Contains("PopDropGuidePanel/lines/line0/jump = [button off]", Play.Screen());
		// Only one source line is listed for this part.
		Assert.DoesNotContain("lines/line1", Play.Screen());
	}

	[Fact]
	public void SkillPointsAreRefilledAndASkillLearnt()
	{
		Player p = ToMainMenu("robot2");
		Give(p, GamePlayer.ITEM_DIAMOND_ID, 10);
		// A skill goes no higher than its robot's level.
		lock (GameServer.Program.World)
		{
			p.Cards[0].Level = 2;
			CardHandler.SyncCard(p.Account.Online, p, p.Cards[0]);
		}
		// SyncCard pushes the changed card to the client; without this wait the skill panel could
		// still show the old level.
		Play.Until(() => GamePlayer.LocalPlayer.Package.cards[0].level() == 2, "robot level 2");
		ToFactory("skillBtn", "skillpanel/skillpoints = ");
		// With no skill points the level-up button offers the refill first.
		Play.Do("click skillpanel/skills/skill3/uplevel");
		Play.Do("click Dialog/btnRoot/btnGreen");
		CloseDialog("Bought.");
		Play.UntilShown("skillpanel/skillpoints = Skill points: full");
		Play.Do("click skillpanel/skills/skill3/uplevel");
		// After the level-up the panel shows the next level's gold cost, 150.
		Play.UntilShown("skillpanel/costs/gold3/Label = 150");
		lock (GameServer.Program.World)
		{
			// The row clicked, skill3, is checked as the card's Skill1. The refill took all 10
			// diamonds, the level-up used one point of the refilled pool (9 left) and 100 of the
			// 200 gold.
			Assert.Equal(2, p.Cards[0].Skill1.Level);
			Assert.Equal(9, p.Item(GamePlayer.ITEM_ID_SKILL_POINT));
			Assert.Equal(0, p.Item(GamePlayer.ITEM_DIAMOND_ID));
			Assert.Equal(100, p.Item(GamePlayer.ITEM_GOLD_ID));
		}
	}

	[Fact]
	public void EquipmentIsPutOnAndReplaced()
	{
		Player p = ToMainMenu("robot3");
		ToFactory("equipBtn", "equippanel/slots/slot0 = [button]");
		Play.Do("click equippanel/slots/slot0");
		Play.Do("click PopPanel/list/Equipment");
		Play.Do("click PopPanel/btnequip");
		// Slot 0 starts empty, so the first piece listed is put on without the replace prompt.
		Play.UntilShown("equippanel/slots/slot0/name = Long Rifle");
		// The Long Rifle is worn now: the Heavy Rifle is the only piece left for the slot.
		Play.Do("click equippanel/slots/slot0");
		Play.Do("click PopPanel/list/Equipment");
		Play.Do("click PopPanel/btnequip");
		// Putting a piece on an occupied slot asks for confirmation through the replace panel.
		Play.Do("click UIReplacePanel/confirm");
		Play.UntilShown("equippanel/slots/slot0/name = Heavy Rifle");
		lock (GameServer.Program.World)
		{
			// Replacing sends the Long Rifle (22) back to storage and takes the only Heavy Rifle
			// (48) out of it.
			Assert.Equal(48, p.Cards[0].Equips[0]);
			Assert.Equal(1, p.Item(22));
			Assert.Equal(0, p.Item(48));
		}
		// The worn piece, picked at the panel's top, is taken off.
		Play.Do("click equippanel/slots/slot0");
		Play.Do("click PopPanel/equipedbtn");
		Play.Do("click PopPanel/btnequip");
		// Taking off empties the slot (0) and returns the Heavy Rifle to storage.
		Play.Until(() => { lock (GameServer.Program.World) return p.Cards[0].Equips[0] == 0 && p.Item(48) == 1; }, "piece taken off");
	}

	[Fact]
	public void ARobotEvolvesAndGainsAStar()
	{
		Player p = ToMainMenu("robot4");
		Give(p, GamePlayer.ITEM_GOLD_ID, 2800);
		Give(p, 52, 1);
		Give(p, 27, 10);
		ToFactory("evolveBtn", "evolvepanel/notice = Evolve into Striker Mk II");
		// The first click evolves the card to a new base, and the notice then moves to the star
		// upgrade; the second click adds that star.
		Play.Do("click evolvepanel/btnevolve");
		Play.UntilShown("evolvepanel/notice = Upgrade to 2 stars");
		Play.UntilShown("UIRobotComparison/frame/name = Striker Mk II");
		// The HP shown after the evolution equals the new card's maxhp and differs from the HP
		// before it.
		int hp = UIFactory.Instance.card.maxhp();
		Assert.Contains("UIRobotComparison/frame/after/hp = " + hp, Play.Screen());
		Assert.DoesNotContain("UIRobotComparison/frame/before/hp = " + hp, Play.Screen());
		Play.Do("click UIRobotComparison/frame/backbtn");
		Play.Do("click evolvepanel/btnevolve");
		Play.UntilShown("evolvepanel/notice = Upgrade to 3 stars");
		Assert.Contains("UIFactory/name = Striker Mk II", Play.Screen());
		lock (GameServer.Program.World)
		{
			// Base 11 is Striker Mk II at 2 stars; the 2800 gold given plus the tutorial's 200
			// make the 3000 that both steps use up, with item 52 and the ten of item 27.
			Assert.Equal(11, p.Cards[0].BaseId);
			Assert.Equal(2, p.Cards[0].Star);
			Assert.Equal(0, p.Item(52));
			Assert.Equal(0, p.Item(27));
			Assert.Equal(0, p.Item(GamePlayer.ITEM_GOLD_ID));
		}
	}

	[Fact]
	public void APilotIsTrainedAndPromoted()
	{
		Player p = ToMainMenu("robotpilot");
		Give(p, GamePlayer.ITEM_GOLD_ID, 800);
		Give(p, GamePlayer.ITEM_DIAMOND_ID, 90);
		Play.Do("click MainTable/pilotsbtn");
		Play.Do("click UIPilotPanel/developbtn");
		Play.Do("click developvaluepanel/ste1/developbtn");
		// The one-key cost shown equals the 90 diamonds given, so after it the player holds none.
		Play.UntilShown("developvaluepanel/ste1/diamondcost = 90");
		Play.Do("click developvaluepanel/ste1/onekeybtn");
		Play.Do("click Dialog/btnRoot/btnGreen");
		// Promotion is offered only once the training has filled; the button turning on is the
		// sign.
		Play.UntilShown("developvaluepanel/ste2/UpGradeBtn = [button]");
		Play.Do("click developvaluepanel/ste2/UpGradeBtn");
		CloseDialog("Promoted!");
		Assert.Contains("UIPilotPanel/pilot/degree = Rank 2", Play.Screen());
		lock (GameServer.Program.World)
		{
			// The rank rises to 2 and Res goes back to 0; the 1000 gold (800 given plus 200) and
			// the 90 diamonds are all spent.
			Assert.Equal(2, p.Cards[0].Driver.Level);
			Assert.Equal(0, p.Cards[0].Driver.Res);
			Assert.Equal(0, p.Item(GamePlayer.ITEM_GOLD_ID));
			Assert.Equal(0, p.Item(GamePlayer.ITEM_DIAMOND_ID));
		}
	}

	/// <summary>
	/// A pilot skill becomes its next skill (the table's `to`) for its pilot points (`kills`),
	/// refused with too few.
	/// </summary>
	[Fact]
	public void APilotSkillBecomesItsNextSkillForPilotPoints()
	{
		Player p = ToMainMenu("robotpp");
		int skill, cost;
		lock (GameServer.Program.World)
			skill = p.Cards[0].Driver.Skill1.BaseId;
		// The cost comes from the skill's kills; one short is given first, so with kills 5 the
		// player holds 4, is refused, then gets the fifth and spends all 5.
		cost = DataSet.GetSkill(skill).kills;
		Give(p, GamePlayer.ITEM_ID_PP, cost - 1);
		Play.Do("click MainTable/pilotsbtn");
		Play.UntilShown("UIPilotPanel/skills/skill0/cost = PP" + cost);
		Play.Do("click UIPilotPanel/skills/skill0/uplvbtn");
		CloseDialog("Not enough items.");
		Give(p, GamePlayer.ITEM_ID_PP, 1);
		Play.Do("click UIPilotPanel/skills/skill0/uplvbtn");
		CloseDialog("Level up!");
		// The name shown is that of the skill the old one's `to` points at.
		Play.UntilShown("UIPilotPanel/skills/skill0/name = " + DataSet.GetSkill(DataSet.GetSkill(skill).to).name);
		lock (GameServer.Program.World)
		{
			Assert.Equal(DataSet.GetSkill(skill).to, p.Cards[0].Driver.Skill1.BaseId);
			Assert.Equal(0, p.Item(GamePlayer.ITEM_ID_PP));
		}
	}

	[Fact]
	public void AnExpChipUsedInTheLaboratoryRaisesTheLeadRobot()
	{
		Player p = ToMainMenu("robotchip");
		Give(p, 24, 1);
		Play.Do("click MainTable/btns/laboratoryBtn");
		Play.Do("click UILaboratory/movepanel/threepanel/storage/tabs/props");
		Play.Do("click UILaboratory/movepanel/list/Grid/Props");
		Play.UntilShown("poppanels/storage/name = Exp Chip");
		Play.Do("click UILaboratory/poppanels/storage/btnuse");
		CloseDialog("Used.");
		lock (GameServer.Program.World)
		{
			// Only Cards[0] is checked: the chip went to the first robot.
			Assert.Equal(3, p.Cards[0].Level);
			Assert.Equal(0, p.Item(24));
		}
	}

	[Fact]
	public void AnItemIsSoldAndTwoPartsCompounded()
	{
		Player p = ToMainMenu("robotlab");
		// Gold totals 700 with the tutorial's 200; the sale and the compound together bring it to
		// 300.
		Give(p, GamePlayer.ITEM_GOLD_ID, 500);
		Give(p, 27, 1);
		Give(p, 49, 2);
		Play.Do("click MainTable/btns/laboratoryBtn");
		Play.Do("click UILaboratory/movepanel/threepanel/storage/tabs/parts");
		Play.Do("click UILaboratory/movepanel/list/Grid/Props");
		Play.Do("click UILaboratory/poppanels/storage/btnsale");
		CloseDialog("Sold.");
		Play.Do("click UILaboratory/tabs/equipTab");
		Play.Do("click UILaboratory/movepanel/list/Grid/Props");
		// The two parts given are exactly the 2/2 the recipe asks for.
		Play.UntilShown("poppanels/equipment/parts/eq0/num = 2/2");
		Play.Do("click UILaboratory/poppanels/equipment/btncompound");
		CloseDialog("Compounded.");
		Play.UntilShown("poppanels/equipment/num = Owned: 2");
		lock (GameServer.Program.World)
		{
			Assert.Equal(0, p.Item(27));
			Assert.Equal(0, p.Item(49));
			// The tutorial's Heavy Rifle and the compounded one make the 2 owned.
			Assert.Equal(2, p.Item(48));
			Assert.Equal(300, p.Item(GamePlayer.ITEM_GOLD_ID));
		}
	}

	[Fact]
	public void ADiamondPackIsUsedAndBladeMadeFromItsFragments()
	{
		Player p = ToMainMenu("robotpack");
		Give(p, 26, 1);
		Give(p, 28, 20);
		Play.Do("click MainTable/btns/laboratoryBtn");
		Play.Do("click UILaboratory/movepanel/threepanel/storage/tabs/props");
		// The #1 suffix picks the row numbered 1 among the rows of that name, the one the next
		// line expects to be the Diamond Pack.
		Play.Do("click UILaboratory/movepanel/list/Grid/Props#1");
		Play.UntilShown("poppanels/storage/name = Diamond Pack");
		Play.Do("click UILaboratory/poppanels/storage/btnuse");
		CloseDialog("Used.");
		Play.Do("click UILaboratory/tabs/partsTab");
		Play.Do("click UILaboratory/movepanel/list/Grid/Props");
		// Exactly the 20 fragments given meet the 20 needed, so the compound button works.
		Play.UntilShown("poppanels/parts/num = Owned: 20/20");
		Play.Do("click UILaboratory/poppanels/parts/btncompound");
		Play.UntilShown("PopGetRobotPanel2/robot/name = Blade");
		lock (GameServer.Program.World)
		{
			Assert.Equal(0, p.Item(26));
			// The pack's arg1 equals the diamonds now held; Blade is checked as base 2 in the card
			// list.
			Assert.Equal(DataSet.GetItem(26).arg1, p.Item(GamePlayer.ITEM_DIAMOND_ID));
			Assert.Contains(p.Cards, c => c.BaseId == 2);
		}
	}

	[Fact]
	public void AGemIsSetInTheHeavyRifle()
	{
		Player p = ToMainMenu("robotgem");
		Give(p, 50, 1);
		lock (GameServer.Program.World)
		{
			// The Heavy Rifle is taken out of storage as it is put straight into slot 0, and the
			// card is synced so the client sees it worn.
			Purse.Pay(p.Account.Online, p, 48, 1);
			p.Cards[0].Equips[0] = 48;
			CardHandler.SyncCard(p.Account.Online, p, p.Cards[0]);
		}
		Play.Until(() => GamePlayer.LocalPlayer.Package.cards[0].GetEquipID(0) == 48, "the Heavy Rifle worn");
		Play.Do("click MainTable/diambtn");
		Play.Do("click UIDiamondSystemPanel/holes/hole0");
		Play.Do("click CrystalBagPanel/list/Grid/Props");
		Play.Do("click Dialog/btnRoot/btnGreen");
		CloseDialog("Gem set.");
		// The gem id 50 sits in the first hole of slot 0 on both the client and the server.
		Assert.Equal(50, GamePlayer.LocalPlayer.Package.cards[0].slots[0].diamonds[0]);
		lock (GameServer.Program.World)
		{
			Assert.Equal(50, p.Cards[0].Slots[0][0]);
			Assert.Equal(0, p.Item(50));
		}
	}

	[Fact]
	public void TheHandbookOpensOnARobot()
	{
		Play.ToMainMenu("robotbook");
		Play.Do("click MainTable/handbookbtn");
		// The role owns a single robot at this point, hence 1 collected.
		Play.UntilShown("HandBookPanel/collect = Collected 1/5");
		Play.Do("click HandBookPanel/types/type1");
		Play.UntilShown("HandBookPanel/grade/name = Mass Production");
		Play.Do("click HandBookPanel/list/Grid/Card");
		Play.UntilShown("HandBookDetailPanel/robotname = Striker");
		Assert.Contains("HandBookDetailPanel/pilot/name = Ray", Play.Screen());
		// A weapon that leaves its target no counterattack says so in its tip, and no more.
		DataSet.GetSkill(DataSet.GetCard(1).skill1).cant_counterattack = 1;
		Play.Do("press HandBookDetailPanel/weapons/skill1");
		Play.UntilShown("PanelTip/labelText = Missile Barrage");
		Assert.Contains(DataSet.text("client_gamecard_skill_19"), Play.Screen());
		Assert.DoesNotContain(DataSet.text("client_gamecard_skill_18"), Play.Screen());
	}

	/// <summary>
	/// Striker and a Blade the server hands over are fused into Titan from the handbook.
	/// </summary>
	static void FuseIntoTitan(Player p)
	{
		// The 4800 given plus the tutorial's 200 make the 5000 gold the fusion uses up.
		Give(p, GamePlayer.ITEM_GOLD_ID, 4800);
		lock (GameServer.Program.World)
			CardHandler.AddCard(p.Account.Online, p, 2);
		// Card 2 is the Blade; the fusion screen needs both robots in the client's package.
		Play.Until(() => GamePlayer.LocalPlayer.Package.cards.Count == 2, "the second robot");
		Play.Do("click MainTable/handbookbtn");
		Play.Do("click HandBookPanel/btnjinhua");
		Play.UntilShown("UIPanelSuperEvolution/materials/card1/count = 1/1");
		Play.Do("click UIPanelSuperEvolution/btnSuperEvolution");
		Play.UntilShown("PopGetRobotPanel2/robot/name = Titan");
	}

	[Fact]
	public void TwoRobotsAreFusedBySuperEvolution()
	{
		Player p = ToMainMenu("robotfuse");
		FuseIntoTitan(p);
		lock (GameServer.Program.World)
		{
			// Both robots are consumed: one card is left, base 12 (Titan).
			Assert.Equal(12, Assert.Single(p.Cards).BaseId);
			Assert.Equal(0, p.Item(GamePlayer.ITEM_GOLD_ID));
		}
	}

	/// <summary>
	/// Striker, the ship's crew, is fused away: the crew drops it and the trade screen opens with
	/// working buttons.
	/// </summary>
	[Fact]
	public void AFusedRobotLeavesTheShipCrewAndTheTradeScreenOpens()
	{
		Player p = ToMainMenu("robotcrew");
		lock (GameServer.Program.World)
		{
			// Striker is set as the ship's first crew and synced, so the fusion has a crewed robot
			// to remove.
			p.Planes[0].Cards[0] = p.Cards[0].Id;
			PlaneHandler.Sync(p.Account.Online, p, p.Planes[0]);
		}
		Play.Until(() => GamePlayer.LocalPlayer.Planes[0].cards[0] != 0, "Striker on the ship");
		FuseIntoTitan(p);
		// The get-robot panel, the fusion screen and the handbook are closed in turn to reach the
		// main menu.
		Play.Do("click PopGetRobotPanel2/state1");
		Play.Do("click UIPanelSuperEvolution/btnClose");
		Play.Do("click HandBookPanel/backbtn");
		Play.Do("click MainTable/btns/tradeBtn");
		Play.UntilShown("UITradePanel/setgroupbtn");
		Play.Do("click UITradePanel/setgroupbtn");
		Play.UntilShown("PopSetGroupPanel/list/robot/name = Titan");
		// The crew slot is emptied (0) on the client and on the server.
		Assert.Equal(0, GamePlayer.LocalPlayer.Planes[0].cards[0]);
		lock (GameServer.Program.World)
			Assert.Equal(0, p.Planes[0].Cards[0]);
	}

	[Fact]
	public void WithTooLittleGoldTrainingAndCompoundingAreRefused()
	{
		Player p = ToMainMenu("robotpoor");
		Give(p, 49, 2);
		Play.Do("click MainTable/pilotsbtn");
		Play.Do("click UIPilotPanel/developbtn");
		// The tutorial's 200 gold is too little for a training.
		Play.Do("click developvaluepanel/ste1/developbtn");
		CloseDialog("Not enough money.");
		Play.Do("click developvaluepanel/closebtn");
		Play.Do("click UIPilotPanel/backbtn");
		Play.Do("click MainTable/btns/laboratoryBtn");
		Play.Do("click UILaboratory/tabs/equipTab");
		Play.Do("click UILaboratory/movepanel/list/Grid/Props");
		Play.Do("click UILaboratory/poppanels/equipment/btncompound");
		CloseDialog("Not enough money.");
		lock (GameServer.Program.World)
		{
			// Nothing changed: no training value, both parts kept, the tutorial's single Heavy
			// Rifle and its 200 gold untouched.
			Assert.Equal(0, p.Cards[0].Driver.Res);
			Assert.Equal(2, p.Item(49));
			Assert.Equal(1, p.Item(48));
			Assert.Equal(200, p.Item(GamePlayer.ITEM_GOLD_ID));
		}
	}

	[Fact]
	public void TheStorageAllTabListsEveryItemButCurrency()
	{
		Player p = ToMainMenu("robotstore");
		Give(p, 27, 1);
		Play.Do("click MainTable/btns/laboratoryBtn");
		Play.Do("click UILaboratory/movepanel/threepanel/storage/tabs/props");
		Play.Do("click UILaboratory/movepanel/threepanel/storage/tabs/all");
		// The ids come from the laboratory's own list for the all tab, not from the screen text.
		List<int> all = UILaboratory.Instance.mainshowlist.ConvertAll(i => i.id);
		Assert.Contains(22, all);
		Assert.Contains(27, all);
		// No item whose type is 4 appears in the list.
		Assert.DoesNotContain(all, id => DataSet.GetItem(id).type == 4);
	}
}
