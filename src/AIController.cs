/*
 * Drives a computer-controlled battler on each update. It finds the closest enemy on the hand map
 * and attacks it with a usable skill, or else paths toward it. When the battler cannot move, it
 * attacks if a skill fits, otherwise it waits. Each branch gives the battler at most one command
 * and returns, and nothing happens while the map is paused.
 */
using UnityEngine;
using System.Collections.Generic;
public class AIController : Controller
{
    /// <summary>
    /// When set, SkillListAIController tries skill index 2 first under the new auto system, and
    /// clears this flag after skill2 ends.
    /// </summary>
    public bool appointment;
    public AIController()
        : base()
    {
    }
    public override void OnSelect()
    {
        base.OnSelect();
    }
    public override void OnUpdate()
    {
        GameBattler battler = _battler;
        // The cast assumes the battler sits on a GameMapHand; any other map type gives null here
        // and the pause check throws.
        GameMapHand _map = battler.map as GameMapHand;
        if (_map.pause) return;
        if (battler.can_move)
        {
            GameBattler target = _map.FindEnemyClosest(battler);
            if (target != null)
            {
                // While the battler still has an action, attacking from its current cell takes
                // priority over moving.
                if (!battler.actionEnd)
                {
                    Skill s = battler.GetUsefullSkill(target);
                    if (s != null)
                    {
                        battler.Attack(target.x, target.y, s);
                        battler = null;
                        return;
                    }
                }

                // FindPath returns nodes beginning with the battler's own cell, so a count of 2 or
                // more means at least one step to take; anything shorter makes the battler wait.
                List<battle.Node> path = _map.aStar.FindPath(battler.movement(), battler.x, battler.y, target.x, target.y);
                if (path.Count >= 2)
                {
                    battler.Move(GameBattler.GetMoveDirList(path));

                }
                else
                {
                    battler.Wait();
                }
                return;
            }
        }

        // 无法移动或者没有目标了，开始判断攻击
        if (!battler.actionEnd)
        {
            GameBattler target = _map.FindEnemyClosest(battler);
            if (target == null)
            {
                battler.Wait();
                battler = null;
                return;
            }
            Skill s = battler.GetUsefullSkill(target);
            if (s != null)
            {
                battler.Attack(target.x, target.y, s);
                battler = null;
                return;
            }
            battler.Wait();
            battler = null;
        }
    }
}
