/*
 * Battle map for a mirror level. It summons the enemies at start, lets Judge end the fight on a
 * turn limit or when one side is wiped out, and reports the outcome to the server. When the result
 * is shown, a pass message is sent and a waiting UI is raised. OnGetRewardAck then hides that UI
 * and either fills the success panel or shows an error. Leaving early sends the same message as a
 * loss, and returning to the Main scene reopens the mirror panel.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;

public class GameMapMirrorLevel : GameMapHand {
    public override int GetClassType() {
        return (int)Factory.ClassType.CLASS_TYPE_MAP_MIRROR_LEVEL;
    }

    /// <summary>
    /// The first entry of groups is reported as the local player's group.
    /// </summary>
    public override battle.Group LocalPlayerGroup {
        get { return this.groups[0]; }
    }

    public override string GetBGS() {
        // _levelId is set only when OnSerialize loads, so it is whatever the saved node held, or
        // 0.
        var data = DataSet.GetMirrorLevel(this._levelId);        
        return data.bgs;
    }

    /// <summary>
    /// These ids are compared with each battler's group.group_id in Judge and written as the winner
    /// of the result action.
    /// </summary>
    private static int PLAYER_GROUP = 0;
    private static int ENEMY_GROUP = 1;
    
    private int _levelId;
            
    public override void Start() {
        base.Start();
        // Only GameEnemy actors are summoned here, and the target is picked after the controller
        // update and auto skills have run.
        foreach (var o in this.aStar._actors) {
            var e = o as GameEnemy;
            if (e != null) {
                e.OnSummon();
            }
        }
        UpdatePlayerController();
        AutoUseSkill();
        target = SelectTarget();
    }

    public override bool Judge() {
        // Once _gameOver is set, later calls return true without queuing another result action.
        if (this._gameOver) {
            return true;
        }
        bool win = false;
        bool lose = false;

        // Reaching 30 turns is a loss even if both sides still have living battlers.
        if (this.Tuns >= 30) {
            this._gameOver = true;
            lose = true;
        }
        else {
            int player_count = 0;
            int enemy_count = 0;
            // Only battlers with hp above zero are counted, and any group_id other than
            // PLAYER_GROUP counts toward the enemy side.
            foreach (var actor in this.aStar._actors) {
                GameBattler b = actor as GameBattler;
                if (b != null && b.hp > 0) {
                    if (b.group.group_id == PLAYER_GROUP) {
                        ++player_count;
                    }
                    else {
                        ++enemy_count;
                    }
                }
            }
            if (player_count == 0 || enemy_count == 0) {
                this._gameOver = true;
            }
            // lose is tested first, so a mutual wipe-out (player 0, enemy 0) gives winner
            // ENEMY_GROUP.
            if (player_count == 0) {
                lose = true;
            }
            else if (enemy_count == 0) {
                win = true;
            }
        }


        if (lose) {
            BattleResultAction action = new BattleResultAction();
            action.winner = ENEMY_GROUP;
            this.actions.Add(action);
            return true;
        }
        else if (win) {

            BattleResultAction action = new BattleResultAction();
            action.winner = PLAYER_GROUP;
            this.actions.Add(action);
            return true;
        }

        // Returning false means neither side has won yet and the turn limit has not been reached.
        return false;
    }

    protected override void OnPlayActionEnd(battle.Action ac) {
        base.OnPlayActionEnd(ac);

        // The target is picked again after every UseSkill action; other action types keep the
        // current target.
        if (ac.type == (int)ActionType.UseSkill) {
            this.target = SelectTarget();
        }
    }

    public override void OnSerialize(bool load, Serialize owner, Document.SNode node) {
        base.OnSerialize(load, owner, node);

        if (load) {
            this._levelId = node.get("level_id", this._levelId);
        }
        else {
            node.put("level_id", this._levelId);
        }
    }

    /// <summary>
    /// Leaving the map early reports a loss.
    /// </summary>
    public override void OnExitMap() {        
        // Unlike OnShowBattleResult, no waiting UI is shown here.
        var msg = new GamePlayer.Msg_c2s_PassMirrorLevel();
        msg.win = false;        
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_PassMirrorLevel, msg);
    }

    private void OnLoadFinish() {
        UISuperMirrorPanel.Open();
    }
    
    public override void OnReturnToMainScene() {
        // Main loads asynchronously, and OnLoadFinish opens the mirror panel once the load is
        // done.
        Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
    }

    public override void OnShowBattleResult(BattleResultAction action) {
        base.OnShowBattleResult(action);

        var msg = new GamePlayer.Msg_c2s_PassMirrorLevel();
        // win is true only when the winner is PLAYER_GROUP, and the waiting UI stays up until
        // OnGetRewardAck hides it.
        msg.win = action.winner == PLAYER_GROUP;        
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_PassMirrorLevel, msg);

        Engine.ShowWaitingUI();
    }

    public void OnGetRewardAck(Msg msg) {
        Engine.HideWaitingUI();
        var ack = msg.BodyToObject<GamePlayer.Msg_s2c_PassMirrorLevelAck>();
        // A null or empty error means success.
        if (string.IsNullOrEmpty(ack.error)) {
            if (UIPanelBattleSuccess.Instance != null) {
                // Card ids come from every GameCharactor on the map that has a card, whatever its
                // group.
                var cidlist = new List<long>();
                foreach (var o in this.aStar._actors) {
                    var c = o as GameCharactor;
                    if (c != null) {
                        if (c.card != null) {
                            cidlist.Add(c.card.GetID());
                        }
                    }
                }
                UIPanelBattleSuccess.Instance.InitReward(3, 0, 0, ack.items, cidlist.ToArray(), 0);
            }
        }
        else {
            // The error code is turned into display text before the dialog opens.
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }
    
}
