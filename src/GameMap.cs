/*
 * Base class for a battle map. It keeps the battle groups, the actors listed in aStar and a queue
 * of actions. Action* methods, or SerializeVideo on load, add actions to the queue, and Update
 * plays them one at a time through the player objects built by createPlayAction. Grid cells are
 * turned into world positions with sampled heights, and PlayFx and the sound methods use those
 * positions and the map's AudioSource. Awake sets the static Instance, and OnDestroy clears it
 * along with the other shared statics and the time scale.
 */
using battle;
using System.Collections.Generic;
using UnityEngine;

public abstract class GameMap : ObjectBase
{
	/// <summary>
	/// IsPlayVideo is true whenever this is non-null, and OnDestroy sets it back to null.
	/// </summary>
	public static GameWorld.Msg_s2c_PlayVideoAck video;

	protected static string DEFAULT_PLAYER_ICON = "17副本加战斗_我方标志";

	protected static string DEFAULT_PARTY_ICON = "17副本加战斗_友方标志";

	protected static string DEFAULT_ENEMY_ICON = "17副本加战斗_敌方标志";

	/// <summary>
	/// Shared by all maps and cleared in OnDestroy.
	/// </summary>
	public static List<BattleMapBuffSet> objlist = new List<BattleMapBuffSet>();

	public List<Group> groups;

	/// <summary>
	/// Holds the grid width and height, the pass table and the live actor list that the lookups
	/// here scan.
	/// </summary>
	public BattleAStar aStar = new BattleAStar();

	[HideInInspector]
	protected List<GameActor> _corpses;

	private List<GameBattler> corpses = new List<GameBattler>();

	protected AudioSource _audioSource;

	private Terrain _terrain;

	[HideInInspector]
	public int PlayCamp;

	[HideInInspector]
	public int Tuns;

	public static GameMap Instance;

	private bool _pause;

	/// <summary>
	/// Time.timeScale as it was before pausing, restored when pause is set back to false.
	/// </summary>
	private float lastTimeScale = 1f;

	public static bool IsAIControl = false;

	public abstract void OnReturnToMainScene();

	public static bool IsPlayVideo => video != null;

	public static bool IsPlayScript
	{
		get
		{
			// False when Instance is null or is not a GameMapFB, and true only while that map
			// reports a running script.
			if (Instance is GameMapFB && (Instance as GameMapFB).IsPlayingScript())
			{
				return true;
			}
			return false;
		}
	}

	public void CacheAllBattleSkillResource()
	{
		foreach (GameActor actor in aStar._actors)
		{
			if (actor is GameBattler)
			{
				(actor as GameBattler).CacheAllSkillResource();
			}
		}
	}

	/// <summary>
	/// Setting true saves the current Time.timeScale and then stops time. Setting false puts the
	/// saved value back.
	/// </summary>
	public bool pause
	{
		get
		{
			return _pause;
		}
		set
		{
			_pause = value;
			if (_pause)
			{
				lastTimeScale = Time.timeScale;
				Time.timeScale = 0f;
			}
			else
			{
				Time.timeScale = lastTimeScale;
			}
		}
	}

	/// <summary>
	/// Group ids are 1-based: the id is the list count after adding, so the first group gets 1.
	/// Colours cycle through battle_group_colors; with 4 colours, group 5 uses index (5-1)%4 = 0,
	/// the same colour as group 1.
	/// </summary>
	public Group CreateGroup(string name, string icon, int group_id)
	{
		Group group = new Group();
		group.name = name;
		group.icon = icon;
		group.group_id = group_id;
		groups.Add(group);
		group.id = this.groups.Count;
		group.color = DataSet.world.battle_group_colors[(group.id - 1) % DataSet.world.battle_group_colors.Length];
		return group;
	}

	/// <summary>
	/// Expects the 1-based id given by CreateGroup. An id of 0 or one above the count throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Group GetGroup(int id)
	{
		return this.groups[id - 1];
	}

