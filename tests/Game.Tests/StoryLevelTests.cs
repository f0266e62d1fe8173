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
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/gold = ") || Play.Screen().Contains("UIPanelBattleFailed/spriteBG"), "battle result", 20000);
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
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/gold = +" + level.gold), "second win", 20000);

		Assert.Equal(2 * level.gold, p.Item(GamePlayer.ITEM_GOLD_ID));
		Assert.Equal(2, p.Count[0]);
		Assert.Equal(p.Cards[0].Id, p.Group[0]);
		Assert.Equal(2 * level.playerExp, GamePlayer.LocalPlayer.exp);
	}

	[Fact]
	public void LockedLevelsAreRefusedALossKeepsNothingAndASweepTakesATicket()
	{
		Play.ToMainMenu("story2");
		GameServer.Player p = Server("story2");
		Play.Do("click MainTable/btns/fightingBtn");
		Play.UntilShown("UIFighting/Gateslist/Gate");

		// Level 3 is locked until level 2 is cleared: the gate does nothing.
		Play.Do("click UIFighting/Gateslist/Gate#3");
		Assert.Null(PopFightPanel.Instance);
		Fight(2);
		Assert.True(p.Score[1] > 0);
		Play.Until(() => { Play.Click("UIPanelBattleSuccess/btnReturn"); return Play.Screen().Contains("UIFighting/Gateslist/Gate"); }, "back to the levels");

		// Level 3's boss beats a lone robot: the failure panel, no stars, stamina kept.
		int power = p.Item(GamePlayer.ITEM_PWOER_ID);
		Fight(3);
		Assert.Contains("UIPanelBattleFailed/spriteBG", Play.Screen());
		Play.Until(() => p.BattleLevel == 0, "loss reported");
		Assert.Equal(0, p.Score[2]);
		Assert.Equal(power, p.Item(GamePlayer.ITEM_PWOER_ID));
		Play.Until(() => { Play.Click("UIPanelBattleFailed/spriteBG"); return Play.Screen().Contains("UIFighting/Gateslist/Gate"); }, "levels after the loss");

		// The tutorial's three stars and a ticket allow a sweep; the server refuses one of a level without them.
		Play.Do("click UIFighting/Gateslist/Gate#1");
		Play.UntilShown("PopFightPanel/btnquickattack");
		int gold = p.Item(GamePlayer.ITEM_GOLD_ID);
		Play.Do("click PopFightPanel/btnquickattack");
		Play.UntilShown("PopQuickBattleGainPanel/onelistpanel/rewardsgold = X" + DataSet.GetLevel(1).gold);
		Assert.Equal(gold + DataSet.GetLevel(1).gold, p.Item(GamePlayer.ITEM_GOLD_ID));
		Assert.Equal(power - DataSet.GetLevel(1).power, p.Item(GamePlayer.ITEM_PWOER_ID));
		Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_SweepLevel, new GameWorld.Msg_c2s_SweepLevel { levelId = 3 });
		Play.UntilShown(DataSet.GetErrorString("error_level_not_three_star"));
	}

	[Fact]
	public void ALevelUpShowsItsPopupAndTheMenuKeepsRefreshing()
	{
		Play.ToMainMenu("leveler1");
		GameServer.Player p = Server("leveler1");
		int level = GamePlayer.LocalPlayer.level;
		lock (GameServer.Program.World)
			GameServer.Social.GiveExp(p.Account.Online, p, DataSet.commander[level - 1].exp - p.Exp);
		Play.UntilShown("UILevelUp/panel/robotlvmax/new = " + DataSet.commander[level].maxCard);
		Play.UntilShown("MainTable/exp = 0/" + DataSet.commander[level].exp);
	}
}
