/*
 * An AI that acts from a per-turn skill plan: the map's turn count modulo the plan length picks a
 * SkillList. Its attack skill indices are tried in order, single-target skills against the best
 * battler chosen through map.FindBattler and area skills at the cell covering the most useful
 * targets. If nothing fires and the battler can move, it paths toward a good target of the first
 * listed skill that has one, else it waits. AOESkill, FindSkillTarget and FindMoveTarget set the
 * shared skillNow before the condition callbacks read it.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;
using System;
public class SkillListAIController : AIController
{
    /// <summary>
    /// Indexed by Tuns % Length, so an empty array makes that modulo throw.
    /// </summary>
    SkillList[] skilllist;
    Skill skillNow;
    /// <summary>
    /// Index 2 maps to skill2 in GetSkillByIndex and is the skill moved to the front when
    /// appointment is set.
    /// </summary>
    static int MAP_SKILL_INDEX = 2;
    public SkillListAIController(SkillList[] range)
        : base()
    {
        skilllist = range;
    }
    /// <summary>
    /// Ids of single-target skills already fired; cleared only in OnSelect, so each such skill is
    /// skipped by UseSkill until the battler is selected again.
    /// </summary>
    List<int> used_skill_list = new List<int>();

    public override void Bind(GameBattler battler)
    {
        base.Bind(battler);
        _battler.onSkillEnd += onSkillEnd;
    }

    void onSkillEnd(GameBattler bt)
    {
        // Ends the appointment when a skill ends while skillNow still refers to skill2, so the
        // forced ordering covers one use.
        if (skillNow == _battler.skill2())
        {
            appointment = false;
        }
    }

    public override void OnSelect()
    {
        base.OnSelect();
        used_skill_list.Clear();
    }
    public override Skill GetUsefulCounterAttackSkill(GameBattler target)
    {
        // e.g. with three lists and Tuns = 7, list 1 is used. Counter skills are tried in listed
        // order; the first one usable against this target wins, and null means no counter.
        int tuns = _battler.map.Tuns % skilllist.Length;
        SkillList sl = skilllist[tuns];
        for (int i = 0; i < sl.counterskill.Length; i++)
        {
            Skill skill = GetSkillByIndex(sl.counterskill[i]);
            if (skill != null && _battler.skill_can_use(skill, target))
            {
                return skill;
            }
        }
        return null;
    }

    /// <summary>
    /// Indices outside 1 to 4 return null, which every caller treats as a skill to skip.
    /// </summary>
    Skill GetSkillByIndex(int index)
    {
        switch (index)
        {
            case 1:
                return _battler.skill1();
            case 2:
                return _battler.skill2();
            case 3:
                return _battler.skill3();
            case 4:
                return _battler.skill4();
        }

        return null;
    }

    //针对范围技能
    bool AOESkill(Skill skill)
    {
        // Stores the skill in skillNow and, if usable, scores each centre cell around the battler.
        // A restoring skill counts only targets below max HP, rage or SP; any other skill counts
        // every battler returned. The best cell is attacked and true returned; zero hits gives
        // false with no attack.
        skillNow = skill;
        int tx = 0;
        int ty = 0;
        int maxHit = 0;
        if (_battler.skill_can_use(skillNow))
        {
            int d = skill.data.distance_max;
            for (int i = -d; i <= d; i++)
            {
                for (int j = -d; j <= d; j++)
                {
                    int dis = Math.Abs(i) + Math.Abs(j);
                    // The loops cover a square and these checks trim it to a diamond ring: with
                    // min 1 and max 2, offset (0,0) at distance 0 and corner (2,2) at distance 4
                    // are skipped.
                    if (dis > skill.data.distance_max) continue;
                    if (dis < skill.data.distance_min) continue;
                    List<GameBattler> battlers = _battler.GetSkillTargetBattlers(i + _battler.x, j + _battler.y, skill);
                    int hit = 0;
                    foreach (GameBattler bt in battlers)
                    {
                        // A negative attack factor, attack bonus or max-HP factor marks an
                        // HP-restoring skill; this test comes before the rage and SP ones.
                        if (skillNow.atkFactor() < 0 || skillNow.atkPlus() < 0 || skillNow.maxhpFactor()<0) // 用于回复HP
                        {
                            if (bt.hp < bt.maxhp())
                            {
                                hit++;
                            }
                        }
                        else if (skillNow.rage_damage() < 0)
                        {
                            if (bt.rage < bt.maxrage())
                            {
                                hit++;
                            }
                        }
                        else if (skillNow.sp_damage() < 0)
                        {
                            if (bt.sp < bt.maxsp())
                            {
                                hit++;
                            }
                        }
                        else
                        {
                            hit++;
                        }
                    }
                    // 命中敌人最多
                    if (maxHit < hit)
                    {
                        // The strict comparison keeps the first cell to reach a count, in scan
                        // order from offset (-d,-d).
                        maxHit = hit;
                        tx = i + _battler.x;
                        ty = j + _battler.y;
                    }
                }
            }
            if (maxHit > 0)
            {
                _battler.Attack(tx, ty, skill);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Decides whether newTarget should replace lastTarget for skillNow. For restoring skills the
    /// target missing more HP, rage or SP wins; otherwise the strictly closer one wins. With no
    /// previous pick, a restoring skill accepts only a target that is missing something, while
    /// other skills accept any usable target.
    /// </summary>
    bool FindClosetUsefullCondition(GameBattler _this, GameBattler newTarget, GameBattler lastTarget)
    {
        if (_this.skill_can_use(skillNow, newTarget))
        {
            if (lastTarget != null)
            {
                if (skillNow.atkFactor() < 0 || skillNow.atkPlus() < 0 || skillNow.maxhpFactor()<0)
                {
                    // e.g. a target at 30/100 HP (missing 70) beats one at 80/100 (missing 20).
                    return newTarget.maxhp() - newTarget.hp > lastTarget.maxhp() - lastTarget.hp;
                }
                else if (skillNow.rage_damage() < 0)
                {
                    return newTarget.maxrage() - newTarget.rage > lastTarget.maxrage() - lastTarget.rage;
                }
                else if (skillNow.sp_damage() < 0)
                {
                    return newTarget.maxsp() - newTarget.sp > lastTarget.maxsp() - lastTarget.sp;
                }
                else if (BattleAStar.Distance(_this, newTarget) < BattleAStar.Distance(_this, lastTarget))
                {
                    return true;
                }
            }
            else
            {
                if (skillNow.atkFactor() < 0 || skillNow.atkPlus() < 0 || skillNow.maxhpFactor()<0)
                {
                    return newTarget.hp < newTarget.maxhp();
                }
                else if (skillNow.rage_damage() < 0)
                {
                    return newTarget.rage < newTarget.maxrage();
                }
                else if (skillNow.sp_damage() < 0)
                {
                    return newTarget.sp < newTarget.maxsp();
                }
                return true;
            }
        }
        return false;
    }

    GameBattler FindSkillTarget(Skill skill)
    {
        skillNow = skill;
        if (_battler.skill_can_use(skillNow))
        {
            return _battler.map.FindBattler(_battler, FindClosetUsefullCondition);
        }
        return null;
    }

    void UseSkill()
    {
        int tuns = _battler.map.Tuns % skilllist.Length;
 
        SkillList sl = skilllist[tuns];
        GameBattler target = null;

        List<int> skillList = new List<int>();
        
        // Copying into a new list lets the reordering below leave the plan's own array untouched.
        skillList.AddRange(sl.attackskill);
        //只让第二个技能支持强制策略。
        if (DataSet.world.client_battle_new_auto_system && appointment)
        {
            // Removing before inserting keeps index 2 from being tried twice; if the plan lacked
            // it, Remove does nothing and it is still added at the front.
            skillList.Remove(MAP_SKILL_INDEX);
            skillList.Insert(0, MAP_SKILL_INDEX);
        }
        
        for (int i = 0; i < skillList.Count; i++)
        {
            Skill skill = GetSkillByIndex(skillList[i]);
            // Only single-target uses are recorded below, so area skills can be picked again on
            // later updates.
            if (skill != null && !used_skill_list.Contains(skill.id()))
            {
                if (!skill.aoe())
                {
                    target = FindSkillTarget(skill);
                    if (target != null)
                    {
                        used_skill_list.Add(skill.id());
                        _battler.Attack(target.x, target.y, skill);
                        return;
                    }
                }
                else
                {
                    if (AOESkill(skill))
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Accepts the first battler GoodSkillTarget allows for skillNow, then any strictly closer one,
    /// so ties keep the earlier pick.
    /// </summary>
    bool FindClosetMoveTargetCondition(GameBattler _this, GameBattler newTarget, GameBattler lastTarget)
    {
        if (_this.GoodSkillTarget(newTarget, skillNow))
        {
            if (lastTarget != null)
            {
                if (BattleAStar.Distance(_this, newTarget) < BattleAStar.Distance(_this, lastTarget))
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        return false;
    }
    GameBattler FindMoveTarget(Skill skill)
    {
        skillNow = skill;
        if (_battler.skill_can_use(skillNow))
        {
            return _battler.map.FindBattler(_battler, FindClosetMoveTargetCondition);
        }
        return null;
    }

    /// <summary>
    /// Tries attack skills in plan order and moves toward the first target whose path has at least
    /// one step; if none qualifies nothing is issued and OnUpdate goes on to wait.
    /// </summary>
    void Move()
    {
        int tuns = _battler.map.Tuns % skilllist.Length;
        SkillList sl = skilllist[tuns];
        GameBattler target = null;
        for (int i = 0; i < sl.attackskill.Length; i++)
        {
            Skill skill = GetSkillByIndex(sl.attackskill[i]);
            if (skill != null)
            {
                target = FindMoveTarget(skill);
                if (target != null)
                {
                    List<battle.Node> path = _battler.map.aStar.FindPath(_battler.movement(), _battler.x, _battler.y, target.x, target.y);
                    if (path.Count >= 2)
                    {
                        _battler.Move(GameBattler.GetMoveDirList(path));
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// After each attempt it checks map.actions and actionEnd, so later steps run only while
    /// nothing is pending and the battler still has its action; Wait is the last resort.
    /// </summary>
    public override void OnUpdate()
    {
        GameBattler battler = _battler;
        GameMapHand _map = battler.map as GameMapHand;
        if (_map.pause) return;
        if (_map.actions.Count > 0) return;
        // 首先发动技能，如果攻击不成功
        if (_battler.actionEnd) return;
        UseSkill();
        if (_map.actions.Count > 0) return;
        if (_battler.actionEnd) return;
        if (battler.can_move)
        {
            // 移动
            Move();
        }
        if (_map.actions.Count > 0) return;
        if (!_battler.actionEnd)
        {
            _battler.Wait();
        }
    }
}