	/// <summary>
	/// Defaults to a 16 by 16 grid with empty lists and turn count 1. A load through OnSerialize
	/// overwrites these values.
	/// </summary>
	public GameMap()
	{
		aStar.width = 16;
		aStar.height = 16;
		aStar._actors = new List<GameActor>();
		_corpses = new List<GameActor>();
		actions = new List<Action>();
		Tuns = 1;
		this.groups = new List<Group>();
	}

	public virtual void Awake()
	{
		// Registers this map as the one reached through the static lookups and the IsPlayScript
		// check.
		Instance = this;
		// The first Terrain in the scene is cached for GetHeight and may be null.
		_terrain = UnityEngine.Object.FindObjectOfType<Terrain>();
	}

	public virtual string GetBGS()
	{
		return string.Empty;
	}

	public void AutoUseSkill()
	{
		foreach (GameActor actor in aStar._actors)
		{
			if (actor is GameBattler)
			{
				(actor as GameBattler).AutoUseSkill();
			}
		}
	}

	public virtual void Start()
	{
		Input.multiTouchEnabled = true;
		// PlaySound and ChangeBGS use this source, so they need Start to have run first.
		_audioSource = GetComponent<AudioSource>();
		// The looping background clip starts only when a resource for GetBGS loads.
		AudioClip audioClip = BattleResourceCache.LoadResource<AudioClip>(GetBGS());
		if (audioClip != null)
		{
			_audioSource.clip = audioClip;
			_audioSource.loop = true;
			_audioSource.Play();
		}
		GameObject gameObject = GameObject.FindGameObjectWithTag("MainCamera");
		if (gameObject != null)
		{
			gameObject.AddComponent<TouchCamera>();
		}
		// The LevelManager and UILevel prefabs are instantiated once per map start.
		UnityEngine.Object.Instantiate(BattleResourceCache.LoadResource<GameObject>("LevelManager"));
		UnityEngine.Object.Instantiate(BattleResourceCache.LoadResource<GameObject>("UILevel"));

	}

	/// <summary>
	/// The player for the action at the head of the queue, or null when nothing is playing.
	/// </summary>
	protected PlayAction _pa;

	/// <summary>
	/// Queue of pending actions. The head stays in the list while it plays, so the start and end
	/// hooks get the same object.
	/// </summary>
	public List<Action> actions;

	/// <summary>
	/// Builds the player for one action by its type. Types with no case here, such as AddState and
	/// RemoveState, give null.
	/// </summary>
	protected virtual PlayAction createPlayAction(Action ac)
	{
		switch ((ActionType)ac.type)
		{
		case ActionType.UseSkill:
			return new PlayAction_UseSkill(this, (SkillAction)ac);
		case ActionType.Move:
			return new PlayAction_Move(this, (MoveAction)ac);
		case ActionType.BattleEnd:
			return new PlayAction_BattleResult(this, (BattleResultAction)ac);
		case ActionType.AddTun:
			return new PlayAction_ChangeTun(this, (ChangeTunAction)ac);
		case ActionType.Wait:
			return new PlayAction_Wait(this, (WaitAction)ac);
		case ActionType.Summon:
			return new PlayAction_Summon(this, ac);
		case ActionType.Back:
			return new PlayAction_Back(this, ac);
		default:
			return null;
		}
	}

	/// <summary>
	/// A player is created for the queue head only when none is active. Each call then advances it,
	/// and once its Update returns true the end hook runs, the head is removed and the slot is
	/// cleared. Both checks run in one call, so an action that finishes on its first Update ends in
	/// the same frame it started.
	/// </summary>
	public virtual void UpdateActions()
	{
		if (_pa == null && actions.Count > 0)
		{
			_pa = createPlayAction(actions[0]);
			OnPlayActionStart(actions[0]);
		}
		if (_pa != null && _pa.Update())
		{
			OnPlayActionEnd(actions[0]);
			actions.RemoveAt(0);
			_pa = null;
		}
	}

	public virtual void Update()
	{
		UpdateActions();
	}

	protected virtual void OnPlayActionStart(Action ac)
	{
	}

	protected virtual void OnPlayActionEnd(Action ac)
	{
	}

