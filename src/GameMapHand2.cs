/*
 * Replaces group turns with one battler at a time, in the order of aStar._actors sorted by
 * ascending speed. Update walks that order through action_target, letting an AIController act or
 * otherwise reading touch input. After the last battler ends, it calls ActionChangeTun.
 * ChangeTunAction2, tagged AddTun, counts the turn and sets PlayCamp; when an AddTun action
 * finishes playing, the list is sorted again and its first battler acts.
 */
using System;
using battle;

public abstract class GameMapHand2 : GameMapHand
{
    public class ChangeTunAction2 : ChangeTunAction
    {
        public ChangeTunAction2()
        {
            // Tagged AddTun so that OnPlayActionEnd can recognise it and restart the order.
            type = (int)ActionType.AddTun;
        }

        public override void Apply()
        {
            GameMapHand2 map = (GameMapHand2)GameMap.Instance;
            ++map.Tuns;
            map.PlayCamp = next_tun_group_id;
        }
    }

    private GameBattler _action_battler;

    protected GameMapHand2()
    {
    }

    override public void Start()
    {
        base.Start();
    }

    public override GameBattler action_target
    {
        get { return _action_battler; }
        // OnNewTun runs on the incoming battler first. The final assignment to target goes through
        // the base setter, which clears the overlays again and repeats the select hooks, keeping
        // base touch handling pointed at the acting battler.
        set
        {
            // The previous battler is deselected before the new one is stored.
            _actionStep = ActionStep.eAS_None;
            ClearPath();
            ClearRange();
            if (value != null)
            {
                value.OnNewTun();
            }
            if (_action_battler != null)
            {
                _action_battler.controller.OnDeselect();
            }
            _action_battler = value;
            if (_action_battler != null)
            {
                _action_battler.controller.OnSelect();
            }

            target = _action_battler;
        }
    }

    void SortBattlers()
    {
        // Battlers come before all other actors. List.Sort is not stable, so battlers of equal
        // speed may swap places between sorts. Speeds 7, 3, 5 sort to 3, 5, 7.
        aStar._actors.Sort((o1, o2) =>
            {
                if (o1 is GameBattler && o2 is GameBattler)
                {
                    GameBattler bt1 = (GameBattler)o1;
                    GameBattler bt2 = (GameBattler)o2;
                    // Equal speeds compare as equal; lower speed comes first.
                    return bt1.speed().CompareTo(bt2.speed());
                }
                if (o1 is GameBattler)
                {
                    return -1;
                }
                if (o2 is GameBattler)
                {
                    return 1;
                }
                return 0;
            }
        );
    }

    protected override void OnPlayActionEnd(battle.Action ac) 
    {
        base.OnPlayActionEnd(ac);
        if(ac.type == (int)ActionType.AddTun)
        {
            SortBattlers();
            action_target = (GameBattler)aStar._actors[0];
        }
    }

    override public void Update()
    {
        UpdateActions();
        if(actions.Count == 0)
        {
            bool judge = Judge();
            if (judge || actions.Count > 0)
            {
                return;
            }

            // On the first idle frame the order is built and PlayCamp is set to the local group.
            if(action_target == null)
            {
                SortBattlers();
                PlayCamp = LocalPlayerGroup.id;
                action_target = (GameBattler)aStar._actors[0];
            }
            if(action_target.actionEnd)
            {
                // After the last battler, ActionChangeTun is called with the current PlayCamp and
                // Update returns; selection restarts when an AddTun action finishes.
                int index = aStar._actors.IndexOf(action_target);
                index++;
                if (index == aStar._actors.Count)
                {
                    index = 0;
                    ActionChangeTun(PlayCamp);
                    return;
                }
                else
                {
                    action_target = (GameBattler)aStar._actors[index];
                }
            }

            AIController ai = action_target.controller as AIController;
            if(ai != null)
            {
                ai.OnUpdate();
            }
            else
            {
                ProcessInput();
            }
        }
    }
}
