/*
 * Drives the pilot training panel. DevelopInfo fills the stat labels, costs and either the
 * training or the promotion section from a GameDriver. The button handlers send training or
 * promotion requests to the server for that pilot. Each request shows the waiting UI, and
 * OnDevelopAck or OnGradeAck hides it and then redraws this panel and the pilot panel, or shows
 * the error. DevelopInfo must run before any button is pressed, because every handler reads the
 * pilot field it sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class DevelopValuePanel : MonoBehaviour {
    public UIImageButton closebtn;
    public UILabel[] basedata;
    public UILabel[] extramax;
    public UISprite[] altermark;
    public UILabel[] rondomvalue;
    public UILabel goldcost;
    public UILabel diamondcost;
    public UIImageButton developbtn;
    public UIImageButton onekeybtn;
    /// <summary>
    /// Pilot being trained; set by DevelopInfo and read by every send and ack handler.
    /// </summary>
    public GameDriver pilot;
    /// <summary>
    /// Training section, shown while res is below the current rank's count.
    /// </summary>
    public GameObject ste1;
    /// <summary>
    /// Promotion section, shown once res reaches that count; its children Need, Compound1 and
    /// Compound2 are looked up by name.
    /// </summary>
    public GameObject ste2;

    public UILabel junxian1;
    public UILabel junxian2;
    public UILabel nextjunxian;
    public UITexture upitem1;
    public UITexture upitem2;
    public UILabel num1;
    public UILabel num2;
    public UIImageButton UpGradeBtn;
	// Use this for initialization
	void Start () {
        UIEventListener.Get(closebtn.gameObject).onClick = OnClosebtn;
        UIEventListener.Get(developbtn.gameObject).onClick = OnDevelop;
        UIEventListener.Get(onekeybtn.gameObject).onClick = OnOneKey;

        UIEventListener.Get(UpGradeBtn.gameObject).onClick = OnUpGrade;
    }
	
	// Update is called once per frame
	void Update () {
	}
    public void OnClosebtn(GameObject go)
    {
        this.gameObject.SetActive(false);
        UIPilotPanel.Instance.Fresh();
    }
    /// <summary>
    /// 调教
    /// </summary>
    /// <param name="go"></param>
    public void OnDevelop(GameObject go)
    {
        // The waiting UI stays up until OnDevelopAck hides it.
        Engine.ShowWaitingUI();
        GameDriver.Msg_c2s_Training ds = new GameDriver.Msg_c2s_Training();
        // Type 0 requests a single training step; the one-key confirmation sends type 2 in the
        // same message.
        ds.type = 0;
        Client.Instance.SendMessage(this.pilot.GetID(), (int)GameDriver.MsgType.eMT_c2s_Training, ds);
    }
    /// <summary>
    /// 晋神
    /// </summary>
    /// <param name="go"></param>
    public void OnUpGrade(GameObject go)
    {

        Debug.Log("晋级发送");
        Engine.ShowWaitingUI();
        // The promotion request has no body; only the pilot id and message type identify it, and
        // OnGradeAck handles the reply.
        Client.Instance.SendMessage(this.pilot.GetID(), (int)GameDriver.MsgType.eMT_c2s_JinSheng, null);

    }

    /// <summary>
    /// 一键调教
    /// </summary>
    /// <param name="go"></param>
    public void OnOneKey(GameObject go)
    {
        // Diamond cost of finishing the rank in one go is the remaining steps times the per-step
        // price; e.g. count 10, res 4 and expendDiamond 5 give 6 × 5 = 30, the same figure
        // DevelopInfo shows in diamondcost.
        int countlost = pilot.GetMR().count - pilot.res;
        int unitprice = pilot.GetMR().expendDiamond;
        int cost = countlost * unitprice;

        // The confirmation dialog opens only when the player can afford the cost; otherwise an
        // error dialog opens and nothing is sent.
        if (Commom.EnoughDiamond(cost))
        {
            string a = string.Format(DataSet.text("ui_cost_to_up_full_1"), cost);
            UIDialog.Open(a, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, comfirmOneKey);
        }
        else
        {
            UIDialog.Open(DataSet.text("error_diamond_not_enough"));
        }
    }
    void comfirmOneKey(string name)
    {
        // The dialog passes back the pressed button's text, so the choice is matched against the
        // same localized string used to build the button.
        if (name == DataSet.text("ui_ok"))
        {
            Engine.ShowWaitingUI();
            GameDriver.Msg_c2s_Training ds = new GameDriver.Msg_c2s_Training();
            ds.type = 2;
            Client.Instance.SendMessage(this.pilot.GetID(), (int)GameDriver.MsgType.eMT_c2s_Training, ds);
        }
        else { return; }
    }

    /// <summary>
    /// 调教武将属性信息
    /// </summary>
    /// <param name="gd"></param>
    public void DevelopInfo(GameDriver gd)
    {
        // Both controls are reset on each call, since an earlier call may have hidden junxian2 or
        // disabled the develop button.
        this.pilot = gd;
        junxian2.gameObject.SetActive(true);
        developbtn.isEnabled = true;

        //需要晋级的
        if (gd.level > DataSet.GetDriver(gd.id).maxJinShenglv)
        {
            // A pilot above its configured max promotion level gets a disabled develop button.
            developbtn.isEnabled = false;
        }

        basedata[0].text = string.Format(DataSet.text("ui_jl_1"), pilot.original_skill);
        basedata[1].text = string.Format(DataSet.text("ui_fy_1"), pilot.original_defense);
        basedata[2].text = string.Format(DataSet.text("ui_hand_mz_1"), pilot.original_hit);
        basedata[3].text = string.Format(DataSet.text("ui_hand_sb_1"), pilot.original_eva);

        // Each line shows the current bonus and, in parentheses, the cap, which is the rank count
        // times the per-step gain; e.g. skill_plus 12, count 10 and crit_p 3 give "+12(30)".
        extramax[0].text = "+" + pilot.skill_plus + "(" + pilot.GetMR().count * DataSet.GetDriver(pilot.id).crit_p + ")";
        extramax[1].text = "+" + pilot.defense_plus + "(" + pilot.GetMR().count * DataSet.GetDriver(pilot.id).defense_p + ")";
        extramax[2].text = "+" + pilot.hit_plus + "(" + pilot.GetMR().count * DataSet.GetDriver(pilot.id).hit_p + ")";
        extramax[3].text = "+" + pilot.eva_plus + "(" + pilot.GetMR().count * DataSet.GetDriver(pilot.id).eva_p + ")";
        
        rondomvalue[0].text = string.Format("{0}",DataSet.GetDriver(pilot.id).crit_p);
        rondomvalue[1].text = string.Format("{0}",DataSet.GetDriver(pilot.id).defense_p);
        rondomvalue[2].text = string.Format("{0}",DataSet.GetDriver(pilot.id).hit_p);
        rondomvalue[3].text = string.Format("{0}",DataSet.GetDriver(pilot.id).eva_p);

        // Once res reaches the rank's count, the promotion section replaces the training one.
        if (pilot.res >= pilot.GetMR().count)
        {
            ste1.SetActive(false);
            ste2.SetActive(true);
            ste2.transform.Find("Need").GetComponent<UILabel>().text = DataSet.text("ui_need_item");
            ste2.transform.Find("Compound1").gameObject.SetActive(true);
            ste2.transform.Find("Compound2").gameObject.SetActive(true);
            // Required item ids and amounts. Each label shows owned/needed, e.g. "3/5", with the
            // owned value read from the local player's package items at index id minus one.
            List<int> needitemid = pilot.UpItem();
            List<int> needitemnum = pilot.UpNum();
            if(needitemid.Count!=0 && needitemnum.Count!=0)
            {
                upitem1.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(needitemid[0]).icon);
                num1.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.Package.items[needitemid[0] - 1], needitemnum[0]);
                upitem2.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(needitemid[1]).icon);
                num2.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.Package.items[needitemid[1] - 1], needitemnum[1]);
            }
            else
            {
                ste2.transform.Find("Need").GetComponent<UILabel>().text = string.Empty;
                ste2.transform.Find("Compound1").gameObject.SetActive(false);
                ste2.transform.Find("Compound2").gameObject.SetActive(false);
            }
            // Below the max level, the military_rank entry at the pilot's level is shown as the
            // next rank and the promote button is enabled.
            if (gd.level < DataSet.GetDriver(gd.id).maxJinShenglv)
            {
                nextjunxian.text = DataSet.text("ui_xunlian1") + " " + DataSet.military_rank[pilot.level].name;
                UpGradeBtn.transform.Find("AllDev").GetComponent<UILabel>().text = DataSet.text("ui_train");
                UpGradeBtn.isEnabled = true;
            }
            else if (gd.level == DataSet.GetDriver(gd.id).maxJinShenglv && gd.res == gd.GetMR().count)
            {
                // At max level with res exactly at count, the panel shows the max text and
                // disables promotion.
                nextjunxian.text = DataSet.text("ui_max_already");
                ste2.transform.Find("Need").GetComponent<UILabel>().text = string.Empty;
                ste2.transform.Find("Compound1").gameObject.SetActive(false);
                ste2.transform.Find("Compound2").gameObject.SetActive(false);
                UpGradeBtn.transform.Find("AllDev").GetComponent<UILabel>().text = DataSet.text("ui_max_already");
                UpGradeBtn.isEnabled = false;
            }
        }
        else
        {
            ste1.SetActive(true);
            ste2.SetActive(false);
            if (gd.level < DataSet.GetDriver(gd.id).maxJinShenglv)
            {
                // junxian1 shows the current rank and junxian2 the military_rank entry at the
                // pilot's level; at max level only the current rank is shown.
                junxian1.text = gd.GetMR().name;
                junxian2.text = DataSet.military_rank[pilot.level].name;
            }
            else
            {
                junxian1.text = gd.GetMR().name;
                junxian2.gameObject.SetActive(false);
            }         
        }
        int countlost = pilot.GetMR().count - pilot.res;
        int unitprice = pilot.GetMR().expendDiamond;
        int cost = countlost * unitprice;

        // Gold shown is the rank's per-step gold price, not scaled by remaining steps.
        goldcost.text = string.Format("{0}",pilot.GetMR().expendGlod);
        diamondcost.text = string.Format("{0}", cost);
    }
    public void UpdateData()
    {

    }
    public void OnDevelopAck(Msg msg)
    {
        Engine.HideWaitingUI ();
        GameDriver.Msg_s2c_TrainingAck ack = msg.BodyToObject<GameDriver.Msg_s2c_TrainingAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            
            // On success both panels redraw from the same pilot object; on error a dialog shows
            // the server's error code mapped through DataSet.
            UIPilotPanel.Instance.UIPilotInfo(pilot);
            DevelopInfo(pilot);
        }
        else
        {
            
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }
    void OnEnable()
    {
        // Each activation restores the develop button's label and enabled state before DevelopInfo
        // may disable it again.
        developbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_train");
        developbtn.isEnabled = true;
    }
    public void OnGradeAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameDriver.Msg_s2c_JinShengAck ack = msg.BodyToObject<GameDriver.Msg_s2c_JinShengAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            DevelopInfo(pilot);
            UIPilotPanel.Instance.UIPilotInfo(pilot);
            UIDialog.Open(DataSet.text("ui_up_ss"));
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }
}
