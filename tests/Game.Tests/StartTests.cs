/*
 * Drives a fresh account through role creation by name, then waits for the tutorial level's scene
 * and checks the local player's name.
 */
using UnityEngine;
using Xunit;

[Collection("engine")]
public class StartTests
{
	[Fact]
	public void NewAccountCreatesARoleThatEntersTheTutorialLevel()
	{
		Play.NewAccount("starter1");
		Play.Do("type UICreatRolePanel/rolename Pilot1");
		Play.Do("click UICreatRolePanel/btnconfirm");
		Play.Until(() => Application.loadedLevelName == DataSet.GetLevel(1).staticMap, "tutorial scene");
		Assert.Equal("Pilot1", GamePlayer.LocalPlayer.name);
	}
}
