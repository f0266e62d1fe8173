/*
 * A player-side battler built from a GameCard. CloneFrom copies the card's stats, names and
 * resource paths into private fields and clones its four skills, and the getters then serve those
 * copies instead of reading the card again. OnSerialize writes and reads the same fields under
 * matching keys, storing player, card and skills as link ids. Start loads the model as a
 * coroutine, then wires up the animator, action UI and cached skill resources. ApplyMove stores a
 * node path that Update walks cell by cell, updating x and y and calling NotifyMoveEnd when the
 * path is used up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Document;

public class GameCharactor:GameBattler
{	
	/// <summary>
	/// Owning player; set by the map-based InitCreate and restored by OnSerialize.
	/// </summary>
	public GamePlayer player;
	
	string _name; 
	int _level;
	int _star;
	int _quality;
	int _patkCorrect;
	int _matkCorrect;
	int _catkCorrect;
	int _pdmgCorrect;
	int _mdmgCorrect;
	int _cdmgCorrect;
	int _criticalDmgCorrect;
	Skill _skill1;
	Skill _skill2;
	Skill _skill3;
	Skill _skill4;
	int _maxhp;
	int _maxen;
	int _maxsp;
	int _movement;
	int _atk;
	int _pdef;
	int _mdef;
	int _hit;
	int _eva;
	int _critical;
	int _hp_recover;
	int _en_recover;
	int _rage_recover;
	string _resource;
	string _icon1;
	string _icon2;
	string _ai;
	string _halfBody;
	/// <summary>
	/// Fixed at 50 here; neither CloneFrom nor OnSerialize assigns it, so base_speed returns this
	/// initial value.
	/// </summary>
	int _speed = 50;

	/// <summary>
	/// Cells still to walk: Path[0] is the cell being left and Path[1] the one being approached.
	/// Start creates it empty.
	/// </summary>
	List<battle.Node> Path;
	/// <summary>
	/// Interpolation progress from Path[0] to Path[1], kept between 0 and 1.
	/// </summary>
	float moveTime;
	
	Animator anim;
	/// <summary>
	/// Full state paths on the base layer, hashed once per class for Animator.Play.
	/// </summary>
	static int anim_idle = Animator.StringToHash("Base Layer.idle01");
	static int anim_move = Animator.StringToHash("Base Layer.move01");
	static int anim_attack = Animator.StringToHash("Base Layer.attack");
	static int anim_skill1Name = Animator.StringToHash("Base Layer.skill1");
	static int anim_skill2Name = Animator.StringToHash("Base Layer.skill2");
	static int anim_eva = Animator.StringToHash("Base Layer.eva");
	static int anim_hit = Animator.StringToHash("Base Layer.hit");
	bool actionState;
	
	SkinnedMeshRenderer[] meshRenders;
	public GameCard card;
	
	public override int GetClassType(){return (int)GameActorClassType.ACTORCLASS_UNIT_CHARACTOR;}
	
	/// <summary>
	/// Binds the battler to a map and an owning player; stats come from the other InitCreate
	/// overload or from OnSerialize.
	/// </summary>
	public void InitCreate(GameMap map, GamePlayer p, GameCard card)
	{
		this.map = map;
		this.player = p;
	}
	
	/// <summary>
	/// Keeps the action UI's visibility in step with this object's active state; until Start
	/// creates it, _uiAction is null and nothing happens.
	/// </summary>
	void OnEnable()
	{
		if (_uiAction != null)
		{
			_uiAction.gameObject.SetActive(true);
		}
	}
	
	void OnDisable()
	{
		if (_uiAction != null)
		{
			_uiAction.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Load and save must use the same keys. On load, a missing numeric key keeps the field's
	/// current value, a missing string becomes empty, and link ids are turned back into objects
	/// through owner.
	/// </summary>
	public override void OnSerialize(bool load, Serialize owner, SNode node){
		base.OnSerialize(load,owner,node);
		if(load){
			// Link id 0 is the fallback when the key is absent.
			player = (GamePlayer)owner.ResolveLinkID(node.get("player",(long)0));
			card = (GameCard)owner.ResolveLinkID(node.get("card",(long)0));
			_name = node.get("name", "");
			_level = node.get("level", _level);
			_star = node.get("star", _star);
			_quality = node.get("quality", _quality);
			_patkCorrect = node.get("patkCorrect", _patkCorrect);
			_matkCorrect = node.get("matkCorrect", _matkCorrect);
			_catkCorrect = node.get("catkCorrect", _catkCorrect);
			_pdmgCorrect = node.get("pdmgCorrect", _pdmgCorrect);
			_mdmgCorrect = node.get("mdmgCorrect", _mdmgCorrect);
			_cdmgCorrect = node.get("cdmgCorrect", _cdmgCorrect);
			_criticalDmgCorrect = node.get("criticalDmgCorrect", _criticalDmgCorrect);
			_maxhp = node.get("maxhp", _maxhp);
			_maxen = node.get("maxen", _maxen);
			_maxsp = node.get("maxsp", _maxsp);
			_movement = node.get("movement", _movement);
			_atk = node.get("atk", _atk);
			_pdef = node.get("pdef", _pdef);
			_mdef = node.get("mdef", _mdef);
			_hit = node.get("hit", _hit);
			_eva = node.get("eva", _eva);
			_critical = node.get("critical", _critical);
			_hp_recover = node.get("hp_recover", _hp_recover);
			_en_recover = node.get("en_recover", _en_recover);
			_rage_recover = node.get("rage_recover", _rage_recover);
			_resource = node.get("resource", "");
			_icon1 = node.get("icon1", "");
			_icon2 = node.get("icon2", "");
			_ai = node.get("ai", "");
			_halfBody = node.get("halfBody", "");
			_skill1 = (Skill)owner.ResolveLinkID(node.get("skill1",(long)0));
			_skill2 = (Skill)owner.ResolveLinkID(node.get("skill2",(long)0));
			_skill3 = (Skill)owner.ResolveLinkID(node.get("skill3",(long)0));
			_skill4 = (Skill)owner.ResolveLinkID(node.get("skill4",(long)0));
		} else {
			// References are saved as link ids, which ResolveLinkID turns back into objects on
			// load.
			node.put("player",owner.SaveLinkID(player));
			node.put("card",owner.SaveLinkID(card));
			node.put("name", _name);
			node.put("level",_level);
			node.put("star",_star);
			node.put("quality",_quality);
			
			node.put("patkCorrect",_patkCorrect);
			node.put("matkCorrect",_matkCorrect);
			node.put("catkCorrect",_catkCorrect);
			
			node.put("pdmgCorrect",_pdmgCorrect);
			node.put("mdmgCorrect",_mdmgCorrect);
			node.put("cdmgCorrect",_cdmgCorrect);
			
			node.put("criticalDmgCorrect",_criticalDmgCorrect);
			node.put("maxhp",_maxhp);
			node.put("maxen",_maxen);
			node.put("maxsp",_maxsp);
			node.put("movement",_movement);
			node.put("atk",_atk);
			node.put("pdef",_pdef);
			node.put("mdef",_mdef);
			node.put("hit",_hit);
			node.put("eva",_eva);
			node.put("critical",_critical);
			node.put("hp_recover",_hp_recover);
			node.put("en_recover",_en_recover);
			node.put("rage_recover",_rage_recover);
			node.put("resource",_resource);
			node.put("icon1",_icon1);
			node.put("icon2",_icon2);
			node.put("ai",_ai);
			node.put("halfBody",_halfBody);
			node.put("skill1",owner.SaveLinkID(_skill1));
			node.put("skill2",owner.SaveLinkID(_skill2));
			node.put("skill3",owner.SaveLinkID(_skill3));
			node.put("skill4",owner.SaveLinkID(_skill4));
		}
	}

	public override string name()
	{
		return _name;
	}
	
	public override int  level()
	{
		return _level;
	}
	
	public override int star()
	{
		return _star;
	}
	
	public override int quality()
	{
		return _quality;
	}
	
	public override int patkCorrect()
	{
		return _patkCorrect;
	}
	
	public override int matkCorrect()
	{
		return _matkCorrect;
	}
	
	public override int catkCorrect()
	{
		return _catkCorrect;
	}
				
	public override int pdmgCorrect()
	{
		return _pdmgCorrect;
	}
	
	public override int mdmgCorrect()
	{
		return _mdmgCorrect;
	}
	
	public override int cdmgCorrect()
	{
		return _cdmgCorrect;
	}
	
	public override int criticalDmgCorrect()
	{
		return _criticalDmgCorrect;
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
	
	public override string resource()
	{
		return _resource;
	}
	
	public override string icon1()
	{
		return _icon1;
	}
	
	public override string icon2()
	{
		return _icon2;
	}
	
	public override string AI()
	{
		return _ai;
	}
	
	public override string halfBody()
	{
		return _halfBody;
	}
	
	public override int base_movement()
	{
		return _movement;
	}
	
	public override int base_maxhp()
	{
		return _maxhp;
	}
	
	public override int base_maxen()
	{
		return _maxen;
	}
	
	public override int base_maxsp()
	{
		return _maxsp;
	}
	
	public override int base_atk()
	{
		return _atk;
	}
	
	public override int base_pdef()
	{
		return _pdef;
	}
	
	public override int base_mdef()
	{
		return _mdef;
	}
	
	public override int base_hit()
	{
		return _hit;
	}
		
	public override int base_eva()
	{
		return _eva;
	}
	
	public override int base_speed()
	{
		return _speed;
	}
	
	public override int base_critical()
	{
		return _critical;
	}
	
	public override int base_hp_recover()
	{
		return _hp_recover;
	}
	
	public override int base_en_recover()
	{
		return _en_recover;
	}
	
	public override int base_rage_recover()
	{
		return _rage_recover;
	}
	
	/// <summary>
	/// Copies the card first, then assigns the group.
	/// </summary>
	public void InitCreate(GameCard card, battle.Group g)
	{
		CloneFrom(card);
		this.group = g;
	}
	
	/// <summary>
	/// Takes a snapshot of the card, so later changes to the card are not seen until it is cloned
	/// again. Each skill is cloned so the battler owns its own Skill objects, which OnAddFileObject
	/// registers and OnDestroy destroys.
	/// </summary>
	void CloneFrom(GameCard battler)
	{
		card = battler;
		// Name and half-body come from the card's base data; every other value comes through the
		// card's own getters.
		_name = battler.BaseData().name;
		_level = battler.level();
		_star = battler.star();
		_quality = battler.quality();
		
		_patkCorrect = battler.patkCorrect();
		_matkCorrect = battler.matkCorrect();
		_catkCorrect = battler.catkCorrect();
		_pdmgCorrect = battler.pdmgCorrect();
		_mdmgCorrect = battler.mdmgCorrect();
		_cdmgCorrect = battler.cdmgCorrect();
		
		_criticalDmgCorrect = battler.criticalDmgCorrect();
		_skill1 = battler.skill1().Clone();
		_skill2 = battler.skill2().Clone();
		_skill3 = battler.skill3().Clone();
		_skill4 = battler.skill4().Clone();

		_maxhp = battler.maxhp();
		_maxen = battler.maxen();
		_maxsp = battler.maxsp();
		_movement = battler.movement();
		_atk = battler.atk();
		_pdef = battler.pdef();
		_mdef = battler.mdef();
		_hit = battler.hit();
		_eva = battler.eva();
		_critical = battler.critical();
		_hp_recover = battler.hp_recover();
		_en_recover = battler.en_recover();
		_rage_recover = battler.rage_recover();
		_resource = battler.resource();
		_icon1 = battler.icon1();
		_icon2 = battler.icon2();
		_ai = battler.AI();
		_halfBody = battler.BaseData().halfBody;
		
		// Reset runs last, after every field has been copied.
		Reset();
	}
	
	bool _hide_group;
	/// <summary>
	/// Stores the flag and shows or hides groupObject to match.
	/// </summary>
	public bool hide_group
	{
		get{
			return _hide_group;
		}
		
		set{
			_hide_group = value;
			groupObject.SetActive(value);
		}
			
	}
		
	public void Awake()
	{
		
	}
	
	/// <summary>
	/// Runs as a coroutine so it can wait for the model to load; base.Start runs first.
	/// </summary>
	public IEnumerator Start()
	{
		base.Start();
		// Destroys groupObject and clears the field.
		GameObject.Destroy(groupObject);
		groupObject = null;
		
		Path = new List<battle.Node>();
		
		GameObject actor = null;
		// The callback parents the loaded model under this transform with zero local offset and
		// rotation; if it never runs, actor stays null.
		yield return StartCoroutine(ActorCreateHelper.LoadActorModel(resource(), delegate(GameObject go) {
			actor = go;
			actor.transform.parent = transform;
			actor.transform.localPosition = Vector3.zero;
			actor.transform.localRotation = Quaternion.identity;
		}));
		// Without a model the rest of setup is skipped and anim stays null, which Update checks
		// before use.
		if (!actor)
		{
			yield break;
		}
		// The shadow object is shown only on the low graphics setting.
		shadow.SetActive(Engine.Setting.quality == UserSetting.GraphicQuality.Low);
		Pelvis = Util.FindSkeletonInChildren(transform, "Bip01 Pelvis");
		anim = GetComponentInChildren<Animator>();
		
		// With no Level instance the battler keeps its model and animator but gets no action UI,
		// mesh cache or skill resources.
		if (Level.Instance == null)
		{
			yield break;
		}
		
		_uiAction = UIActionNew.Create();
		_uiAction.Init(this);
		
		meshRenders = GetComponentsInChildren<SkinnedMeshRenderer>();
		CacheAllSkillResource();
		OnDataChanged();
		UpdateStateEffect();
	}
	
	/// <summary>
	/// Replaces any path in progress and restarts interpolation from its first cell.
	/// </summary>
	public override void ApplyMove(int[] path)
	{
		base.ApplyMove(path);
		
		Path = GetPathList(path);
		moveTime = 0;
	}
	
	/// <summary>
	/// Moves from Path[0] toward Path[1]; moveTime grows by deltaTime times battler_move_speed, so
	/// at a speed of 4 one cell takes 0.25 s. With cells A, B, C: when A to B reaches 1, A is
	/// dropped and x, y become B; when B to C reaches 1, B is dropped, x, y become C, the one-cell
	/// list is cleared and NotifyMoveEnd fires. A single-cell path ends on the first frame.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (Path.Count > 0)
		{
			if (Path.Count > 1) {
				moveTime += Time.deltaTime * DataSet.world.battler_move_speed;
				// Clamping lets the equality check below hit exactly 1.
				moveTime = Mathf.Min(1, moveTime);
				Vector3 a = map.GetPosition(Path[0].x, Path[0].y);
				Vector3 b = map.GetPosition(Path[1].x, Path[1].y);
				transform.localPosition = Vector3.Lerp(a, b, moveTime);
				// Height is zeroed so the battler turns only on the horizontal plane.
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
			// Also reached on the frame the last step finishes; the list is then empty, so
			// NotifyMoveEnd fires once per path.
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
	/// Adds the four owned skills to the save set so their link ids resolve on load.
	/// </summary>
	public override void OnAddFileObject (Serialize owner)
	{
		base.OnAddFileObject(owner);
		owner.AddObject(_skill1);
		owner.AddObject(_skill2);
		owner.AddObject(_skill3);
		owner.AddObject(_skill4);
	}
	
	/// <summary>
	/// Destroys the owned skills and the action UI before base teardown.
	/// </summary>
	public override void OnDestroy ()
	{
		ObjectManager.DestroyGameObject(_skill1);
		ObjectManager.DestroyGameObject(_skill2);
		ObjectManager.DestroyGameObject(_skill3);
		ObjectManager.DestroyGameObject(_skill4);
		
		if (_uiAction != null)
		{
			GameObject.Destroy(_uiAction.gameObject);
			_uiAction = null;
		}
		base.OnDestroy ();
	}
			
	/// <summary>
	/// Matches by substring in the order shown, so the first match wins: "skill1_hit" plays skill1.
	/// A name matching none of them plays nothing.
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
			
	/// <summary>
	/// Drives the animator's bool parameter "eva".
	/// </summary>
	public override void SetEvaState(bool evaState)
	{
		anim.SetBool("eva", evaState);
	}
}
