/*
 * Runs a configured sequence of scripted actions one at a time, such as summoning, moving and
 * removing battlers, effects, sounds and dialog. Script loads its action list from
 * DataSet.GetScript by ID and builds one Action object per entry through Create; callers then poll
 * Update each frame until it returns true. Each Action runs its Start on its first Update and then
 * reports on every call whether it has finished. Waits, moves, dialogs and guides can therefore
 * span many frames, while CommonAction work completes at once. Arguments arrive as comma-separated
 * strings whose layout depends on the action type.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Script
{
    /// <summary>
    /// Base action. Its Update calls Start on the first call only and then reports finished, so an
    /// action of an unknown type completes on its first update. Subclasses call base.Update before
    /// their own checks so that Start has always run first.
    /// </summary>
    public class Action
    {
        protected config_script.Action _action;
        public Action(config_script.Action action)
        {
            _action = action;
            _started = false;
        }

        protected virtual void Start()
        {
            Debug.Log("Run Script " + _action.id + " args:" + _action.args);
            // This step-4 case applies to every action type, because each subclass's Start calls
            // this one first. Any action whose whole args string parses as the integer 4 shows the
            // guide object and activates the second skill icon with its UISkillIconMax disabled.
            // Args such as "4,1" fail TryParse and leave tempTotal at 0.
            int tempTotal = 0;
            int.TryParse(_action.args, out tempTotal);
            if (tempTotal == 4)
            {
                Debug.Log("第四步骤");
                UIPanelHUD.Instance.firstguideshow.SetActive(true);
                UIPanelSkillList.Instance.skillicons[1].GetComponent<UISkillIconMax>().enabled = false;
                UIPanelSkillList.Instance.skillicons[1].gameObject.SetActive(true);
            }
        }

        public virtual bool Update()
        {
            if (!_started)
            {
                _started = true;
                Start();
            }
            return true;
        }

        bool _started;
    }


    /// <summary>
    /// Actions that do all their work in Start and finish on the first Update. Each type parses its
    /// own args, and any exception it lets through is logged by the catch below rather than
    /// stopping the script.
    /// </summary>
    public class CommonAction : Action
    {
        public CommonAction(config_script.Action ac) : base(ac) { }

        protected override void Start()
        {
            base.Start();

            try
            {
                switch ((config_script.ActionType)_action.id)
                {
                    case config_script.ActionType.Summon:
                        Summon(_action.args);
                        break;

                    case config_script.ActionType.Remove:
                        Remove(_action.args);
                        break;

                    case config_script.ActionType.PlayFX:
                        PlayFx(_action.args);
                        break;

                    case config_script.ActionType.PlaySound:
                        PlaySound(_action.args);
                        break;

                    case config_script.ActionType.MapChangeBGS:
                        GameMap.Instance.ChangeBGS(_action.args);
                        break;

                    case config_script.ActionType.Teleport:
                        Teleport(_action.args);
                        break;

                    case config_script.ActionType.Action:
                        AnimAction(_action.args);
                        break;

                    case config_script.ActionType.MapSelectTarget:
                        GameBattler targetBattler = GameMap.Instance.FindBattlerByAlias(_action.args);
                        // The camera follows the battler and the battler panel shows it only when
                        // the alias resolves. Unity's bool test also treats a destroyed battler as
                        // missing.
                        if (targetBattler)
                        {
                            CameraControl.Instance.targetActor = targetBattler;
                            UIPanelBattler.Instance.Init(targetBattler);
                        }
                        break;

                    case config_script.ActionType.UseSkill:
                        UseSkill(_action.args);
                        break;

                    case config_script.ActionType.AddBuff:
                        AddBuff(_action.args);
                        break;

                    case config_script.ActionType.RemoveBuff:
                        RemoveBuff(_action.args);
                        break;

                    case config_script.ActionType.Recover:
                        Recover(_action.args);
                        break;
                    case config_script.ActionType.SetAuto:
                        // Applies only on a GameMapHand map. Args "0" turns AI control off, any
                        // other integer turns it on, and non-numeric args throw into the catch
                        // below.
                        GameMapHand mapHandBattle = GameMap.Instance as GameMapHand;
                        if (mapHandBattle != null)
                        {
                            mapHandBattle.SetAIControl(int.Parse(_action.args) == 0 ? false : true);
                        }
                        break;
                    case config_script.ActionType.AddRage:
                        AddRage(_action.args);
                        break;
                    default: break;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Args "alias,amount" add amount to the battler's rage, e.g. "hero,30" raises it by 30 and
        /// a negative amount lowers it. An unknown alias is ignored.
        /// </summary>
        void AddRage(string args)
        {
            string[] cols = args.Split(',');
            if (cols.Length < 2)
            {
                Debug.LogWarning("UseSkill args error: " + args);
                return;
            }
            GameBattler runBattler = GameMap.Instance.FindBattlerByAlias(cols[0]);
            if (runBattler != null)
            {
                runBattler.rage += int.Parse(cols[1]);
            }
        }

        /// <summary>
        /// Args "name,dir,x,y[,face]": plays the teleport effect at (x, y), then creates a local
        /// enemy there from actorName with that direction and face index, which is 0 when omitted.
        /// Fewer than four fields throw IndexOutOfRangeException, which Start's catch logs.
        /// </summary>
        void Summon(string args)
        {
            string[] cols = args.Split(',');
            string actorName = cols[0];
            int dir, x, y;
            int faceIndex = 0;
            dir = int.Parse(cols[1]);
            x = int.Parse(cols[2]);
            y = int.Parse(cols[3]);
            if (cols.Length >= 5)
            {
                faceIndex = int.Parse(cols[4]);
            }

            GameMap.Instance.PlayFx("fx_teleport", x, y);

            GameEnemy enemy = GameEnemy.CreateLocal(GameMap.Instance, actorName, dir, x, y, faceIndex);
        }

        /// <summary>
        /// Args are a comma list of aliases, each removed in turn, e.g. "a,b" removes both. A
        /// missing alias is logged and the rest still run. Each actor leaves the map's list before
        /// its GameObject is destroyed.
        /// </summary>
        void Remove(string args)
        {
            string[] cols = args.Split(',');
            for (int i = 0; i < cols.Length; i++)
            {
                GameBattler battler = GameMap.Instance.FindBattlerByAlias(cols[i]);
                if (battler != null)
                {
                    GameMap.Instance.PlayFx("fx_teleport", battler.x, battler.y);
                    GameMap.Instance.RemoveActor(battler);
                    GameObject.Destroy(battler.gameObject);
                }
                else
                {
                    Debug.Log("Remove(battlerList) Cant Found Battler " + cols[i]);
                }
            }
        }

        /// <summary>
        /// Args "fx,x,y"; any further fields are ignored.
        /// </summary>
        void PlayFx(string args)
        {
            string[] cols = args.Split(',');
            if (cols.Length < 3)
            {
                Debug.LogWarning("PlayFx args error: " + args);
                return;
            }
            string fxName = cols[0];

            int targetX = int.Parse(cols[1]);
            int targetY = int.Parse(cols[2]);

            GameMap.Instance.PlayFx(fxName, targetX, targetY);
        }

        void PlaySound(string args)
        {
            GameMap.Instance.PlaySound(args);
        }

        /// <summary>
        /// Args "alias,x,y[,dir]", with dir defaulting to 0. Plays the teleport effect at the old
        /// position and again at the new one, then the camera follows the battler. This method
        /// catches its own exceptions, so an unknown alias or a bad number only logs a message.
        /// </summary>
        void Teleport(string args)
        {
            try
            {
                string[] cols = args.Split(',');
                if (cols.Length < 3)
                {
                    Debug.LogWarning("Teleport args error: " + args);
                    return;
                }

                int x = int.Parse(cols[1]);
                int y = int.Parse(cols[2]);
                int dir = 0;
                if (cols.Length > 3)
                {
                    dir = int.Parse(cols[3]);
                }


                GameBattler battler = GameMap.Instance.FindBattlerByAlias(cols[0]);
                GameMap.Instance.PlayFx("fx_teleport", battler.x, battler.y);
                battler.x = x;
                battler.y = y;
                battler.d = dir;
                // Notified only after x, y and d have all been assigned.
                battler.OnDataChanged();
                GameMap.Instance.PlayFx("fx_teleport", battler.x, battler.y);
                CameraControl.Instance.targetActor = battler;
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        void AnimAction(string args)
        {
            string[] cols = args.Split(',');
            if (cols.Length < 2)
            {
                Debug.LogWarning("AnimAction args error: " + args);
                return;
            }
            //第一个参数表示动画的角色别名， 第二个参数表示动画名字
            GameBattler runBattler = GameMap.Instance.FindBattlerByAlias(cols[0]);
            // An unknown alias gives a null battler and throws here; Start's catch logs it.
            runBattler.ActionAnimation(cols[1]);
        }

        /// <summary>
        /// Index 1 to 4 picks skill1 through skill4, and the attack aims at the target's tile, e.g.
        /// "hero,boss,2" makes hero use skill2 at boss's x and y. This method splits _action.args,
        /// which is the same string Start passes in.
        /// </summary>
        void UseSkill(string args)
        {
            Debug.Log("Use Skill " + args);
            string[] cols = _action.args.Split(',');
            if (cols == null || cols.Length < 3)
            {
                Debug.LogWarning("UseSkill args error: " + _action.args);
                return;
            }
            try
            {
                //第一个参数表示使用技能的角色别名， 第二个参数表示目标角色， 第三个参数表示第几个技能
                GameBattler runBattler = GameMap.Instance.FindBattlerByAlias(cols[0]);
                GameBattler targetBattler = GameMap.Instance.FindBattlerByAlias(cols[1]);
                int skillIndex = int.Parse(cols[2]);
                Skill runSkill = null;
                switch (skillIndex)
                {
                    case 1:
                        runSkill = runBattler.skill1();
                        break;

                    case 2:
                        runSkill = runBattler.skill2();
                        break;

                    case 3:
                        runSkill = runBattler.skill3();
                        break;
                    case 4:
                        runSkill = runBattler.skill4();
                        break;
                    default:
                        Debug.LogWarning("Invalid Skill Index " + skillIndex);
                        break;
                }
                // An invalid index leaves runSkill null, so no attack is made.
                if (runSkill != null)
                {
                    runBattler.Attack(targetBattler.x, targetBattler.y, runSkill, true);
                }
            }
            catch (Exception e)
            {
                Debug.Log("Run Script UseSkill Error args:" + _action.args + "  " + e.Message);
            }
        }

        /// <summary>
        /// Args "alias,stateId" add that state to the battler. An unknown alias is ignored, while a
        /// non-numeric id throws into Start's catch.
        /// </summary>
        void AddBuff(string args)
        {
            string[] cols = args.Split(',');
            if (cols.Length < 2)
            {
                Debug.LogWarning("UseSkill args error: " + args);
                return;
            }
            //第一个参数表示角色别名， 第二个参数表示增加的buff id
            GameBattler runBattler = GameMap.Instance.FindBattlerByAlias(cols[0]);
            if (runBattler != null)
            {
                runBattler.AddState(int.Parse(cols[1]));
            }
        }

        /// <summary>
        /// Same args as AddBuff, but the state is removed.
        /// </summary>
        void RemoveBuff(string args)
        {
            string[] cols = args.Split(',');
            if (cols.Length < 2)
            {
                Debug.LogWarning("UseSkill args error: " + args);
                return;
            }
            //第一个参数表示角色别名， 第二个参数表示移除的buff id
            GameBattler runBattler = GameMap.Instance.FindBattlerByAlias(cols[0]);
            if (runBattler != null)
            {
                runBattler.RemoveState(int.Parse(cols[1]));
            }
        }

        //回满血和魔法
        void Recover(string args)
        {
            // Only the first field is used; any other fields are ignored.
            string[] cols = args.Split(',');
            if (cols.Length < 1)
            {
                Debug.LogWarning("UseSkill args error: " + args);
                return;
            }
            //第一个参数表示回血的角色
            GameBattler runBattler = GameMap.Instance.FindBattlerByAlias(cols[0]);
            if (runBattler != null)
            {
                runBattler.Reset();
            }
        }
    }

    /// <summary>
    /// Waits for args milliseconds, e.g. "1500" gives 1.5 seconds. Start runs inside the first
    /// base.Update, before this frame's deltaTime is added, so that frame already counts. Parse
    /// errors are not caught here and propagate out of Script.Update.
    /// </summary>
    public class WaitAction : Action
    {
        public WaitAction(config_script.Action ac) : base(ac) { }

        protected override void Start()
        {
            base.Start();

            time = 0;
            totalTime = float.Parse(_action.args);
            totalTime /= 1000.0f;
        }

        public override bool Update()
        {
            base.Update();

            time += Time.deltaTime;
            if (time > totalTime) return true;

            return false;
        }

        float time;
        float totalTime;
    }

    /// <summary>
    /// Args "alias,m1,m2,...": every field after the alias is parsed as an int and passed to
    /// ApplyMove, e.g. "hero,3,3,1" gives [3,3,1]. The action finishes when the battler raises
    /// onMoveEnd. If parsing or the lookup throws, moveEnd is set at once so the script does not
    /// wait forever.
    /// </summary>
    public class MoveAction : Action
    {
        public MoveAction(config_script.Action ac) : base(ac) { }
        protected override void Start()
        {
            base.Start();
            try
            {
                string[] moveParams = _action.args.Split(',');
                int[] moveList = new int[moveParams.Length - 1];

                for (int i = 0; i < moveList.Length; i++)
                {
                    moveList[i] = int.Parse(moveParams[i + 1]);
                }
                GameBattler battler = GameMap.Instance.FindBattlerByAlias(moveParams[0]);


                battler.ApplyMove(moveList);
                battler.onMoveEnd += OnMoveEnd;

                CameraControl.Instance.targetActor = battler;
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.StackTrace);
                moveEnd = true;
            }
        }

        void OnMoveEnd(GameBattler battler)
        {
            // Unsubscribes so a later move of the same battler does not call into this finished
            // action.
            battler.onMoveEnd -= OnMoveEnd;
            moveEnd = true;
        }

        public override bool Update()
        {
            base.Update();
            return moveEnd;
        }

        bool moveEnd;
    }

    /// <summary>
    /// Args "alias,textKey" are split at the first comma only, so the text part may itself contain
    /// commas; the key is resolved through DataSet.text. With no comma, IndexOf gives -1 and
    /// Substring throws, and the catch still shows the dialog panel without calling Init.
    /// </summary>
    public class ShowTextAction : Action
    {
        public ShowTextAction(config_script.Action ac) : base(ac) { }

        protected override void Start()
        {
            base.Start();
            try
            {
                int sep = _action.args.IndexOf(',');
                string actor = _action.args.Substring(0, sep);
                string text = _action.args.Substring(sep + 1);
                text = DataSet.text(text);
                GameBattler battler = GameMap.Instance.FindBattlerByAlias(actor);
                // An unknown alias still shows the text, only without a speaker.
                if (battler)
                {
                    UIPanelDialogScript.Instance.Show();
                    UIPanelDialogScript.Instance.Init(battler, text);
                }
                else
                {
                    UIPanelDialogScript.Instance.Show();
                    UIPanelDialogScript.Instance.Init(text);
                    Debug.LogWarning("Actor Not Found " + actor);
                }
            }
            catch (Exception e)
            {
                UIPanelDialogScript.Instance.Show();
                Debug.LogWarning(e.Message);
            }
        }

        public override bool Update()
        {
            base.Update();

            _timer += Time.deltaTime;
            // The dialog closes on its own 5 seconds after the action started, whether or not the
            // player tapped.
            if (_timer > 5)
            {
                UIPanelDialogScript.Instance.Hide();
                return true;
            }

            // The first tap reveals the whole text; a second tap closes the dialog. A touch counts
            // once, on the frame it is lifted.
            if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0))
            {
                if (UIPanelDialogScript.Instance.showAll == false)
                {
                    UIPanelDialogScript.Instance.showAll = true;
                }
                else
                {
                    UIPanelDialogScript.Instance.Hide();
                    return true;
                }
            }
            return false;
        }

        float _timer;
    }

    /// <summary>
    /// Args are a guide id. Update finishes only after it has seen UIPanelGuide.Instance non-null
    /// on some frame and then null again, so the guide must open and close. If the guide never
    /// opens, the action never finishes.
    /// </summary>
    public class CallGuideAction : Action
    {
        public CallGuideAction(config_script.Action ac) : base(ac) { }

        protected override void Start()
        {
            base.Start();
            try
            {
                int guideId = int.Parse(_action.args);
                UIPanelGuide.StaticShowGuide(guideId);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }

        public override bool Update()
        {
            base.Update();
            if (show == false)
            {
                if (UIPanelGuide.Instance != null)
                {
                    show = true;
                }
            }

            return (show == true && UIPanelGuide.Instance == null);
        }

        bool show;
    }

    /// <summary>
    /// Builds the action objects once. The config itself is re-read through the data property on
    /// every access.
    /// </summary>
    public Script(int scriptId)
    {
        id = scriptId;
        _actions = new List<Script.Action>();
        _actionIndex = 0;
        foreach (config_script.Action a in data.actions)
        {
            _actions.Add(Create(a));
        }
    }

    /// <summary>
    /// Maps a config action type to the class that runs it. All instant types share CommonAction,
    /// and an unknown type gets a base Action that finishes on its first update.
    /// </summary>
    Action Create(config_script.Action action)
    {
        switch ((config_script.ActionType)action.id)
        {
            case config_script.ActionType.Summon:
            case config_script.ActionType.Remove:
            case config_script.ActionType.PlayFX:
            case config_script.ActionType.PlaySound:
            case config_script.ActionType.MapChangeBGS:
            case config_script.ActionType.MapSelectTarget:
            case config_script.ActionType.Teleport:
            case config_script.ActionType.Action:
            case config_script.ActionType.UseSkill:
            case config_script.ActionType.AddBuff:
            case config_script.ActionType.RemoveBuff:
            case config_script.ActionType.Recover:
            case config_script.ActionType.SetAuto:
            case config_script.ActionType.AddRage:
                return new CommonAction(action);

            case config_script.ActionType.Wait:
                return new WaitAction(action);

            case config_script.ActionType.Move:
                return new MoveAction(action);

            case config_script.ActionType.ShowText:
                return new ShowTextAction(action);

            case config_script.ActionType.CallGuide:
                return new CallGuideAction(action);

            default:
                return new Action(action);
        }
    }

    public bool Trigger(config_script.ConditionType condition)
    {
        // True when this script's configured condition equals the given one.
        return data.condition == (int)condition;
    }

    /// <summary>
    /// Advances at most one action per call: the action that finishes uses up this call, and the
    /// next action starts on the following call. For example, three CommonActions need three calls
    /// that return false, and the fourth call returns true. An empty list returns true at once.
    /// </summary>
    public bool Update()
    {
        if (_actionIndex >= _actions.Count)
        {
            return true;
        }

        if (_actions[_actionIndex].Update() == true)
        {
            _actionIndex++;
        }

        return false;
    }

    /// <summary>
    /// Looks the config up by id on every access rather than caching it.
    /// </summary>
    config_script data { get { return DataSet.GetScript(this.id); } }
    int id;
    List<Action> _actions;
    int _actionIndex;
}
