/*
 * Models a combatant on a grid battle map: stat totals built from abstract base values, timed
 * states, hit resolution, targeting, turn upkeep, saving and tile buffs. A skill use starts in
 * Attack. Attack gathers targets with GetSkillTargetBattlers and has each target fill a
 * battle.Damage in SkillEffect without changing any stats. It may also build a counter-attack
 * result, then hands both results to the map. The static ApplySkill later applies those results to
 * hp, sp, rage, absorb and states. Stats are recomputed on every call from base values, the States
 * dictionary and tile buffs, so adding or removing a state changes them at once. OnNewTun runs
 * once per turn to clear the action flags, tick states and regenerate.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Concrete subclasses supply identity, resource names, skills, AI text and base stats through the
/// abstract methods below; every derived stat here is built on them.
/// </summary>
public abstract class GameBattler : GameActor
{
    /// <summary>
    /// Raised by NotifyMoveEnd, ApplyBack and NotifySkillEnd, and each handler receives this
    /// battler.
    /// </summary>
    public delegate void EventNotify(GameBattler c);
    public event EventNotify onMoveEnd;
    public event EventNotify onBackEnd;
    public event EventNotify onSkillEnd;
    /// <summary>
    /// Cell and facing recorded by ApplyMove before a move so that ApplyBack can undo it;
    /// OnSerialize also saves and loads them.
    /// </summary>
    public int last_x;
    public int last_y;
    public int last_d;

    protected string _alias;
    /// <summary>
    /// Raw pools. The hp, sp, rage and damageAbsorb properties clamp writes, but Reset, AddState
    /// and OnSerialize write these fields directly and skip that clamping.
    /// </summary>
    protected int _hp;
    protected int _sp;
    protected int _rage;
    protected int _damageAbsorb;

	/// <summary>
	/// Set when a skill ends the action or a move finishes; OnNewTun clears both, and both gate
	/// can_move.
	/// </summary>
	public bool _actionEnd;///////
	public bool _moveEnd;////////
    protected bool _spiritSkillEnd;


    public List<UIDamage> DamageList = new List<UIDamage>();

    protected int _group_id;

    public UnityEngine.Animation battleCamera;

    private Dictionary<int, Transform> stateEffects;
    public UIActionNew _uiAction;
    public GameObject shadow;
    public GameObject groupObject;
    /// <summary>
    /// Model bone that Update makes the shadow, group flag and state effects follow in x and z;
    /// while it is null they stay where they are.
    /// </summary>
    public Transform Pelvis;

    /// <summary>
    /// States is created here so that the stat methods and AddState work before any load.
    /// </summary>
    public GameBattler()
    {
        States = new Dictionary<int, StateInfo>();
    }

    private GameObject targetFlag;
    /// <summary>
    /// Replaces any existing flag with a new HUD texture under UIPanelHUD, using a different
    /// texture for allies and foes; Update then keeps the flag over this battler each frame.
    /// </summary>
    public void showTargetFlag(bool friend)
    {
        if (targetFlag != null)
        {
            Object.Destroy(targetFlag);
            targetFlag = null;
        }
        if (friend)
        {
            UITexture str = (UITexture)NGUITools.AddChild(UIPanelHUD.Instance.gameObject, Level.Instance.target).GetComponent<UITexture>();
            str.mainTexture = Resources.Load<Texture>("Textures/17战斗角色-锁定蓝框");
            targetFlag = str.gameObject;
        }
        else
        {
            UITexture str = (UITexture)NGUITools.AddChild(UIPanelHUD.Instance.gameObject, Level.Instance.target).GetComponent<UITexture>();
            str.mainTexture = Resources.Load<Texture>("Textures/17战斗角色-锁定红框");
            targetFlag = str.gameObject;
        }
    }

    public void hideTargetFlag()
    {
        if (targetFlag != null)
        {
            Object.Destroy(targetFlag);
            targetFlag = null;
        }
    }

    private Controller _controller;
    public Controller controller
    {
        get { return _controller; }
        // While lockController is true, assignments are dropped silently and the current
        // controller stays.
        set
        {
            if (lockController)
            {
                return;
            }

            _controller = value;
        }
    }
	
	public bool actionEnd
    {
		get{return _actionEnd; }
	}
    /// <summary>
    /// True only when no state carries NoMove and the battler has neither moved nor ended its
    /// action this turn.
    /// </summary>
    public bool can_move
    {
        get {
            return !ContainRestriction(config_state.eRestriction.NoMove) && !_moveEnd && !actionEnd;
        }
    }
    #region Events

    public override void Start()
    {
        base.Start();
        // Unity's Invoke runs Animation_Control by name one second after Start, so tile open and
        // close states get a first pass.
        Invoke("Animation_Control", 1);
    }
    public abstract string name();
    public abstract int level();
    public abstract int star();
    public abstract int quality();
    public abstract int patkCorrect();
    public abstract int matkCorrect();
    public abstract int catkCorrect();
    public abstract int pdmgCorrect();
    public abstract int mdmgCorrect();
    public abstract int cdmgCorrect();
    public abstract int criticalDmgCorrect();
    public abstract Skill skill1();
    public abstract Skill skill2();
    public abstract Skill skill3();
    public abstract Skill skill4();
    public abstract string resource();
    public abstract string icon1();
    public abstract string icon2();
    public abstract string AI();
    public abstract string halfBody();
    public abstract int base_maxhp();
    public abstract int base_maxen();
    public abstract int base_maxsp();
    public abstract int base_movement();
    public abstract int base_atk();
    public abstract int base_pdef();
    public abstract int base_mdef();
    public abstract int base_hit();
    public abstract int base_eva();
    public abstract int base_speed();
    public abstract int base_critical();
    public abstract int base_hp_recover();
    public abstract int base_en_recover();
    public abstract int base_rage_recover();

    /// <summary>
    /// The action UI and the target flag are separate objects, so this battler's activation is
    /// mirrored onto them by hand.
    /// </summary>
    public virtual void OnEnable()
    {
        if (_uiAction != null)
        {
            _uiAction.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only hides the target flag; OnEnable does not show it again, and the next showTargetFlag
    /// rebuilds it.
    /// </summary>
    public virtual void OnDisable()
    {
        if (_uiAction != null)
        {
            _uiAction.gameObject.SetActive(false);
        }

        if (targetFlag != null)
        {
            targetFlag.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys the HUD objects this battler holds before the base cleanup runs.
    /// </summary>
    public override void OnDestroy()
    {
        if (_uiAction != null)
        {
            Destroy(_uiAction.gameObject);
            _uiAction = null;
        }

        if (targetFlag != null)
        {
            Destroy(targetFlag);
            targetFlag = null;
        }

        base.OnDestroy();
    }

    public override void Update()
    {
        base.Update();

        if (targetFlag != null && Camera.main != null)
        {
            // A point half a unit above the battler is projected to screen space, its depth is
            // zeroed, and it is converted into the NGUI camera's world space to place the flag.
            Vector3 screenpos;
            screenpos = Camera.main.WorldToScreenPoint(transform.position + Vector3.up * 0.5f);
            screenpos.z = 0;
            screenpos = UICamera.mainCamera.ScreenToWorldPoint(screenpos);
            targetFlag.transform.position = screenpos;
        }

        if (Pelvis != null)
        {
            // 影子和组旗跟随模型

            Vector3 pos = Pelvis.position;

            if (shadow != null && shadow.activeSelf)
            {
                // The shadow keeps its own height and takes only x and z from the pelvis, laid
                // flat by a 90 degree turn around x.
                float y = shadow.transform.position.y;
                shadow.transform.position = new Vector3(pos.x, y, pos.z);
                shadow.transform.rotation = Quaternion.Euler(90, 0, 0);
            }

            if (groupObject != null)
            {
                float y = groupObject.transform.position.y;
                groupObject.transform.position = new Vector3(pos.x, y, pos.z);
                groupObject.transform.rotation = Quaternion.Euler(90, 0, 0);
            }

            // State effects are parented to this transform, but each frame their world x and z are
            // reset to the pelvis while their height is kept.
            foreach (var effect in States.Values)
            {
                if (effect.effect != null)
                {
                    float y = effect.effect.position.y;
                    effect.effect.position = new Vector3(pos.x, y, pos.z);
                }
            }
        }
    }

    #endregion // Events

    #region Generic
    #region Property


    /// <summary>
    /// Resolved through the map by id on every read; the setter keeps only value.id.
    /// </summary>
    public battle.Group group
    {
        get { return map.GetGroup(_group_id); }
        set { _group_id = value.id; }
    }
    public string alise
    {
        get { return _alias; }
        set { _alias = value; }
    }

    #region Methods

    /// <summary>
    /// Two battlers are foes when their groups differ, so a battler is never its own enemy.
    /// </summary>
    public bool IsEnemy(GameBattler target)
    {
        return group.group_id != target.group.group_id;
    }
	#endregion

    #endregion
    #endregion // Property

    #region HP Relative

    #region Property

	public int hp
    {
        get { return _hp; }
		// Clamps to 0..maxhp, and a NoDie state lifts the floor to 1. Example with maxhp 500:
		// writing 620 stores 500, and writing -30 stores 0, or 1 under NoDie.
		set
        {
            _hp = value;
            _hp = Mathf.Max(0, Mathf.Min(maxhp(), _hp));

            if (ContainRestriction(config_state.eRestriction.NoDie))
            {
                _hp = Mathf.Max(1, _hp);
            }
        }
    }
    public int sp
    {
        get { return _sp; }
        // Clamped to 0..maxsp; unlike hp, no state can raise the floor.
        set
        {
            _sp = value;
            _sp = Mathf.Max(0, Mathf.Min(maxsp(), _sp));
        }
    }

    public int rage
    {
        get { return _rage; }
        // The cap is the world-wide battler_max_rage, not a per-battler value.
        set
        {
            _rage = value;
            _rage = Mathf.Max(0, Mathf.Min(maxrage(), _rage));
        }
    }

    public int damageAbsorb
    {
        get { return _damageAbsorb; }
        // Clamped at 0, and reaching 0 strips every state that grants absorb. RemoveState
        // subtracts through this setter and ignores ids that are already gone, so the nested
        // removals this sets off stop once no absorb state is left.
        set
        {
            _damageAbsorb = value;
            _damageAbsorb = Mathf.Max(_damageAbsorb, 0);

            if (_damageAbsorb == 0)
            {
                remove_states_da();
            }
        }
    }

    #endregion // Property

    #region Methods

    /// <summary>
    /// RemoveState runs over a copy of the keys because it edits the dictionary. The absorb it
    /// subtracts is then overwritten by the direct resets below, which skip the setters' clamping
    /// and side effects.
    /// </summary>
    public void Reset()
    {
        List<int> stateList = new List<int>();
        stateList.AddRange(States.Keys);
        for (int i = 0; i < stateList.Count; ++i)
        {
            RemoveState(stateList[i]);
        }

        States = new Dictionary<int, StateInfo>();

        _hp = maxhp();
        _sp = maxsp();
        _rage = 0;
        _damageAbsorb = 0;
    }

    /// <summary>
    /// Base max hp plus, for each active state, a fraction of the base (maxhpF) and a flat amount.
    /// Example: base 1000 and one state with maxhpF 0.2 and maxhpPlus 50 give 1000 + 200 + 50 =
    /// 1250. Never below 0.
    /// </summary>
    public int maxhp()
    {
        int per = base_maxhp();
        int b = per;

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            b += (int)((per) * state.maxhpF) + state.maxhpPlus;
        }

        return Mathf.Max(b, 0);
    }
    public int maxsp()
    {
        return Mathf.Max(base_maxsp(), 0);
    }
    public int maxrage()
    {
        return DataSet.world.battler_max_rage;
    }

    /// <summary>
    /// Each state adds its flat movePlus, and the total is floored at 0.
    /// </summary>
    public int movement()
    {
        int b = base_movement();

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            b += state.movePlus;
        }

        return Mathf.Max(0, b);
    }
    /// <summary>
    /// Recovery rates ignore states; only a negative base is cut to 0.
    /// </summary>
    public int hp_recover()
    {
        return Mathf.Max(base_hp_recover(), 0);
    }
    public int en_recover()
    {
        return Mathf.Max(base_en_recover(), 0);
    }
    public int rage_recover()
    {
        return Mathf.Max(base_rage_recover(), 0);
    }

    /// <summary>
    /// The tile buff is added to the base first, so atkF percentages scale it too. Example: base
    /// 200, tile +20, and a state with atkF 0.1 and atkPlus 5 give 220 + 22 + 5 = 247.
    /// </summary>
    public int atk()
    {
        int buff = 0;
        buff = AddBattleMapBaseBuff(true, false, false, false);
        int baseAtk = base_atk() + buff;
        int atkValue = baseAtk;

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            atkValue += (int)((baseAtk) * state.atkF) + state.atkPlus;
        }

        return Mathf.Max(atkValue, 0);
    }
    /// <summary>
    /// Defense uses a 0..10000 scale that SkillEffect reads as def/10000 reduction, capped at 90%.
    /// The tile buff adds to the base, and states add only a flat pdefPlus.
    /// </summary>
    public int pdef()
    {
        int buff = 0;
        buff = AddBattleMapBaseBuff(false, true, false, false);
        int basepdef = base_pdef() + buff;
        int pdefValue = basepdef;

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            pdefValue += state.pdefPlus;
        }

        return Mathf.Max(pdefValue, 0);
    }

    /// <summary>
    /// Magic counterpart of pdef, read by SkillEffect for every skill type other than 0, on the
    /// same 10000 scale.
    /// </summary>
    public int mdef()
    {
        int buff = 0;
        buff = AddBattleMapBaseBuff(false, false, true, false);
        int basemdef = base_mdef() + buff;
        int mdefValue = basemdef;

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            mdefValue += state.mdefPlus;
        }

        return Mathf.Max(mdefValue, 0);
    }

    /// <summary>
    /// 伤害系数
    /// </summary>
    /// <returns></returns>
    public float damagef()
    {
        // Sums damageF over all states and clamps the sum to -1..1. SkillEffect multiplies a
        // landed hit by 1 - f, so 0.3 cuts damage to 70% and -0.5 raises it to 150%.
        float f = 0;
        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            f += state.damageF;
        }

        return System.Math.Max(System.Math.Min(f, 1), -1f);
    }

    /// <summary>
    /// Each state adds a flat hitPlus, floored at 0; SkillEffect weighs the result against eva() on
    /// the 10000 scale.
    /// </summary>
    public int hit()
    {
        int b = base_hit();

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            b += state.hitPlus;
        }

        return Mathf.Max(b, 0);
    }
    public int
    eva()
    {
        // Not floored, so penalties can push evasion below 0, which raises the attacker's hit
        // chance in SkillEffect.
        int b = base_eva();

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            b += state.evaPlus;
        }
        return b;
    }

    /// <summary>
    /// The result is base_speed; active states do not change it.
    /// </summary>
    public int speed()
    {
        int b = base_speed();

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
        }
        return b;
    }

    /// <summary>
    /// Out of 10000, so 2500 gives a 25% critical chance in SkillEffect.
    /// </summary>
    public int critical()
    {
        int b = base_critical();

        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            b += state.criticalPlus;
        }

        return Mathf.Max(b, 0);
    }

    /// <summary>
    /// One active state: its config id, the turns counted since it was added or refreshed, and its
    /// fx transform, which is null when no fx was found or after a load.
    /// </summary>
    public class StateInfo
    {
        public int state;
        public int tuns;
        public Transform effect;
    }

    /// <summary>
    /// Keyed by state id, so a state is present at most once, and AddState refreshes it instead of
    /// stacking it.
    /// </summary>
    public Dictionary<int, StateInfo> States;
    /// <summary>
    /// Scratch occupancy flags with one entry per map object, rebuilt by Animation_Control.
    /// </summary>
    private bool[] b1;
    public void AddState(int stateId)
    {
        // Id 0 means no state and is ignored; under NoDebuff, states of type 0 are rejected.
        if (stateId == 0)
        {
            return;
        }
        if (ContainRestriction(config_state.eRestriction.NoDebuff) && DataSet.GetState(stateId).type == 0)
        {
            return;
        }

        // Adding a state that is already present only restarts its turn count; it does not grant
        // absorb again.
        if (States.ContainsKey(stateId))
        {
            States[stateId].tuns = 0;
            return;
        }

        StateInfo info = new StateInfo();
        info.state = stateId;
        info.tuns = 0;
        States[stateId] = info;

        config_state config = DataSet.GetState(stateId);
        // The map spawns the fx at the battler's cell, and it is then reparented with an identity
        // local transform so it moves with the model.
        info.effect = map.PlayFx(config.fx, x, y);

        if (info.effect != null)
        {
            info.effect.parent = this.transform;
            info.effect.localPosition = Vector3.zero;
            info.effect.localScale = Vector3.one;
            info.effect.localRotation = Quaternion.identity;
        }
        else
        {
            Debug.Log(config.id + " Not fx For " + config.fx);
        }

        // Writes the field directly, so the granted amount is added without clamping and the
        // setter's zero check does not run.
        _damageAbsorb += DataSet.GetState(stateId).damageAbsorb;
    }

    /// <summary>
    /// Creates fx for any state that has none, such as the states OnSerialize restores without
    /// effects.
    /// </summary>
    protected void UpdateStateEffect()
    {
        foreach (KeyValuePair<int, StateInfo> it in States)
        {
            if (it.Value.effect == null)
            {
                config_state config = DataSet.GetState(it.Key);

                Debug.Log(it.Value.state);
                Debug.Log(it.Key);
                Debug.Log(config);
                Debug.Log(map);

                it.Value.effect = map.PlayFx(config.fx, x, y);
                if (it.Value.effect != null)
                {
                    it.Value.effect.parent = this.transform;
                    it.Value.effect.localPosition = Vector3.zero;
                    it.Value.effect.localScale = Vector3.one;
                    it.Value.effect.localRotation = Quaternion.identity;
                }
                else
                {
                    Debug.Log(config.id + " Not fx For " + config.fx);
                }
            }
        }
    }

    /// <summary>
    /// Ids that are not present are ignored. The granted absorb is taken back through the setter,
    /// so if this brings the pool to 0 it can remove other absorb states too.
    /// </summary>
    public void RemoveState(int stateId)
    {
        if (States.ContainsKey(stateId))
        {
            StateInfo info = States[stateId];

            if (info.effect != null)
            {
                Destroy(info.effect.gameObject);
            }
            States.Remove(stateId);

            damageAbsorb -= DataSet.GetState(stateId).damageAbsorb;
        }
    }

    #endregion // Methods

    /// <summary>
    /// Turn upkeep for living battlers only. States tick before regeneration, so a DoT can kill
    /// before hp_recover is added; a battler that it kills gets no regeneration and stays dead.
    /// </summary>
    public void OnNewTun()
    {
        // Dead battlers skip all upkeep, including the reset of the action and move flags.
        if (hp != 0)
        {
            _actionEnd = false;
            _moveEnd = false;
            UpdateState();
            if (hp == 0)
                return;
            // The order per turn is default rage, hp regeneration, rage regeneration, then the
            // tile turn buff.
            rage += DataSet.world.battler_default_get_rage;
            hp += hp_recover();
            rage += rage_recover();

            // Only the hp kind is requested, which yields base_maxhp times the table value, so
            // 1000 * 0.05 heals 50 each turn, and a negative value drains.
            int l = 0;
            l = AddBattleMapTurnBuff(false, false, false, true);
            hp += l;
            battle.Damage dl = null;
            dl = new battle.Damage();
            if (l > 0)
            {
                dl.flag = battle.DamageType.Cure;
            }
            else
            {
                dl.flag = battle.DamageType.Damage;
            }
            // Popups treat hp as an amount lost, so the gain l is negated: a heal of 50 is shown
            // as hp -50 with the Cure flag.
            dl.hp = -l;
            UIDamage dmgl = UIDamage.Create();
            if (dmgl != null)
            {
                dmgl.SetDamage(this, dl);
            }
            l = 0;

            battle.Damage dr = null;
            dr = new battle.Damage();
            dr.flag = battle.DamageType.Cure;
            // Shows hp_recover as computed, not what the hp clamp let through.
            dr.hp = -hp_recover(); ;
            UIDamage dmgr = UIDamage.Create();
            if (dmgr != null)
            {
                dmgr.SetDamage(this, dr);
            }
        }
    }

    public void UpdateState()
    {
        foreach (var it in States.Values)
        {
            config_state config = DataSet.GetState(it.state);
            battle.Damage dmg = null;

            if (config.autoSkill == config_state.AutoSkillType.HP)
            {
                dmg = new battle.Damage();
                // The flag is chosen by casting 1 or 0 to DamageType according to the sign of
                // args. Because hp -= dmg.hp below, positive args hurt and negative args heal.
                dmg.flag = (battle.DamageType)(config.args > 0 ? 1 : 0);
                dmg.hp = config.args;
            }
            else if (config.autoSkill == config_state.AutoSkillType.EN)
            {
                dmg = new battle.Damage();
                dmg.flag = (battle.DamageType)(config.args > 0 ? 1 : 0);                
                dmg.en = config.args;
            }
            else if (config.autoSkill == config_state.AutoSkillType.HP_PERCENT)
            {
                dmg = new battle.Damage();
                dmg.flag = (battle.DamageType)(config.args > 0 ? 1 : 0);
                // args is in ten-thousandths of maxhp, so args 500 with maxhp 2000 gives 100 per
                // turn.
                dmg.hp = (int)(config.args / 10000f * maxhp());
            }

            if (dmg != null)
            {
                UIDamage uidmg = UIDamage.Create();
                if (uidmg != null)
                {
                    uidmg.SetDamage(this, dmg);
                }

                hp -= dmg.hp;
                sp -= dmg.sp;
            }
        }

        // Expired states are collected first because RemoveState edits the dictionary being
        // enumerated. Since tuns starts at 0, a state with holdTuns 3 is removed on its third
        // UpdateState.
        List<StateInfo> release = new List<StateInfo>();
        foreach (var it in States.Values)
        {
            it.tuns += 1;
            config_state config = DataSet.GetState(it.state);
            if (it.tuns >= config.holdTuns)
            {
                release.Add(it);
            }
        }

        foreach (StateInfo it in release)
        {
            RemoveState(it.state);
        }

        if (hp == 0)
        {
            // Death is reported after expiry, with no killer.
            map.OnBattlerDie(null, this);
        }
    }

    #endregion // HP Relative

    #region Action

    #region Property
    /// <summary>
    /// When set, assignments to controller are ignored.
    /// </summary>
    public bool lockController;

    #region Methods
    /// <summary>
    /// True when any active state's config has the restriction. SkillEffect also calls it on the
    /// attacker, which private access allows because the caller is the same class.
    /// </summary>
    private bool ContainRestriction(config_state.eRestriction res)
    {
        foreach (int i in States.Keys)
        {
            config_state state = DataSet.GetState(i);
            if (state.ContainRestriction(res))
            {
                return true;
            }
        }

        return false;
    }

    private void remove_states_da()
    {
        // Ids are collected before removal because RemoveState changes States.
        List<int> ss = new List<int>();
        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            if (state.damageAbsorb > 0)
            {
                ss.Add(it.state);
            }
        }

        foreach (int i in ss)
        {
            RemoveState(i);
        }
    }

    //保持受击状态的解除
    public void remove_states_shock()
    {
        // States with release condition 1 end here; ApplySkill calls this when a target takes hp
        // or absorb damage.
        List<int> ss = new List<int>();
        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            if (state.releaseCondition == 1)
            {
                ss.Add(it.state);
            }
        }

        foreach (int i in ss)
        {
            RemoveState(i);
        }
    }

    //保持攻击的解除
    public void remove_states_attack()
    {
        // Release condition 2; ApplySkill calls this on the user when a skill ends its action.
        List<int> ss = new List<int>();
        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            if (state.releaseCondition == 2)
            {
                ss.Add(it.state);
            }
        }

        foreach (int i in ss)
        {
            RemoveState(i);
        }
    }

    //保持回避状态的解除
    public void remove_states_eva()
    {
        // Release condition 3; ApplySkill calls this on a target whose incoming hit was evaded.
        List<int> ss = new List<int>();
        foreach (var it in States.Values)
        {
            config_state state = DataSet.GetState(it.state);
            if (state.releaseCondition == 3)
            {
                ss.Add(it.state);
            }
        }

        foreach (int i in ss)
        {
            RemoveState(i);
        }
    }

    /// <summary>
    /// Runs on the target: it works out what the user's skill would do to this battler and fills
    /// sr, but changes no stats, and ApplySkill applies sr later. The random rolls for critical,
    /// spread, hit and added states all happen here, once per call.
    /// </summary>
    public void SkillEffect(GameBattler user, Skill skill, battle.Damage sr)
    {
        UnityEngine.Debug.Log("伤害效果与"+"伤害计算");
        //---------------------
        // 伤害效果与伤害计算
        //---------------------

        // 攻击方攻击修正
        int atkp = skill.type() == 0 ? user.patkCorrect() : (skill.type() == 1 ? user.matkCorrect() : user.catkCorrect());

        // 防御方伤害修正
        int dmgCorrect = (skill.type() == 0) ? pdmgCorrect() : (skill.type() == 1) ? mdmgCorrect() : cdmgCorrect();

        // 防御方防御
        float def = (float)((skill.type() == 0) ? pdef() : mdef());

        //攻击方攻击力 = (技能攻击力系数 * 攻击方攻击力 + 攻击力加算值 + 百分比攻击力加算值)
        
        int atk = (int)(skill.atkFactor() * (user.atk() + atkp) + skill.atkPlus() + maxhp() * skill.maxhpFactor());

        // 是否真实伤害
        bool trueDamage = skill.type() == 2;

        // 暴击
        bool critical = UnityEngine.Random.value * 10000.0f < user.critical();
        // The atk above scales maxhpFactor by this target's maxhp. Example of a critical: atk 400
        // with battle_critical_damage_rate 1.5 becomes 600, plus criticalDmgCorrect while the
        // result is positive.
        if (critical)
        {
            atk = (int)(atk * DataSet.world.battle_critical_damage_rate);
            if (atk > 0)
            {
                atk += user.criticalDmgCorrect();
            }
        }

        // 浮动
        atk = (int)(atk * (1.0f + (0.5f - UnityEngine.Random.value) * skill.spread()));
        // 必定命中判定
        bool mustHit = (skill.type() == 2) || user.ContainRestriction(config_state.eRestriction.MustHit) || ContainRestriction(config_state.eRestriction.NoEvade);

        // 回避白身判定 (无 不能被攻击 特性, 也无闪避率削减)
        bool evaIgnore = !mustHit && ContainRestriction((config_state.eRestriction)((skill.type() == 0) ? 4 : 5));

        // 命中判定

        bool hit = mustHit || (!evaIgnore && UnityEngine.Random.value * 10000.0f < skill.hitCorrect() + user.hit() + (user.level() - level()) * DataSet.world.battle_level_hit_correct - eva());

        // 防御判定(如果不穿透)
        if (!trueDamage)
        {
            // The spread applied above multiplies by 1 + (0.5 - r) * spread, so spread 0.2 gives
            // 0.9 to 1.1. Defense then cuts def/10000 of the damage, capped at 90%: def 3000 cuts
            // 30%, and def 12000 still cuts only 90%.
            float defPercent = System.Math.Max(System.Math.Min(def / (float)10000, 0.9f), 0.0f);
            atk = (int)(atk * (1.0f - defPercent));

            // The defender's flat correction is added after the defense cut, so defense does not
            // shrink it, and it also applies to misses before they are zeroed.
            atk += dmgCorrect;

            // 命中修正

            if (hit)
            {
                // The hit chance, also out of 10000, is hitCorrect + hit + level gap *
                // battle_level_hit_correct - eva, so 0 + 9000 + 2*100 - 500 gives 87%. The
                // restriction chosen for evaIgnore makes the hit fail unless mustHit is set. A
                // landed hit is scaled by damagef, and Unyielding caps it at 10.
                atk = (int)(atk * (1.0f - damagef()));
                if (ContainRestriction(config_state.eRestriction.Unyielding))
                {
                    atk = Mathf.Min(atk, 10);
                }
            }
            else
            {
                // A miss zeroes the damage. The state rolls below still run, but ApplySkill skips
                // Eva results, so those states are never applied.
                atk = 0;
            }
        }
        else
        {
            // True damage (type 2) skips defense, damagef and the hit roll; mustHit is always true
            // for that type.
            atk += dmgCorrect;
        }

        // prob is compared with Random.value, so it is a 0..1 chance; a state id of 0 skips the
        // roll.
        if (skill.statePlus1() != 0 && UnityEngine.Random.value < skill.prob1())
        {
            int state = skill.statePlus1();
            sr.statePlus.Add(state);
        }

        if (skill.statePlus2() != 0 && UnityEngine.Random.value < skill.prob2())
        {
            sr.statePlus.Add(skill.statePlus2());
        }

        // Absorb soaks positive damage first: 300 damage against 120 absorb records absorb 120 and
        // hp 180. Healing is never absorbed.
        if (atk > 0)
        {
            sr.absorb = Mathf.Min(damageAbsorb, atk);
            atk -= sr.absorb;
        }

        sr.hp = atk;
        // en, rage and sp come straight from the skill, with no defense, hit or critical scaling.
        sr.en = skill.en_damage();
        sr.rage = skill.rage_damage();
        sr.sp = skill.sp_damage();

        sr.target = GetID();

		if(atk < 0)
		{///////////////////////atk当做hp加,所以可能为负数,为负数就是hp恢复,为正数就是hp减少
			sr.flag = battle.DamageType.Cure;//////hp恢复状况的伤害,与伤害计算方式无关,这点没有困惑
		}
        else
        {///////////////true这个参数表示的是atk不为负值,就是非恢复状况下
            if (hit)
            {
                
                if (critical)
                {
                    sr.flag = battle.DamageType.Critical;
                }
                else
                {
                    sr.flag = battle.DamageType.Damage;
                }
            }
            else
            {
                sr.flag = battle.DamageType.Eva;
            }
        }
    }

    /// <summary>
    /// Load and save use matching keys. On load, states come back without fx and absorb is taken as
    /// saved rather than rebuilt from the states; UpdateStateEffect can spawn the fx again.
    /// </summary>
    public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
    {
        base.OnSerialize(load, owner, node);

        if (load)
        {
            last_x = node.get("last_x", last_x);
            last_y = node.get("last_y", last_y);
            last_d = node.get("last_d", last_d);
            _hp = node.get("hp", _hp);
            _sp = node.get("sp", _sp);
            _rage = node.get("rage", _rage);
            _damageAbsorb = node.get("damageAbsorb", _damageAbsorb);
            // A missing alias loads as an empty string rather than keeping the current one, and a
            // missing group_id loads as 0.
            _alias = node.get("alias", string.Empty);
            _spiritSkillEnd = node.get("spiritSkillEnd", _spiritSkillEnd);
			_actionEnd = node.get("actionEnd", _actionEnd);
			_moveEnd = node.get("moveEnd", _moveEnd);
            _group_id = node.get("group_id", 0);

            Document.SNode[] ss = node.getChildren("states");
            // Clear keeps the same dictionary instance, and a repeated state id in the data
            // overwrites the earlier entry.
            States.Clear();

            for (int i = 0; i < ss.Length; ++i)
            {
                StateInfo si = new StateInfo();
                si.state = ss[i].get("state", 0);
                si.tuns = ss[i].get("tuns", 0);

                States[si.state] = si;
            }
        }
        else
        {
            node.put("last_x", last_x);
            node.put("last_y", last_y);
            node.put("last_d", last_d);
            node.put("hp", _hp);
            node.put("sp", _sp);
            node.put("rage", _rage);
            node.put("damageAbsorb", _damageAbsorb);
            node.put("alias", _alias);
            node.put("spiritSkillEnd", _spiritSkillEnd);
			node.put("actionEnd", _actionEnd);
			node.put("moveEnd", _moveEnd);
            node.put("group_id", _group_id);

            Document.SNode[] ss = node.putChildren("states", States.Count);
            int i = 0;
            foreach (KeyValuePair<int, StateInfo> it in States)
            {
                ss[i].put("state", it.Value.state);
                ss[i].put("tuns", it.Value.tuns);
                i++;
            }
        }
    }

    /// <summary>
    /// Turns the skill's range pattern into map cells around the target. The pattern is a list of
    /// 'x,y' offsets separated by '|', written for facing +y, and it is rotated toward the side on
    /// which the target lies.
    /// </summary>
    public List<battle.Position> GetSkillTargetList(int targetx, int targety, Skill skill)
    {
        battle.Position d = new battle.Position();
        d.x = targetx - x;
        d.y = targety - y;

        battle.Position start = new battle.Position();
        start.x = targetx;
        start.y = targety;

        // q is the facing picked from the caster-to-target vector: 1 for mostly +x, 0 for mostly
        // +y, 2 for mostly -y and 3 for mostly -x. Diagonal ties are split among these, and a
        // target on the caster's own cell keeps 0.
        int q = 0;
        if (d.x >= d.y && d.x + d.y > 0)
            q = 1;
        else if (d.x < d.y && d.x + d.y > 0)
            q = 0;
        else if (d.x > d.y && d.x + d.y <= 0)
            q = 2;
        else if (d.x <= d.y && d.x + d.y < 0)
            q = 3;

        // int.Parse throws on a malformed entry, and nothing in this method catches it.
        string[] parts = skill.range().Split('|');
        List<battle.Position> path = new List<battle.Position>();

        for (int i = 0; i < parts.Length; ++i)
        {
            string[] pos = parts[i].Split(',');
            battle.Position cur = new battle.Position();
            cur.x = int.Parse(pos[0]);
            cur.y = int.Parse(pos[1]);

            path.Add(cur);

            // Example: a target two cells east gives q 1, which maps offset (0,1) to (1,0), so
            // after adding the target it marks the cell just past it.
            switch (q)
            {
                case 1:
                    {
                        int temp = cur.x;
                        cur.x = cur.y;
                        cur.y = -temp;
                    }
                    break;
                case 2:
                    {
                        cur.x = -cur.x;
                        cur.y = -cur.y;
                    }
                    break;
                case 3:
                    {
                        int temp = cur.x;
                        cur.x = -cur.y;
                        cur.y = temp;
                    }
                    break;
            }

            cur.x += start.x;
            cur.y += start.y;
        }

        return path;
    }

    public void Wait()
    {
        map.ActionWait(this);
    }

    public void Move(int[] path)
    {
        map.ActionMove(this, path);
    }

    public void Back()
    {
        if (_moveEnd)
        {
            map.ActionBack(this);
        }
    }

    /// <summary>
    /// Kinds 0 (foes) and 1 (allies) collect battlers on the rotated cells, so kind 1 can include
    /// the caster. Kind 2 is the caster alone. Any other value scans every actor, taking foes for 4
    /// and allies for 3 and nothing otherwise. Dead battlers are not filtered out here.
    /// </summary>
    public List<GameBattler> GetSkillTargetBattlers(int targetx, int targety, Skill skill)
    {
        List<GameBattler> ret = new List<GameBattler>();

        if (skill.target() == 0 || skill.target() == 1)
        {
            List<battle.Position> list = GetSkillTargetList(targetx, targety, skill);

            for (int i = 0; i < list.Count; ++i)
            {
                List<GameActor> actors = map.aStar.FindActor(list[i].x, list[i].y);
                foreach (GameActor actor in actors)
                {
                    if (actor is GameBattler)
                    {
                        GameBattler battler = (GameBattler)actor;
                        if (battler.IsEnemy(this) && skill.target() == 0)
                        {
                            ret.Add(battler);
                        }
                        else if (!battler.IsEnemy(this) && skill.target() == 1)
                        {
                            ret.Add(battler);
                        }
                    }
                }
            }
        }
        else if (skill.target() == 2)
        {
            ret.Add(this);
        }
        else
        {
            foreach (GameActor actor in map.aStar.actors)
            {
                if (actor is GameBattler)
                {
                    GameBattler battler = (GameBattler)actor;
                    if (battler.IsEnemy(this) && skill.target() == 4)
                    {
                        ret.Add(battler);
                    }
                    else if (!battler.IsEnemy(this) && skill.target() == 3)
                    {
                        ret.Add(battler);
                    }
                }
            }
        }

        return ret;
    }


    /// <summary>
    /// force 强制性
    /// 没有反击时施展技能
    /// </summary>
    /// <param name="targetx"></param>
    /// <param name="targety"></param>
    /// <param name="skill"></param>
    /// <param name="forceNoCA">强制性</param>
    public void Attack(int targetx, int targety, Skill skill, bool forceNoCA)
    {
        List<GameBattler> targets = GetSkillTargetBattlers(targetx, targety, skill);
        // With no targets, an empty result is still sent to the map.
        if (targets.Count == 0)
        {
            UnityEngine.Debug.Log("Skill no target");
        }
        battle.SkillResult sr = new battle.SkillResult();
        sr.user = GetID();
        sr.skillId = skill.id();
        sr.x = targetx;
        sr.y = targety;
        // DoubleHit doubles physical hits and cycles through the targets, so with two targets the
        // order is T0, T1, T0, T1, each with its own rolls.
        if (skill.type() == 0 && ContainRestriction(config_state.eRestriction.DoubleHit))
        {
            sr.damages = new battle.Damage[targets.Count * 2];
            for (int i = 0; i < sr.damages.Length; ++i)
            {
                sr.damages[i] = new battle.Damage();
                targets[i % targets.Count].SkillEffect(this, skill, sr.damages[i]);
                UnityEngine.Debug.Log(sr.damages[i]);
            }
        }
        else
        {
            sr.damages = new battle.Damage[targets.Count];
            for (int i = 0; i < targets.Count; ++i)
            {
                sr.damages[i] = new battle.Damage();
                targets[i].SkillEffect(this, skill, sr.damages[i]);
            }
        }

        // A counter needs the option not forced off, a counterable skill, and the first target
        // outliving its first computed hit (hp 300 against 250 qualifies). Only that first target
        // may counter, using the skill its controller offers.
        if (!forceNoCA && skill.cant_counterattack() == 0 && targets.Count > 0 && targets[0].hp > sr.damages[0].hp)
        {
            battle.SkillResult csr = new battle.SkillResult();
            Skill useful = targets[0].controller.GetUsefulCounterAttackSkill(this);

            if (useful != null)
            {
                
                csr.user = targets[0].GetID();
                csr.skillId = useful.id();
                csr.x = x;
                csr.y = y;

                List<GameBattler> cargets = targets[0].GetSkillTargetBattlers(x, y, useful);

                // By default the counter hits everything its area finds around the attacker; with
                // battler_counter_attack_one_target it hits only the attacker.
                if (!DataSet.world.battler_counter_attack_one_target)
                {
                    csr.damages = new battle.Damage[cargets.Count];
                    for (int j = 0; j < cargets.Count; ++j)
                    {
                        csr.damages[j] = new battle.Damage();
                        cargets[j].SkillEffect(targets[0], useful, csr.damages[j]);
                    }
                }
                else
                {
                    csr.damages = new battle.Damage[1];
                    csr.damages[0] = new battle.Damage();
                    SkillEffect(targets[0], useful, csr.damages[0]);
                }

                // Both results go to the map together; when no counter skill is found, null takes
                // the counter's place.
                map.ActionUseSkill(this, sr, csr);
                return;
            }
        }

        map.ActionUseSkill(this, sr, null);
    }

    public void Attack(int targetx, int targety, Skill skill)
    {
        // Entry point with a range check: a target out of range does nothing, and counters stay
        // allowed.
        int dis = battle.BattleAStar.Distance(targetx, targety, x, y);
        if (!skill.is_in_distance(dis))
        {
            return;
        }

        Attack(targetx, targety, skill, false);
    }

    public virtual void ActionAnimation(string animName)
    {

    }

    /// <summary>
    /// Costs are signed amounts added to the pool, so a skill is refused when adding its cost would
    /// go below zero, e.g. cost -30 with 20 sp. Then come the learned check, bans by skill type
    /// from states, and the flag that blocks use after moving.
    /// </summary>
    public bool skill_can_use(Skill skill)
    {
        if (!skill.valid)
        {
            return false;
        }

        if (skill.costSp() + sp < 0)
        {
            return false;
        }

        if (skill.costRage() + rage < 0)
        {
            return false;
        }

        if (!skill.learn())
        {
            return false;
        }

        if (skill.type() == 1 && ContainRestriction(config_state.eRestriction.NoSkill))
        {
            return false;
        }

        if (skill.type() == 0 && ContainRestriction(config_state.eRestriction.NoAttack))
        {
            return false;
        }

        if (skill.cant_use_after_move() == 1 && _moveEnd)
        {
            return false;
        }

        return true;
    }

    public bool skill_can_use(Skill skill, GameBattler target)
    {
        // Needs all three: the skill is usable, the grid distance is in range, and the target
        // suits the skill's target kind.
        int dis = battle.BattleAStar.Distance(this, target);

        if (skill_can_use(skill) && skill.is_in_distance(dis) && GoodSkillTarget(target, skill))
        {
            return true;
        }

        return false;
    }

	public bool GoodSkillTarget(GameBattler target,Skill skill)
	{
		// Dead targets are never valid, and any target kind not listed is rejected.
		if(target.hp == 0)
		{
			return false;
		}

		switch((config_skill.TargetType)skill.target())
		{
            case config_skill.TargetType.Enemy:
                return IsEnemy(target);
            case config_skill.TargetType.AllEnemy:
			    return IsEnemy(target);
            case config_skill.TargetType.Party:
                return !IsEnemy(target);
            case config_skill.TargetType.AllParty:
			    return !IsEnemy(target);
            case config_skill.TargetType.Self:
                return target == this;
            default:
			    return false;
		}
	}

    public Skill GetUsefullSkill(GameBattler target)
    {
        // Tries skill2 before skill1; skills 3 and 4 are not considered.
        if (skill_can_use(skill2(), target))
        {
            return skill2();
        }
        else if (skill_can_use(skill1(), target))
        {
            return skill1();
        }

        return null;
    }

    public battle.Position GetDirPosition(battle.Position start, int dir)
    {
        battle.Position ret = new battle.Position();
        // dir 0 is +y, 1 is +x, 2 is -y and 3 is -x. A negative dir gives a negative remainder in
        // C#, matches no case and leaves ret at its default.
        int dirI = dir % 4;
        switch (dirI)
        {
            case 0: ret.x = start.x; ret.y = start.y + 1; break;
            case 1: ret.x = start.x + 1; ret.y = start.y; break;
            case 2: ret.x = start.x; ret.y = start.y - 1; break;
            case 3: ret.x = start.x - 1; ret.y = start.y; break;
        }

        return ret;
    }

    protected void NotifyMoveEnd()
    {
        // Tile animations are refreshed only when there are listeners and a buff set exists.
        if (onMoveEnd != null)
        {
            if (BattleMapBuffSet.Instance != null)
            {
                Animation_Control();
            }
            onMoveEnd(this);
        }
    }

    protected void NotifySkillEnd()
    {
        if (onSkillEnd != null)
        {
            onSkillEnd(this);
        }
    }

    public virtual void ApplyMove(int[] path)
    {
        // Only records the cell and facing before the move; subclasses carry out the move itself.
        last_x = x;
        last_y = y;
        last_d = d;
    }

    public virtual void ApplyBack()
    {
        // Restores the saved cell and facing and clears _moveEnd so the battler may move again,
        // then notifies listeners.
        x = last_x;
        y = last_y;
        d = last_d;
        _moveEnd = false;
        OnDataChanged();

        if (onBackEnd != null)
        {
            onBackEnd(this);
        }
    }

    public virtual void SetEvaState(bool evaState)
    {

    }

    public static int GetDir(battle.Position start, battle.Position target)
    {
        // Inverse of GetDirPosition for orthogonal neighbours; a diagonal or identical pair logs
        // an error and returns -1.
        int dir = -1;

        if (target.x == start.x)
        {
            if (target.y > start.y)
            {
                dir = 0;
            }
            else if (target.y < start.y)
            {
                dir = 2;
            }
        }
        else if (target.y == start.y)
        {
            if (target.x > start.x)
            {
                dir = 1;
            }
            else if (target.x < start.x)
            {
                dir = 3;
            }
        }

        if (dir == -1)
        {
            Debug.LogError("Unknow Dir");
            return dir;
        }

        return dir % 4;
    }

    public static int[] GetMoveDirList(List<battle.Node> path)
    {
        List<int> ret = new List<int>();

        // Gives one direction per step between consecutive nodes, so n nodes give n-1 directions.
        for (int i = 1; i < path.Count; ++i)
        {
            battle.Position start = new battle.Position();
            start.x = path[i - 1].x;
            start.y = path[i - 1].y;

            battle.Position target = new battle.Position();
            target.x = path[i].x;
            target.y = path[i].y;

            ret.Add(GetDir(start, target));
        }

        return ret.ToArray();
    }

    public List<battle.Node> GetPathList(int[] path)
    {
        // Replays the directions from the current cell, and the list starts with that cell.
        // Example: from (2,3), [1,1,0] gives (2,3), (3,3), (4,3), (4,4).
        List<battle.Node> list = new List<battle.Node>();
        list.Add(new battle.Node());
        list[0].x = x;
        list[0].y = y;

        battle.Position start = new battle.Position();
        start.x = x;
        start.y = y;

        for (int i = 0; i < path.Length; ++i)
        {
            battle.Position cp = GetDirPosition(start, path[i]);
            battle.Node n = new battle.Node();
            n.x = cp.x;
            n.y = cp.y;

            list.Add(n);

            start = cp;
        }

        return list;
    }

    public void BindAI()
    {
        try
        {
            // AI() has the form 'kind|arg'. stop_attack takes an optional int; SkillListAI needs
            // an argument for Util.ToObject to parse; anything else gets the default AIController.
            // Errors such as SkillListAI without an argument are logged, and this call then binds
            // nothing.
            string[] args = AI().Split('|');
            if (args.Length > 0 && args[0] != null)
            {
                if (args[0] == "stop_attack")
                {
                    int repoint = 0;
                    if (args.Length > 1)
                    {
                        repoint = int.Parse(args[1]);
                    }
                    StopAIController ai = new StopAIController(repoint);
                    ai.Bind(this);
                    return;
                }
                else if (args[0] == "SkillListAI")
                {
                    SkillListAIController ai = new SkillListAIController(Util.ToObject<List<SkillList>>(args[1]).ToArray());
                    ai.Bind(this);
                    return;
                }
            }

            AIController defaultAI = new AIController();
            defaultAI.Bind(this);
        }
        catch (System.Exception e)
        {
            Debug.LogError("BindAI Error battler Name " + name() + " " + e.Message);
        }
    }

    public void ApplySkill(battle.SkillAction action)
    {
        // Applies the attack, then the counter; a counter with skillId 0 is skipped. Passing true
        // for the counter keeps the countering battler's action open.
        if (action.attack != null)
        {
            ApplySkill(action.attack, false);
        }

        if (action.counterattack != null && action.counterattack.skillId != 0)
        {
            ApplySkill(action.counterattack, true);
        }
    }

    public static void ApplySkill(battle.SkillResult sr, bool countAttack)
    {
        // Applies results that SkillEffect computed earlier, looking up user and targets by id.
        GameBattler user = GameMap.Instance.FindBattler(sr.user);
        config_skill skill = DataSet.GetSkill(sr.skillId);

        // Skills that cost no rage grant attacker rage instead.
        if (skill.costRage == 0)
        {
            user.rage += DataSet.world.battler_attacker_get_rage;
        }

        // Costs are added as signed values, which matches the negative costs that skill_can_use
        // expects.
        user.sp += skill.costSp;
        user.rage += skill.costRage;
        // 伤害与消耗
        foreach (var dmg in sr.damages)
        {
            GameBattler target = GameMap.Instance.FindBattler(dmg.target);

            // Evaded hits apply nothing, not even states, and end the target's evade-released
            // states.
            if (dmg.flag != battle.DamageType.Eva)
            {
                target.hp -= dmg.hp;
                target.damageAbsorb -= dmg.absorb;
                target.sp -= dmg.sp;
                target.rage -= dmg.rage;

                for (int l = 0; l < dmg.statePlus.Count; ++l)
                {
                    target.AddState(dmg.statePlus[l]);
                }

                // Taking hp or absorb damage releases shock states.
                if (dmg.hp > 0 || dmg.absorb > 0)
                {
                    target.remove_states_shock();
                }
            }
            else
            {
                target.remove_states_eva();
            }
            // Each living target gains defender rage, and each target at 0 hp gives the user
            // killer rage, counted once per damage entry.
            if (target.hp != 0)
            {
                target.rage += DataSet.world.battler_defencer_get_rage;
            }
            else
            {
                user.rage += DataSet.world.battler_killer_get_rage;
            }
        }



        // Skills with dont_end_action set keep the user's attack-released states and leave its
        // action open.
        if (skill.dont_end_action == 0)
        {
            user.remove_states_attack();

            if (!countAttack)
            {
                user._actionEnd = true;
            }
        }

        user.NotifySkillEnd();
    }

    private void CacheSkillResource(Skill skill)
    {
        // Preloads the skill's effect files: visual fx under the 'fx/' prefix and sounds by their
        // own path. Invalid or unlearned skills, and skills without an effect config, are skipped.
        if (!skill.valid || !skill.learn())
        {
            return;
        }

        config_skill config = DataSet.GetSkill(skill.id());
        config_effect effect = DataSet.GetEffect(config.fx1);

        if (effect == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(effect.startSelfFx))
        {
            string res = "fx/" + effect.startSelfFx;
            battle.BattleResourceCache.LoadResource<UnityEngine.Object>(res);
        }

        if (!string.IsNullOrEmpty(effect.startTargetFx))
        {
            string res = "fx/" + effect.startTargetFx;
            battle.BattleResourceCache.LoadResource<UnityEngine.Object>(res);
        }

        if (!string.IsNullOrEmpty(effect.flyFx))
        {
            string res = "fx/" + effect.flyFx;
            battle.BattleResourceCache.LoadResource<UnityEngine.Object>(res);
        }

        if (!string.IsNullOrEmpty(effect.flyExplosionFx))
        {
            string res = "fx/" + effect.flyExplosionFx;
            battle.BattleResourceCache.LoadResource<UnityEngine.Object>(res);
        }

        if (!string.IsNullOrEmpty(effect.hitFx))
        {
            string res = "fx/" + effect.hitFx;
            battle.BattleResourceCache.LoadResource<UnityEngine.Object>(res);
        }

        if (!string.IsNullOrEmpty(effect.startSound))
        {
            string res = effect.startSound;
            battle.BattleResourceCache.LoadResource<Object>(res);
        }

        if (!string.IsNullOrEmpty(effect.hitSound))
        {
            string res = effect.hitSound;
            battle.BattleResourceCache.LoadResource<Object>(res);
        }
    }

    public void CacheAllSkillResource()
    {
        CacheSkillResource(skill1());
        CacheSkillResource(skill2());
        CacheSkillResource(skill3());
        CacheSkillResource(skill4());
    }

    public virtual void OnSummon()
    {
        // Plays the teleport fx on the battler's cell, then shows the object.
        GameMap.Instance.PlayFx("fx_teleport", x, y);
        gameObject.SetActive(true);
    }

    private List<Skill> GetSkillList()
    {
        List<Skill> ret = new List<Skill>();

        ret.Add(skill1());
        ret.Add(skill2());
        ret.Add(skill3());
        ret.Add(skill4());
        return ret;
    }

    public void AutoUseSkill()
    {
        // Skills with use_condition 2 fire at the battler's own cell through the range-checked
        // Attack, one after another in slot order.
        List<Skill> skillList = GetSkillList();

        foreach (Skill skill in skillList)
        {
            if (skill.valid && skill.learn())
            {
                if (skill.data.use_condition == 2)
                {
                    Attack(x, y, skill);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first matching static (turn 0) tile buff for the cell under this battler, picked
    /// by the flags. atk is a fraction of base_atk, def1 and def2 are value*10000; the caller adds
    /// the base. It is 0 when no buff set exists.
    /// </summary>
    public int AddBattleMapBaseBuff(bool a,bool b,bool c,bool d)
    {
        if (BattleMapBuffSet.Instance != null)
        {
            int i = GameMap.objlist.Count;
            UnityEngine.Debug.Log(i);
            for (int l = 0; l < i; l++)
            {
                // Scans the map objects on this cell, and touching the buff set's own index marks
                // it as on. The first table row with this tile type, turn 0 and a requested kind
                // wins.
                if (x == GameMap.objlist[l].x && y == GameMap.objlist[l].y)
                {
                    if (BattleMapBuffSet.Instance.index == l)
                    {
                        BattleMapBuffSet.Instance.set_on = true;
                    }
                    for (int k = DataSet.world.local_battle_buff.Length, j = 0; j < k; j++)
                    {
                        if (GameMap.objlist[l].type == DataSet.world.local_battle_buff[j].tablenum && DataSet.world.local_battle_buff[j].turn==0)
                        {
                            if (DataSet.world.local_battle_buff[j].type == "atk" && a)
                            {
                                UnityEngine.Debug.Log(DataSet.world.local_battle_buff[j].value);
                                // Example: base_atk 200 with value 0.1 returns 20.
                                return (int)(base_atk()*DataSet.world.local_battle_buff[j].value);
                            }
                            if (DataSet.world.local_battle_buff[j].type == "def1" && b)
                            {
                                UnityEngine.Debug.Log(DataSet.world.local_battle_buff[j].value);
                                // Value 0.05 returns 500, which SkillEffect reads as 5% more
                                // defense reduction.
                                return (int)(DataSet.world.local_battle_buff[j].value * 10000);
                            }
                            if (DataSet.world.local_battle_buff[j].type == "def2" && c)
                            {
                                UnityEngine.Debug.Log(DataSet.world.local_battle_buff[j].value);
                                return (int)(DataSet.world.local_battle_buff[j].value * 10000);
                            }
                            if (DataSet.world.local_battle_buff[j].type == "hp" && d)
                            {
                                // The hp kind returns base_maxhp plus value; no caller in this
                                // class requests it.
                                return (int)(base_maxhp() + DataSet.world.local_battle_buff[j].value);
                            }
                        }
                    }
                }
            }
        }
        return 0;
    }

    public int AddBattleMapTurnBuff(bool a, bool b, bool c, bool d)
    {
        // Same scan for rows with turn 1. Here the def kinds return the base plus the bonus rather
        // than the bonus alone, and the hp kind, the only one OnNewTun asks for, returns
        // base_maxhp times value.
        if (BattleMapBuffSet.Instance != null)
        {
            int i = GameMap.objlist.Count;
            for (int l = 0; l < i; l++)
            {
                if (x == GameMap.objlist[l].x && y == GameMap.objlist[l].y)
                {
                    if (BattleMapBuffSet.Instance.index == l)
                    {
                        BattleMapBuffSet.Instance.set_on = true;
                    }
                    for (int k = DataSet.world.local_battle_buff.Length, j = 0; j < k; j++)
                    {
                        if (GameMap.objlist[l].type == DataSet.world.local_battle_buff[j].tablenum && DataSet.world.local_battle_buff[j].turn == 1)
                        {
                            
                            if (DataSet.world.local_battle_buff[j].type == "atk" && a)
                            {
                               
                                UnityEngine.Debug.Log(DataSet.world.local_battle_buff[j].value);
                                return (int)(base_atk() * DataSet.world.local_battle_buff[j].value);
                            }
                            if (DataSet.world.local_battle_buff[j].type == "def1" && b)
                            {
                                UnityEngine.Debug.Log(DataSet.world.local_battle_buff[j].value);
                                return (int)(base_pdef() +  DataSet.world.local_battle_buff[j].value*10000);
                            }
                            if (DataSet.world.local_battle_buff[j].type == "def2" && c)
                            {
                                UnityEngine.Debug.Log(DataSet.world.local_battle_buff[j].value);
                                return (int)(base_mdef() +  DataSet.world.local_battle_buff[j].value*10000);
                            }
                            if (DataSet.world.local_battle_buff[j].type == "hp" && d)
                            {
                                return (int)(base_maxhp() * DataSet.world.local_battle_buff[j].value);
                            }
                        }
                    }
                }
            }
        }
        return 0;
    }

    public void Animation_Control()
    {
        // Marks every map object whose cell holds any actor. Occupied objects in state 0 whose
        // stored index equals their list position play 'open' and move to state 1. Unoccupied
        // objects play 'close' if they were at 1 and return to 0. Occupied objects already at 1
        // are left as they are.
        int j = GameMap.Instance.aStar._actors.Count;
        int k = GameMap.objlist.Count;
        UnityEngine.Debug.Log(j);
        UnityEngine.Debug.Log(k);
        // b1 is rebuilt at the current object count on every call.
        b1 = new bool[k];
        for (int i = 0; i < k; i++)
        {
            b1[i] = false;
        }
        for (int h = 0; h < j; h++)
        {
            for (int i = 0; i < k; i++)
            {
                if (GameMap.Instance.aStar._actors[h].x == GameMap.objlist[i].x && GameMap.Instance.aStar._actors[h].y == GameMap.objlist[i].y)
                {
                    b1[i] = true;
                    if (GameMap.objlist[i].index == i && GameMap.objlist[i].state == 0)
                    {
                        GameMap.objlist[i].set_on = true;
                        GameMap.objlist[i].animation_control.Play("open");
                        GameMap.objlist[i].state = 1;

                    }
                }
            }
        }
        for (int i = 0; i < k; i++)
        {
            if (!b1[i])
            {
                if (GameMap.objlist[i].state == 1)
                {
                    GameMap.objlist[i].animation_control.Play("close");
                }
                GameMap.objlist[i].state = 0;
            }
        }
    }
	#endregion
	#endregion
	#endregion // Action
}
