/*
 * A battle scene holding two groups of battlers and a replay list of actions. SerializeVideo reads
 * action nodes, picks a subclass by each node's type field and lets it read its own fields; it
 * also writes the list back in order. GetBattler maps a flat battler index onto the two groups by
 * alternating sides. OnSerialize only saves links to the first three battlers of each group.
 * OnDestroy destroys every battler still present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using battle;

public class GameBattleScene : GameScene
{
	public override int GetClassType()
	{
		return (int)GameClass.GC_BATTLESCENE;
	}
	
	GamePlayer _player;
	public GameBattler[] BattleGroupA;
	public GameBattler[] BattleGroupB;
	public static int MAX_BATTLE_TUNS = 30;

	public List<Action> Actions
	{
		get { return _actions; }
	}

	public class Action
	{
		public int type;
		public int user;
		/// <summary>
		/// Subclasses call this first, so type and user sit in the same node as their own keys.
		/// </summary>
		public virtual void OnSerialize(bool load, Document.SNode node)
		{
			if (load)
			{
				type = node.get ("type", type);
				user = node.get ("user", user);
			}
			else
			{
				node.put ("type", type);
				node.put ("user", user);
			}
		}
	}

	public class StateAction : Action
	{
		int target; //target
		int stateId; //state id
		public override void OnSerialize(bool load, Document.SNode node)
		{
			base.OnSerialize (load, node);
			if (load)
			{
				target = node.get ("target", target);
				stateId = node.get ("stateId", stateId);
			}
			else
			{
				node.put ("target", target);
				node.put ("stateId", stateId);
			}
		}
	}

	/// <summary>
	/// Carries no extra fields; only the base type and user are kept.
	/// </summary>
	public class AddTunAction : Action
	{
	}

	public class BattleResultAction : Action
	{
		public bool result; //win or not
		public int star; //stars
		public int score; //score
		public List<int> items; //reward items
		public override void OnSerialize(bool load, Document.SNode node)
		{
			base.OnSerialize(load, node);
			if (load)
			{
				result = node.get("result", result);
				star = node.get ("star", star);
				score = node.get ("score", score);
				// Load replaces items with a fresh list, which is empty when the key is missing.
				// Saving calls ToArray on items, so items must be set.
				items = new List<int>();
				items.AddRange (node.get ("items", new int[0]));
			}
			else
			{
				node.put("result", result);
				node.put ("star", star);
				node.put ("score", score);
				node.put("items", items.ToArray());
			}
		}
	}

	public class SkillAction : Action
	{
		public int skillId;
		public List<battle.SkillResult> targets; //skill result
		public override void OnSerialize(bool load, Document.SNode node)
		{
			base.OnSerialize (load, node);
			if (load)
			{
				skillId = node.get ("skillId", skillId);
				// Each child under targets becomes one SkillResult, in order. Saving creates
				// exactly targets.Count children and fills them in the same order.
				Document.SNode[] childs = node.getChildren ("targets");
                targets = new List<SkillResult>();
				for (int i = 0; i < childs.Length; i++)
				{
					Document.SNode child = childs[i];
					battle.SkillResult result = new battle.SkillResult();
					result.OnSerialize (load, child);
					targets.Add (result);
				}
			}
			else
			{
				node.put ("skillId", skillId);
				Document.SNode[] childs = node.putChildren("targets", targets.Count);
				int i = 0;
				foreach (battle.SkillResult res in targets)
				{
					Document.SNode child = childs[i++];
					res.OnSerialize (load, child);
				}
			}
		}
	}

	/// <summary>
	/// Even indices go to group A and odd ones to group B, each at index/2. Index 0 is A[0], 1 is
	/// B[0], 4 is A[2] and 5 is B[2].
	/// </summary>
	public GameBattler GetBattler(int index)
	{
		if (index%2 == 0) 
			return BattleGroupA[index/2];
		return BattleGroupB[index/2];
	}

	List<Action> _actions;
	
	public override void OnDestroy()
	{
		// Null slots are skipped; each present battler goes to ObjectManager.DestroyGameObject.
		for (int i = 0; i < BattleGroupA.Length; i++)
		if (BattleGroupA[i] != null)
		{
			ObjectManager.DestroyGameObject(BattleGroupA[i]);
		}
		for (int i = 0; i < BattleGroupB.Length; i++)
		if (BattleGroupB[i] != null)
		{
			ObjectManager.DestroyGameObject(BattleGroupB[i]);
		}
	}

	public void SerializeVideo(bool load, Document.SNode node)
	{
		if (load)
		{
			Document.SNode[] childs = node.getChildren ("actions");
			_actions = new List<GameBattleScene.Action>();
			for (int i = 0; i < childs.Length; i++)
			{
				Document.SNode child = childs[i];
				// A missing type defaults to -1. Nodes whose type matches none of the cases create
				// no action and are skipped, so the loaded list can be shorter than the child
				// count.
				int type = child.get ("type", -1);
				Action action = null;
				switch (type)
				{
				case (int)ActionType.UseSkill: action = new SkillAction();break;
				// AddState and RemoveState share StateAction; the stored type field tells them
				// apart.
				case (int)ActionType.AddState:
				case (int)ActionType.RemoveState: action = new StateAction();break;
				case (int)ActionType.AddTun: action = new AddTunAction();break;
				case (int)ActionType.BattleEnd: action = new BattleResultAction();break;
					default: break;
				}
				if (action != null)
				{
					action.OnSerialize (load, child);
					_actions.Add (action);
				}
			}
		}
		else
		{
			// Writes one child per action in list order, and each action supplies its own keys.
			Document.SNode[] childs = node.putChildren("actions", _actions.Count);
			int i = 0;
			foreach (Action action in _actions)
			{
				Document.SNode child = childs[i++];
				action.OnSerialize (load, child);
			}
		}
	}

	public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
	{
		if (load)
		{

		}
		else
		{
            // Saving reads indices 0 to 2 of each group, so both arrays need at least three
            // entries; loading reads nothing back.
            node.put("battlerA0", owner.SaveLinkID(BattleGroupA[0]));
            node.put("battlerA1", owner.SaveLinkID(BattleGroupA[1]));
            node.put("battlerA2", owner.SaveLinkID(BattleGroupA[2]));
            node.put("battlerB0", owner.SaveLinkID(BattleGroupB[0]));
            node.put("battlerB1", owner.SaveLinkID(BattleGroupB[1]));
            node.put("battlerB2", owner.SaveLinkID(BattleGroupB[2]));
		}
	}

    public static GameBattleScene Scene;
}
