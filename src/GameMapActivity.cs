/*
 * Runs an activity-level battle on a GameMapHand map. A saved list of enemies waits off the field
 * until it is summoned into aStar._actors, either at Start, by monster number or by ID. Judge
 * decides the outcome each time it is called and queues a result action. OnShowBattleResult
 * reports that result to the server and shows a waiting screen until OnBattleResult hides it and
 * fills the reward panel. OnBattlerDie collects the drops and per-slot kill counts that go into
 * that report.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameMapActivity : GameMapHand
{
	/// <summary>
	/// Group ids are compared against a battler's group_id and written as the result's winner.
	/// </summary>
	static int PLAYER_GROUP = 0;
	static int ENEMY_GROUP = 1;

	int _deadCharactorCount = 0;

	int _activityId = 0;

	List<GameEnemy> enemys;

	public override int GetClassType()
	{
		return 49;
	}

	public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
	{
		base.OnSerialize(load, owner, node);
		if (load)
		{
			// Enemies are stored as link IDs and resolved back through owner, in saved order.
			_activityId = node.get("level", _activityId);

			long[] ids = node.get("enemys", new long[0]);
			enemys = new List<GameEnemy>();
			for (int i = 0; i < ids.Length; ++i)
			{
				enemys.Add((GameEnemy)owner.ResolveLinkID(ids[i]));
			}
		}
		else
		{
			node.put("level", _activityId);
			long[] ids = new long[enemys.Count];
			for (int i = 0; i < ids.Length; ++i)
			{
				ids[i] = owner.SaveLinkID(enemys[i]);
			}
			node.put("enemys", ids);
		}
	}
	//召唤
	public void Summon(int enemyId)
	{
		// Takes the first waiting enemy whose monster matches. Breaking right after Remove keeps
		// the foreach from advancing over the changed list.
		foreach (var item in enemys)
		{
			if (item.monster == enemyId)
			{
				item.OnSummon();
				aStar._actors.Add(item);
				enemys.Remove(item);

				PlayFx("fx_teleport", item.x, item.y);
				break;
			}
		}
	}

	public override battle.Group LocalPlayerGroup
	{
		get
		{
			//策划说先写死
			return groups[0];
		}
	}

	public override GameBattler Summon(long id)
	{
		// Works like Summon(int) but matches by ID, and returns null when no waiting enemy has it.
		foreach (var item in enemys)
		{
			if (item.GetID() == id)
			{
				item.OnSummon();
				aStar._actors.Add(item);
				enemys.Remove(item);
				return item;
			}
		}
		return null;
	}

	public override void Start()
	{
		base.Start();

		config_activity_level lv = DataSet.GetActivityLevel(_activityId);
		// enemyGroup holds entries split by '|', each starting with a monster number before ',';
		// for example "101,2|102,3" gives [101, 102]. An entry whose first field fails to parse is
		// logged and skipped.
		string[] group = lv.enemyGroup.Split('|');
		List<int> enemygroup = new List<int>();
		for (int i = 0; i < group.Length; i++)
		{
			string[] enemy = group[i].Split(',');
			try
			{
				//monsterId
				int mid = int.Parse(enemy[0]);
				enemygroup.Add(mid);
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
			}
		}

		List<long> ids = new List<long>();
		// Only the count of parsed entries matters here: it caps how many waiting enemies, taken
		// from the front of enemys, are summoned. With 2 entries and 3 waiting, the first 2 are
		// sent.
		for (int i = 0; i < enemygroup.Count; i++)
		{
			if (i < enemys.Count)
			{
				ids.Add(enemys[i].GetID());
			}
		}

		if (ids.Count > 0)
		{
			ActionSummon(ids.ToArray());
		}

		// Both branches refresh the controllers; manual mode first turns off AI control.
		if (DataSet.world.battle_activity_auto == false)
		{
			GameMap.IsAIControl = false;
			UpdatePlayerController();
		}
		else
		{
			UpdatePlayerController();
		}

		AutoUseSkill();
	}

	protected override void OnPlayActionEnd(battle.Action ac)
	{
		base.OnPlayActionEnd(ac);
		if (ac.type == (int)battle.ActionType.UseSkill)
		{
			target = SelectTarget();
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public override bool Judge()
	{
		if (_gameOver) return true;

		bool success = false;
		bool failed = false;
		// Reaching 30 turns is a loss, whoever is still alive.
		if (Tuns >= 30)
		{
			_gameOver = true;
			failed = true;
		}
		else
		{

			int player_count = 0;
			int enemy_count = 0;
			foreach (var item in aStar._actors)
			{
				GameBattler bat = item as GameBattler;
				if (bat != null && bat.hp > 0)
				{
					if (bat.group.group_id == PLAYER_GROUP)
					{
						++player_count;
					}
					else
					{
						++enemy_count;
					}
				}
			}
			if (player_count == 0 || enemy_count == 0)
			{
				_gameOver = true;
			}

			// If both sides are wiped out, player_count is checked first, so that counts as a
			// loss.
			if (player_count == 0)
			{
				failed = true;
			}
			else if (enemy_count == 0)
			{
				success = true;
			}
		}

		if (failed)
		{
			// last_action is kept so CheckBattleResultAfterRelogin can show it again.
			last_action = new battle.BattleResultAction();
			last_action.winner = ENEMY_GROUP;
			actions.Add(last_action);
			return true;
		}
		if (success)
		{
			last_action = new battle.BattleResultAction();
			last_action.winner = PLAYER_GROUP;
			actions.Add(last_action);
			return true;
		}

		return false;
	}

	public override void OnExitMap()
	{
		GamePlayer.Msg_c2s_PassActivityLevel send = new GamePlayer.Msg_c2s_PassActivityLevel();
		// Leaving early reports failure without setting the level id or kills.
		send.result = false;

		Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_PassActivityLevel, send);
	}

	public override string GetBGS()
	{
		return DataSet.GetActivityLevel(_activityId).bgs;
	}

	battle.BattleResultAction last_action;
	bool get_result = false;
	public void CheckBattleResultAfterRelogin()
	{
		// Replays the stored result only while no server acknowledgement has arrived;
		// OnBattleResult sets get_result.
		if (last_action != null && get_result == false)
		{
			OnShowBattleResult(last_action);
		}
	}

	/// <summary>
	/// Holds kill counts per slot of the local player's Group array. FindCharactorGroupIndex picks
	/// the slot and returns -1 for a null card or one not in the group.
	/// </summary>
	int[] kills = new int[6];

	int FindCharactorGroupIndex(GameCard c)
	{
		if (c == null) return -1;
		for (int i = 0; i < GamePlayer.LocalPlayer.Group.Length; ++i)
		{
			if (GamePlayer.LocalPlayer.Group[i] == c.GetID()) return i;
		}
		return -1;
	}

	//创建敌人掉落
	void InitDropItems(GameEnemy enemy)
	{
		for (int i = 0; i < enemy._items.Length; i++)
		{
			// The scatter radius equals the item count. For example, 3 items land at random within
			// 3 units of the enemy, then each point is wrapped to the map and set to ground
			// height.
			Vector2 offset = UnityEngine.Random.insideUnitCircle * (float)enemy._items.Length;
			Vector3 pos = enemy.transform.position + new Vector3(offset.x, 0, offset.y);
			pos = Wrap(pos);
			pos.y = GetHeight(pos);
			DropBox.Create().Init(enemy._items[i], pos);
		}
	}

	public override void OnBattlerDie(GameBattler attacker, GameBattler battler)
	{
		GameEnemy ge = battler as GameEnemy;
		if (ge != null)
		{
			//记录掉落
			items.AddRange(ge._items);
			//创建物品掉落
			InitDropItems(ge);
		}

		if (battler.group == LocalPlayerGroup)
		{
			_deadCharactorCount++;
		}

		GameCharactor attackerCharactor = attacker as GameCharactor;
		if (attackerCharactor != null)
		{
			int index = FindCharactorGroupIndex(attackerCharactor.card);
			if (index != -1)
			{
				kills[index]++;
			}
		}
		// Drops and kill counts are recorded before the base handling runs.
		base.OnBattlerDie(attacker, battler);
	}

	public override void OnShowBattleResult(battle.BattleResultAction action)
	{
		GamePlayer.Msg_c2s_PassActivityLevel send = new GamePlayer.Msg_c2s_PassActivityLevel();
		send.result = (action.winner == PLAYER_GROUP);
		send.activity_level_id = _activityId;
		send.kills = kills;
		Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_PassActivityLevel, send);

		// The waiting UI stays up until OnBattleResult hides it.
		Engine.ShowWaitingUI();
	}

	public void OnBattleResult(Msg msg)
	{
		get_result = true;
		Engine.HideWaitingUI();
		GamePlayer.Msg_s2c_PassActivityLevelAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_PassActivityLevelAck>();

		//显示战斗结果
		if (UIPanelBattleSuccess.Instance != null && ack.items != null)
		{
			// The reward panel gets the card IDs of every charactor still in aStar._actors.
			List<Int64> ids = new List<long>();
			foreach (var item in aStar._actors)
			{
				GameCharactor gc = item as GameCharactor;
				if (gc != null && gc.card != null)
				{
					ids.Add(gc.card.GetID());
				}
			}
			UIPanelBattleSuccess.Instance.InitReward(3, 0, ack.exp, ack.items, ids.ToArray(), 0);
		}
	}

	void OnLoadFinish()
	{
		UICarbon.Open(UICarbon.need_toshow);
	}

	public override void OnReturnToMainScene()
	{
		Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
	}
}