	public virtual void OnShowBattleResult(BattleResultAction action)
	{
	}

	/// <summary>
	/// The effect is placed at the battler's cell before the battler is hidden. Removing it from
	/// aStar._actors keeps the grid lookups and the nearest-enemy search from seeing it again.
	/// </summary>
	public virtual void OnBattlerDie(GameBattler attacker, GameBattler battler)
	{
		PlayFx("fx_card_explosion", battler.GetID());
		battler.gameObject.SetActive(false);
		aStar._actors.Remove(battler);
		_corpses.Add(battler);
	}

	public virtual GameBattler Summon(long actorId)
	{
		return null;
	}

	/// <summary>
	/// Compares alise with the name, ignoring case, and returns the first match in actor order, or
	/// null if there is none.
	/// </summary>
	public GameBattler FindBattlerByAlias(string name)
	{
		foreach (GameActor actor in aStar._actors)
		{
			if (actor is GameBattler)
			{
				GameBattler gameBattler = actor as GameBattler;
				if (gameBattler.alise.ToLower() == name.ToLower())
				{
					return gameBattler;
				}
			}
		}
		return null;
	}

	public GameBattler FindBattler(long id)
	{
		// Looks the id up in ObjectManager, not in aStar._actors.
		return ObjectManager.Find<GameBattler>(id);
	}

	/// <summary>
	/// Loads a prefab from the "fx/" resource folder and instantiates it without a parent. Returns
	/// null when the prefab does not load.
	/// </summary>
	public Transform PlayFx(string fx)
	{
		GameObject prefab = BattleResourceCache.LoadResource<GameObject>("fx/" + fx);
		if (null != prefab)
		{
			GameObject instance = (GameObject)UnityEngine.Object.Instantiate(prefab);
			return instance.transform;
		}
		return null;
	}

	public Transform PlayFx(string fx, long target)
	{
		GameBattler gameBattler = FindBattler(target);
		if (null != gameBattler)
		{
			// The effect is placed on the battler's current grid cell.
			return PlayFx(fx, gameBattler.x, gameBattler.y);
		}
		return null;
	}

	/// <summary>
	/// When the effect has WaitDestroyThisTimed, both Group.id1 and Group.id2 resolve to battlers,
	/// and Group.state_eva is false, each board child is pushed along z by the distance between
	/// those two battlers minus 0.5. For battlers at (2,3) and (5,7), dx=-3 and dy=-4, so the
	/// distance is 5-0.5=4.5.
	/// </summary>
	public Transform PlayFx(string fx, int x, int y)
	{
		Transform fxTransform = PlayFx(fx);
		if (fxTransform != null)
		{
			GameBattler gameBattler = FindBattler(Group.id1);
			GameBattler gameBattler2 = FindBattler(Group.id2);
			if (fxTransform.GetComponent<WaitDestroyThisTimed>() != null)
			{
				if (gameBattler != null && gameBattler2 != null && !Group.state_eva)
				{
					int dx = gameBattler.x - gameBattler2.x;
					int dy = gameBattler.y - gameBattler2.y;
					float distance = Mathf.Sqrt(dx * dx + dy * dy) - 0.5f;
					int b = fxTransform.GetComponent<WaitDestroyThisTimed>().board.Length;
					for (int i = 0; i < b; i++)
					{
						fxTransform.GetComponent<WaitDestroyThisTimed>().board[i].transform.localPosition = new Vector3(0f, 0f, distance);
					}
					// The pair ids are reset after one use, so the next effect is stretched only
					// if new ids are set.
					Group.id1 = 0;
					Group.id2 = 0;
				}
				// The evade flag is cleared for any effect with WaitDestroyThisTimed, even when no
				// stretch was applied.
				Group.state_eva = false;
			}
			fxTransform.parent = base.transform;
			// The effect is parented to the map and placed at the cell centre, then raised 0.5
			// above the sampled height.
			fxTransform.localPosition = GetPosition(x, y);
			fxTransform.localPosition += new Vector3(0f, 0.5f, 0f);
			return fxTransform;
		}
		return null;
	}

