/*
 * Battle map for a WK level. It summons the enemies and disables the main camera's TouchCamera at
 * start. When the result is shown, it asks the server for the level's reward and raises a waiting
 * UI. OnGetWKRewardAck hides that UI and then fills the success panel or shows an error. Returning
 * to the Main scene opens the relics UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMapWK : GameMap
{
    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_MAP_WK;
    }

    public override string GetBGS()
    {
        return DataSet.world.wk_bgs;
    }

    private int _levelId;

    public override void Start()
    {
        base.Start();

        foreach (var o in this.aStar._actors)
        {
            var e = o as GameEnemy;
            if (e != null)
            {
                e.OnSummon();
            }
        }

        // The main camera must carry a TouchCamera, and it stays disabled for the rest of this
        // map.
        var camera = Camera.main.gameObject.GetComponent<TouchCamera>();
        camera.enabled = false;
    }

    public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
    {
        base.OnSerialize(load, owner, node);

        if (load)
        {
            this._levelId = node.get("level_id", this._levelId);
        }
        else
        {
            node.put("level_id", this._levelId);
        }
    }

    private void OnLoadFinish()
    {
        UIRelics.Open();
    }

    public override void OnReturnToMainScene()
    {
        Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
    }

    public override void OnShowBattleResult(battle.BattleResultAction action)
    {
        base.OnShowBattleResult(action);

        GameWorld.Msg_c2s_GetWKReward msg = new GameWorld.Msg_c2s_GetWKReward();
        // The level id comes from the loaded node and is the only field sent in the request.
        msg.level = this._levelId;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetWKReward, msg);

        Engine.ShowWaitingUI();
    }

    public void OnGetWKRewardAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_GetWKRewardAck ack = msg.BodyToObject<GameWorld.Msg_s2c_GetWKRewardAck>();
        // A null or empty error means success.
        if (string.IsNullOrEmpty(ack.error))
        {
            if (UIPanelBattleSuccess.Instance != null)
            {
                var cidlist = new List<long>();
                // Card ids come from every GameCharactor on the map that has a card, whatever its
                // group.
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
                // Gold and items come from the server's reply, not from local state.
                UIPanelBattleSuccess.Instance.InitReward(3, ack.gold, 0, ack.items, cidlist.ToArray(), 0);
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }
}
