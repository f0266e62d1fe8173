/*
 * Shows the local player's cards as a scrollable strip of CallRobot entries, with a stat panel,
 * class, grade and star marks, and a 3D model spawned into the factory map for the selected card.
 * Start builds the strip, binds the NGUI click handlers, may start a guide step, and then selects
 * a card. Onleft and Onright move through the cards by index with a cooldown, and RobotModel
 * rebuilds the model only when the card reference changes. The static Instance lives from Awake to
 * OnDestroy, and Open and Close switch scenes asynchronously. Acknowledgements for sweeps are also
 * handled here, with a counter that closes out batched sweeps.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIFactory : MonoBehaviour
{
    #region 右上属性
    public UILabel hp;
    public UILabel en;
    public UILabel atk;
    public UILabel dex;
    public UILabel sp;
    public UILabel step;
    public UILabel def1;
    public UILabel def2;
    public UILabel eva;
    public UILabel spirit;
    #endregion
    #region 角色模型
    public BitmapFont lv;
    public GameCard card;
    #endregion
    #region 机罗列表
    public UILabel gold;
    public UILabel diamond;
    public UILabel robotcage;
    public UIButton addgold;
    public UIButton adddiamond;
    public UIButton addcage;

    public GameObject Grid;
    public GameObject Robot;
    #endregion
    #region 按钮
    /// <summary>
    /// Holds one CallRobot per package card, in the same order as Package.cards. Onleft, Onright
    /// and FrushRobots index it with a card index, so it must be rebuilt whenever the card list
    /// changes.
    /// </summary>
    public ArrayList robotObj = new ArrayList();
    public UIImageButton btnback;
    public UIButton btn1;
    public UIButton btn2;
    public UIButton btn3;
    public UIButton btn4;
    public UIImageButton btn5;
    #endregion

    #region 简介面板
    public UIImageButton intrclosebtn;
    public UILabel robotintroduces;
    public UITexture image1;
    public UITexture image2;
    public UISprite intrkuang;
    public BitmapFont fightnum;
    #endregion

    #region 面板
    public RobotSkillPanel robotskill;
    public GameObject intrpanel;
    public UISprite quality;
    public UILabel xibiename;
    public UISprite qsprite;
    public UILabel name;
    /// <summary>
    /// SetAllStarHide walks indices 0 to 9, so this needs at least ten entries. A card with star()
    /// of 1 lights index 0.
    /// </summary>
    public GameObject[] stars;
    public RobotUpLvPanel uplvpanel ;
    public RobotEvolvePanel evolovepanel;
    public RobotEquipPanel equippanel;

    #endregion

    public UIPanel attribute_changed_root;
    public UILabel attribute_changed_label_prefab;
    #region  属性面板专属
    public GameObject[] spritemark;

    public UIImageButton leftbtn;
    public UIImageButton rightbtn;
    #endregion

   /// <summary>
   /// Index into both Package.cards and robotObj for the card the arrows step from. Start never
   /// assigns it, so it begins at 0.
   /// </summary>
   public int currentcardindex=0;
   /// <summary>
   /// Update lowers this every frame without a floor, so any value at or below zero lets the next
   /// arrow click through.
   /// </summary>
   private float _delay_timer = 0.0f;  //点击切换机器人延迟
    
    public UIButton btn0;
    
    /// <summary>
    /// Compared by reference in RobotModel, so a new object that holds the same card still triggers
    /// a rebuild.
    /// </summary>
    public GameCard lastCard;

    /// <summary>
    /// Stagger for floating attribute labels. Each AddAttributeChanged adds 0.2 seconds, and Update
    /// drains it only while it is positive.
    /// </summary>
    private float _next_delay = 0.0f;

    void Start()
    {
        // Added before the list and guides are built; the sweep handlers below read
        // ItemSweepSingle.Instance.
        gameObject.AddComponent<ItemSweepSingle>();
        // Builds the strip and clicks its first entry. The stat panel is filled further down, once
        // the card to show is settled.
        UpdateRobotList();
        UpdateMoney();


        UIEventListener.Get(addgold.gameObject).onClick = OnAddGold;
        UIEventListener.Get(adddiamond.gameObject).onClick = OnAddDiamond;
        UIEventListener.Get(addcage.gameObject).onClick = OnAddCage;

        UIEventListener.Get(btnback.gameObject).onClick = OnBack;
        // Handler names are offset by one from the button fields: btn1 opens OnBtn2, and so on up
        // to btn5 opening OnBtn6.
        UIEventListener.Get(btn1.gameObject).onClick = OnBtn2;
        UIEventListener.Get(btn2.gameObject).onClick = OnBtn3;
        UIEventListener.Get(btn3.gameObject).onClick = OnBtn4;
        UIEventListener.Get(btn4.gameObject).onClick = OnBtn5;
        UIEventListener.Get(btn5.gameObject).onClick = OnBtn6;
        UIEventListener.Get(btn0.gameObject).onClick = OnBtn0;

        UIEventListener.Get(leftbtn.gameObject).onClick = Onleft;
        UIEventListener.Get(rightbtn.gameObject).onClick = Onright;
        UIEventListener.Get(intrclosebtn.gameObject).onClick = OnInteclosebtn;
        


        // Guide flags are zero-based, so guide id n is stored at guides[n - 1]. An unfinished
        // guide is shown only when the flag two slots before it is set: for id 10 that is
        // guides[8], meaning guide 9 is done. The first guide that qualifies ends the loop.
        for (int i = 0; i < DataSet.world.id_guide_factory.Length; ++i)
        {
            int guideid = DataSet.world.id_guide_factory[i];
            if (!GamePlayer.LocalPlayer.guides[guideid - 1])
            {
                if (guideid == 10 && GamePlayer.LocalPlayer.guides[8] == true)     //没查看进阶界面
                {
                    UIPanelGuide.StaticShowGuide(guideid);
                    break;
                }
                if (guideid == 16 && GamePlayer.LocalPlayer.guides[14] == true)  //没查看装备界面
                {
                    UIPanelGuide.StaticShowGuide(guideid);
                    break;
                }
                if (guideid == 18 && GamePlayer.LocalPlayer.guides[16] == true)    //没查看装备界面
                {
                    UIPanelGuide.StaticShowGuide(guideid);
                    break;
                }
                // Guide 20 also needs level 7 or more. It then selects the first package card with
                // baseId 366 or 371 and returns early, which skips the default selection. If no
                // such card exists, the loop goes on to later ids.
                if (guideid == 20 && GamePlayer.LocalPlayer.guides[18] == true&&GamePlayer.LocalPlayer.level>=7)
                {
                    UIPanelGuide.StaticShowGuide(guideid);
                    foreach (var c in GamePlayer.LocalPlayer.Package.cards)
                    {
                        if (c.baseId == 366 || c.baseId == 371)
                        {
                            card = c;

                            RobotModel();
                            CardInfo(c);
                            return;
                        }
                    }
                }
            }
        }
        // Default path. Index 0 requires a non-empty package. The left arrow is hidden because
        // this is the first card, and the right arrow is hidden when there is no second card.
        card = GamePlayer.LocalPlayer.Package.cards[0];

        RobotModel();
        leftbtn.gameObject.SetActive(false);
        if (GamePlayer.LocalPlayer.Package.cards.Count==1)
        {
            rightbtn.gameObject.SetActive(false);
        }
        
        CardInfo(card);
    }

    void Update()
    {

        // Only drained while positive, so a run of labels queued in one frame keeps its spacing
        // until the time has passed.
        if (_next_delay > 0.0f)
        {
            _next_delay -= Time.deltaTime;
        }


        _delay_timer -= Time.deltaTime;  //点击翻牌时间计时器
    }

    public void OnBtn0(GameObject go)
    {
       
    }



    /// <summary>
    /// Builds the same stat strings as CardInfo and shakes each label whose current text differs.
    /// It writes no label text itself, so it must run before CardInfo assigns the new text, or no
    /// shake fires. Spirit is not checked here.
    /// </summary>
    public void UpdataData()
    {
        { lv.number = card.level(); }
        var hp1 = card.maxhp() - card.base_maxhp();
        // Bonus is the total minus the base. For example, base 1000 and max 1200 give "HP
        // 1000[00ff00]+200", where the NGUI colour tag shows the +200 in green. With no bonus it
        // shows just "HP 1200".
        var hp_text = hp1 != 0 ? string.Format("HP {0}[00ff00]+{1}", card.base_maxhp(), hp1) : string.Format("HP {0}", card.maxhp());
        var en1 = card.maxen() - card.base_maxen();
        var en_text = en1 != 0 ? string.Format("EN {0}[00ff00]+{1}", card.base_maxen(), en1) : string.Format("EN {0}", card.maxen());
        var atk1 = card.atk() - card.base_atk();
        var atk_text = atk1 != 0 ? string.Format(DataSet.text("ui_atk_p_2"), card.base_atk(), atk1) : string.Format(DataSet.text("ui_atk_p_1"), card.atk());
        var hit1 = card.hit() - card.base_hit();
        // Hit, critical, defences and evasion are stored in hundredths, so a stored 8550 is shown
        // as 85.5.
        var hit_text = hit1 != 0 ? string.Format(DataSet.text("ui_mz_p_2"), card.base_hit() / 100.0f, hit1 / 100.0f) : string.Format(DataSet.text("ui_mz_p_1"), card.hit() / 100.0f);
        var critical1 = card.critical() - card.base_critical();
        var critical_text = critical1 != 0 ? string.Format(DataSet.text("ui_bj_p_2"), card.base_critical() / 100.0f, critical1 / 100.0f) : string.Format(DataSet.text("ui_bj_p_1"), card.critical() / 100.0f);
        var movement1 = card.movement() - card.base_movement();
        string move = movement1 != 0 ? string.Format(DataSet.text("ui_ydl_p_2"), card.base_movement(), movement1) : string.Format(DataSet.text("ui_ydl_p_1"), card.movement());
        var pdef1 = card.pdef() - card.base_pdef();
        // Defence and evasion bonuses go through Util.toSignedString, so the template gets a
        // signed value.
        var pdef_text = pdef1 != 0 ? string.Format(DataSet.text("ui_wk_p_2"), card.base_pdef() / 100.0f, Util.toSignedString(pdef1 / 100.0f)) : string.Format(DataSet.text("ui_wk_p_1"), card.pdef() / 100.0f);
        var mdef1 = card.mdef() - card.base_mdef();
        var mdef_text = mdef1 != 0 ? string.Format(DataSet.text("ui_jk_p_2"), card.base_mdef() / 100.0f, Util.toSignedString(mdef1 / 100.0f)) : string.Format(DataSet.text("ui_jk_p_1"), card.mdef() / 100.0f);
        var eva1 = card.eva() - card.base_eva();
        var eva_text = eva1 != 0 ? string.Format(DataSet.text("ui_sb_p_2"), card.base_eva() / 100.0f, Util.toSignedString(eva1 / 100.0f)) : string.Format(DataSet.text("ui_sb_p_1"), card.eva() / 100.0f);
        if (hp_text != hp.text)
            iTween.ShakeScale(hp.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (en_text != en.text)
            iTween.ShakeScale(en.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (atk_text != atk.text)
            iTween.ShakeScale(atk.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (hit_text != dex.text)
            iTween.ShakeScale(dex.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (critical_text != sp.text)
            iTween.ShakeScale(sp.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (move.ToString() != step.text)
            iTween.ShakeScale(step.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (pdef_text != def1.text)
            iTween.ShakeScale(def1.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (mdef_text != def2.text)
            iTween.ShakeScale(def2.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (eva_text.ToString() != eva.text)
            iTween.ShakeScale(eva.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
    }

    /// <summary>
    /// Besides drawing the panel, this stores c as the current card, which the sub-panel buttons
    /// and the intro panel read later. star() must be between 1 and the length of stars, or the
    /// index fails.
    /// </summary>
    public void CardInfo(GameCard c)
    {
        SetAllStarHide();
        stars[c.star() - 1].SetActive(true);
        card = c;

        // Each stat picks a "_p_2" template showing base plus bonus when the bonus is nonzero, and
        // otherwise a "_p_1" template showing the total. The templates come from DataSet text
        // keys.
        lv.number = card.level();
        var hp1 = card.maxhp() - card.base_maxhp();
        var hp_text = hp1 != 0 ? string.Format("HP {0}[00ff00]+{1}", card.base_maxhp(), hp1) : string.Format("HP {0}", card.maxhp());
        hp.text = hp_text;
        var en1 = card.maxen() - card.base_maxen();
        var en_text = en1 != 0 ? string.Format("EN {0}[00ff00]+{1}", card.base_maxen(), en1) : string.Format("EN {0}", card.maxen());
        en.text = en_text;
        var atk1 = card.atk() - card.base_atk();
        var atk_text = atk1 != 0 ? string.Format(DataSet.text("ui_atk_p_2"), card.base_atk(), atk1) : string.Format(DataSet.text("ui_atk_p_1"), card.atk());
        atk.text = atk_text;
        var hit1 = card.hit() - card.base_hit();
        var hit_text = hit1 != 0 ? string.Format(DataSet.text("ui_mz_p_2"), card.base_hit() / 100.0f, hit1 / 100.0f) : string.Format(DataSet.text("ui_mz_p_1"), card.hit() / 100.0f);
        dex.text = hit_text;
        var critical1 = card.critical() - card.base_critical();
        var critical_text = critical1 != 0 ? string.Format(DataSet.text("ui_bj_p_2"), card.base_critical() / 100.0f, critical1 / 100.0f) : string.Format(DataSet.text("ui_bj_p_1"), card.critical() / 100.0f);
        sp.text = critical_text;
        var movement1 = card.movement() - card.base_movement();
        string move = movement1 != 0 ? string.Format(DataSet.text("ui_ydl_p_2"), card.base_movement(), movement1) : string.Format(DataSet.text("ui_ydl_p_1"), card.movement());
        step.text = move;
        var pdef1 = card.pdef() - card.base_pdef();
        var pdef_text = pdef1 != 0 ? string.Format(DataSet.text("ui_wk_p_2"), card.base_pdef() / 100.0f, Util.toSignedString(pdef1 / 100.0f)) : string.Format(DataSet.text("ui_wk_p_1"), card.pdef() / 100.0f);
        def1.text = pdef_text;
        var mdef1 = card.mdef() - card.base_mdef();
        var mdef_text = mdef1 != 0 ? string.Format(DataSet.text("ui_jk_p_2"), card.base_mdef() / 100.0f, Util.toSignedString(mdef1 / 100.0f)) : string.Format(DataSet.text("ui_jk_p_1"), card.mdef() / 100.0f);
        def2.text = mdef_text;
        var eva1 = card.eva() - card.base_eva();
        var eva_text = eva1 != 0 ? string.Format(DataSet.text("ui_sb_p_2"), card.base_eva() / 100.0f, Util.toSignedString(eva1 / 100.0f)) : string.Format(DataSet.text("ui_sb_p_1"), card.eva() / 100.0f);
        eva.text = eva_text;
        // Spirit (maxsp) is shown only here; UpdataData has no matching shake for it.
        var sp1 = card.maxsp() - card.base_maxsp();
        var sp_text = sp1 != 0 ? string.Format(DataSet.text("ui_js_p_2"), card.base_maxsp(), sp1) : string.Format(DataSet.text("ui_js_p_1"), card.maxsp());
        spirit.text = sp_text;
    }

    /// <summary>
    /// Steps one card back. Selection order matters: toggle the strip entry, redraw the stats,
    /// update marks, then rebuild the model.
    /// </summary>
    public void Onleft(GameObject go)
    {

        if (_delay_timer > 0.0f)
        {
            return;
        }
        // The cooldown restarts even when already at index 0 and nothing moves.
        _delay_timer = DataSet.world.client_change_card_time_cd;
        if (currentcardindex > 0)
        {
            currentcardindex--;
            UnityEngine.Debug.Log(currentcardindex);
            card = GamePlayer.LocalPlayer.Package.cards[currentcardindex];
            CallRobot call1 = robotObj[currentcardindex] as CallRobot;
            call1.GetComponent<UIToggle>().value=true;
            call1.GetComponent<UIToggle>().startsChecked = true;
            CardInfo(card);
            Commom.updatamarks(card);
            RobotModel();
            // Strip entries are 110 apart. At index 5 the grid springs back to x 0, and from index
            // 6 it shifts left by (index - 5) * 110, so index 8 gives x -330. The y of -25 stays
            // fixed.
            if (currentcardindex==5)
            {
                NGUITools.AddMissingComponent<SpringPanel>(Grid).target = new Vector3(0, -25, 0);
                NGUITools.AddMissingComponent<SpringPanel>(Grid).enabled = true;
            }
            if (currentcardindex>5)
            {

                int x = currentcardindex-5;
                NGUITools.AddMissingComponent<SpringPanel>(Grid).target = new Vector3(-1*x * 110, -25, 0);
                NGUITools.AddMissingComponent<SpringPanel>(Grid).enabled = true;
            }
        }
        // After a step back there is always a card to the right, so the right arrow is shown
        // again.
        if ((currentcardindex < GamePlayer.LocalPlayer.Package.cards.Count))
        {
            rightbtn.gameObject.SetActive(true);
        }
        if(currentcardindex == 0)
        {
            leftbtn.gameObject.SetActive(false);
        }

        

    }

    /// <summary>
    /// Steps one card forward, with the same cooldown and refresh order as Onleft.
    /// </summary>
    public void Onright(GameObject go)
    {

        if (_delay_timer > 0.0f)
        {
            return;
        }
        _delay_timer = DataSet.world.client_change_card_time_cd;
        if (currentcardindex < (GamePlayer.LocalPlayer.Package.cards.Count - 1))
        {
            currentcardindex++;
            card = GamePlayer.LocalPlayer.Package.cards[currentcardindex];
            CallRobot call = robotObj[currentcardindex] as CallRobot;
            call.GetComponent<UIToggle>().value = true;
            call.GetComponent<UIToggle>().startsChecked = true;

            CardInfo(card);
            Commom.updatamarks(card);
            RobotModel();

            // Scrolls the strip only once the index passes 5, using the same (index - 5) * 110
            // offset as Onleft.
            if (currentcardindex > 5)
            {
                int x = currentcardindex-5;
                NGUITools.AddMissingComponent<SpringPanel>(Grid).target = new Vector3(-1 * x * 110, -25, 0);
                NGUITools.AddMissingComponent<SpringPanel>(Grid).enabled = true;
            }

        }
        if (currentcardindex > 0)
        {
            leftbtn.gameObject.SetActive(true);
        }

        // The right arrow hides on the last card; the left arrow appears as soon as the index
        // leaves 0.
        if (currentcardindex == (GamePlayer.LocalPlayer.Package.cards.Count-1))
        {
            rightbtn.gameObject.SetActive(false);
        }
    }
    #region 品质标记
    /// <summary>
    /// Maps classType 0, 1 and 2 to a class badge sprite and a localized class name. Any other
    /// value leaves the previous sprite and text in place. MakePixelPerfect then resizes the badge
    /// to the new sprite.
    /// </summary>
    public void QualityMark(GameCard card)
    {
        int cls = card.BaseData().classType;
            switch (cls)
            {
                case 0:
                    quality.spriteName = "07机甲能力——超级系";
                    xibiename.text = DataSet.text("ui_cjx");
                    break;
                case 1:
                    quality.spriteName = "07机甲能力——真实系";
                    xibiename.text = DataSet.text("ui_zsx");
                    break;
                case 2:
                    quality.spriteName = "07机甲能力——综合系";
                    xibiename.text = DataSet.text("ui_zhx");
                    break;
            }
            quality.MakePixelPerfect();
        }

    /// <summary>
    /// Maps quality() 0 to 7 to grade sprites, from C up to 5S. Values outside that range keep the
    /// previous sprite.
    /// </summary>
    public void QtyMark(GameCard card)
    {
        int quality = card.quality();
        switch (quality)
        {
            case 0:
                qsprite.spriteName = "09说明界面_阶位C";
                break;
            case 1:
                qsprite.spriteName = "09说明界面_阶位B";
                break;   
            case 2:
                qsprite.spriteName = "09说明界面_阶位A";
                break;   
            case 3:
                qsprite.spriteName = "09说明界面_阶位S";
                break;   
            case 4:
                qsprite.spriteName = "09说明界面_阶位SS";
                break;   
            case 5:
                qsprite.spriteName = "09说明界面_阶位SSS";
                break;   
            case 6:
                qsprite.spriteName = "09说明界面_阶位4S";
                break;   
            case 7:
                qsprite.spriteName = "09说明界面_阶位5S";
                break;
        }
        qsprite.MakePixelPerfect();
    }
    #endregion

    #region 星级标记
    /// <summary>
    /// Hides exactly ten star objects, whatever the array length, so callers can then light a
    /// single one.
    /// </summary>
    public void SetAllStarHide()
    {
        for (int i = 0; i < 10; ++i)
        {
            stars[i].SetActive(false);
        }
    }
 
    #endregion
    #region 机器人模型建立
    /// <summary>
    /// Rebuilds the model only when the card reference has changed. The sub-panel buttons call this
    /// with the current card, so for them it usually returns at once.
    /// </summary>
    public void RobotModel()
    {
        if (lastCard == card) return;   // 同一张牌不用刷新
        lastCard = card;   // 同一张牌不用刷新
        QualityMark(card);
        QtyMark(card);
        name.text = string.Format("{0}",card.GetName());
        SetAllStarHide();
        stars[card.star()-1].SetActive(true);

        // The cast with as yields null if the running map is not a GameMapFactory, and the lines
        // below would then fail.
        GameMapFactory map = GameMap.Instance as GameMapFactory;
        // The new character's group display is turned off. It is initialised from the card and the
        // map's group 1, then handed to the map through SetCharactor.
        var ob = ObjectManager.CreateGameObject(8) as GameCharactor;
        ob.hide_group = true;
        ob.InitCreate(card, map.GetGroup(1));
        ob.map = map;
        map.SetCharactor(ob);

        

    }
    #endregion
    #region 钻石金币机甲栏
    /// <summary>
    /// Compares before writing, so the shake plays only for a value that actually changed. The cage
    /// count is not refreshed here; FrushRobots updates it.
    /// </summary>
    public void UpdateMoney()
    {
        if (gold.text != GamePlayer.LocalPlayer.gold.ToString())
            iTween.ShakeScale(gold.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
            iTween.ShakeScale(diamond.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        gold.text = GamePlayer.LocalPlayer.gold.ToString();//数值
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();//数值

    }
 
    #endregion
    #region 更新罗列
    /// <summary>
    /// Clears any previous entries, then adds one per card at x = -270 + 110 * i, so i 0 is at -270
    /// and i 3 is at 60. The first entry is clicked and its toggle set on, so a selection always
    /// exists when there are cards.
    /// </summary>
    public void UpdateRobotList()
    {
        if (robotObj.Count != 0)
        {
            for (int i = 0; i < robotObj.Count; i++)
            {
                CallRobot callrobot = robotObj[i] as CallRobot;
                // Unity's Destroy is deferred to the end of the frame, but clearing the list right
                // after means the old entries can no longer be reached through robotObj.
                Destroy(callrobot.gameObject);           
                   
            }
            robotObj.Clear();
        }
        
        int cardlength = GamePlayer.LocalPlayer.Package.cards.Count;
        for (int i = 0; i < cardlength; i++)
        {
            GameCard a = GamePlayer.LocalPlayer.Package.cards[i];
            CallRobot call = NGUITools.AddChild(Grid, Robot).GetComponent<CallRobot>();
            call.transform.localPosition = new Vector3(-270 + 110 * i, 0, 0);
            call.RobotInfo(a);
            call.index = i;
            robotObj.Add(call);
            if (i == 0)
            {
                call.OnClick();
                call.GetComponent<UIToggle>().value = true;
                call.GetComponent<UIToggle>().startsChecked = true;
            }
        }
    }

    /// <summary>
    /// Same rebuild, but the entries go in a vertical column at y = 210 - 120 * i (i 2 is at -30),
    /// and nothing is selected or clicked.
    /// </summary>
    public void UpdateRobotListWithNoSelect()
    {
        if (robotObj.Count != 0)
        {
            for (int i = 0; i < robotObj.Count; i++)
            {
                CallRobot callrobot = robotObj[i] as CallRobot;
                Destroy(callrobot.gameObject);

            }
            robotObj.Clear();
        }

        int cardlength = GamePlayer.LocalPlayer.Package.cards.Count;
        for (int i = 0; i < cardlength; i++)
        {
            GameCard a = GamePlayer.LocalPlayer.Package.cards[i];
            CallRobot call = NGUITools.AddChild(Grid, Robot).GetComponent<CallRobot>();
            call.transform.localPosition = new Vector3(0, 210 - 120 * i, 0);
            call.RobotInfo(a);
            call.index = i;
            robotObj.Add(call);
        }
    }

    /// <summary>
    /// Refreshes the currency text, the cage count shown as "cards/max", and each strip entry. Its
    /// entries are reached through Instance.robotObj by card index, so that list must hold at least
    /// as many entries as there are cards.
    /// </summary>
    public void FrushRobots()
    {
        gold.text = GamePlayer.LocalPlayer.gold.ToString();//数值
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
        robotcage.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.Package.cards.Count, GamePlayer.LocalPlayer.GetMaxCard());
        int cardlength = GamePlayer.LocalPlayer.Package.cards.Count;
        for (int i = 0; i < cardlength; i++)
        {
            CallRobot call = Instance.robotObj[i] as CallRobot;
            call.Frush();
        }

    }
    #endregion
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Open uses it to avoid loading the scene again while
    /// this screen exists.
    /// </summary>
    public static UIFactory Instance;
    #region 加钻石加金币
    public void OnAddGold(GameObject go)
    {
        Debug.Log("1");
    }
    public void OnAddDiamond(GameObject go)
    {
        Debug.Log("2");
    }
    #endregion
    #region 加机甲仓
    public void OnAddCage(GameObject go)
    {

    }
    #endregion

    #region 返回按钮
    /// <summary>
    /// Leaves by loading the main scene through Close.
    /// </summary>
    public void OnBack(GameObject go)
    {
        Close();
    }
    #endregion
    #region 弹出升级面板
    /// <summary>
    /// Each sub-panel button shows its panel first, then passes the current card to it.
    /// </summary>
    public void OnBtn2(GameObject go)
    {
        uplvpanel.SetAct(true);
        uplvpanel.CardInfo(card);
            RobotModel();      
    }
    #endregion
    #region 弹出升星面板
    public void OnBtn3(GameObject go)
    {
        evolovepanel.SetAct(true);
        evolovepanel.CardInfo(card);
        RobotModel();
    }
    #endregion
    #region 弹出装备面板
    /// <summary>
    /// The equip panel also refreshes its marks right after it gets the card.
    /// </summary>
    public void OnBtn4(GameObject go)
    {
        equippanel.SetAct(true);
        equippanel.CardInfo(card);
        equippanel.UpdataMark();
        RobotModel();
    }
    #endregion
    #region 弹出技能面板
    public void OnBtn5(GameObject go)
    {
        robotskill.SetAct(true);
        robotskill.CardInfo(card);
        RobotModel();
    }
    #endregion
    #region 弹出右下角简介界面
    /// <summary>
    /// Fills the intro panel from the current card's base data. The description starts with a
    /// newline, and the collider is resized to fit the new text. The frame colour comes from
    /// BaseData().quality, not from card.quality(). The number shown is card.fc().
    /// </summary>
    public void OnBtn6(GameObject go)
    {
        intrpanel.SetActive(true);
        robotintroduces.text = string.Format("\n{0}", card.BaseData().description);
        robotintroduces.GetComponent<UIWidget>().ResizeCollider();
        image1.mainTexture = ResourceManager.LoadIcon(card.icon1());
        image2.mainTexture = ResourceManager.LoadIcon(card.icon2());
        int quality = card.BaseData().quality;
        intrkuang.color = Util.quality_color(quality);
        fightnum.number = card.fc();
    }
    /// <summary>
    /// Clears the text, textures and number, so the next opening starts empty.
    /// </summary>
    public void OnInteclosebtn(GameObject go)
    {
        intrpanel.SetActive(false);
        robotintroduces.text = string.Empty;
        image1.mainTexture = null;
        image2.mainTexture = null;
        fightnum.number = 0;
    }
    #endregion
    #region 属性变化特效
    /// <summary>
    /// Spawns a green label under the root. Over one second it rises 100 units and fades from 1 to
    /// 0, after the current stagger delay, and it is destroyed after five seconds. Alpha starts at
    /// 0.01 so the label is nearly invisible while it waits. Three calls in one frame get delays of
    /// 0, 0.2 and 0.4 seconds, so the labels rise one after another.
    /// </summary>
    public void AddAttributeChanged(string lableText)
    {
        UILabel label = NGUITools.AddChild(attribute_changed_root.gameObject, attribute_changed_label_prefab.gameObject).GetComponent<UILabel>();
        label.alpha = 0.01f;
        label.text = "[00ff00]" + lableText;

        TweenPosition tweenpos = label.gameObject.AddComponent<TweenPosition>();
        tweenpos.duration = 1.0f;
        tweenpos.from = Vector3.zero;
        tweenpos.to =new Vector3( 0,100,0);
        tweenpos.delay = _next_delay;
        tweenpos.PlayForward();

        TweenAlpha tweenAlpha = label.gameObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 1.0f;
        tweenAlpha.to = 0.0f;
        tweenAlpha.duration = 1.0f;
        tweenAlpha.delay = _next_delay;
        tweenAlpha.PlayForward();

        DestroyThisTimed timed = label.gameObject.AddComponent<DestroyThisTimed>();
        timed.time = 5.0f;

        _next_delay += 0.2f;

    }
    #endregion

    #region 方法
    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }
    private static void OnLoadFactoryFinish()
    {

    }
    private static void OnLoadMainFinish()
    {
        MainTable.Open();
    }
    /// <summary>
    /// Does nothing while a screen instance exists; otherwise it loads the "Factory" scene
    /// asynchronously.
    /// </summary>
    public static void Open()
    {
        if (Instance != null)
        {
            return;
        }

        Engine.Instance.LoadLevelAsync("Factory", OnLoadFactoryFinish);
    }

    /// <summary>
    /// Loads the "Main" scene and opens MainTable once loading finishes.
    /// </summary>
    public static void Close()
    {
        Engine.Instance.LoadLevelAsync("Main", OnLoadMainFinish);
    }

    #endregion

    /// <summary>
    /// When true, each sweep acknowledgement counts toward a batch rather than being shown as a
    /// single result.
    /// </summary>
    public bool onekeytensweep = false;
    /// <summary>
    /// Counts acknowledgements received in the current batch, and is passed to the gain panel with
    /// each one.
    /// </summary>
    int quicktime = 0;
    /// <summary>
    /// Always hides the waiting UI first. In batch mode every acknowledgement goes to the gain
    /// panel with its running count. Otherwise a single result is shown when ack.result is empty,
    /// and an error dialog opens when it is not.
    /// </summary>
    public void OnQuickBattleAck(Msg msg)
    {
        Debug.Log("扫荡返回");
        Engine.HideWaitingUI();

        var ack = msg.BodyToObject<GameWorld.Msg_s2c_SweepLevelAck>();
       if (onekeytensweep)
        {
            var itemnum = GamePlayer.LocalPlayer.Package.ItemNumber(41);

            if (PopQuickBattleGainPanel.Open() != null)
            {
                PopQuickBattleGainPanel.Instance.TenBattleShow(ack.items, ack.ext_items, ack.exp, ack.gold, quicktime);
            }
            else
            {
                PopQuickBattleGainPanel.Open().TenBattleShow(ack.items, ack.ext_items, ack.exp, ack.gold, quicktime);
            }
            quicktime++;
            // The batch ends after 10 acknowledgements when dify is 0, or after 3 when dify is 1.
            // It then resets the counter and flag, refreshes an open PopPanel's compound info, and
            // redraws the evolve panel for the current card.
            if (ItemSweepSingle.Instance.dify==0&&quicktime == 10)
            {
                quicktime = 0;
                onekeytensweep = false;
                if (PopPanel.Instance != null)
                {
                    PopPanel.Instance.popcompound.EquipmentInfo(PopPanel.Instance.id);
                }             
                evolovepanel.CardInfo(card);
            }
            if (ItemSweepSingle.Instance.dify == 1 && quicktime == 3)
            {
                quicktime = 0;
                onekeytensweep = false;
                if (PopPanel.Instance != null)
                {
                    PopPanel.Instance.popcompound.EquipmentInfo(PopPanel.Instance.id);
                }              
                evolovepanel.CardInfo(card);
            }
        }
       else
       {
           if (string.IsNullOrEmpty(ack.result))
           {
               PopQuickBattleGainPanel.Open().QuickBattleResultInfo(ack.items, ack.ext_items, ack.exp, ack.gold);
               var itemnum = GamePlayer.LocalPlayer.Package.ItemNumber(41);             
           }
           else
           {
               UIDialog.Open(DataSet.GetErrorString(ack.result));
           }
           
       }

       
    }

    /// <summary>
    /// On success, works out the price for the analytics purchase event, shows a confirmation, and
    /// refreshes the currency labels. On failure, it shows the mapped error string.
    /// </summary>
    public void OnBuyLevelTicketAck(GamePlayer.Msg_s2c_BuyLevelTicketAck msg)
    {
        Engine.HideWaitingUI();

        if (string.IsNullOrEmpty(msg.error))
        {


            
            // gateid is 1-based. That gate's reset count indexes instance_elite_buy_cost, clamped
            // to the last entry: with costs [10, 20, 50], a count of 1 gives 20 and a count of 5
            // gives 50.
            int cost = GamePlayer.LocalPlayer.level_reset_count[ItemSweepSingle.Instance.gateid-1] < DataSet.world.instance_elite_buy_cost.Length ? DataSet.world.instance_elite_buy_cost[GamePlayer.LocalPlayer.level_reset_count[ItemSweepSingle.Instance.gateid - 1]] : DataSet.world.instance_elite_buy_cost[DataSet.world.instance_elite_buy_cost.Length - 1];
            TDGAItem.OnPurchase("重置副本", 1, cost);
            UIDialog.Open(DataSet.text("ui_bss"));
            
            UpdateMoney();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(msg.error));
        }
    }

}
