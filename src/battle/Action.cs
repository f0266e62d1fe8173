/*
 * Serializable battle actions. Each subclass sets a numeric type code in its constructor, and
 * OnSerialize reads or writes its fields to an SNode depending on load. Apply replays the effect
 * on GameMap.Instance, looking up the acting battler by the user id. The base writes type and user
 * first, so subclasses only add their own keys. AddStateAction, RemoveStateAction and
 * BattleResultAction have no Apply of their own, so applying them does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static Document;
namespace battle
{
    public class Action
    {
        /// <summary>
        /// Codes set by the subclasses: 0 skill, 1 add state, 2 remove state, 3 change turn, 4
        /// move, 5 battle result, 6 wait, 7 summon, 8 back.
        /// </summary>
        public int type;
        public long user; // userId
        public virtual void OnSerialize(Boolean load, SNode node)
        {
            if (load)
            {
                type = node.get("type", type);
                user = node.get("user",user);
            }
            else
            {
                node.put("type", type);
                node.put("user", user);
            }
        }
        public virtual void Apply()
        {

        }
    }

    public class StateAction : Action
    {
        long target;
        int stateId;
        public StateAction()
            : base()
        {
        }
        /// <summary>
        /// Adds the target and stateId keys after the base type and user keys; the add and remove
        /// subclasses differ only in type code.
        /// </summary>
        public override void OnSerialize(Boolean load, SNode node)
        {
            base.OnSerialize(load, node);
            if (load)
            {
                target = node.get("target", target);
                stateId = node.get("stateId", stateId);
            }
            else
            {
                node.put("target", target);
                node.put("stateId", stateId);
            }
        }
    }

    public class WaitAction : Action
    {
        public WaitAction()
        {
            type = 6;
        }
        /// <summary>
        /// Only marks the battler's action as finished; nothing else about the battler changes.
        /// </summary>
        public override void Apply()
        {
            GameBattler bt = GameMap.Instance.FindBattler(user);
            bt._actionEnd = true;
        }
    }

    public class BattleResultAction : Action
    {
        public int winner;
        public BattleResultAction()
        {
            type = 5;
        }
        public override void OnSerialize(bool load, SNode node)
        {
            base.OnSerialize(load, node);
            if (load)
            {
                winner = node.get("winner", 0);
            }
            else
            {
                node.put("winner", winner);
            }
        }
    }

    public class SkillAction : Action
    {
        public SkillResult attack;
        public SkillResult counterattack;
        public SkillAction()
        {
            type = 0;
        }

        public override void OnSerialize(Boolean load, SNode node)
        {
            base.OnSerialize(load, node);
            if (load)
            {
                // "attack" is read every time, but "counterattack" is optional: a missing child
                // leaves counterattack null, mirroring the save branch, which writes it only when
                // set.
                SNode child = node.getChild("attack");
                attack = new SkillResult();
                attack.OnSerialize(load, child);
                child = node.getChild("counterattack");
                if (child != null)
                {
                    counterattack = new SkillResult();
                    counterattack.OnSerialize(load, child);
                }
            }
            else
            {
                SNode child = node.putChild("attack");
                attack.OnSerialize(load, child);
                if (null != counterattack)
                {
                    child = node.putChild("counterattack");
                    counterattack.OnSerialize(load, child);
                }
            }
        }
        /// <summary>
        /// The whole action, attack plus any counterattack, goes to the acting battler.
        /// </summary>
        public override void Apply()
        {
            GameBattler bt = GameMap.Instance.FindBattler(user);
            bt.ApplySkill(this);
        }
    }

    public class MoveAction : Action
    {
        public int[] path;
        public MoveAction()
        {
            type = 4;
        }
        public override void OnSerialize(bool load, SNode node)
        {
            base.OnSerialize(load, node);
            if (load)
            {
                path = node.get("path", new int[0]);
            }
            else
            {
                node.put("path", path);
            }
        }

        public override void Apply()
        {
            GameBattler bt = GameMap.Instance.FindBattler(user);
            bt.ApplyMove(path);

            // The move flag is set only after ApplyMove returns.
            bt._moveEnd = true;
        }
    }

    // 返回原来的位置
    public class BackAction:Action
    {
        public BackAction()
        {
            type = 8;
        }
        public override void Apply()
        {
            GameBattler bt = GameMap.Instance.FindBattler(user);
            bt.ApplyBack();
        }
    }

    public class ChangeTunAction : Action
    {
        public int next_tun_group_id;

        public ChangeTunAction()
        {
            type = 3;
        }

        public override void OnSerialize(bool load, SNode node)
        {
            base.OnSerialize(load, node);
            if (load)
            {
                next_tun_group_id = node.get("next_tun_group_id",next_tun_group_id);
            }
            else
            {
                node.put("next_tun_group_id", next_tun_group_id);
            }
        }
        /// <summary>
        /// A group id lower than the current PlayCamp starts a new round: handing from group 2 to
        /// group 1 increments Tuns, while 1 to 2 does not. The actor list is copied so the loop
        /// stays valid even if OnNewTun changes it.
        /// </summary>
        public override void Apply()
        {
            GameMap _map = GameMap.Instance;
            if (next_tun_group_id < _map.PlayCamp)
            {
                _map.Tuns++;
            }

            //模拟一个回合开始，主要恢复行动能力，执行回合触发。
            List<GameActor> actors = new List<GameActor>();
            actors.AddRange(_map.aStar.actors);
            foreach (GameActor x in actors)
            {
                GameBattler bt = x as GameBattler;
                if (bt != null)
                {
                    // Battlers of the incoming group get OnNewTun; every other battler only has
                    // _actionEnd cleared.
                    if (next_tun_group_id == bt.group.id)
                    {
                        bt.OnNewTun();
                    }
                    else
                    {
                        bt._actionEnd = false; // 重置行动完成状态
                    }
                }
            }
            // PlayCamp changes last, so the round check above compares against the previous group.
            _map.PlayCamp = next_tun_group_id;
        }
    }

    public class SummonAction : Action
    {
        public long[] actors;
        public SummonAction()
        {
            type = 7;
        }
        public override void OnSerialize(bool load, SNode node)
        {
            base.OnSerialize(load, node);
            if (load)
            {
                actors = node.get("actors", new long[0]);
            }
            else
            {
                node.put("actors", actors);
            }
        }
        public override void Apply()
        {

            // Summons the ids in array order.
            for (int i = 0; i < actors.Length; i++)
            {
                GameMap.Instance.Summon(actors[i]);
            }
        }
    }

    public class AddStateAction : StateAction
    {
        public AddStateAction()
        {
            type = 1;
        }
    }

    public class RemoveStateAction : StateAction
    {
        public RemoveStateAction()
        {
            type = 2;
        }
    }
}
