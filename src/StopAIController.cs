/*
 * An AI that holds its ground until the closest enemy is within _searchRange Manhattan cells, then
 * moves within its movement reach to the reachable cell closest to that enemy. When it does not
 * move, it attacks the closest enemy with a usable skill or waits.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;
public class StopAIController : AIController
{
    /// <summary>
    /// Trigger distance in Manhattan cells: range 5 ignores an enemy 6 cells away.
    /// </summary>
    int _searchRange;
    public StopAIController(int range)
    {
        _searchRange = range;
    }
    public override void OnUpdate()
    {
        GameBattler battler = _battler;
        GameMapHand _map = battler.map as GameMapHand;
        if (_map.pause) return;
        if (battler.can_move)
        {
            // The BFS grid is a (2 * movement + 1) square centred on the battler. Cells keep pass
            // only when reachable in 1 to movement steps, so the battler's own cell is excluded as
            // well.
            Path p = _map.aStar.BFS(battler.x, battler.y, battler.movement());

            GameBattler target = _map.FindEnemyClosest(battler);
            if (target != null)
            {
                int d = BattleAStar.Distance(battler, target);
                if (d <= _searchRange)
                {
                    // mind starts at the current distance, and with no pick yet minad equals ad,
                    // so the first pick must be strictly closer to the enemy. Later ties go to the
                    // cell nearer the battler: enemy 4 away, a reachable cell 1 from the enemy
                    // beats one 2 away.
                    int mind = d;
                    Node minNode = null; // 离他最近的点
                    for (int x = 0; x < 2 * p.step + 1; x++)
                    {
                        for (int y = 0; y < 2 * p.step + 1; y++)
                        {
                            Node n = p.nodes[x, y];
                            if (n.pass)
                            {
                                if (n.parent != null)
                                {
                                    int td = distance(n.x, n.y, target.x, target.y);
                                    int ad = distance(n.x, n.y, _battler.x, _battler.y);
                                    int minad = ad;
                                    if (minNode != null)
                                    {
                                        minad = distance(minNode.x, minNode.y, _battler.x, _battler.y);
                                    }
                                    if (td < mind || (td == mind && ad < minad))
                                    {
                                        mind = td;
                                        minNode = p.nodes[x, y];
                                    }
                                }
                            }
                        }
                    }
                    // When no reachable cell gets closer, minNode stays null and control falls
                    // through to attacking or waiting.
                    if (minNode != null)
                    {
                        // Following parent links back and reversing gives a path that starts at
                        // the battler's cell, the same shape FindPath returns.
                        List<Node> path = new List<Node>();
                        Node node = minNode;
                        while (node != null)
                        {
                            path.Add(node);
                            node = node.parent;
                        }
                        path.Reverse();
                        battler.Move(GameBattler.GetMoveDirList(path));
                        return;
                    }
                }
            }
        }
        // Reached when the battler cannot move, no enemy is within range, or no reachable cell is
        // closer.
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
