/*
 * Runs a two-phase level battle. Start summons the first enemy group from the pre-placed enemys;
 * when Judge sees every enemy down during Normal, it moves to Start2 and summons the second group,
 * and a second clear counts as a win. Update steps through Start, Normal, Start2, Normal2, End and
 * GameOver, holding back normal battle processing while one of the level's scripts plays, and
 * plays a Victory or Failure script before queuing the BattleResultAction. OnShowBattleResult
 * reports the outcome, stars based on fallen charactors, and per-slot kills to the server, and
 * OnBattleResultAck fills the reward panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using battle;

public class GameMapFB : GameMapHand
{
    /// <summary>
    /// Start and Start2 wait for the summon of the first and second enemy group, Normal and Normal2
    /// fight them, End plays the closing script, and GameOver only plays queued actions.
    /// </summary>
    private enum UpdateStep
    {
        Start,
        Normal,
        Start2,
        Normal2,
        End,
        GameOver,
    }

    static int PLAYER_GROUP = 0;
    static int ENEMY_GROUP = 1;

    /// <summary>
    /// When true, Start loads the level's scripts even if the level already has a score.
    /// </summary>
    public static bool s_TestScript = false;


    /// <summary>
    /// Script ids saved and loaded by OnSerialize; Start turns the known ones into Script
    /// instances.
    /// </summary>
    public int[] scripts;
    private List<Script> _scriptInterpreter;
    /// <summary>
    /// The script being played. While it is non-null, Update runs it instead of base.Update, and
    /// TriggerScript returns it rather than starting another.
    /// </summary>
    private Script _currentScript;
    
    /// <summary>
    /// Level id; GamePlayer.LocalPlayer.score is indexed by _levelId - 1.
    /// </summary>
    private int _levelId;
    /// <summary>
    /// 0 while fighting enemyGroup1, and 1 once Judge moves on to enemyGroup2.
    /// </summary>
    private int _groupId;
    public List<GameEnemy> enemys;    //pre distribute enemy
    /// <summary>
    /// Fallen player battlers; OnShowBattleResult turns this count into the star rating.
    /// </summary>
    int _deadCharactorCount;
    /// <summary>
    /// Kill count per slot of GamePlayer.LocalPlayer.Group, sized in Start and filled in
    /// OnBattlerDie.
    /// </summary>
    int[] kills;
    //game over
    private int Winner;

    private UpdateStep step;
    /// <summary>
    /// Kept so CheckBattleResultAfterRelogin can report it again; get_result becomes true once the
    /// server acknowledges.
    /// </summary>
    private BattleResultAction last_action;
    private bool get_result;

    public GameMapFB() { }

    public override int GetClassType()
    {
        return 13;
    }

    public config_level level
    {
        get { return DataSet.GetLevel(_levelId); }
    }

    void SummonEnemys()
    {
        // Only the number of entries whose first field parses as an integer matters. That many
        // enemies are taken from the front of enemys, capped by its size. Example: with enemys
        // holding A, B, C, D and two valid entries, A and B are summoned; once Summon has taken
        // them out, a second group with two entries gets C and D.
        config_level level = DataSet.GetLevel(_levelId);
        string[] group = _groupId == 0 ? level.enemyGroup1.Split('|') : level.enemyGroup2.Split('|');
        List<int> ids = new List<int>();
        for (int i = 0; i < group.Length; i++)
        {
            string[] pair = group[i].Split(',');
            try
            {
                int id = int.Parse(pair[0]);
                ids.Add(id);
            }
            catch (Exception e) { UnityEngine.Debug.Log(e.Message); }
        }

        List<long> summons = new List<long>();
        for (int i = 0; i < ids.Count; i++)
        {
            if (i < enemys.Count)
            {
                summons.Add(enemys[i].GetID());
            }
        }

        // With nothing to summon, no action is queued, and Judge then counts the clear as the win
        // unless other actions are waiting.
        if (summons.Count > 0)
        {
            ActionSummon(summons.ToArray());
        }
    }

    public override Group LocalPlayerGroup
    {
        get { return GetGroup(1); }
    }

    public override void Start()
    {

        base.Start();
        Group playerGroup = CreateGroup(DataSet.text("client_gamemapfb_0"),DEFAULT_PARTY_ICON, PLAYER_GROUP);

        PlayCamp = 1;
        step = UpdateStep.Start;
        _groupId = 0;
        SummonEnemys();

        _scriptInterpreter = new List<Script>();
        // Scripts play only on a level with no score yet, or in test mode. An id of 0 is skipped
        // quietly, and other unknown ids are logged.
        if (GamePlayer.LocalPlayer.score[_levelId-1] == 0 || s_TestScript)
        {
            for (int i = 0; i < scripts.Length; i++)
            {
                if (DataSet.GetScript(scripts[i]) != null)
                {
                    _scriptInterpreter.Add(new Script(scripts[i]));
                }
                else if (scripts[i] != 0)
                {
                    UnityEngine.Debug.LogError("Not Script For ID " + scripts[i]);
                }
            }
        }

        // AI is bound to every pre-placed enemy here, including those of the second group that are
        // summoned later.
        foreach (GameEnemy enemy in enemys)
        {
            enemy.BindAI();
        }

        UpdatePlayerController();


        // check guide
        for (int i = 0; i < DataSet.world.id_guide_battle_scene.Length; i++)
        {
            // Shows at most one guide, taking ids in configured order; guides is indexed by id -
            // 1. Id 8 is shown at once when guide 7 is done and level 3 has no score. Otherwise
            // the first unseen guide is shown only if the one before it is done, the search stops
            // when it is not, and id 8 is skipped outside level 3.
            int idx = DataSet.world.id_guide_battle_scene[i];
            if (idx == 8 && GamePlayer.LocalPlayer.guides[6] && GamePlayer.LocalPlayer.score[2] == 0)
            {
                UIPanelGuide.Open().ShowGuide(idx);
                break;
            }
            else if (!GamePlayer.LocalPlayer.guides[idx - 1])
            {
                if (idx > 1 && !GamePlayer.LocalPlayer.guides[idx - 2])
                    break;
                if (idx == 8 && this._levelId != 3)
                    continue;

                UIPanelGuide.Open().ShowGuide(idx);
                break;
            }
        }

        // Sized to Group so that the slots returned by FindCharactorGroupIndex index it directly.
        kills = new int[GamePlayer.LocalPlayer.Group.Length];

    }

    public override void ActionChangeTun(int next_camp_id)
    {
        // Queues the nested ChangeTunAction2, which also counts turns toward Judge's limit.
        ChangeTunAction2 ac = new ChangeTunAction2();
        ac.next_tun_group_id = next_camp_id;
        actions.Add(ac);
    }

    void OnStartScript()
    {
    }

    void OnEndScript()
    {
        UpdatePlayerController();
    }

    Script TriggerScript(config_script.ConditionType condition)
    {
        // Returns the playing script if there is one; otherwise the first script in list order
        // whose Trigger accepts the condition, or null.
        if (_currentScript != null)
            return _currentScript;

        foreach (Script script in _scriptInterpreter)
        {
            if (script.Trigger(condition))
            {
                OnStartScript();
                return script;
            }
        }
        return null;
    }

    public override string GetBGS()
    {
        config_level lv = DataSet.GetLevel(_levelId);
        return lv.bgs;
    }

    public void RefreshEnemys()
    {
        // Replaces the list with the GameEnemy components found on this map object and its
        // children.
        enemys.Clear();
        GameEnemy[] es = this.GetComponentsInChildren<GameEnemy>();
        enemys.AddRange(es);
    }

    public override GameBattler Summon(long id)
    {
        // Only pending enemies can be summoned. The return right after Remove keeps the foreach
        // from advancing over the changed list.
        foreach (GameEnemy enemy in enemys)
        {
            if (enemy.GetID() == id)
            {
                enemy.OnSummon();
                this.aStar._actors.Add(enemy);
                enemys.Remove(enemy);
                return enemy;
            }
        }
        return null;
    }

    public bool IsPlayingScript()
    {
        return _currentScript != null;
    }

    public override void Update()
    {
        switch (step)
        {
            case UpdateStep.Start:
            case UpdateStep.Start2:
                {
                    // Waits until the summon actions have all played, then aims the camera, starts
                    // the MapLoad or SecondStart script if one triggers, and moves on.
                    // AutoUseSkill runs only after the first summon.
                    UpdateActions();
                    if (actions.Count == 0)
                    {
                        CameraControl.Instance.targetActor = this.SelectTarget();
                        if (step == UpdateStep.Start)
                        {
                            _currentScript = this.TriggerScript(config_script.ConditionType.MapLoad);
                            step = UpdateStep.Normal;
                            AutoUseSkill();
                        }
                        else
                        {
                            _currentScript = this.TriggerScript(config_script.ConditionType.SecondStart);
                            step = UpdateStep.Normal2;
                        }
                    }
                    break;
                }
            case UpdateStep.Normal:
            case UpdateStep.Normal2:
                {
                    // While a script plays, turns do not advance through base.Update. Queued
                    // actions still play unless the head is type 5, which waits until the script
                    // ends.
                    if (_currentScript != null)
                    {
                        if (_currentScript.Update())
                        {
                            _currentScript = null;
                            OnEndScript();
                        }
                        if (actions.Count != 0 && actions[0].type != 5)
                        {
                            UpdateActions();
                        }
                    }
                    else
                    {                        
                        base.Update();                        
                        // Once Judge has set _gameOver, the Victory or Failure script is chosen
                        // from Winner and the map moves to End.
                        if (_gameOver)
                        {                        
                            _currentScript = TriggerScript(Winner == PLAYER_GROUP ? config_script.ConditionType.Victory : config_script.ConditionType.Failure);
                            step = UpdateStep.End;
                        }
                    }
                    break;
                }
            case UpdateStep.End:         
                {
                    UpdateActions();

                    // The result action is queued only after the closing script finishes, or on
                    // the first End frame when none triggered.
                    if (_currentScript != null)
                    {                        
                        if (_currentScript.Update())
                        {
                            _currentScript = null;
                            this.OnEndScript();
                        }
                    }
                    else
                    {
                        last_action = new BattleResultAction();
                        last_action.winner = Winner;
                        actions.Add(last_action);                        
                        step = UpdateStep.GameOver;
                    }
                    break;
                    
                }
            case UpdateStep.GameOver:
                UpdateActions();
                break;
        }
    }

    int FindCharactorGroupIndex(GameCard c)
    {
        // Returns the slot of card c in the local player's Group, or -1 for null or a card not in
        // it.
        if (c == null)
            return -1;
        for (int i = 0; i < GamePlayer.LocalPlayer.Group.Length; i++)
        {
            if (GamePlayer.LocalPlayer.Group[i] == c.GetID())
            {
                return i;
            }
        }
        return -1;
    }

    void InitDropItems(GameEnemy enemy)
    {
        // Scatters one DropBox per item at a random point around the enemy, within a radius equal
        // to the item count (within 3 units for three items), passed through Wrap and set to
        // GetHeight.
        for (int i = 0; i < enemy._items.Length; i++)
        {
            Vector2 v = UnityEngine.Random.insideUnitCircle * enemy._items.Length;
            Vector3 pos = enemy.transform.position + new Vector3(v.x, 0, v.y);
            pos = Wrap(pos);
            pos.y = GetHeight(pos);
            DropBox.Create().Init(enemy._items[i], pos);
        }
    }

    public override void OnBattlerDie(GameBattler attacker, GameBattler battler)
    {
        GameEnemy enemy = battler as GameEnemy;
        if (enemy != null)
        {
            this.items.AddRange(enemy._items);
            InitDropItems(enemy);
        }

        // Player losses are found by comparing the group reference with LocalPlayerGroup, not by
        // group_id as Judge does.
        if (battler.group == this.LocalPlayerGroup)
        {
            _deadCharactorCount++;
        }

        // A kill counts for the attacker's card slot only when the attacker is a charactor whose
        // card is in the Group.
        GameCharactor charactor = attacker as GameCharactor;
        if (charactor != null)
        {
            int index = FindCharactorGroupIndex(charactor.card);
            if (index != -1)
            {
                kills[index]++;
            }
        }

        base.OnBattlerDie(attacker, battler);
    }

    public override void OnDestroy()
    {
        foreach (GameActor ac in aStar._actors)
        {
            GameObject.Destroy(ac);
        }
        GameMap.Instance = null;
        base.OnDestroy();
    }

    public override void OnAddFileObject(Serialize s)
    {
        // Adds each pending enemy to the serializer; these are the enemies that OnSerialize writes
        // as link ids.
        foreach (GameEnemy enemy in enemys)
        {
            s.AddObject(enemy);
        }
    }

    public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
    {
        base.OnSerialize(load, owner, node);

        // Loading replaces enemys with the resolved links and restores the script ids; kills, step
        // and the counters are not part of the save.
        if (load)
        {
            _levelId = node.get("level", _levelId);
            long[] tmp = node.get("enemys", new long[0]);
            enemys = new List<GameEnemy>();
            for (int i = 0; i < tmp.Length; i++)
            {
                enemys.Add((GameEnemy)owner.ResolveLinkID(tmp[i]));
            }
            scripts = node.get("scripts", new int[0]);
        }
        else
        {
            node.put("level", _levelId);
            
            long[] tmp = new long[this.enemys.Count];
            for (int i = 0; i < tmp.Length; i++)
            {
                tmp[i] = owner.SaveLinkID(enemys[i]);
            }
            node.put("enemys", tmp);
            node.put("scripts", scripts);
        }
    }

    public override bool Judge()
    {
        if (_gameOver)
            return true;

        // A battle still running at 30 turns is lost; Tuns grows in ChangeTunAction2.
        if (Tuns >= 30)
        {
            _gameOver = true;
            Winner = ENEMY_GROUP;
        }
        else
        {
            int playerCount = 0;
            int enemyCount = 0;
            foreach (GameActor ac in aStar._actors)
            {
                GameBattler battler = ac as GameBattler;
                if (battler != null && battler.hp > 0)
                {
                    if (battler.group.group_id == PLAYER_GROUP)
                    {
                        playerCount++;
                    }
                    else
                    {
                        enemyCount++;
                    }
                }
            }

            // Players are checked first, so both sides empty counts as a loss.
            if (playerCount == 0)
            {
                //failed!
                Winner = ENEMY_GROUP;
                _gameOver = true;
            }
            else if (enemyCount == 0)
            {
                //win!                
                if (step == UpdateStep.Normal)
                {
                    // First clear: move to Start2 and summon the second group, and keep the battle
                    // going while that summon is queued. A clear in any other step, or a second
                    // group that queues nothing, is the win.
                    step = UpdateStep.Start2;
                    _groupId++;
                    SummonEnemys();
                    if (actions.Count > 0)
                        return false;
                }

                Winner = PLAYER_GROUP;
                _gameOver = true;
            }
        }

        return _gameOver;

    }

    public void CheckBattleResultAfterRelogin()
    {
        // Sends the result again when it was shown but no acknowledgement arrived.
        if (last_action != null && !get_result)
        {
            this.OnShowBattleResult(last_action);
        }
    }

    public override void OnShowBattleResult(BattleResultAction action)
    {  
        GamePlayer.Msg_c2s_PassLevel msg = new GamePlayer.Msg_c2s_PassLevel();
        msg.level_id = _levelId;
        

        // The first clear attempt of level 1 is always reported as passed.
        if (_levelId == 1 && GamePlayer.LocalPlayer.score[_levelId-1] == 0)
        {
            msg.result = true;            
        }
        else
        {
            msg.result = PLAYER_GROUP == action.winner;
        }
        // Stars are 3 minus fallen charactors, kept between 1 and 3: none fallen gives 3, one
        // gives 2, two or more give 1. The same value is also sent on a loss.
        msg.star = Math.Min(3, Math.Max(1, 3 - _deadCharactorCount));
        msg.kills = kills;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_PassLevel, msg);
        // The waiting UI stays up until OnBattleResultAck hides it.
        Engine.ShowWaitingUI();

    }

    public void OnBattleResultAck(Msg msg)
    {
        get_result = true;
        Engine.HideWaitingUI();        
        GamePlayer.Msg_s2c_PassLevelAck param = msg.BodyToObject<GamePlayer.Msg_s2c_PassLevelAck>();

        // A server error only opens its dialog; otherwise the reward panel is filled, but only
        // when it is open.
        if (!string.IsNullOrEmpty(param.error))
        {
            UIDialog.Open(DataSet.GetErrorString(param.error), null, null);
            return;
        }
        if (UIPanelBattleSuccess.Instance != null)
        {
            UIPanelBattleSuccess.Instance.InitReward(param.star, param.gold, param.player_exp, param.items, param.cards, param.exp);
        }
    }

    public override void OnExitMap()
    {
        // Leaving level 1 before it has a score still reports a pass with 1 star; any other exit
        // reports a failure with no stars or kills.
        if (_levelId == 1 && GamePlayer.LocalPlayer.score[_levelId - 1] == 0)
        {
            GamePlayer.Msg_c2s_PassLevel msg = new GamePlayer.Msg_c2s_PassLevel();
            msg.level_id = _levelId;
            msg.result = true;
            msg.star = 1;
            msg.kills = kills;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_PassLevel, msg);
        }
        else
        {
            GamePlayer.Msg_c2s_PassLevel msg = new GamePlayer.Msg_c2s_PassLevel();
            msg.level_id = _levelId;
            msg.result = false;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_PassLevel, msg);
        }
    }

    void OnLoadFinish()
    {
        // Levels listed in client_guildes_level return to MainTable; others reopen UIFighting at
        // the level's chapter and difficulty.
        List<int> specials = new List<int>();
        specials.AddRange(DataSet.world.client_guildes_level);
        if (specials.Contains(_levelId))
        {
            MainTable.Open();            
        }
        else
        {
            config_level level = DataSet.GetLevel(_levelId);
            UIFighting.OpenFromFB(level.chapter, level.difficulty, level.id);
        }

    }

    public override void OnReturnToMainScene()
    {        
        Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
    }

    /// <summary>
    /// Turn change queued by ActionChangeTun: counts turns for Judge's limit, then starts a new
    /// turn for the group taking over.
    /// </summary>
    class ChangeTunAction2 : ChangeTunAction
    {
        public override void Apply()
        {
            GameMap map = GameMap.Instance;
            // PlayCamp still holds the outgoing camp here, so Tuns grows each time group id 2 ends
            // its turn; PlayCamp is set last.
            if (map.GetGroup(map.PlayCamp).id == 2)
            {
                map.Tuns++;
            }
            
            // Iterates a copy of aStar.actors, so changes made to that list during OnNewTun do not
            // disturb the loop.
            List<GameActor> actors = new List<GameActor>();
            actors.AddRange(map.aStar.actors);
            foreach (GameActor ac in actors)
            {
                GameBattler battler = ac as GameBattler;
                if (battler != null)
                {
                    if (next_tun_group_id == battler.group.id) //该行动的阵营新的回合开始
                    {
                        battler.OnNewTun();
                    }
                    else
                    {
                        // Battlers of every other group have _actionEnd reset to false.
                        battler._actionEnd = false;
                    }
                }
            }
            map.PlayCamp = next_tun_group_id;
        }
    }
}
