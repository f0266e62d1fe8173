/*
 * Runs a real-time arena map whose background sound comes from the world's arena_bgs. Returning to
 * the main scene opens the arena screen when the first open state is set, otherwise MainTable. The
 * result panel lists the map's charactor cards, with PopOpponentPanel.item_b as the items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameMapArena : GameMap
{
	public override void Start()
	{
		base.Start();
	}

	public override string GetBGS()
	{
		return DataSet.world.arena_bgs;
	}

	public override int GetClassType()
	{
		return 36;
	}

	void OnLoadFinish()
	{
		//判断跳转界面
		if (GamePlayer.LocalPlayer.open_states[0])
		{
			UIJJC.Open();
		}
		else
		{
			MainTable.Open();
		}
	}

	public override void OnReturnToMainScene()
	{
		Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
	}

	public override void OnShowBattleResult(battle.BattleResultAction action)
	{
		base.OnShowBattleResult(action);
		if (UIPanelBattleSuccess.Instance != null)
		{
			List<Int64> ids = new List<long>();
			foreach (var item in aStar._actors)
			{
				GameCharactor gc = item as GameCharactor;
				if (gc != null && gc.card != null)
				{
					ids.Add(gc.card.GetID());
				}
			}
			UIPanelBattleSuccess.Instance.InitReward(3, 0, 0, PopOpponentPanel.item_b, ids.ToArray(), 0);
		}
	}
}