	public void PlaySound(string name)
	{
		// A null or empty name plays nothing and logs nothing. A name that does not load only logs
		// a warning.
		if (!string.IsNullOrEmpty(name))
		{
			AudioClip audioClip = BattleResourceCache.LoadResource<AudioClip>(name);
			if (audioClip != null)
			{
				_audioSource.PlayOneShot(audioClip);
				return;
			}
			Debug.LogWarning("PlaySound " + name + "Not Found");
		}
	}

	public void RemoveActor(GameActor ac)
	{
		aStar._actors.Remove(ac);
	}

	public void ChangeBGS(string name)
	{
		// If the clip does not load, the current background sound keeps playing.
		AudioClip audioClip = BattleResourceCache.LoadResource<AudioClip>(name);
		if (audioClip != null)
		{
			_audioSource.clip = audioClip;
			_audioSource.loop = true;
			_audioSource.Play();
		}
	}

	/// <summary>
	/// True from the moment the queue head gets a player until that player reports it has finished.
	/// </summary>
	public bool IsPlayAction()
	{
		return _pa != null;
	}

	public void ActionAddState(GameBattler target, int stateId)
	{
	}

	public void ActionRemoveState(GameBattler target, int stateId)
	{
	}

	/// <summary>
	/// Only queues the action. Nothing is shown until UpdateActions reaches it.
	/// </summary>
	public virtual void ActionUseSkill(GameBattler user, SkillResult sr, SkillResult countattack)
	{
		SkillAction skillAction = new SkillAction();
		skillAction.user = user.GetID();
		skillAction.attack = sr;
		skillAction.counterattack = countattack;
		actions.Add(skillAction);
	}

	public void ActionMove(GameBattler user, int[] path)
	{
		MoveAction moveAction = new MoveAction();
		moveAction.user = user.GetID();
		moveAction.path = path;
		actions.Add(moveAction);
	}

	public void ActionBack(GameBattler user)
	{
		BackAction BackAction = new BackAction();
		BackAction.user = user.GetID();
		actions.Add(BackAction);
	}

