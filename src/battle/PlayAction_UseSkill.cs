/*
 * Plays one skill use, and any counterattack that follows it, as a timed sequence driven by Update
 * each frame. Update moves through the Step values using _simulateTime, which restarts at most
 * step changes. Start prepares the user, effect, facing, weapons, dialog, camera and scene hiding.
 * UpdateSkill fires the start effects, the projectile, evasion and hits as time passes each
 * threshold, and OnEndSkill undoes the scene changes. After the attack's post-skill wait, a
 * counterattack is chained by swapping _skillResult and rerunning Start; Update returns true once
 * everything is finished.
 */
using System.Collections.Generic;
using battle;
using UnityEngine;

namespace battle
{
    public class PlayAction_UseSkill : PlayAction
    {
        /// <summary>
        /// Phases in the order Update walks through them; eStep_PostCameraAnim is the finished
        /// state.
        /// </summary>
        protected enum Step
        {
            eStep_CameraAnim,
            eStep_PreSkill,
            eStep_Start,
            eStep_PostSkill,
            eStep_PostCameraAnim,
        }

        protected SkillAction _skillAction;
        /// <summary>
        /// The half of _skillAction now playing: the attack first, then the counterattack if one is
        /// chained.
        /// </summary>
        protected SkillResult _skillResult;

        protected GameBattler user;
        protected Vector3 targetPos;
        protected float _simulateTime;
        protected float _skillTime;
        protected Camera _battleCamera;
        protected config_effect _testEffect;
        protected CameraControl _cameraControl;
        protected Step _step = Step.eStep_CameraAnim;

        /// <summary>
        /// Set by Start when the user battler cannot be found; Update then ends the action.
        /// </summary>
        protected bool _initFailed = false;


        public PlayAction_UseSkill(GameMap mgr, SkillAction sa)
            : base(mgr, sa)
        {
            _skillAction = sa;
            _step = Step.eStep_CameraAnim;
            _skillResult = _skillAction.attack;
        }

        public PlayAction_UseSkill(GameMap mgr, SkillAction sa, config_effect testFX)
            : base(mgr, sa)
        {
            _skillAction = sa;
            _step = Step.eStep_CameraAnim;
            _skillResult = _skillAction.attack;
            _testEffect = testFX;
        }

        /// <summary>
        /// Layer that is hidden from the main camera during an AOE skill and shown again in
        /// OnEndSkill.
        /// </summary>
        static string LEVEL_LATER_NAME = "level";

        /// <summary>
        /// Recomputed on every read from the current _skillResult and user, so it follows a
        /// counterattack swap. A test effect always wins. Otherwise the near effect fx1 is used
        /// when the user-to-target distance is at most fx1_dist, and fx2 is used beyond that.
        /// Example: fx1_dist 2 and distance 3 give fx2.
        /// </summary>
        protected config_effect effect
        {
            get
            {
                if (_testEffect != null)
                {
                    return _testEffect;
                }
                if (user == null)
                {
                    return null;
                }
                int distance = BattleAStar.Distance(_skillResult.x, _skillResult.y, user.x, user.y);

                config_skill skill = DataSet.GetSkill(_skillResult.skillId);
                if (skill == null)
                {
                    return null;
                }
                int effectId = distance <= skill.fx1_dist ? skill.fx1 : skill.fx2;
                config_effect eff =  DataSet.GetEffect(effectId);
                return eff;
            }
        }

        /// <summary>
        /// True when the battler is the user or a damage target of the attack or the counterattack;
        /// AOE scene hiding keeps these battlers visible.
        /// </summary>
        private bool HasBattler(GameBattler bt)
        {
            if (HasBattler(_skillAction.attack, bt))
            {
                return true;
            }
            if (_skillAction.counterattack != null && HasBattler(_skillAction.counterattack, bt))
            {
                return true;
            }
            return false;
        }

