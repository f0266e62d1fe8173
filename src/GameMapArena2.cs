/*
 * Runs a server-driven turn-based arena match. Each move, skill, wait or back command is only sent
 * to the server while a waiting screen is shown. Nothing changes locally until an eMT_s2c_Action
 * message arrives and is parsed into a battle action, which is queued for Update to play. Update
 * handles input only when that queue is empty and counts operator_time down, and a server Wait
 * action resets that timer. BattlerInfo and MapInfo are separate data holders for a saved map
 * state written to a compressed local file.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 竞技场回合制战斗
/// </summary>
public class GameMapArena2 : GameMapHand
{
	public GamePlayer _defender;
	//操作时间
	public float operator_time;
	public override int GetClassType()
	{
		return 47;
	}

	public override string GetBGS()
	{
		return DataSet.world.arena_bgs;
	}

	public override void Start()
	{
		base.Start();

		foreach (var item in aStar._actors)
		{
			GameCharactor gc = item as GameCharactor;
			if (gc != null)
			{

				// Local-group charactors get a PlayerController and the rest get an AIController.
				if (gc.group == LocalPlayerGroup)
				{
					PlayerController pc = new PlayerController();
					pc.Bind(gc);
				}
				else
				{
					AIController ac = new AIController();
					ac.Bind(gc);
				}

			}
		}

		operator_time = DataSet.world.arena2_action_time;

		UITunAnim.Instance.StartAnim(GetGroup(PlayCamp));
		// The initial target is the first battler in the local group; the return ends Start at
		// that point.
		foreach (var item in aStar._actors)
		{
			GameBattler bat = item as GameBattler;
			if (bat != null)
			{
				if (LocalPlayerGroup != null)
				{
					if (bat.group.id == LocalPlayerGroup.id)
					{
						target = bat;
						return;
					}
				}
			}
		}
	}

	public override void Update()
	{
		UpdateActions();
		if (actions.Count == 0)
		{
			ProcessInput();
		}

		if (operator_time > 0)
		{
			// The countdown uses real time and clamps at 0; for example, 0.3 left with a 0.5 frame
			// gives 0.
			operator_time -= RealTime.deltaTime;
			if (operator_time <= 0)
			{
				operator_time = 0;
			}
		}
	}

	public override void OnSerialize(bool load, Serialize s, Document.SNode node)
	{
		base.OnSerialize(load, s, node);
		if (load)
		{
			_defender = s.ResolveLinkID(node.get("defender", 0L)) as GamePlayer;
			// The timer is stored as a double and cast back to float on load.
			operator_time = (float)node.get("waitTimer", (double)operator_time);
		}
		else
		{
			node.put("defender", s.SaveLinkID(_defender));
			node.put("waitTimer", (double)operator_time);
		}
	}

	public override void ProcessNetMessage(Msg msg)
	{
		base.ProcessNetMessage(msg);
		// Message numbers are read with this class's own MsgType, after base has handled msg.
		switch ((MsgType)msg.Type)
		{
			case MsgType.eMT_s2c_Action:
				OnAction(msg);
				break;
			case MsgType.eMT_s2c_AutoBattleAck:
				OnAutoBattleAck(msg);
				break;
			default:
				break;
		}
	}

	private void OnAction(Msg msg)
	{
		Engine.HideWaitingUI();
		Msg_s2c_Action action = msg.BodyToObject<Msg_s2c_Action>();
		// The action payload is a JSON string, parsed through a JSNode before LoadAction.
		JSDocument.JSNode js = new JSDocument.JSNode("action", action.data);
		battle.Action a = LoadAction(js);
		actions.Add(a);
		if (a.type == (int)battle.ActionType.Wait)
		{
			// A Wait action starts a fresh operator time window.
			operator_time = DataSet.world.arena2_action_time;
		}
	}

	private void OnAutoBattleAck(Msg msg)
	{
		Engine.HideWaitingUI();
		Msg_s2c_AutoBattleAck ack = msg.BodyToObject<Msg_s2c_AutoBattleAck>();
		if (!String.IsNullOrEmpty(ack.error))
		{
			UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
		}
		else
		{
			// AI control is switched on only after the server accepts the request.
			GameMap.IsAIControl = true;
		}
	}

	protected override void AttackImplement(GameBattler attacker, int x, int y, Skill skill)
	{
		Msg_c2s_Attack attack = new Msg_c2s_Attack();
		attack.battler = attacker.GetID();
		attack.targetx = x;
		attack.targety = y;
		attack.skillId = skill.GetID();
		Client.Instance.SendMessage(this.GetID(), (int)MsgType.eMT_c2s_Skill, attack);
		// The waiting UI shown by each command is hidden again by OnAction or OnAutoBattleAck.
		Engine.ShowWaitingUI();
	}

	protected override void MoveImplement(GameBattler attakcer, int[] path)
	{
		Msg_c2s_Move move = new Msg_c2s_Move();
		move.battler = attakcer.GetID();
		move.path = path;
		Client.Instance.SendMessage(GetID(), (int)MsgType.eMT_c2s_Move, move);
		Engine.ShowWaitingUI();
	}
	//等待
	protected override void WaitImplement(GameBattler battler)
	{
		Msg_c2s_Wait wait = new Msg_c2s_Wait();
		wait.battler = battler.GetID();
		// Waiting is sent as eMT_c2s_ActionEnd, not as a separate wait type.
		Client.Instance.SendMessage(this.GetID(), (int)MsgType.eMT_c2s_ActionEnd, wait);
		Engine.ShowWaitingUI();
	}
	//返回(取消)
	protected override void BackImplement(GameBattler battler)
	{
		Msg_c2s_Back back = new Msg_c2s_Back();
		back.battler = battler.GetID();
		Client.Instance.SendMessage(GetID(), (int)MsgType.eMT_c2s_Back, back);
		Engine.ShowWaitingUI();
	}
	//选择攻击目标
	private void SelectMyTarget()
	{
		// Runs only when a human is in control, no replay is playing, and it is the local group's
		// turn.
		if (!IsAIControl && !IsPlayVideo && PlayCamp == LocalPlayerGroup.id)
		{
			// && binds tighter than ||, so a new target is chosen when there is none, when it has
			// finished acting, or when it belongs to another group.
			if (target == null || (target != null && target.actionEnd || target.group.id != LocalPlayerGroup.id))
			{
				target = SelectTarget();
			}
			else
			{
				target = target;
			}
		}
	}

	protected override void OnPlayActionEnd(battle.Action ac)
	{

		// Each finished action resets the step and clears the path and range markers before
		// targeting.
		_actionStep = ActionStep.eAS_None;
		//清除路点和攻击范围
		ClearPath();
		ClearRange();

		if (ac.type == (int)battle.ActionType.Wait && !IsPlayVideo)
		{
			// A server Wait outside replay hands control back to the player.
			IsAIControl = false;
			SelectMyTarget();
		}
		if (!IsAIControl && !IsPlayVideo)
		{
			SelectMyTarget();
		}
	}

	public override void SetAIControl(bool ai)
	{
		Msg_c2s_AutoBattle send = new Msg_c2s_AutoBattle();
		// Always requests auto battle; IsAIControl changes only when OnAutoBattleAck succeeds.
		send.auto_battle = true;
		Client.Instance.SendMessage(GetID(), (int)MsgType.eMT_c2s_AutoBattle, send);
		UIPanelBattler.Instance.Hide();
		Engine.ShowWaitingUI();
	}

	void OnLoadFinish()
	{
		MainTable.Open();
	}

	public override void OnReturnToMainScene()
	{
		Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
	}

	public override void OnExitMap()
	{
		Client.Instance.SendMessage(GetID(), (int)MsgType.eMT_c2s_ExitMap, null);
	}

	public override void OnShowBattleResult(battle.BattleResultAction action)
	{
		base.OnShowBattleResult(action);
		if (UIPanelBattleSuccess.Instance != null)
		{
			List<Int64> ids = new List<long>();
			foreach (var item in aStar._actors)
			{
				GameCharactor gc = item as GameCharactor;
				if (gc != null && gc.card != null)
				{
					ids.Add(gc.card.GetID());
				}
			}
			UIPanelBattleSuccess.Instance.InitReward(3, 0, 0, (int[])null, ids.ToArray(), 0);
		}
	}

	#region struct
	/// <summary>
	/// Values are numbered by position from 0 and double as wire message types, so reordering them
	/// changes the protocol.
	/// </summary>
	public enum MsgType : int
	{
		eMT_s2c_Action = 0,
		eMT_c2s_ActionEnd,
		eMT_c2s_Move,
		eMT_c2s_Skill,
		eMT_c2s_ExitMap,
		eMT_c2s_Back,
		eMT_c2s_AutoBattle,
		eMT_s2c_AutoBattleAck
	}

	public class Msg_s2c_AutoBattleAck
	{
		public string error = null;
	}

	public class Msg_c2s_AutoBattle
	{
		public bool auto_battle;
	}

	public class Msg_s2c_Action
	{
		public string data;
	}

	public class Msg_c2s_Move
	{
		public long battler;
		public int[] path;
	}

	public class Msg_c2s_Back
	{
		public long battler;
	}

	public class Msg_c2s_Attack
	{
		public long battler;
		public int targetx;
		public int targety;
		public long skillId;
	}

	public class Msg_c2s_Wait
	{
		public long battler;
	}

	#endregion
}

public class BattlerInfo
{
	public long id;
	public int x;
	public int y;
	public int d;

	public int hp;
	public int en;
	public int sp;
	public int rage;
}

public class MapInfo
{
	/// <summary>
	/// Single shared instance, filled by LoadFromFile and written by SaveToFile.
	/// </summary>
	public static MapInfo Info;

	public int defense;
	public int groupIndex;
	public bool hired;
	public Dictionary<Int64, BattlerInfo> BattlerMap;

	public long[] cards;
	public string map;

	public MapInfo()
	{
		BattlerMap = new Dictionary<long, BattlerInfo>();
		cards = new long[6];
	}

	public void OnSerialize(bool load, Document.SNode node)
	{
		if (load)
		{
			defense = node.get("defense", defense);
			groupIndex = node.get("groupIndex", groupIndex);
			cards = node.get("cards", cards);
			hired = node.get("hired", hired);
			map = node.get("map", string.Empty);

			// Load clears the map and adds entries by id, so a repeated id in the data makes
			// Dictionary.Add throw.
			BattlerMap.Clear();
			Document.SNode[] arr = node.getChildren("BattlerMap");
			for (int i = 0; i < arr.Length; ++i)
			{
				BattlerInfo bi = new BattlerInfo();
				bi.id = arr[i].get("id", bi.id);

				bi.x = arr[i].get("x", bi.x);
				bi.y = arr[i].get("y", bi.y);
				bi.d = arr[i].get("d", bi.d);

				bi.hp = arr[i].get("hp", bi.hp);
				bi.sp = arr[i].get("sp", bi.sp);
				bi.en = arr[i].get("en", bi.en);
				bi.rage = arr[i].get("rage", bi.rage);

				BattlerMap.Add(bi.id, bi);
			}
		}
		else
		{
			node.put("defense", defense);
			node.put("groupIndex", groupIndex);
			node.put("cards", cards);
			node.put("hired", hired);
			node.put("map", map);
			// Children are written in dictionary enumeration order, one per entry.
			Document.SNode[] arr = node.putChildren("BattlerMap", BattlerMap.Count);
			int i = 0;
			foreach (var item in BattlerMap)
			{
				arr[i].put("id", item.Value.id);

				arr[i].put("x", item.Value.x);
				arr[i].put("y", item.Value.y);
				arr[i].put("d", item.Value.d);

				arr[i].put("hp", item.Value.hp);
				arr[i].put("sp", item.Value.sp);
				arr[i].put("en", item.Value.en);
				arr[i].put("rage", item.Value.rage);

				++i;
			}
		}
	}

	public static void SaveToFile()
	{
		JSDocument doc = new JSDocument();
		JSDocument.JSNode js = new JSDocument.JSNode("map");
		Info.OnSerialize(false, js);
		// The file name joins the player name, the server index and "map.txt" under
		// local_datapath, and the content is compressed JSON.
		string filename = GamePlayer.LocalPlayer.name + Login.selectedServerIndex + "map.txt";
		System.IO.File.WriteAllBytes(Engine.local_datapath + filename, Util.Compress(js.toJSONString()));
	}

	public static void LoadFromFile()
	{
		// Any failure is swallowed. If reading fails, Info keeps its old value, while a failure
		// while filling the new instance leaves it partly loaded.
		try
		{
			string filename = GamePlayer.LocalPlayer.name + Login.selectedServerIndex + "map.txt";
			string json = Util.Decompress(System.IO.File.ReadAllBytes(Engine.local_datapath + filename));
			JSDocument.JSNode js = new JSDocument.JSNode("map", json);
			Info = new MapInfo();
			Info.OnSerialize(true, js);
		}
		catch (System.Exception)
		{
		}
	}
}
