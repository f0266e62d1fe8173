using UnityEngine;
using Xunit;

[Collection("engine")]
public class StoryLevelTests
{
	[Fact]
	public void TutorialLevelIsWonAndTheServerKeepsTheReward()
	{
		Play.ToMainMenu("story1");
		GameServer.Player p = GameServer.Program.World.FindPlayerByName("story1");
		config_level level = DataSet.GetLevel(1);
		Assert.True(p.Score[0] >= 1);
		Assert.Equal(level.gold, p.Item(GamePlayer.ITEM_GOLD_ID));
		Assert.Equal(level.playerExp, p.Exp);
		Assert.Equal(p.Score[0], GamePlayer.LocalPlayer.score[0]);
		Assert.Contains("MainTable/gold = " + level.gold, Play.Screen());
	}
}