        private bool HasBattler(SkillResult sr, GameBattler bt)
        {
            if (sr.user == bt.GetID())
            {
                return true;
            }
            foreach (Damage d in sr.damages)
            {
                if (d.target == bt.GetID())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One-shot flags for UpdateSkill. Start resets them so a counterattack plays every stage
        /// again. The two times are seconds measured from entering eStep_Start.
        /// </summary>
        protected bool start = false;
        protected bool fly = false;
        protected bool hit = false;
        protected bool flyEnd = false;
        protected bool eva = false;
        protected float hitStartTime = 0;
        protected float hitEndTime = 0;

        public override void Start()
        {
            start = false;
            fly = false;
            flyEnd = false;
            hit = false;
            eva = false;
            _initFailed = false;
            // A missing skill jumps straight to post-skill. Unless a test effect is set, the
            // effect getter also returns null, and Update then ends the action.
            config_skill sk = DataSet.GetSkill(_skillResult.skillId);
            if (sk == null)
            {
                Debug.LogError("not skill for " + _skillResult.skillId);
                _step = Step.eStep_PostSkill;
                return;
            }

            user = _manager.FindBattler(_skillResult.user);
            targetPos = _manager.GetPosition(_skillResult.x, _skillResult.y);

            if (user == null)
            {
                _initFailed = true;
                Debug.LogError("_initFailed " + user);
                return;
            }

            config_effect   eff = effect;

            if (eff == null)
            {
                Debug.LogError("not skill effect for " + _skillResult.skillId);
                _step = Step.eStep_PostSkill;
                return;
            }

            // Effects without a flight target need no projectile, so fly and flyEnd start true and
            // UpdateSkill never launches a Flyer.
            if (eff.flyTargetType == 0)
            {   /*没有飞行目标（投掷类）*/
                fly = true;
                flyEnd = true;
            }

            // Camera following is used only when the world config locks the camera in battle.
            if (DataSet.world.client_camera_lock_battle)
            {
                _cameraControl = CameraControl.Instance;
            }

            // The user turns toward the target cell only when it differs from the user's own cell,
            // which avoids a zero look vector. Each damage target then turns to face the user.
            if (_skillResult.x != user.x || _skillResult.y != user.y)
            {
                user.transform.localRotation = Quaternion.LookRotation(targetPos - user.transform.localPosition);
            }
            for (int i = 0; i < _skillResult.damages.Length; i++)
            {
                GameBattler gb = _manager.FindBattler(_skillResult.damages[i].target);
                if (user.transform.localPosition != gb.transform.localPosition)
                {
                    gb.transform.localRotation = Quaternion.LookRotation(user.transform.localPosition - gb.transform.localPosition);
                }
            }

            BindWeapon(); 	//绑定武器
            GameMapFB gmapFb = _manager as GameMapFB;
            bool bDialogShow = gmapFb == null || !gmapFb.IsPlayingScript();

            // The skill's line is shown unless the map is a GameMapFB running a script, and only
            // when the dialog panel exists and the text is non-empty.
            bool bShowDialog = gmapFb == null || !gmapFb.IsPlayingScript();
            if (bShowDialog && UIPanelDialog.Instance != null && sk.text != null && sk.text.Length > 0)
            {
                UIPanelDialog.Instance.Show();
                UIPanelDialog.Instance.Init(user, sk.text);
            }
            _manager.PlaySound(sk.sound);

            // Counterattacks skip camera focusing and scene hiding.
            if (_skillResult == _skillAction.counterattack)
            {
            }
            else if (!camera_anim_disable)
            {
                if (_cameraControl != null)
                {
                    _cameraControl.targetActor = user;
                }

                //摄像机动画
                if (!string.IsNullOrEmpty(eff.cameraAnim) && _skillAction.attack == _skillResult)
                {
                    // The camera moves to the midpoint between user and target; for example, a
                    // user at (0,0,0) and a target at (4,0,2) give (2,0,1).
                    Vector3 targetPos_c = (user.transform.position + targetPos) / 2;
                    if (_cameraControl != null)
                    {
                        _cameraControl.StartMoveTarget(targetPos_c);
                    }
                }

                // AOE with scene hiding deactivates every battler not in the action and remembers
                // them in hide_battlers. It also removes the level layer from the main camera,
                // paints the background black and hides the HUD. OnEndSkill reverses each change,
                // using the saved background colour.
                if (sk.aoe == 1 && DataSet.world.client_skill_hide_scene)
                {
                    AOE = true;
                    foreach (GameBattler gb in _manager.aStar.actors)
                    {
                        if (!HasBattler(gb))
                        {
                            gb.gameObject.SetActive(false);
                            hide_battlers.Add(gb);
                        }
                    }
                    int mask = 1 << LayerMask.NameToLayer(LEVEL_LATER_NAME);
                    Camera.main.cullingMask = Camera.main.cullingMask & ~mask;
                    last_camera_background = Camera.main.backgroundColor;
                    Camera.main.backgroundColor = Color.black;
                    UIPanelHUD.Instance.gameObject.SetActive(false);

                    Debug.Log("Hide Objects");
                }
            }

            // Hit time: effects without flight use hitTriggerTime. Otherwise it is the
            // projectile's launch time plus its travel time, for example flyTriggerTime 0.2 +
            // distance 6 / flySpeed 10 = 0.8 s. The whole sum forms the false branch because +
            // binds tighter than ?:.
            hitStartTime = eff.flyTargetType == 0 ? eff.hitTriggerTime : eff.flyTriggerTime +
                (targetPos - user.transform.position).magnitude / eff.flySpeed;
            // Hits stay active for hitInterval seconds after that point, for example 0.8 + 0.5 =
            // 1.3 s.
            hitEndTime = eff.hitInterval + hitStartTime;

            // The level object is hidden for the length of the skill and reactivated in
            // OnEndSkill.
            if (Level.Instance != null)
            {
                Level.Instance.gameObject.SetActive(false);
            }

            // AOE skills also attach the configured start effect to the user, half a unit above
            // it.
            if (sk.aoe == 1)
            {
                Transform trans = _manager.PlayFx(DataSet.world.client_battle_aoe_start_fx, user.GetID());
                if (trans != null)
                {
                    trans.parent = user.transform;
                    trans.localPosition = new Vector3(0f, 0.5f, 0f);
                    trans.localRotation = Quaternion.identity;
                }
            }
        }

        /// <summary>
        /// 绑定武器
        /// </summary>
        void BindWeapon()
        {
            // The list is rebuilt on every Start. Each weapon prefab is instantiated onto its
            // named skeleton node with zero offset and the prefab's own rotation. A failed load
            // returns early, so weapon2 is skipped when weapon1 fails. ReleaseWeapon destroys
            // these objects in post-skill.
            weapons = new List<GameObject>();
            config_skill sk = DataSet.GetSkill(_skillResult.skillId);
            if (!string.IsNullOrEmpty(effect.weapon1))
            {
                Transform node0 = Util.FindSkeletonInChildren(user.transform, effect.skeleton1);
                if (node0 != null)
                {
                    GameObject weapon0 = Resources.Load<GameObject>(effect.weapon1);
                    if (weapon0 == null)
                    {
                        Debug.Log("BindWeapon Failed " + effect.weapon1);
                        return;
                    }
                    GameObject w1 = (GameObject) Object.Instantiate(weapon0);
                    w1.transform.parent = node0;
                    w1.transform.localPosition = Vector3.zero;
                    w1.transform.localRotation = weapon0.transform.localRotation;
                    weapons.Add(w1);
                }
            }
            if (!string.IsNullOrEmpty(effect.weapon2))
            {
                Transform node1 = Util.FindSkeletonInChildren(user.transform, effect.skeleton2);
                if (node1 != null)
                {
                    GameObject weapon1 = Resources.Load<GameObject>(effect.weapon2);
                    if (weapon1 == null)
                    {
                        Debug.Log("BindWeapon Failed " + effect.weapon2);
                        return;
                    }
                    GameObject w2 = (GameObject) Object.Instantiate(weapon1);
                    w2.transform.parent = node1;
                    w2.transform.localPosition = Vector3.zero;
                    w2.transform.localRotation = weapon1.transform.localRotation;
                    weapons.Add(w2);
                }
            }
        }

        /// <summary>
        /// 释放武器
        /// </summary>
        void ReleaseWeapon()
        {
            // Runs when post-skill ends, before a chained counterattack's Start binds new weapons.
            for (int i = 0; i < weapons.Count; i++)
            {
                Object.Destroy(weapons[i]);
            }
            weapons.Clear();
        }

        /// <summary>
        /// 飞行结束
        /// </summary>
        void OnFlyEnd()
        {
            // Called by the Flyer on arrival, or at once when no projectile could be made; the
            // explosion plays half a unit above the target cell.
            flyEnd = true;
            //播放爆炸特效
            Transform trans = _manager.PlayFx(effect.flyExplosionFx);
            if (trans != null)
            {
                trans.position = targetPos + new Vector3(0f, 0.5f, 0f);
            }
        }

        /// <summary>
        /// Battlers deactivated for an AOE skill; OnEndSkill shows again only those still alive.
        /// </summary>
        List<GameBattler> hide_battlers = new List<GameBattler>();

        //效果的攻击方播放
        public void UpdateSkill()
        {
            // Runs every frame during eStep_Start. Each block fires once, guarded by its flag,
            // when _simulateTime passes its threshold, and the last block moves the action to
            // post-skill.
            config_effect skill = effect;

            if (!start)
            {
                start = true;

                // Stores the user id, the first target id and whether that target evaded in
                // Group's static fields.
                Group.id1 = user.GetID();
                if (_skillResult.damages.Length > 0)
                {
                    Group.id2 = _skillResult.damages[0].target;
                    Group.state_eva = _skillResult.damages[0].flag == DamageType.Eva ? true : false;
                }

                //在起始位置或自己身上播放起始特效
                Transform trans = _manager.PlayFx(skill.startSelfFx, user.GetID());
                Debug.Log("attack ");
                user.ActionAnimation(skill.startSelfAnim);
                if (trans != null)
                {
                    trans.parent = user.transform;
                    trans.localPosition = new Vector3(0f, 0.5f, 0f);
                    trans.localRotation = Quaternion.identity;
                }

                //对每个目标播放起始特效与起始动作
                foreach (Damage d in _skillResult.damages)
                {
                    //起始特效 
                    Transform trans2 = _manager.PlayFx(skill.startTargetFx, d.target);
                    GameBattler tar = _manager.FindBattler(d.target);
                    tar.ActionAnimation(skill.startTargetAnim);
                    if (trans2 != null)
                    {
                        trans2.parent = tar.transform;
                        trans2.localPosition = new Vector3(0f, 0.5f, 0f);
                        trans2.localRotation = Quaternion.identity;
                    }
                }
                _manager.PlaySound(skill.startSound);
            }

            //飞行物
            if (!fly && _simulateTime > skill.flyTriggerTime)
            {
                // The projectile launches after flyTriggerTime and flies from the user's cell to
                // targetPos. If no effect object or Flyer results, OnFlyEnd runs at once.
                fly = true;
                //发射飞行特效 创造飞行对象
                Transform trans = _manager.PlayFx(skill.flyFx, user.GetID());
                if (trans != null)
                {
                    Flyer flyObj = trans.gameObject.AddComponent<Flyer>();
                    if (flyObj != null)
                    {
                        flyObj.InitStart(_manager, _manager.GetPosition(user.x, user.y), targetPos, skill,
                            new Flyer.OnFlyEnd(OnFlyEnd));
                    }
                    else
                    {
                        OnFlyEnd();
                    }
                }
                else
                {
                    OnFlyEnd();
                }
            }
            // Evading targets enter their evade state 0.35 s before the hit lands, and the state
            // is cleared when the hit window ends.
            if (!eva && _simulateTime > hitStartTime - 0.35f)
            {
                eva = true;
                foreach (Damage d in _skillResult.damages)
                {
                    GameBattler gb = _manager.FindBattler(d.target);
                    if (d.flag == DamageType.Eva)
                    {
                        gb.SetEvaState(true);
                    }
                }
            }

            //受击对象
            if (!hit && _simulateTime > hitStartTime)
            {
                hit = true;

                config_skill skillE = DataSet.GetSkill(_skillResult.skillId);
                // Battler state is updated once, with a flag saying whether this is the
                // counterattack.
                GameBattler.ApplySkill(_skillResult, _skillResult == _skillAction.counterattack);
                List<GameBattler> lst = new List<GameBattler>();
                // 显示Damage
                foreach (Damage d in _skillResult.damages)
                {
                    GameBattler hitedBattler = _manager.FindBattler(d.target);
                    if (hitedBattler == null)
                    {
                        continue;
                    }
                    if (Camera.main != null)
                    {
                        UIDamage damageTag = UIDamage.Create();
                        if (damageTag != null)
                        {
                            damageTag.SetDamage(hitedBattler, d);
                        }
                    }
                    // Every damage entry shows a number, but effects and animations play once per
                    // battler. For example, two entries on one target give two numbers and one hit
                    // effect.
                    if (lst.Contains(hitedBattler))
                    {
                        continue;
                    }
                    lst.Add(hitedBattler);
                    //受击特效
                    if (d.flag != DamageType.Eva)
                    {
                        // The effect is oriented along the direction from the user to the target.
                        Transform trans3 = _manager.PlayFx(skill.hitFx, d.target);
                        if (trans3 != null)
                        {
                            trans3.localRotation = Quaternion.LookRotation(hitedBattler.transform.localPosition - user.transform.localPosition);
                        }
                        _manager.PlaySound(skill.hitSound);
                    }

                    //受击动作
                    if (d.flag == DamageType.Damage || d.flag == DamageType.Critical)
                    {
                        hitedBattler.ActionAnimation(skill.hitAnim);
                        if (d.flag == DamageType.Critical && _cameraControl != null)
                        {
                            // The camera shakes only for a critical hit that leaves the target
                            // alive, during an AOE skill, with camera following on.
                            if (d.hp > 0)
                            {
                                if (skillE.aoe == 1)
                                {
                                    _cameraControl.Shake();
                                }
                            }
                        }
                    }
                }
            }

            // The hit window ends hitInterval seconds after the hit, since hit must already be
            // set. Evade states are then cleared, and post-skill timing starts from zero.
            if (hit && _simulateTime >= hitEndTime)
            {
                _step = Step.eStep_PostSkill;
                _simulateTime = 0f;

                foreach (Damage d in _skillResult.damages)
                {
                    GameBattler gb = _manager.FindBattler(d.target);
                    if (d.flag == DamageType.Eva)
                    {
                        gb.SetEvaState(false);
                    }
                }
            }
        }

        /// <summary>
        /// Set when Start hid the scene; OnEndSkill restores the scene only in that case.
        /// </summary>
        bool AOE = false;
        /// <summary>
        /// Main camera background colour saved before it is turned black.
        /// </summary>
        Color last_camera_background;
        List<GameObject> weapons;
        //End of the skill
        private void OnEndSkill()
        {
            GameMapFB gmapFb = _manager as GameMapFB;

            bool bMainGuide = _manager is GameMapHand && (gmapFb == null || !gmapFb.IsPlayingScript());
            bool bDialogHide = gmapFb == null || !gmapFb.IsPlayingScript();

            // Hides the dialog under the same script check that Start used to show it.
            if (bDialogHide && UIPanelDialog.Instance != null)
            {
                UIPanelDialog.Instance.Hide();
            }

            if (_battleCamera != null)
            {
                _battleCamera.transform.parent = null;
                if (_cameraControl != null)
                {
                    _cameraControl.enabled = true;
                }
            }
            if (AOE)
            {
                foreach (GameBattler bt in hide_battlers)
                {
                    // Battlers killed during the skill stay hidden.
                    if (bt.hp > 0)
                    {
                        bt.gameObject.SetActive(true);
                    }
                }
                hide_battlers.Clear();
                int mask = 1 << LayerMask.NameToLayer(LEVEL_LATER_NAME);
                Camera.main.cullingMask = Camera.main.cullingMask | mask;
                Camera.main.backgroundColor = last_camera_background;
                UIPanelHUD.Instance.gameObject.SetActive(true);
                Debug.Log("Show Objects");
            }
            if (Level.Instance != null)
            {
                Level.Instance.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 是否调用摄像机本身的动画
        /// </summary>
        protected bool camera_anim_disable = false;

        public override bool Update()
        {
            // The first call runs Start through the base class before any other checks.
            base.Update();

            // Returning true ends the action; returning false keeps it running for another frame.
            if (_initFailed)
            {
                OnEndSkill();
                return true;
            }

            _simulateTime += Time.deltaTime;

            config_effect effect = this.effect;
            if (effect == null)
            {
                OnEndSkill();
                return true;
            }

            switch (_step)
            {
                case Step.eStep_CameraAnim:
                {
                    // The camera phase lasts up to one second, or ends at once when there is no
                    // battle camera.
                    if (_simulateTime > 1f || _battleCamera == null)
                    {
                        _step = Step.eStep_PreSkill;
                        _simulateTime = 0f;
                    }
                }
                    break;
                case Step.eStep_PreSkill:
                    //镜头拉近后上动画
                    if (_simulateTime > effect.preSkillInterval)
                    {
                        // Entering eStep_Start with time zero makes UpdateSkill's thresholds count
                        // from this point.
                        _step = Step.eStep_Start;
                        _simulateTime = 0f;
                    }
                    break;
                case Step.eStep_Start:
                    //攻击过程
                    UpdateSkill();
                    break;
                case Step.eStep_PostSkill:
                    //受击反应后结束
                    if (_simulateTime > effect.postSkillInterval)
                    {
                        ReleaseWeapon();

                        GameBattler player = user;

                        // Targets left at 0 hp are reported dead, with the current user passed
                        // alongside.
                        foreach (Damage d in _skillResult.damages)
                        {
                            GameBattler gb = _manager.FindBattler(d.target);
                            if (gb != null && gb.hp == 0)
                            {
                                _manager.OnBattlerDie(player, gb);
                            }
                        }

                        //反击
                        if (_skillAction.attack == _skillResult && _skillAction.counterattack != null && _skillAction.counterattack.skillId != 0)
                        {
                            // The counterattack is chained only from the attack half, and only
                            // when its skill id is non-zero; Start then reruns for it.
                            _step = Step.eStep_PreSkill;
                            _skillResult = _skillAction.counterattack;
                            Start();
                            return false;
                        }

                        // After the last half, the scene is restored and the next Update returns
                        // true through eStep_PostCameraAnim.
                        OnEndSkill();
                        _step = Step.eStep_PostCameraAnim;
                        _simulateTime = 0f;

                        return false;
                    }
                    break;
                case Step.eStep_PostCameraAnim:
                    return true;
            }

            return false;
        }
    }
}
