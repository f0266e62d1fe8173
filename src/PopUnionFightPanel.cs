/*
 * Shows the union war panel for one territory level and sends its actions to the server. Init
 * requests the level detail. The reply is stored in the static info, which LandInfo renders,
 * Update counts down and SmallRobot.OnClick reads. LandInfo picks between a declaration phase,
 * where an eligible member can bid union gold to declare war, and a battle phase, where the owner
 * and declaring unions place mercenaries through robotset18. Successful declare, place or remove
 * replies send the detail request again, so the panel can follow the server's state. Checking the
 * map loads the level's static map asynchronously and then parses the map data sent with the
 * reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUnionFightPanel : MonoBehaviour
{
    public GameObject father;
    public GameObject son;

    public GameObject fath1;
    public GameObject so1;

    public UILabel landname;
    public UILabel tips;
    public UIImageButton backbtn;

    /// <summary>
    /// Index 0 holds the countdown row, which has a child named Label; Update shows it and hides
    /// index 1.
    /// </summary>
    public GameObject[] timelimit;

    public UITexture unionicon;//自己联盟的图标
    public UILabel unionname;//自己

    public UITexture enemyicon;//敌对联盟的图标
    public UILabel enemyname;//敌对

    public GameObject operatorlimit;
    public GameObject op1;
    public GameObject op2;
    public UILabel uniongold;//联盟本身的资金
    public UIInput fightprice;//输入资金
    public UIImageButton fightbtn;//开战
    public GameObject uiright;
    public ArrayList unionrobotObj = new ArrayList();

    public UIMercenaryList robotlist;
    public UIImageButton btnCheckMap;

    public UnionFightRobotSet18 robotset18;


    public static PopUnionFightPanel Instance;

    /// <summary>
    /// Test switches read by LandInfo. s_TestDeclare forces the declaration view and takes
    /// precedence. s_TestBattle forces the battle view even before declare_war_end is set.
    /// </summary>
    public static bool s_TestBattle = false;
    public static bool s_TestDeclare = false;

    /// <summary>
    /// Static, so it outlives a destroyed panel and other classes can read the current level id; it
    /// is null until the first detail reply arrives.
    /// </summary>
    public static GameWorld.Msg_s2c_GetLevelDetailInfoAck  info = null;

    /// <summary>
    /// Kept between OnCheckUnionMapAck and OnLoadFinish because the async load callback takes no
    /// arguments; OnLoadFinish sets it back to null.
    /// </summary>
    GameWorld.Msg_s2c_CheckUnionMapAck ack;

    public void Init(int level_id)
    {
        GameWorld.Msg_c2s_GetLevelDetailInfo msg = new GameWorld.Msg_c2s_GetLevelDetailInfo();
        msg.level_id = level_id;
        Client.Instance.SendMessage( GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetLevelDetailInfo, msg);
        // OnGetLandDetailInfoAck hides this waiting overlay again.
        Engine.ShowWaitingUI();
    }

    public void OnGetLandDetailInfoAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_GetLevelDetailInfoAck detail = msg.BodyToObject<GameWorld.Msg_s2c_GetLevelDetailInfoAck>();
        PopUnionFightPanel.info = detail;

        // Each call to LandInfo rebuilds the attacker row under father, so every refresh replaces
        // the previous one.
        LandInfo();
    }

    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(fightbtn.gameObject).onClick = OnFight;
        UIEventListener.Get(btnCheckMap.gameObject).onClick = OnCheckMap;

        // Picking a mercenary in the list sends it to this level straight away; see
        // OnSelectMercenary.
        robotlist.onSelectMercenary = OnSelectMercenary;
    }

    void OnCheckMap(GameObject go)
    {
        GameWorld.Msg_c2s_CheckUnionMap msg = new GameWorld.Msg_c2s_CheckUnionMap();
        // Reads info, so this only works after a detail reply has arrived.
        msg.level_id = info.SimpleInfo.level_id;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_CheckUnionMap, msg);
        Engine.ShowWaitingUI();
    }

    void OnLoadFinish()
    {
        NetSerialize archive = new NetSerialize();

        // ack.map holds bytes that are turned into a string and read as JSON.
        archive.fromJSONString(Util.bytesToString(ack.map));

        ack = null;

        // GameMap.Instance may not exist after the load, hence the check before caching skill
        // resources.
        if (GameMap.Instance != null)
        {
            GameMap.Instance.CacheAllBattleSkillResource();
        }


    }
    public void OnCheckUnionMapAck(Msg msg)
    {
        Engine.HideWaitingUI();
        ack = msg.BodyToObject<GameWorld.Msg_s2c_CheckUnionMapAck>();
        // A null or empty error string means success; any other value is looked up in the error
        // string table and shown.
        if (string.IsNullOrEmpty(ack.error))
        {

            Engine.Instance.LoadLevelAsync(DataSet.GetLevel(info.SimpleInfo.level_id).staticMap, OnLoadFinish);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }

    void OnSelectMercenary(UIMercenary mc)
    {
        // Sends the chosen mercenary's card to this level, at the position robotset18.GetFreePos
        // reports; OnUnionRobotSet18 hides the waiting overlay.
        GameUnion.Msg_c2s_SendMercenaryToLevel msg = new GameUnion.Msg_c2s_SendMercenaryToLevel();
        msg.card_id = mc.mc.card.id;
        msg.level_id = info.SimpleInfo.level_id;
        msg.pos_index = robotset18.GetFreePos();

        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_SendMercenaryToLevel, msg);
        Engine.ShowWaitingUI();
    }

    public void OnUnionRobotSet18(Msg msg)
    {
        Engine.HideWaitingUI();
        GameUnion.Msg_s2c_SendMercenaryToLevelAck ack = msg.BodyToObject<GameUnion.Msg_s2c_SendMercenaryToLevelAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.text("ui_union_cin"), null, null);

            // Sends the same detail request as Init, but without the waiting overlay, so a fresh
            // reply can rebuild the panel.
            GameWorld.Msg_c2s_GetLevelDetailInfo msg2 = new GameWorld.Msg_c2s_GetLevelDetailInfo();
            msg2.level_id = info.SimpleInfo.level_id;
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetLevelDetailInfo, msg2);
            // ack.mc carries the mercenary's new state, so the list entry matches the server's
            // view.
            robotlist.UpdateMercenaryState(ack.mc);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }

    /// <summary>
    /// Unlike OnUnionRobotSet18, this does not hide a waiting overlay; SmallRobot.OnClick sends the
    /// cancel request without showing one.
    /// </summary>
    public void OnUnionRobotUnSet18(Msg msg)
    {
        GameUnion.Msg_s2c_CancelMercenaryFromLevelAck ack = msg.BodyToObject<GameUnion.Msg_s2c_CancelMercenaryFromLevelAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.text("ui_union_cout"), null, null);

            GameWorld.Msg_c2s_GetLevelDetailInfo msg2 = new GameWorld.Msg_c2s_GetLevelDetailInfo();
            msg2.level_id = info.SimpleInfo.level_id;
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetLevelDetailInfo, msg2);
            robotlist.UpdateMercenaryState(ack.mc);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }

    void Update()
    {
        // Counts down locally between server replies, in seconds. RealTime.deltaTime keeps the
        // countdown running even when the game's time scale changes.
        if (info != null && !info.SimpleInfo.declare_war_end && info.SimpleInfo.declare_war_delay_time > 0f)
        {
            info.SimpleInfo.declare_war_delay_time -= RealTime.deltaTime;

            // Example: 3725 s gives hour 1; 3725 % 3600 = 125, so min is 2 and sec is 5. The
            // remainder is taken on the float before the int cast.
            int hour = (int)info.SimpleInfo.declare_war_delay_time / 3600;
            int min = (int)(info.SimpleInfo.declare_war_delay_time % 3600) / 60;
            int sec = (int)(info.SimpleInfo.declare_war_delay_time % 3600) % 60;
            timelimit[0].SetActive(true);
            timelimit[1].SetActive(false);
            timelimit[0].transform.Find("Label").GetComponent<UILabel>().text = string.Format(DataSet.text("ui_xz_timeleft_3"), hour, min, sec);
        }
        else
        {

        }
    }

    string GetLevelTypeString(config_level lvData)
    {
        // Levels 1, 2 and 3 have their own texts; any other level value falls back to ui_wz_land.
        if (lvData.level == 1)
        {
            return DataSet.text("ui_pj_land");
        }
        else if (lvData.level == 2)
        {
            return DataSet.text("ui_pt_land");
        }
        else if (lvData.level == 3)
        {
            return DataSet.text("ui_fr_land");
        }
        return DataSet.text("ui_wz_land");
    }

    public void LandInfo()
    {
        config_level lvData = DataSet.GetLevel(info.SimpleInfo.level_id);

        landname.text = lvData.name;
        tips.text = string.Format(DataSet.text("ui_value_1"), GetLevelTypeString(lvData));

        //敌对联盟
        if (info.SimpleInfo.owner_union_id != 0)
        {
            // An owner union id of 0 means nobody owns the land; the else branch then shows a
            // default name and clears the icon.
            enemyicon.mainTexture = ResourceManager.LoadIcon(info.SimpleInfo.owner_union_icon);
            enemyname.text = info.SimpleInfo.owner_union_name;
        }
        else
        {
            enemyname.text = DataSet.text("ui_gwzl");
            enemyicon.mainTexture = null;
        }
        //我方联盟
        if (info.SimpleInfo.declared_war_union_id != 0)
        {
            // In the same way, a declared-war union id of 0 means nobody has declared yet.
            unionicon.mainTexture = ResourceManager.LoadIcon(info.SimpleInfo.declared_war_union_icon);
            unionname.text = info.SimpleInfo.declared_war_union_name;
        }
        else
        {
            unionicon.mainTexture = null;
            unionname.text = DataSet.text("ui_wrxz");
        }

        // Declaration phase while declare_war_end is false; s_TestDeclare forces this branch and
        // s_TestBattle keeps it out.
        if (s_TestDeclare || (!info.SimpleInfo.declare_war_end && !s_TestBattle))
        {
            operatorlimit.SetActive(true);
            robotset18.gameObject.SetActive(false);

            // Prefills the bid input with declare_war_gold_next from the detail reply.
            fightprice.value = info.SimpleInfo.declare_war_gold_next.ToString();
            // The bidding controls (op1) appear only for members ranked Colonel or higher whose
            // union neither owns the land nor already holds the declaration; everyone else sees
            // op2.
            if (info.SimpleInfo.declared_war_union_id != GameUnion.Instance.GetID() && UIUnion.Instance.LocalMember.level >= (int)GameUnion.LevelType.Colonel && info.SimpleInfo.owner_union_id != GameUnion.Instance.GetID())
            {
                op1.SetActive(true);
                op2.SetActive(false);
                // Shows the union's current gold beside the bid input.
                uniongold.text = string.Format("{0}", GameUnion.Instance.gold);
            }
            else
            {
                op1.SetActive(false);
                op2.SetActive(true);
            }

        }
        else
        {
            // In the battle phase only the owner and the declaring union get the mercenary layout.
            // Others see op2, and operatorlimit is left as it was.
            if (info.SimpleInfo.declared_war_union_id == GameUnion.Instance.GetID() || info.SimpleInfo.owner_union_id == GameUnion.Instance.GetID())
            {
                operatorlimit.SetActive(false);
                robotset18.gameObject.SetActive(true);
                robotset18.UpdateRobotSetInfo();
                op1.SetActive(false);
                op2.SetActive(true);
            }
            else
            {
                op1.SetActive(false);
                op2.SetActive(true);
            }
        }

        //动态生成 进攻方的界面
        foreach (Transform child in father.transform)
        {
            Destroy(child.gameObject);
        }
        if (info.SimpleInfo.declared_war_union_id != 0)
        {
            // Built from the son prefab at the parent's origin. A single row is made for the
            // declaring union, and none when nobody has declared.
            CallLandFightPrice exin = NGUITools.AddChild(father, son).GetComponent<CallLandFightPrice>();
            exin.transform.localPosition = new Vector3(0, 0, 0);

            exin.unionname.text = info.SimpleInfo.declared_war_union_name;
            exin.price.text = info.SimpleInfo.declare_war_gold.ToString();
            exin.speaktime.text = info.SimpleInfo.declared_war_time;
        }
    }

    /// <summary>
    /// Pairs a mercenary's card with the name of the member who owns it.
    /// </summary>
    public struct UnionRobot
    {
        public CardInfo ci;
        public string str;
    };

    /// <summary>
    /// Collects the local player's own mercenaries by matching each member's name to the local
    /// player's name. Each matching member adds up to two entries, one for each filled mercenary
    /// slot, 0 and 1. An empty list comes back when GameUnion.Instance is null.
    /// </summary>
    public List<UnionRobot> GetAllBarracksRobots()
    {
        List<UnionRobot> list = new List<UnionRobot>();
        if (GameUnion.Instance != null)
        {
            int len = UIUnion.Instance.members.Length;
            for (int i = 0; i < len; i++)
            {
                GameUnion.MemberInfo mi = UIUnion.Instance.members[i];
                if (mi.mercenary[0] != null && mi.pi.name==GamePlayer.LocalPlayer.name)
                {
                    UnionRobot robot = new UnionRobot();
                    robot.ci = mi.mercenary[0].card;
                    robot.str = mi.pi.name;
                    list.Add(robot);
                }
                if (mi.mercenary[1] != null && mi.pi.name == GamePlayer.LocalPlayer.name)
                {
                    UnionRobot robot = new UnionRobot();
                    robot.ci = mi.mercenary[1].card;
                    robot.str = mi.pi.name;
                    list.Add(robot);
                }

            }
        }
        return list;
    }


    public void OnBack(GameObject go)
    {
        // Close destroys this panel before the fighting panel is refreshed. Unity's Destroy takes
        // effect at the end of the frame, so the rest of this method still runs.
        Close();
        UnionFightingPanel.Instance.UpdatePanelInfo();
    }

    public void OnFight(GameObject go)
    {
        int num=0;
        // Empty input and text that is not a whole number, such as abc or 5.5, both show the same
        // error and send nothing; 500 is sent as 500.
        if(string.IsNullOrEmpty(fightprice.value))
        {
            UIDialog.Open(DataSet.text("ui_num_error_input_ag"), null, null);
            return;
        }
        if (!int.TryParse(fightprice.value, out num))
        {
            UIDialog.Open(DataSet.text("ui_num_error_input_ag"), null, null);
            return;
        }
        GameWorld.Msg_c2s_DeclareWar msg = new GameWorld.Msg_c2s_DeclareWar();
        // Parses again; the TryParse above has already shown that the value fits an int.
        msg.gold = int.Parse(fightprice.value);
        msg.level_id = info.SimpleInfo.level_id;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_UnionDeclareWar,msg);
    }

    public void OnUnionCallWarAck(Msg msg)
    {
        GameWorld.Msg_s2c_DeclareWarAck ack = msg.BodyToObject<GameWorld.Msg_s2c_DeclareWarAck>();

        if (string.IsNullOrEmpty(ack.error))
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // Groups the player level by tens for the analytics event: level 37 gives 30~40, and
            // level 40 gives 40~50.
            string lv = string.Format("{0}~{1}", (GamePlayer.LocalPlayer.level / 10) * 10, ((GamePlayer.LocalPlayer.level / 10) + 1) * 10);

            dictionary.Add("等级", lv);
            dictionary.Add("联盟名", info.SimpleInfo.declared_war_union_name);
            dictionary.Add("领地名", DataSet.GetLevel(info.SimpleInfo.level_id).name);
            // Records the declaration as an analytics event before telling the player.
            TalkingDataGA.OnEvent("联盟战事件", dictionary);

            UIDialog.Open(DataSet.text("ui_xzcg"), null, null);
            // Calls Init to fetch fresh level detail, which also shows the waiting overlay again.
            Init(info.SimpleInfo.level_id);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }

    void OnDestroy()
    {
        // Clears the static reference whenever the panel is destroyed, not only through Close.
        Instance = null;
    }

    public static PopUnionFightPanel Open()
    {
        // Only one panel exists at a time; a repeated Open returns it unchanged and does not call
        // Init.
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject,
            UIManager.Instance.UIList[10]).GetComponent<PopUnionFightPanel>();
        return Instance;

    }

    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }
        Destroy(Instance.gameObject);
        Instance = null;
    }
};
