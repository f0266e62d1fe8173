/*
 * A monster battler whose stats, names and resource paths are read on each call from the monster
 * config selected by its monster id, with zeros for defenses, recovery and corrections and 50 for
 * speed. It owns four Skill objects that are created in InitCreate, registered for saving and
 * destroyed with it; OnSerialize stores only the id, the items and the skill links. An enemy stays
 * inactive until OnSummon marks it summoned, and Start then loads its model and binds AI if no
 * controller is set. Movement along an ApplyMove path works as for characters, one cell per
 * completed interpolation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Document;

public class GameEnemy:GameBattler
{
	/// <summary>
	/// Monster config id; every BaseData lookup depends on it.
	/// </summary>
	public int monster;
	/// <summary>
	/// Saved with the enemy; loads as an empty array when absent.
	/// </summary>
	[HideInInspector]
	public int[] _items;
	
	Skill _skill1;
	Skill _skill2;
	Skill _skill3;
	Skill _skill4;

	List<battle.Node> Path;
	float moveTime;
	
	Animator anim;
	static int anim_idle = Animator.StringToHash("Base Layer.idle01");
	static int anim_move = Animator.StringToHash("Base Layer.move01");
	static int anim_attack = Animator.StringToHash("Base Layer.attack");
	static int anim_skill1Name = Animator.StringToHash("Base Layer.skill1");
	static int anim_skill2Name = Animator.StringToHash("Base Layer.skill2");
	static int anim_eva = Animator.StringToHash("Base Layer.eva");
	static int anim_hit = Animator.StringToHash("Base Layer.hit");
	
	/// <summary>
	/// Set by OnSummon; Awake deactivates the object while it is false.
	/// </summary>
	public bool _summoned;
	bool actionState;
	
	SkinnedMeshRenderer[] meshRenders;
	bool bAttackFlag;
	
	public override int GetClassType(){return (int)GameActorClassType.ACTORCLASS_UNIT_ENEMY;}
		
	/// <summary>
	/// monster must be assigned before the skills are built, because quality() reads the monster
	/// config. Each skill starts at level 1, and its third argument is true when that slot's
	/// card_learn_skill_quality entry is at most the monster's quality: thresholds 0, 2, 4, 6 with
	/// quality 3 give true, true, false, false.
	/// </summary>
	public void InitCreate(GameMap map, int monsterId, int x, int y, int d)
	{
		this.map = map;
		transform.parent = map.transform;
		
		monster = monsterId;
		
		this.x = x;
		this.y = y;
		this.d = d;
		
		_skill1 = (Skill)ObjectManager.CreateGameObject((int)GameObjectType.OBJECT_TYPE_SKILL);
		_skill1.InitCreate(BaseData().skill1, 1, DataSet.world.card_learn_skill_quality[0] <= quality());
		_skill2 = (Skill)ObjectManager.CreateGameObject((int)GameObjectType.OBJECT_TYPE_SKILL);
		_skill2.InitCreate(BaseData().skill2, 1, DataSet.world.card_learn_skill_quality[1] <= quality());
		_skill3 = (Skill)ObjectManager.CreateGameObject((int)GameObjectType.OBJECT_TYPE_SKILL);
		_skill3.InitCreate(BaseData().skill3, 1, DataSet.world.card_learn_skill_quality[2] <= quality());
		_skill4 = (Skill)ObjectManager.CreateGameObject((int)GameObjectType.OBJECT_TYPE_SKILL);
		_skill4.InitCreate(BaseData().skill4, 1, DataSet.world.card_learn_skill_quality[3] <= quality());
		
		config_monster monsterData = DataSet.GetMonster(monster);
		// After the group lookup, Reset, AI binding and the controller lock follow in that order.
		this.group = map.GetGroup(monsterData.group);
		Reset();
		BindAI();
		lockController = true;
	}
	
	/// <summary>
	/// Creates, initialises, names and registers the enemy with the map's pathfinder, then summons
	/// it so it becomes active and moves off any occupied cell.
	/// </summary>
	public static GameEnemy CreateLocal(GameMap map, string name, int monsterId, int x, int y, int d)
	{
		GameEnemy go = (GameEnemy)ObjectManager.CreateGameObject((int)GameActorClassType.ACTORCLASS_UNIT_ENEMY);
		go.InitCreate(map, monsterId, x, y, d);
		go.alise = name;
		map.aStar.actors.Add(go);
		go.OnSummon();
		return go;
	}
		
	public override void ApplyMove(int[] path)
	{
		base.ApplyMove(path);
		
		Path = GetPathList(path);
		moveTime = 0;
	}
	
	public override void OnAddFileObject (Serialize owner)
	{
		base.OnAddFileObject(owner);
		owner.AddObject(_skill1);
		owner.AddObject(_skill2);
		owner.AddObject(_skill3);
		owner.AddObject(_skill4);
	}
	
	public override void OnSerialize(bool load, Serialize owner, SNode node){
		base.OnSerialize(load,owner,node);
		if(load){
			monster = node.get("monster", monster);
			_items = node.get("items", new int[0]);
			_skill1 = (Skill)owner.ResolveLinkID(node.get("skill1",(long)0));
			_skill2 = (Skill)owner.ResolveLinkID(node.get("skill2",(long)0));
			_skill3 = (Skill)owner.ResolveLinkID(node.get("skill3",(long)0));
			_skill4 = (Skill)owner.ResolveLinkID(node.get("skill4",(long)0));
		} else {
			node.put("monster", monster);
			node.put("items", _items);
			node.put("skill1", owner.SaveLinkID(_skill1));
			node.put("skill2", owner.SaveLinkID(_skill2));
			node.put("skill3", owner.SaveLinkID(_skill3));
			node.put("skill4", owner.SaveLinkID(_skill4));
		}
	}
	
	public override void OnDestroy ()
	{
		ObjectManager.DestroyGameObject(_skill1);
		ObjectManager.DestroyGameObject(_skill2);
		ObjectManager.DestroyGameObject(_skill3);
		ObjectManager.DestroyGameObject(_skill4);
		base.OnDestroy ();
	}
	
	/// <summary>
	/// If another actor already stands on the cell, FindClosetPoint overwrites x and y with a
	/// nearby point; this enemy is removed from the list first so it does not block itself.
	/// </summary>
	public override void OnSummon ()
	{
		base.OnSummon ();
		_summoned = true;
		gameObject.SetActive(true);
		List<GameActor> l = map.aStar.FindActor(x, y);
		l.Remove(this);
		if (l.Count > 0)
		{
			map.aStar.FindClosetPoint(x, y, ref x, ref y);
		}
	}
	
	public void Awake()
	{
		if (!_summoned)
			gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Unlike characters, stops early when the monster id has no config and binds AI only when no
	/// controller is set yet.
	/// </summary>
	public IEnumerator Start()
	{
		base.Start();
		
		GameObject.Destroy(groupObject);
		groupObject = null;
		
		Path = new List<battle.Node>();
		
		config_monster monsterData = DataSet.GetMonster(monster);
		if (monsterData == null)
		{
			yield break;
		}
		
		GameObject actor = null;
		yield return StartCoroutine(ActorCreateHelper.LoadActorModel(resource(), delegate(GameObject go) {
			actor = go;
			actor.transform.parent = transform;
			actor.transform.localPosition = Vector3.zero;
			actor.transform.localRotation = Quaternion.identity;
		}));
		if (!actor)
		{
			yield break;
		}
		shadow.SetActive(Engine.Setting.quality == UserSetting.GraphicQuality.Low);
		Pelvis = Util.FindSkeletonInChildren(transform, "Bip01 Pelvis");
		
		anim = GetComponentInChildren<Animator>();
		
		_uiAction = UIActionNew.Create();
		_uiAction.Init(this);
		
		meshRenders = GetComponentsInChildren<SkinnedMeshRenderer>();
		
		CacheAllSkillResource();
		
		if(controller == null){
			BindAI();
		}
		UpdateStateEffect();
	}
	
	/// <summary>
	/// Same walk as characters: one cell each time moveTime reaches 1, x and y updated on each
	/// arrival, and NotifyMoveEnd once one cell or fewer is left.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (Path.Count > 0)
		{
			if (Path.Count > 1) {
				moveTime += Time.deltaTime * DataSet.world.battler_move_speed;
				moveTime = Mathf.Min(1, moveTime);
				Vector3 a = map.GetPosition(Path[0].x, Path[0].y);
				Vector3 b = map.GetPosition(Path[1].x, Path[1].y);
				transform.localPosition = Vector3.Lerp(a, b, moveTime);
				a.y = b.y = 0;
				transform.localRotation = Quaternion.LookRotation(b - a, Vector3.up);
				if (moveTime == 1) {
					moveTime = 0;
					Path.RemoveAt(0);
					x = Path[0].x;
					y = Path[0].y;
					if (Path.Count == 1)
						Path.Clear();
				}
				if (anim != null)
					anim.SetFloat("speed", 1);
			}
			if (Path.Count <= 1) {
				Path.Clear();
				NotifyMoveEnd();
			}
		}else{
			if (anim != null)
				anim.SetFloat("speed", 0);
		}
	}
		
	/// <summary>
	/// Looked up again on every call, so stat getters follow the config for the current monster id.
	/// </summary>
	public config_monster BaseData()
	{
		return DataSet.GetMonster(monster);
	}
	
	public override int base_maxhp()
	{
		return BaseData().maxhp;
	}
	
	public override int base_maxen()
	{
		return BaseData().en;
	}
	
	public override int base_maxsp()
	{
		return BaseData().sp;
	}
	
	public override int base_movement()
	{
		return BaseData().movement;
	}
	
	public override int base_atk()
	{
		return BaseData().atk;
	}
	
	/// <summary>
	/// Enemies carry no defense, recovery or correction values of their own; these getters return
	/// zero.
	/// </summary>
	public override int base_pdef()
	{
		return 0;
	}
	
	public override int base_mdef()
	{
		return 0;
	}
	
	public override int base_hit()
	{
		return BaseData().hit;
	}
	
	public override int base_critical()
	{
		return BaseData().critical;
	}
	
	public override int base_eva()
	{
		return BaseData().eva;
	}
	
	/// <summary>
	/// Speed is 50 for every enemy.
	/// </summary>
	public override int base_speed()
	{
		return 50;
	}
	
	public override int base_hp_recover()
	{
		return 0;
	}
	
	public override int base_en_recover()
	{
		return 0;
	}
	
	public override int base_rage_recover()
	{
		return 0;
	}
	
	public override string name()
	{
		return BaseData().name;
	}
	
	public override int level()
	{
		return BaseData().level;
	}
	public override int star()
	{
		return BaseData().star;
	}
	
	public override int quality()
	{
		return BaseData().quality;
	}
	
	public override int patkCorrect()
	{
		return 0;
	}
	public override int matkCorrect()
	{
		return 0;
	}
	
	public override int catkCorrect()
	{
		return 0;
	}
				
	public override int pdmgCorrect()
	{
		return 0;
	}
	
	public override int mdmgCorrect()
	{
		return 0;
	}
	
	public override int cdmgCorrect()
	{
		return 0;
	}
	
	public override int criticalDmgCorrect()
	{
		return 0;
	}
	
	public override Skill skill1()
	{
		return _skill1;
	}
	
	public override Skill skill2()
	{
		return _skill2;
	}
	
	public override Skill skill3()
	{
		return _skill3;
	}
	
	public override Skill skill4()
	{
		return _skill4;
	}
	
	public override string icon1()
	{
		return BaseData().icon1;
	}
	
	public override string icon2()
	{
		return BaseData().icon2;
	}

	public override string halfBody()
	{
		return BaseData().halfBody;
	}
	
	public override string resource()
	{
		return BaseData().resource;
	}

	public override string AI()
	{
		return BaseData().AI;
	}

	/// <summary>
	/// Same substring order as characters; unmatched names play nothing.
	/// </summary>
	public override void ActionAnimation(string name)
	{
		if(name.Contains("attack"))
			anim.Play(anim_attack);
		else if(name.Contains("skill1"))
			anim.Play(anim_skill1Name);
		else if(name.Contains("skill2"))
			anim.Play(anim_skill2Name);
		else if(name.Contains("eva"))
			anim.Play(anim_eva);
		else if(name.Contains("hit"))
			anim.Play(anim_hit);
	}
		
	public override void SetEvaState(bool evaState)
	{
		anim.SetBool("eva", evaState);
	}
}
