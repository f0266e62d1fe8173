/*
 * Shows one pilot at a time: portrait, rank, base stats, training bonuses against their caps, and
 * two skills with costs and upgrade buttons. Start wires the buttons, builds one row per card in
 * the local player's package and shows the first card's driver. UIPilotInfo stores the pilot and
 * fills everything, while SkillSituation redraws only the skill rows. Skill upgrades go to the
 * server behind a waiting UI, and OnSkillUpAck hides it and redraws the skills. Holding a detail
 * button opens the shared UIPanelTip, and releasing it closes the tip.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIPilotPanel : MonoBehaviour
{
    public UIImageButton backbtn;
    public UITexture pilotimage;
    public UISprite pilotdegreeimage;    
    public UILabel degreename;
    public UILabel pilotname;
    public UILabel skillpoints;
    public UILabel pilotrobot;  
    public GameObject father;
    public GameObject son;
    public UILabel[] basedata;//0 力410/1 防530/2 命228/3 避223
    public UILabel[] extramax;//0 力量2（4）/1 防御1（3）/2 命中5（10）/3回避2（4）
    public UIImageButton developbtn;
    public UITexture[] skillicon;
    public UILabel[] skillname;
    public UILabel[] sp;
    public UILabel[] pointscost;
    public UIImageButton[] uplvbtn;
    public UILabel[] nextlv;
    public UIButton[] detail;
    public DevelopValuePanel developvaluepanel;
    /// <summary>
    /// Driver currently displayed; set by UIPilotInfo and read by the upgrade, training and detail
    /// handlers.
    /// </summary>
    public GameDriver pilot;
    public UIImageButton rulebtn;
    public PopRolePanel rulepanel;

    public static UIPilotPanel Instance;    
    /// <summary>
    /// Rows built by CreatePilotsList, kept so Destroycpobj and Fresh can reach them later.
    /// </summary>
    public List<CallPilot> cpobj = new List<CallPilot>();


    // Use this for initialization
    void Start()
    {

        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(developbtn.gameObject).onClick = OnDevelop;
        UIEventListener.Get(uplvbtn[0].gameObject).onClick = OnUplv1;
        UIEventListener.Get(uplvbtn[1].gameObject).onClick = OnUplv2;
        UIEventListener.Get(uplvbtn[2].gameObject).onClick = OnUplv3;
        UIEventListener.Get(detail[0].gameObject).onPress = OnDetail1;
        UIEventListener.Get(detail[1].gameObject).onPress = OnDetail2;
        UIEventListener.Get(detail[2].gameObject).onPress = OnDetail3;
        UIEventListener.Get(rulebtn.gameObject).onClick = OnRulebtn;


        CreatePilotsList();//驾驶员列表
        // Shows the first card's driver, matching the row CreatePilotsList checks; expects the
        // package to hold at least one card.
        UIPilotInfo(GamePlayer.LocalPlayer.Package.cards[0].driver);
    }


	// Update is called once per frame
	void Update () {

	}
    public void OnRulebtn(GameObject go)
    {
        rulepanel.gameObject.SetActive(true);
        // The rule text comes from the world config and is written into the popup's child named
        // "Label".
        rulepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.driver_level_up_rule;
    }
    public void OnDetail1(GameObject go, bool b)
    {
        // b is true while the button is held down; detail slot 0 describes skill1.
        Showbubble(0, b, pilot.skill1());
    }
    public void OnDetail2(GameObject go, bool b)
    {
        Showbubble(1, b, pilot.skill2());
    }
    public void OnDetail3(GameObject go, bool b)
    {
    }
    public void Showbubble(int i, bool b,Skill skl)
    {
        if (b)
        {
            UIPanelTip.Open();
            string info = GameCard.GetSkillDetallInfo(skl, 0);
            // The tip anchors at the detail button's world origin; with toLeft false, UIPanelTip
            // draws the frame to the left of that point.
            Vector3 p = detail[i].transform.TransformPoint(new Vector3(0, 0, 0));
            UIPanelTip.Instance.SetTip(false, p, info);
        }
        else
        {
            UIPanelTip.Close();
        }
    }

    //后退
    public void OnBack(GameObject go)
    {
        // The tip is closed first so it does not stay on screen after this panel is gone.
        if (UIPanelTip.Instance != null)
        {
            UIPanelTip.Close();
        }
        Close();
        MainTable.Open();
    }
    //特训
    public void OnDevelop(GameObject go)
    {
        developvaluepanel.gameObject.SetActive(true);
        // Opens the training sub-panel for whichever driver is currently shown.
        developvaluepanel.DevelopInfo(pilot);
    }
    //技能升级
    public void OnUplv1(GameObject go)
    {
        Engine.ShowWaitingUI();
        var req = new GameDriver.Msg_c2s_SkillLevelUp();
        // The request carries the skill's id and is addressed to the pilot's id; the waiting UI
        // stays up until OnSkillUpAck.
        req.skill_id = pilot.skill1().GetID();
        Client.Instance.SendMessage(pilot.GetID(), (int)GameDriver.MsgType.eMT_c2s_SkillLevelUp, req);
        
    }
    public void OnUplv2(GameObject go)
    {
        Engine.ShowWaitingUI();
        var req = new GameDriver.Msg_c2s_SkillLevelUp();
        req.skill_id = pilot.skill2().GetID();
        Client.Instance.SendMessage(pilot.GetID(), (int)GameDriver.MsgType.eMT_c2s_SkillLevelUp, req);
    }
    public void OnUplv3(GameObject go)
    {
    }
  
    //驾驶员的信息
    public void UIPilotInfo(GameDriver gd)
    {
        pilot = gd;
        developbtn.isEnabled = true;
        developbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_train");
        // Training is disabled once the driver's level equals the configured maxJinShenglv and res
        // equals the count of the current GetMR entry. Otherwise the button stays enabled with the
        // train label.
        if (gd.level == DataSet.GetDriver(gd.id).maxJinShenglv && gd.res== gd.GetMR().count )
        {
            developbtn.isEnabled = false;
            developbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_max_already");
        }
        pilotimage.mainTexture = ResourceManager.LoadIcon(gd.icon());
        pilotdegreeimage.spriteName = string.Format("{0}", gd.GetMR().icon);
        degreename.text = string.Format("{0}", gd.GetMR().name);
        pilotname.text = string.Format("{0}", gd.name());
        skillpoints.text = string.Format("PP：{0}", GamePlayer.LocalPlayer.pp);
        pilotrobot.text = string.Format("{0}", gd.card.GetName());

        basedata[0].text = string.Format(DataSet.text("ui_jl_1"), pilot.original_skill);
        basedata[1].text = string.Format(DataSet.text("ui_fy_1"), pilot.original_defense);
        basedata[2].text = string.Format(DataSet.text("ui_hand_mz_1"), pilot.original_hit);
        basedata[3].text = string.Format(DataSet.text("ui_hand_sb_1"), pilot.original_eva);

        // Each cap is the GetMR count times the driver's per-step value, so count 3, crit_p 2 and
        // skill_plus 4 display "+4(6)". Row 0 pairs skill_plus with crit_p.
        extramax[0].text = string.Format("+{0}({1})", pilot.skill_plus, pilot.GetMR().count * DataSet.GetDriver(pilot.id).crit_p);
        extramax[1].text = string.Format("+{0}({1})", pilot.defense_plus, pilot.GetMR().count * DataSet.GetDriver(pilot.id).defense_p);
        extramax[2].text = string.Format("+{0}({1})", pilot.hit_plus, pilot.GetMR().count * DataSet.GetDriver(pilot.id).hit_p);
        extramax[3].text = string.Format("+{0}({1})", pilot.eva_plus, pilot.GetMR().count * DataSet.GetDriver(pilot.id).eva_p);
        SkillSituation(gd);
    }

    public string SkillNeedQuality(int quly)
    {
        string grade = string.Empty;
        // Qualities 0 to 5 map to C, B, A, S, SS and SSS; any other value yields an empty string.
        switch (quly)
        {
            case 0:
                grade = "C";
                break;
            case 1:
                grade = "B";
                break;
            case 2:
                grade = "A";
                break;
            case 3:
                grade = "S"; ;
                break;
            case 4:
                grade = "SS";
                break;
            case 5:
                grade = "SSS";
                break;
            default:
                break;
        }
        return grade;
    }
    public void SkillSituation(GameDriver gd)
    {
        skillpoints.text = string.Format("PP：{0}", GamePlayer.LocalPlayer.pp);
        skillicon[0].mainTexture = ResourceManager.LoadIcon(gd.skill1().icon());
        skillicon[1].mainTexture = ResourceManager.LoadIcon(gd.skill2().icon());
        skillname[0].text = string.Format("{0}", gd.skill1().name());
        skillname[1].text = string.Format("{0}", gd.skill2().name());
        sp[0].text = string.Format("SP{0}", gd.skill1().costSp());
        sp[1].text = string.Format("SP{0}", gd.skill2().costSp());
        pointscost[0].text = string.Format("PP{0}", gd.GetSkillNeedKills(gd.skill1()));
        pointscost[1].text = string.Format("PP{0}", gd.GetSkillNeedKills(gd.skill2()));
        
        // All three buttons are reset to enabled and visible before each skill's state changes
        // them, so a redraw after an upgrade undoes any earlier hiding.
        uplvbtn[0].isEnabled = true;
        uplvbtn[1].isEnabled = true;
        uplvbtn[2].isEnabled = true;
        uplvbtn[0].gameObject.SetActive(true);
        uplvbtn[1].gameObject.SetActive(true);
        uplvbtn[2].gameObject.SetActive(true);


        //技能0
        if (gd.skill1().learn())
        {
            skillicon[0].color = new Color(1, 1, 1);
            int num = DataSet.GetSkill(gd.skill1().id()).to;
            string str2 = num == 0 ? DataSet.text("ui_max_lv") : string.Format(DataSet.text("ui_lv_up_to_1"), DataSet.GetSkill(DataSet.GetSkill(gd.skill1().id()).to).name);
            nextlv[0].text = string.Format("{0}", str2);
            
            if (num == 0)
            {
                uplvbtn[0].gameObject.SetActive(false);
            }
        }
        else
        {
            // An unlearned skill gets a disabled button, a cyan-tinted icon and an unlock hint
            // naming the card quality from card_learn_skill_quality[2]; the second skill uses
            // entry [3].
            uplvbtn[0].isEnabled = false;
            skillicon[0].color = new Color(0, 1, 1);
            nextlv[0].text = string.Format(DataSet.text("ui_c_jj_unlock_1"), SkillNeedQuality(DataSet.world.card_learn_skill_quality[2]));
        }
        //技能1
        if (gd.skill2().learn())
        {
            skillicon[1].color = new Color(1, 1, 1);
            int num = DataSet.GetSkill(gd.skill2().id()).to;
            string str2 = num == 0 ? DataSet.text("ui_max_lv") : string.Format(DataSet.text("ui_lv_up_to_1"), DataSet.GetSkill(DataSet.GetSkill(gd.skill2().id()).to).name);
            nextlv[1].text = string.Format("{0}", str2);
            
            if (num == 0)
            {
                uplvbtn[1].gameObject.SetActive(false);
            }
        }
        else
        {
            uplvbtn[1].isEnabled = false;
            skillicon[1].color = new Color(0, 1, 1);
            nextlv[1].text = string.Format(DataSet.text("ui_c_jj_unlock_1"), SkillNeedQuality(DataSet.world.card_learn_skill_quality[3]));
        }
    }

    public void CreatePilotsList()
    {
        // Existing rows are removed first so repeated calls do not stack duplicates.
        Destroycpobj();
        var count = GamePlayer.LocalPlayer.Package.cards.Count;
        for (int i = 0; i < count; i++)
        {
            GameDriver gd = GamePlayer.LocalPlayer.Package.cards[i].driver;
            var obj = NGUITools.AddChild(father.gameObject, son).GetComponent<CallPilot>();
            // Rows step down 110 units from y = 200, so the third row (i = 2) sits at y = -20.
            obj.transform.localPosition = new Vector3(0, 200-i*110, 0);
            obj.PilotInfo(gd);
            if (i == 0)
            {
                // Only the first row starts checked, matching the driver Start shows.
                obj.GetComponent<UIToggle>().value = true;
                obj.GetComponent<UIToggle>().startsChecked = true;
            }
            cpobj.Add(obj);
        }
        
    }
    public void Destroycpobj()
    {
        var count = cpobj.Count;
        for (int i = 0; i < count; i++)
        {
            CallPilot obj = cpobj[i];
            // Unity removes these objects at frame end, but the list is cleared now, so new rows
            // can be added in the same frame.
            GameObject.Destroy(obj.gameObject);
        }
        cpobj.Clear();
    }
    public void Fresh()
    {
        var count = cpobj.Count;
        for (int i = 0; i < count; i++)
        {
            CallPilot obj = cpobj[i];
            // Refreshes each existing row in place without rebuilding the list.
            obj.Fresh();
        }
    }
   
    
    

    public void OnSkillUpAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameDriver.Msg_s2c_SkillLevelUpAck ack = msg.BodyToObject<GameDriver.Msg_s2c_SkillLevelUpAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            // On success only the skill rows are redrawn, for whichever driver pilot holds now.
            UIDialog.Open(DataSet.text("ui_lv_up_success"), null, null);
            SkillSituation(pilot);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }
    public static UIPilotPanel Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        // The prefab at UIList index 18 is instantiated under the UI root. Later calls return the
        // existing panel until Close or OnDestroy clears Instance.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[18]).GetComponent<UIPilotPanel>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
            return;
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
