/*
 * Arena map used for star trade battles, with its own background setting. After the Main scene
 * loads, the trade panel opens if the Plane function is open for the local player, and the main
 * table opens otherwise. The battle result fills the success panel with gold and exp taken from
 * TradePanel.body.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMapStarTrade : GameMapArena
{
    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_STAR_TRADE_MAP;
    }

    private void OnLoadFinish()
    {
        if (GamePlayer.LocalPlayer.open_states[(int)GamePlayer.Functions.Plane])
        {
            TradePanel.Open();
        }
        else
        {
            MainTable.Open();
        }
    }

    public override string GetBGS()
    {
        return DataSet.world.star_trade_bgs;
    }
    
    public override void OnReturnToMainScene()
    {
        Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
    }

    public override void OnShowBattleResult(battle.BattleResultAction action)
    {
        base.OnShowBattleResult(action);

        if (UIPanelBattleSuccess.Instance != null) {
            var cidlist = new List<long>();
            // Card ids come from every GameCharactor on the map that has a card, and no items are
            // passed.
            foreach (var o in this.aStar._actors)
            {
                var c = o as GameCharactor;
                if (c != null)
                {
                    if (c.card != null)
                    {
                        cidlist.Add(c.card.GetID());
                    }
                }
            }
            UIPanelBattleSuccess.Instance.InitReward(3, TradePanel.body.gold, TradePanel.body.exp, null, cidlist.ToArray(), 0);
        }
    }
}