	private bool HasCampMember(int campId)
	{
		for (int i = 0; i < aStar.actors.Count; i++)
		{
			// Actors that are not battlers are skipped, and each battler's group id is compared
			// with the camp id.
			GameBattler gameBattler = aStar.actors[i] as GameBattler;
			if (gameBattler != null && gameBattler.group.id == campId)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void ActionChangeTun(int next_camp_id)
	{
		ChangeTunAction changeTunAction = new ChangeTunAction();
		changeTunAction.next_tun_group_id = next_camp_id;
		actions.Add(changeTunAction);
	}

	public void ActionWait(GameBattler user)
	{
		WaitAction waitAction = new WaitAction();
		waitAction.user = user.GetID();
		actions.Add(waitAction);
	}

	public void ActionSummon(long[] ids)
	{
		SummonAction summonAction = new SummonAction();
		summonAction.actors = ids;
		actions.Add(summonAction);
	}

	protected Action LoadAction(Document.SNode node)
	{
		// The type is read as -1 when missing, and a type with no case leaves the result null.
		Debug.Log("Load Action " + node.get("type", -1));
		Document.SNode sNode = node;
		int num = sNode.get("type", -1);
		Action action = null;
		switch ((ActionType)num)
		{
		case ActionType.UseSkill:
			action = new SkillAction();
			break;
		case ActionType.AddState:
			action = new AddStateAction();
			break;
		case ActionType.RemoveState:
			action = new RemoveStateAction();
			break;
		case ActionType.BattleEnd:
			action = new BattleResultAction();
			break;
		case ActionType.Move:
			action = new MoveAction();
			break;
		case ActionType.AddTun:
			action = new ChangeTunAction();
			break;
		case ActionType.Wait:
			action = new WaitAction();
			break;
		case ActionType.Summon:
			action = new SummonAction();
			break;
		case ActionType.Back:
			action = new BackAction();
			break;
		}
		if (action != null)
		{
			// Only a created action reads its own fields from the node.
			action.OnSerialize(load: true, sNode);
		}
		return action;
	}

	/// <summary>
	/// Loading replaces the whole queue with one entry per child under "actions", in node order.
	/// Saving writes one child per queued action, in queue order.
	/// </summary>
	public void SerializeVideo(bool load, Document.SNode node)
	{
		if (load)
		{
			Document.SNode[] children = node.getChildren("actions");
			actions = new List<Action>();
			for (int i = 0; i < children.Length; i++)
			{
				actions.Add(LoadAction(children[i]));
			}
			return;
		}
		Document.SNode[] actionNodes = node.putChildren("actions", actions.Count);
		int index = 0;
		foreach (Action action in actions)
		{
			Document.SNode actionNode = actionNodes[index++];
			action.OnSerialize(load, actionNode);
		}
	}

	/// <summary>
	/// Cell (x, z) maps to its centre at (x-0.5, z-0.5); for example, cell (3,4) becomes (2.5,3.5).
	/// </summary>
	private Vector2 GetPosition2D(int x, int z)
	{
		return new Vector2((float)x - 0.5f, (float)z - 0.5f);
	}

	public Vector3 GetPosition(int x, int z)
	{
		Vector2 position2D = GetPosition2D(x, z);
		// The y value is the ground height sampled at the cell centre.
		return new Vector3(position2D.x, GetHeight(x, z), position2D.y);
	}

	public Vector3 Wrap(Vector3 position)
	{
		// Clamps x and z to a range that widens with position.y. With width 16, y 2 and
		// client_map_wrap_scale 1, x is held within [-3, 19].
		position.x = Mathf.Min((float)aStar.width + position.y + DataSet.world.client_map_wrap_scale, Mathf.Max(0f - position.y - DataSet.world.client_map_wrap_scale, position.x));
		position.z = Mathf.Min((float)aStar.height + position.y + DataSet.world.client_map_wrap_scale, Mathf.Max(0f - position.y - DataSet.world.client_map_wrap_scale, position.z));
		return position;
	}

	public void Wrap(ref int x, ref int y)
	{
		// Clamps a cell into 0..width-1 and 0..height-1. With width 16, x=-2 becomes 0 and x=20
		// becomes 15.
		x = Mathf.Min(aStar.width - 1, Mathf.Max(0, x));
		y = Mathf.Min(aStar.height - 1, Mathf.Max(0, y));
	}

	public float GetHeight(Vector2 pos)
	{
		// The terrain height is used only when a Terrain was found in Awake and
		// client_use_terrain_height is on.
		if (_terrain != null && DataSet.world.client_use_terrain_height)
		{
			return _terrain.SampleHeight(new Vector3(pos.x, 0f, pos.y));
		}
		// Otherwise a ray cast down from y=100 for up to 1000 units gives the height, and 2 is
		// returned when nothing is hit.
		Ray ray = new Ray(new Vector3(pos.x, 100f, pos.y), Vector3.down);
		if (Physics.Raycast(ray, out var hitInfo, 1000f))
		{
			return hitInfo.point.y;
		}
		return 2f;
	}

	public float GetHeight(Vector3 pos)
	{
		return GetHeight(new Vector2(pos.x, pos.z));
	}

	public virtual float GetHeight(int x, int z)
	{
		return GetHeight(GetPosition2D(x, z));
	}

	/// <summary>
	/// The inverse of GetPosition2D, by truncation plus 1: world x=2.5 gives 2+1=3. Truncation goes
	/// toward zero, so negative coordinates round up.
	/// </summary>
	public void GetGridCoord(Vector3 worldPos, out int x, out int y)
	{
		x = (int)worldPos.x + 1;
		y = (int)worldPos.z + 1;
	}

	/// <summary>
	/// Returns the first actor of type T on that cell in list order, or null.
	/// </summary>
	public T Find<T>(int x, int y) where T : GameActor
	{
		foreach (GameActor actor in aStar._actors)
		{
			if (actor.x == x && actor.y == y && (actor as T != null))
			{
				return (T)actor;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true when newTarget should replace lastTarget as the best candidate so far.
	/// </summary>
	public delegate bool FindCondition(GameBattler _this, GameBattler newTarget, GameBattler lastTarget) ;

	/// <summary>
	/// Accepts the first enemy it meets, and after that only an enemy strictly closer than the
	/// current pick, so on ties the earlier one is kept.
	/// </summary>
	private bool FindEnemyClosetCondition(GameBattler _this, GameBattler newTarget, GameBattler lastTarget)
	{
		if (_this.IsEnemy(newTarget))
		{
			if (lastTarget != null)
			{
				if ((float)BattleAStar.Distance(_this, newTarget) < BattleAStar.Distance(_this, lastTarget))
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

	public GameBattler FindEnemyClosest(GameBattler battler)
	{
		return FindBattler(battler, FindEnemyClosetCondition);
	}

	/// <summary>
	/// Scans every battler in actor order, including the one passed in, and keeps the last
	/// candidate the condition accepted. Returns null if none is accepted.
	/// </summary>
	public GameBattler FindBattler(GameBattler battler, FindCondition c)
	{
		GameBattler gameBattler = null;
		foreach (GameActor actor in aStar._actors)
		{
			if (actor is GameBattler)
			{
				GameBattler gameBattler2 = (actor as GameBattler);
				if (c(battler, gameBattler2, gameBattler))
				{
					gameBattler = gameBattler2;
				}
			}
		}
		return gameBattler;
	}

	public override void OnAddFileObject(Serialize s)
	{
		base.OnAddFileObject(s);
		// Each actor is registered with the serializer so that OnSerialize can save link ids for
		// it.
		foreach (GameActor actor in aStar.actors)
		{
			s.AddObject(actor);
		}
	}

	public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
	{
		if (load)
		{
			Document.SNode[] children = node.getChildren("groups");
			// Groups are rebuilt in node order, so their list positions follow the saved order.
			groups.Clear();
			for (int i = 0; i < children.Length; i++)
			{
				Group group = new Group();
				groups.Add(group);
				group.OnSerialize(load, owner, children[i]);
			}
			Tuns = node.get("Tuns", Tuns);
			// Width and height are read before the pass table, so its zero-filled default is sized
			// width*height from the loaded values.
			aStar.width = node.get("width", aStar.width);
			aStar.height = node.get("height", aStar.height);
			PlayCamp = node.get("PlayCamp", 0);
			aStar.PassTable = node.get("passtable", new int[aStar.width * aStar.height]);
			Debug.Log(PlayCamp);
			long[] actorIds = node.get("actors", new long[0]);
			aStar._actors = new List<GameActor>();
			for (int j = 0; j < actorIds.Length; j++)
			{
				// Ids the serializer cannot resolve are dropped, so the actor list can come back
				// shorter than saved.
				GameActor gameActor = (GameActor)owner.ResolveLinkID(actorIds[j]);
				if (gameActor != null)
				{
					aStar._actors.Add(gameActor);
				}
			}
		}
		else
		{
			// Saving writes the same keys that loading reads, with actors stored as link ids in
			// list order.
			Document.SNode[] groupNodes = node.putChildren("groups", groups.Count);
			for (int k = 0; k < groupNodes.Length; k++)
			{
				groups[k].OnSerialize(load, owner, groupNodes[k]);
			}
			node.put("Tuns", Tuns);
			node.put("width", aStar.width);
			node.put("height", aStar.height);
			node.put("passtable", aStar.PassTable);
			node.put("PlayCamp", PlayCamp);
			long[] actorIds = new long[aStar._actors.Count];
			for (int l = 0; l < actorIds.Length; l++)
			{
				actorIds[l] = owner.SaveLinkID(aStar._actors[l]);
			}
			node.put("actors", actorIds);
		}
	}

	public override void OnDestroy()
	{
		// Resets the shared static state and the time scale so the next map does not inherit them
		// from this one.
		objlist.Clear();
		Input.multiTouchEnabled = false;
		UIButtonAction.s_groups.Clear();
		BattleResourceCache.Clear();
		Instance = null;
		video = null;
		Time.timeScale = 1f;
		base.OnDestroy();
	}
}
