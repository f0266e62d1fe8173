/*
 * Card drawing panel. It shows gold and diamond balances, the free-draw countdowns, the daily free
 * gold draw count and the VIP 8 super card counter, and it sends draw requests. Each draw button
 * first checks the balance and offers a jump to a purchase screen when it is too low. Otherwise it
 * sends a Chouka message with its type and shows the waiting UI. OnGetCardAck reloads timers and
 * labels after a draw reply. One static Instance is created by Open and cleared by Close or
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GainCardPanel : MonoBehaviour {

    public GameObject goldfirstgainflag;//金币抽奖第一次免费提示
    public GameObject diamondfirstgainflag;//钻石抽奖第一次免费提示

    public UILabel goldfreetimelimit;
    public UILabel diamondfreetimelimit;
    public UILabel supercardtimes;

    public UIImageButton[] gaincard;//金币单.十，能量石单，十
    public UIImageButton gainbtnforvip;//vip八级抽超级卡
    public UIImageButton backbtn;//返回
    public UILabel gold, diamond;
    public UIButton addgold, adddiamond;

    /// <summary>
    /// Seconds since the timers were last loaded. Update subtracts it from goldtime and diamondtime
    /// to count down, and OnGetCardAck resets it to 0.
    /// </summary>
    private float time = 0;//程序执行时间
    /// <summary>
    /// Remaining time to the next free gold draw as read from the player; Update treats it as
    /// seconds.
    /// </summary>
    private double goldtime;//金币抽奖免费时间
    private double diamondtime;//能量石抽奖免费时间

    public UILabel freecount;	

	public static GainCardPanel Instance;

	// Use this for initialization
	void Start () {
        IsFirst();
        
		// Balances above 1,000,000 go through the ui_money_w_1 format divided by 10000; smaller
		// balances are shown in full.
		string mon = GamePlayer.LocalPlayer.gold > 1000000 ? string.Format (DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) : GamePlayer.LocalPlayer.gold.ToString();

		gold.text = mon;
		diamond.text = GamePlayer.LocalPlayer.diamond.ToString ();
		// Free gold draws left today, against the daily maximum from world data.
		freecount.text = string.Format (DataSet.text("ui_free_count_2"), DataSet.world.chouka_max_gold_count - GamePlayer.LocalPlayer.free_gold_chouka_count_today, DataSet.world.chouka_max_gold_count);

        // The super card counter is shown only from VIP level 8 up.
        if (GamePlayer.LocalPlayer.vipLevel < 8)
        {
            supercardtimes.gameObject.SetActive(false);
        }else
        {
            supercardtimes.text = string.Format(DataSet.text("ui_count_to_get_super_c_1"), GamePlayer.LocalPlayer.GetVip8ChoukaBideCount());
        }

        goldtime = GamePlayer.LocalPlayer.free_gold_chouka_timer;
        diamondtime = GamePlayer.LocalPlayer.free_diamond_chouka_timer;

        UIEventListener.Get(addgold.gameObject).onClick = Onaddgold;
        UIEventListener.Get(adddiamond.gameObject).onClick = Onadddiamond;
        //抽卡按钮
        UIEventListener.Get(gaincard[0].gameObject).onClick = OnGold1;
        UIEventListener.Get(gaincard[1].gameObject).onClick = OnGold10;
        UIEventListener.Get(gaincard[2].gameObject).onClick = OnDiamond1;
        UIEventListener.Get(gaincard[3].gameObject).onClick = OnDiamond10;
        UIEventListener.Get(gainbtnforvip.gameObject).onClick = OnVipGainCard;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
	}
	
	// Update is called once per frame
	void Update () {
        //实时更新免费时间
        time += Time.deltaTime;

        // Remaining seconds are split into hours, minutes and seconds; e.g. 3725 seconds left
        // gives 1, 2 and 5. Once the remaining time goes negative, the labels show all zeros
        // instead.
        int dh = (int)(goldtime - time) / 3600;
        int m = ((int)(goldtime - time) % 3600) / 60;
        int s = ((int)(goldtime - time) % 3600) % 60;

        int dh1 = (int)(diamondtime - time) / 3600;
        int m1 = ((int)(diamondtime - time) % 3600) / 60;
        int s1 = ((int)(diamondtime - time) % 3600) % 60;

        //金币抽倒计时
        goldfreetimelimit.text = (goldtime - time) < 0 ? string.Format(DataSet.text("ui_free_time_3"), 0, 0, 0) : string.Format(DataSet.text("ui_free_time_3"), dh, m, s);
        //钻石抽倒计时
        diamondfreetimelimit.text = (diamondtime - time) < 0 ? string.Format(DataSet.text("ui_free_time_3"), 0, 0, 0) : string.Format(DataSet.text("ui_free_time_3"), dh1, m1, s1);
	}

    /// <summary>
    /// The old label text is compared with the new value before it is overwritten, so the shake
    /// plays only on labels whose value changed.
    /// </summary>
    public void UpdateMoney()
    {
        string mon = GamePlayer.LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) : GamePlayer.LocalPlayer.gold.ToString();

        if (gold.text != mon)
        {
            iTween.ShakeScale(gold.gameObject, iTween.Hash("amount", new Vector3(2, 2, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        }
        if (diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
        {
            iTween.ShakeScale(diamond.gameObject, iTween.Hash("amount", new Vector3(2, 2, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        }

        gold.text = mon;
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
    }
    /// <summary>
    /// 是否第一次抽奖
    /// </summary>
    public void IsFirst()
    {
        Debug.Log(string.Format("金币抽奖次数{0}", GamePlayer.LocalPlayer._gold_chouka_count));
        Debug.Log(string.Format("能量石抽奖次数{0}", GamePlayer.LocalPlayer._diamond_chouka_count));

        // Each "first draw free" marker is hidden once the player has drawn that way more than
        // once. Nothing here shows it again.
        if (GamePlayer.LocalPlayer._gold_chouka_count > 1)
        {
            goldfirstgainflag.SetActive(false);
        }

        if (GamePlayer.LocalPlayer._diamond_chouka_count > 1)
        {
            diamondfirstgainflag.SetActive(false);
        }
    }

    public void Onaddgold(GameObject go)
    {
    }

    public void Onadddiamond(GameObject go)
    {
    }

    /// <summary>
    /// 返回按钮监听
    /// </summary>
    /// <param name="go"></param>
    public void OnBack(GameObject go)
    {
        Close();
		MainTable.Open ();
    }


	/// <summary>
	/// 抽卡最低可以免费获取一张卡
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnGold1(GameObject go){

        // The low-gold dialog appears only when gold is under 10000 and the free timer is nonzero.
        // With a zero timer, the single draw is sent whatever the balance.
        if (GamePlayer.LocalPlayer.gold < 10000 && goldtime != 0)
        {
            UIDialog.Open(DataSet.text("ui_jb_less_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, GoToBuyGold);
            return;
        }


        Dictionary<string, object> popUpParams = new Dictionary<string, object>();
        // Analytics bucket of ten levels; for an integer level 37 this gives "30~40".
        string s = string.Format("{0}~{1}", GamePlayer.LocalPlayer.level / 10 * 10, (GamePlayer.LocalPlayer.level / 10 + 1) * 10);
        popUpParams.Add("等级", s);
        TalkingDataGA.OnEvent("金币抽卡", popUpParams);

        GamePlayer.Msg_c2s_Chouka msg = new GamePlayer.Msg_c2s_Chouka();
		// The single gold button sends type 0. The ten gold, single diamond, ten diamond and VIP
		// buttons send 1 to 4.
		msg.type = 0;
		Client.Instance.SendMessage (GamePlayer.LocalPlayer.GetID (), 32, msg);
		Engine.ShowWaitingUI ();
	}

	public void OnGold10(GameObject go){

		// Ten gold draws need 90000 gold and ignore the free timer.
		if (GamePlayer.LocalPlayer.gold < 90000) {

            UIDialog.Open(DataSet.text("ui_jb_less_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, GoToBuyGold);
            return;
		}

        Dictionary<string, object> popUpParams = new Dictionary<string, object>();
        string s = string.Format("{0}~{1}", GamePlayer.LocalPlayer.level / 10 * 10, (GamePlayer.LocalPlayer.level / 10 + 1) * 10);
        popUpParams.Add("等级", s);
        TalkingDataGA.OnEvent("金币抽卡", popUpParams);

        GamePlayer.Msg_c2s_Chouka msg = new GamePlayer.Msg_c2s_Chouka();
		msg.type = 1;
		Client.Instance.SendMessage (GamePlayer.LocalPlayer.GetID (), 32, msg);
		Engine.ShowWaitingUI ();
	}

	public void OnDiamond1(GameObject go){

		// As with the single gold draw, a zero diamond timer lets the request through regardless
		// of balance.
		if (GamePlayer.LocalPlayer.diamond < 200 && diamondtime != 0) {

            UIDialog.Open(DataSet.text("ui_nls_less_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, GoToBuyDiamond);
            return;
		}
        // Records the diamond spend with TalkingData analytics before the request goes out.
        TDGAItem.OnPurchase("钻石抽卡", 1, 200);
		GamePlayer.Msg_c2s_Chouka msg = new GamePlayer.Msg_c2s_Chouka();
		msg.type = 2;
		Client.Instance.SendMessage (GamePlayer.LocalPlayer.GetID (), 32, msg);
		Engine.ShowWaitingUI ();
	}

    public void OnDiamond10(GameObject go)
    {
        if (GamePlayer.LocalPlayer.diamond < 1800)
        {
            UIDialog.Open(DataSet.text("ui_nls_less_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, GoToBuyDiamond);
            return;
        }

        TDGAItem.OnPurchase("钻石抽卡", 1, 1800);

        GamePlayer.Msg_c2s_Chouka msg = new GamePlayer.Msg_c2s_Chouka();
		msg.type = 3;
		Client.Instance.SendMessage (GamePlayer.LocalPlayer.GetID (), 32, msg);
		Engine.ShowWaitingUI ();
	}
	/// <summary>
	/// vip方法抽取超级卡
	/// </summary>
	/// <param name="go"></param>
	public void OnVipGainCard(GameObject go)
    {
        // The VIP super card draw needs 400 diamonds.
        if (GamePlayer.LocalPlayer.diamond < 400)
        {
            UIDialog.Open(DataSet.text("ui_nls_less_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, GoToBuyDiamond);
            return;
        }
        Debug.Log("vip getcard");
        TDGAItem.OnPurchase("钻石VIP8抽卡", 1, 400);
        GamePlayer.Msg_c2s_Chouka msg = new GamePlayer.Msg_c2s_Chouka();
        msg.type = 4;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_Chouka, msg);
        Engine.ShowWaitingUI();
    }

    /// <summary>
    /// 跳转去购买金币.
    /// </summary>
    public void GoToBuyGold(string name)
    {
        // Dialog callback; only the ok label opens the gold purchase panel, with type 0.
        if (name == DataSet.text("ui_ok"))
        {
            BuyAttentionPanel.type = 0;
            BuyAttentionPanel.Open();
        }
        if (name == DataSet.text("ui_cancel")) return;
    }


    /// <summary>
    /// 跳转去购买钻石.
    /// </summary>
    public void GoToBuyDiamond(string name)
    {
        // Unlike the gold path, this closes the draw panel before opening the top-up panel.
        if (name == DataSet.text("ui_ok"))
        {
            Close();
            TopUpPanel.Open();
        }
        if (name == DataSet.text("ui_cancel")) return;
    }

    /// <summary>
    /// Runs after a draw reply. It reloads both free timers and restarts the countdown by zeroing
    /// time. It then redoes the free count, the super card counter, the balances and the first-draw
    /// markers.
    /// </summary>
    public void OnGetCardAck()
    {
        goldtime = GamePlayer.LocalPlayer.free_gold_chouka_timer;
        diamondtime = GamePlayer.LocalPlayer.free_diamond_chouka_timer;
        time = 0;
        freecount.text = string.Format(DataSet.text("ui_free_count_2"), DataSet.world.chouka_max_gold_count - GamePlayer.LocalPlayer.free_gold_chouka_count_today, DataSet.world.chouka_max_gold_count);
        if (GamePlayer.LocalPlayer.vipLevel < 8)
        {
            supercardtimes.gameObject.SetActive(false);
        }
        else
        {
            supercardtimes.text = string.Format(DataSet.text("ui_count_to_get_super_c_1"), GamePlayer.LocalPlayer.GetVip8ChoukaBideCount());
        }

        UpdateMoney();

        IsFirst();
    }

    void OnDestroy()
    {
        // Clears the static reference however the object is destroyed, so the next Open builds a
        // fresh panel.
        Instance = null;
    }

	/// <summary>
	/// Returns the live panel if there is one; otherwise it instantiates the GainCardPanel resource
	/// under the UI root.
	/// </summary>
	public static GainCardPanel Open(){

		if (Instance != null)
			return Instance;

		Instance = NGUITools.AddChild (UIManager.Instance.Root.gameObject,Resources.Load("GainCardPanel")).GetComponent<GainCardPanel>();
		return Instance;
	}

	/// <summary>
	/// Does nothing when no panel is open.
	/// </summary>
	public static void Close(){

		if (Instance == null)
			return;
		
		Destroy (Instance.gameObject);
		Instance = null;
	}
}
