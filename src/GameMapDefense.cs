/*
 * Runs a multi-wave defense battle. InitCreate builds player charactors from the cards held in the
 * static MapInfo.Info and queues the current wave of enemies. Start reconciles the charactors
 * already on the map with those cards. Judge advances _groupIndex through the waves that
 * DataSet.defLevelMap lists for the defense config. Enemies wait in the enemys list until Summon
 * moves them onto aStar._actors. SaveMap writes per-card battler state and the serialized map back
 * into MapInfo.Info and to file between waves and on exit, so a later InitCreate or load resumes
 * at the same wave with the same hp, and results go to the server as Msg_c2s_BattleResult.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using battle;


public class GameMapDefense : GameMapHand
{
    /// <summary>
    /// Update dispatches on this step; AddEnemyGroups, Start, OnPlayActionEnd and Judge are the
    /// places that change it.
    /// </summary>
    enum UpdateStep
    {
        SummonEnemys,       // 刷新敌人
        Battle,             // 战斗阶段
        WaitPlayerSelection,    // 等待玩家选择
        GameOver,          // 游戏结束
    }

    /// <summary>
    /// Payload for the result report. Judge and OnExitMap fill passlevel with _groupIndex - 1, the
    /// index of the last wave cleared, so a loss on the first wave sends -1.
    /// </summary>
    public class Msg_c2s_BattleResult
    {
        public int passlevel; //after win
    }

    public enum MsgType
    {
        eMT_c2s_BattleResult,
    }

    /// <summary>
    /// Compared with battler.group.group_id in Judge, used as BattleResultAction.winner, and passed
    /// to CreateGroup in InitCreate.
    /// </summary>
    static int PLAYER_GROUP = 0;
    static int ENEMY_GROUP = 1;
    /// <summary>
    /// Enemies created for a wave but not yet summoned. Summon takes them out one at a time, and
    /// OnSerialize and OnAddFileObject carry them through a save.
    /// </summary>
    private List<GameEnemy> enemys = new List<GameEnemy>();
    /// <summary>
    /// Defense config id. GetBGS and Start read the config through it, and InitCreate discards
    /// MapInfo.Info when that holds a different id.
    /// </summary>
    int defense = 0;
    UpdateStep step;
    /// <summary>
    /// Index of the current wave within DataSet.defLevelMap[def.id]; a value equal to that list's
    /// count means every wave has been cleared.
    /// </summary>
    int _groupIndex;
    /// <summary>
    /// Set only by InitCreate. Start uses it to tell a freshly created map from one rebuilt by
    /// OnSerialize, whose pending enemies Start must summon itself.
    /// </summary>
    bool init;

    public GameMapDefense()
    {
        items = new List<int>();
        enemys = new List<GameEnemy>();
    }

    public override int GetClassType()
    {
        return 45;
    }

    /// <summary>
    /// The same group that InitCreate and Start pass to every charactor they create.
    /// </summary>
    public override battle.Group LocalPlayerGroup
    {
        get
        {
            return GetGroup(1);
        }
    }
    /// <summary>
    /// Latched by Judge once the battle is decided, so later calls return true without recounting.
    /// </summary>
    bool _battleEnd;

    public override void OnDestroy()
    {
        base.OnDestroy();
        foreach (GameEnemy enemy in enemys)
        {
            ObjectManager.DestroyGameObject(enemy);
        }
        enemys.Clear();
        
    }

    public override GameBattler Summon(long actorId)
    {
        // Searches pending enemies only, so an enemy already summoned or an unknown id gives null.
        // The return comes right after Remove, so the foreach never advances over the changed
        // list.
        foreach (GameEnemy enemy in enemys)
        {
            if (enemy.GetID() == actorId)
            {
                enemy.OnSummon();
                this.aStar._actors.Add(enemy);
                enemys.Remove(enemy);
                return enemy;
            }
        }
        return null;
    }

    public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
    {
        base.OnSerialize(load, owner, node);

        // Pending enemies travel as link ids. Saving turns each one into owner.SaveLinkID; loading
        // resolves each back with owner.ResolveLinkID, casts it to GameEnemy and replaces the
        // whole list.
        if (load)
        {
            defense = node.get("defense", defense);
            _groupIndex = node.get("group_index", _groupIndex);

            long[] tmp = node.get("enemys", new long[0]);
            enemys = new List<GameEnemy>();
            for (int i = 0; i < tmp.Length; i++)
            {
                enemys.Add((GameEnemy)owner.ResolveLinkID(tmp[i]));
            }
        }
        else
        {
            node.put("defense", defense);
            node.put("group_index", _groupIndex);

            long[] tmp = new long[enemys.Count];
            for (int i = 0; i < tmp.Length; i++)
            {
                tmp[i] = owner.SaveLinkID(enemys[i]);
            }
            node.put("enemys", tmp);
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    private void AddEnemyGroups(string enemyGroup)
    {
        // Entries are separated by '|' and hold "id,x,y,d". For "3,4,5,2|7,x", the first entry
        // passes 3, 4, 5 and 2 to a new enemy's InitCreate, and the second entry is skipped.
        string[] groups = enemyGroup.Split('|');
        List<long> summons = new List<long>();
        for (int i = 0; i < groups.Length; i++)
        {
            string[] group = groups[i].Split(',');
            // All four fields are parsed before CreateGameObject, so an entry with fewer than four
            // fields or a non-integer field throws and is swallowed without creating an enemy.
            try
            {
                int eid = int.Parse(group[0]);
                int ex = int.Parse(group[1]);
                int ey = int.Parse(group[2]);
                int ed = int.Parse(group[3]);
                GameEnemy enemy = ObjectManager.CreateGameObject(10) as GameEnemy;
                enemy.InitCreate(this, eid, ex, ey, ed);
                enemys.Add(enemy);
                enemy.BindAI();
                summons.Add(enemy.GetID());
            }
            catch (Exception)
            {
            }
        }

        // With at least one enemy, the map waits in SummonEnemys while the action queued by
        // ActionSummon plays; an empty wave goes straight to Battle.
        if (summons.Count > 0)
        {
            step = UpdateStep.SummonEnemys;
            ActionSummon(summons.ToArray());
        }
        else
        {
            step = UpdateStep.Battle;
        }
    }

    public override void OnAddFileObject(Serialize s)
    {
        base.OnAddFileObject(s);
        // Adds each pending enemy to the serializer after the base call; these are the same
        // enemies that OnSerialize writes as link ids.
        foreach (GameEnemy enemy in enemys)
        {
            s.AddObject(enemy);
        }
    }

    public void InitCreate()
    {
        // Start reads this flag, so InitCreate has to run before Start on a new map.
        init = true;

        // A missing MapInfo, or one saved for another defense, is replaced by a fresh one whose
        // team is the first six entries of the local player's Group. Otherwise the saved cards,
        // wave index and BattlerMap carry over.
        if (MapInfo.Info == null ||
            MapInfo.Info.defense != defense)
        {
            MapInfo.Info = new MapInfo();
            MapInfo.Info.defense = defense;
            if (MapInfo.Info.cards == null)
            {
                MapInfo.Info.cards = new long[6];
                for (int i = 0; i < MapInfo.Info.cards.Length; i++)
                {
                    MapInfo.Info.cards[i] = GamePlayer.LocalPlayer.Group[i];
                }
            }
        }
        
        Group playerGroup = CreateGroup(DataSet.text("client_gamemapdefence_0"), DEFAULT_PLAYER_ICON, PLAYER_GROUP);
        Group enemyGroup = CreateGroup(DataSet.text("client_gamemapdefence_1"), DEFAULT_ENEMY_ICON, ENEMY_GROUP);
        PlayCamp = playerGroup.id;
        config_defense def = DataSet.GetDefense(MapInfo.Info.defense);
        // Resumes at the saved wave. When that is already past the last wave, no enemies or
        // charactors are made here, and Start queues the win instead.
        _groupIndex = MapInfo.Info.groupIndex;
        if (_groupIndex < DataSet.defLevelMap[def.id].Count)
        {
            AddEnemyGroups(DataSet.defLevelMap[def.id][_groupIndex].enemy);

            // The block above keeps MapInfo.Info.defense equal to defense, so start_def is the
            // same config as def.
            config_defense start_def = DataSet.GetDefense(defense);
            string[] playerStarts = start_def.playerStart.Split('|');
            for (int i = 0; i < MapInfo.Info.cards.Length; i++)
            {
                GameCard card = ObjectManager.Find<GameCard>(MapInfo.Info.cards[i]);
                if (card != null)
                {
                    BattlerInfo bi = null;
                    // A card whose recorded hp is 0 or less fell in an earlier wave and gets no
                    // charactor.
                    if (MapInfo.Info.BattlerMap.ContainsKey(card.GetID()))
                    {
                        bi = MapInfo.Info.BattlerMap[card.GetID()];
                        if(bi.hp <= 0)
                        {
                            continue;
                        }
                    }
                    GameCharactor charactor = ObjectManager.CreateGameObject(8) as GameCharactor;
                    charactor.InitCreate(card, GetGroup(1));
                    
                    // Entry i of playerStart, "x,y,d", places the charactor for card slot i. Slots
                    // past the list keep whatever position their InitCreate gave them, and a
                    // malformed entry is only logged.
                    if (i < playerStarts.Length)
                    {
                        string[] pos = playerStarts[i].Split(',');
                        try
                        {
                            charactor.x = int.Parse(pos[0]);
                            charactor.y = int.Parse(pos[1]);
                            charactor.d = int.Parse(pos[2]);
                        }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogError(playerStarts[i] + " parse error " + e.Message);
                        }
                    }

                    // Recorded state from an earlier wave overrides the start position, so
                    // survivors keep their hp, sp, rage and place.
                    if (bi != null)
                    {
                        charactor.hp = bi.hp;
                        charactor.sp = bi.sp;
                        charactor.rage = bi.rage;
                        charactor.x = bi.x;
                        charactor.y = bi.y;
                        charactor.d = bi.d;
                    }
                    charactor.map = this;
                    aStar.actors.Add(charactor);
                }
            }
        }
    }

    public override void Start()
    {
        base.Start();

        config_defense def = DataSet.GetDefense(MapInfo.Info.defense);
        // Every wave is already cleared: queue the player's win and go to GameOver, where Update
        // plays it and saves.
        if (_groupIndex >= DataSet.defLevelMap[def.id].Count)
        {
            BattleResultAction action = new BattleResultAction();
            action.winner = PLAYER_GROUP;
            actions.Add(action);
            step = UpdateStep.GameOver;
        }
        else
        {
            config_defense start_def = DataSet.GetDefense(defense);
            string[] playerStarts = start_def.playerStart.Split('|');
            // Every charactor already on the map starts as a removal candidate. The card loop
            // below takes out each one still backed by a living card, and the rest are destroyed
            // afterwards.
            List<GameCharactor> removeCharactors = new List<GameCharactor>();
            foreach (GameActor ac in aStar._actors)
            {
                GameCharactor charactor = ac as GameCharactor;
                if (charactor != null)
                {
                    removeCharactors.Add(charactor);
                }
            }

            for (int i = 0; i < MapInfo.Info.cards.Length; i++)
            {
                GameCard card = ObjectManager.Find<GameCard>(MapInfo.Info.cards[i]);
                if (card != null)
                {
                    BattlerInfo bi = null;
                    if (MapInfo.Info.BattlerMap.ContainsKey(card.GetID()))
                    {
                        bi = MapInfo.Info.BattlerMap[card.GetID()];
                        if (bi.hp <= 0)
                        {
                            continue;
                        }
                    }

                    // Reuses the charactor already bound to this card, keeping its current stats;
                    // only cards without one get a new charactor, placed as in InitCreate.
                    GameCharactor charactor = null;
                    foreach (GameActor ac in aStar._actors)
                    {
                        GameCharactor old = ac as GameCharactor;
                        if (old != null && old.card == card)
                        {
                            charactor = old;
                            removeCharactors.Remove(old);
                            break;
                        }
                    }

                    if (charactor == null)
                    {
                        charactor = ObjectManager.CreateGameObject(8) as GameCharactor;
                        charactor.InitCreate(card, GetGroup(1));

                        if (i < playerStarts.Length)
                        {
                            string[] pos = playerStarts[i].Split(',');
                            try
                            {
                                charactor.x = int.Parse(pos[0]);
                                charactor.y = int.Parse(pos[1]);
                                charactor.d = int.Parse(pos[2]);
                            }
                            catch (Exception e)
                            {
                                UnityEngine.Debug.LogError(playerStarts[i] + " parse error " + e.Message);
                            }
                        }

                        if (bi != null)
                        {
                            charactor.hp = bi.hp;
                            charactor.sp = bi.sp;
                            charactor.rage = bi.rage;
                            charactor.x = bi.x;
                            charactor.y = bi.y;
                            charactor.d = bi.d;
                        }
                        charactor.map = this;
                        aStar.actors.Add(charactor);
                    }
                }
            }

            foreach (GameCharactor charactor in removeCharactors)
            {
                aStar._actors.Remove(charactor);
                ObjectManager.DestroyGameObject(charactor);
            }


            // Enemies still alive on the map get OnSummon again.
            foreach (GameActor ac in aStar.actors)
            {
                GameEnemy enemy = ac as GameEnemy;
                if (enemy != null)
                {
                    if (enemy.hp > 0)
                    {
                        enemy.OnSummon();
                    }
                }
            }

            // Without InitCreate, the map was rebuilt from a save. Pending enemies with hp above 0
            // are therefore put on the map and summoned directly rather than through ActionSummon,
            // and the clear drops the dead ones too.
            if (!init)
            {
                foreach (GameActor ac in enemys)
                {
                    GameEnemy enemy = ac as GameEnemy;
                    if (enemy != null && enemy.hp > 0)
                    {
                        this.aStar._actors.Add(enemy);
                        enemy.OnSummon();
                    }
                }
                enemys.Clear();
                // A map resumed from its save goes on as the saved one would have: the next battler
                // acts or the turn passes.
                _notify_action_once = true;
            }


            // UpdatePlayerController runs in both branches; GameMap.IsAIControl is set to false
            // first only when battle_vfight_auto is off.
            if(!DataSet.world.battle_vfight_auto)
            {                
                GameMap.IsAIControl = false;
                UpdatePlayerController();
            }
            else
            {
                UpdatePlayerController();
            }

            AutoUseSkill();
            // Start leaves the map in Battle whatever step AddEnemyGroups chose during InitCreate.
            step = UpdateStep.Battle;
            target = this.SelectTarget();
        }

    }

    public override void Update()
    {
        // While paused, for example while Judge's wave dialog is open, nothing advances.
        if (pause)
            return;

        switch (step)
        {
            // Only queued actions play until OnPlayActionEnd sees an action of type 7 end and
            // switches to Battle.
            case UpdateStep.SummonEnemys:
                UpdateActions();
                break;
            case UpdateStep.WaitPlayerSelection:
                {
                    break;
                }
            case UpdateStep.Battle:
                {
                    base.Update();
                    break;
                }
            case UpdateStep.GameOver:
                {
                    // Plays the result actions and calls SaveMap on every frame spent in this
                    // step.
                    UpdateActions();
                    SaveMap();
                    break;
                }
        }

       
    }

    public override void OnBattlerDie(GameBattler attacker, GameBattler battler)
    {
        base.OnBattlerDie(attacker, battler);
        // Enemy loot goes into items, and the dead battler leaves aStar._actors so Judge stops
        // counting it. A charactor's final state is then recorded under its card.
        GameEnemy enemy = battler as GameEnemy;
        if (enemy != null)
        {
            this.items.AddRange(enemy._items);
        }

        aStar._actors.Remove(battler);
        if (battler is GameCharactor)
        {
            LogCharactorInfo((GameCharactor)battler);
        }
    }

    private void LogCharactorInfo(GameCharactor battler)
    {
        // Stores the state under the card's id in MapInfo.Info.BattlerMap, replacing any earlier
        // entry; a charactor without a card is not recorded.
        if (battler.card == null)
            return;
        BattlerInfo bi = new BattlerInfo();
        bi.id = battler.card.GetID();
        bi.hp = battler.hp;
        bi.sp = battler.sp;
        bi.rage = battler.rage;
        bi.x = battler.x;
        bi.y = battler.y;
        bi.d = battler.d;
        MapInfo.Info.BattlerMap[bi.id] = bi;
    }

    protected override void OnPlayActionEnd(battle.Action ac)
    {
        base.OnPlayActionEnd(ac);

        // When a type 7 action ends, the map returns to Battle, picks a new target and applies
        // AutoUseSkill.
        if (ac.type == 7)
        {
            step = UpdateStep.Battle;
            target = SelectTarget();
            AutoUseSkill();
        }
    }

    void OnLoadMainLevelFinish()
    {
        UIVFighting.Open();
    }

    public override void OnReturnToMainScene()
    {
        Engine.Instance.LoadLevelAsync("Main", OnLoadMainLevelFinish);
    }

    void OnClickGoOn(string btnName)
    {
        // Dialog callback from Judge. Any button unpauses. The quit label
        // (client_gamemapdefence_3) pauses again, saves and reports through OnExitMap, then loads
        // the main scene. The other button resumes with the next wave already queued.
        pause = false;
        if (btnName == DataSet.text("client_gamemapdefence_3"))
        {            
            //quit            
            pause = true;
            OnExitMap();
            OnReturnToMainScene();                
        }
    }

    public override bool Judge()
    {
        // A side counts only battlers in aStar._actors with hp above 0, split by group_id. Enemies
        // are checked first, so a moment when both sides reach zero counts as a win.
        if (_battleEnd)
            return true;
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

        if (enemyCount == 0)
        {
            //win!                 
            config_defense def = DataSet.GetDefense(MapInfo.Info.defense);
            // Example with three waves: clearing index 0 makes _groupIndex 1, so the next wave is
            // queued and the dialog shows 2. Clearing index 2 makes it 3, which ends the battle
            // with passlevel 2.
            _groupIndex++;
            if (_groupIndex < DataSet.defLevelMap[def.id].Count)
            {
                AddEnemyGroups(DataSet.defLevelMap[def.id][_groupIndex].enemy);
                // The next wave is saved and the map paused before the dialog opens; returning
                // false keeps the battle going.
                SaveMap();
                pause = true;
                UIDialog.counterstart = true;
                UIDialog.Open(string.Format(DataSet.text("client_gamemapdefence_2"), _groupIndex + 1), new string[] { DataSet.text("client_gamemapdefence_3"), DataSet.text("client_gamemapdefence_4") }, this.OnClickGoOn);
                return false;
            }
            else
            {
                // Final win. There is no SaveMap call here, because Update saves while in
                // GameOver.
                _battleEnd = true;
                BattleResultAction action1 = new BattleResultAction();
                action1.winner = PLAYER_GROUP;
                actions.Add(action1);

                Msg_c2s_BattleResult msg = new Msg_c2s_BattleResult();
                msg.passlevel = _groupIndex - 1;
                Client.Instance.SendMessage(GetID(), (int)MsgType.eMT_c2s_BattleResult, msg);
                step = UpdateStep.GameOver;
            }

            return true;
        }
        else if (playerCount == 0)
        {
            //failed!
            _battleEnd = true;            
            // Loss: the enemy group is the winner, and passlevel is the last wave cleared, or -1
            // when none was.
            BattleResultAction action2 = new BattleResultAction();
            action2.winner = ENEMY_GROUP;
            actions.Add(action2);

            Msg_c2s_BattleResult msg = new Msg_c2s_BattleResult();
            msg.passlevel = _groupIndex - 1;
            Client.Instance.SendMessage(GetID(), (int)MsgType.eMT_c2s_BattleResult, msg);
            SaveMap();            
            step = UpdateStep.GameOver;
            return true;
        }
        return false;
    }

    void SaveMap()
    {
        
        // Records every charactor still on the map, then serializes the map through NetSerialize
        // into MapInfo.Info.map and writes MapInfo to file. Charactors that died were already
        // recorded by OnBattlerDie.
        MapInfo.Info.defense = defense;                
        MapInfo.Info.groupIndex = _groupIndex;
        foreach (GameActor ac in aStar.actors)
        {
            GameCharactor charactor = ac as GameCharactor;
            if (charactor != null)
            {
                LogCharactorInfo(charactor);
            }
        }
        NetSerialize s = new NetSerialize();
        s.AddObject(this);
        MapInfo.Info.map = s.toJSONString();
        Commom.Debug(MapInfo.Info.map);
        MapInfo.SaveToFile();
    }

    public override void OnExitMap()
    {
        // Saves before reporting, so the wave reached is stored even when the player quits
        // mid-battle.
        SaveMap();
        Msg_c2s_BattleResult msg = new Msg_c2s_BattleResult();
        msg.passlevel = _groupIndex - 1;
        Client.Instance.SendMessage(GetID(), (int)MsgType.eMT_c2s_BattleResult, msg);
    }

    public override string GetBGS()
    {
        config_defense def = DataSet.GetDefense(defense);
        return def.bgs;
    }
}
