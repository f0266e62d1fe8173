/*
 * Runs an arena screen. Start asks the server for the local player's arena info, a set of
 * opponents and a rank list. Ack handlers, called with the server's replies, then fill in the
 * labels, reward icons and opponent slots. Button clicks either switch between the fighters, rank
 * and record views, open popups, or send more requests to buy fights, reset the cooldown or
 * refresh opponents. On success, the buy, cooldown-reset and group-set acks ask for arena info
 * again, so OnJJCPlayerInfoAck and InitInfo redraw the screen. Update counts the cooldown in cdf
 * down against time, and the static Instance holds the single open panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIJJC : MonoBehaviour
{
    /// <summary>
    /// Set to the player's arena rank in InitInfo.
    /// </summary>
    public BitmapFont playerrank;
    /// <summary>
    /// Three rows of five SmallRobot slots, one row for each opponent slot index 0, 1 and 2;
    /// resetgroup blanks all fifteen and GroupShow fills one row.
    /// </summary>
    public SmallRobot[] p1;
    public SmallRobot[] p2;
    public SmallRobot[] p3;

    public BitmapFont power;

    public UIImageButton groupsetbtn;
    /// <summary>
    /// Shows fights left today as 5 minus battleCountToday, out of 5.
    /// </summary>
    public UILabel lefttimes;
    public UILabel cdtime;
    public UIImageButton resetbtn;
    public UIButton JJCBtn;
    public UIButton ranklistbtn;
    public UIButton fightrecordbtn;
    public UIImageButton rolebtn;

    public UILabel playerrankandreward;


    public UIImageButton medalshopbtn;
    public UILabel rankforrewards;
    public GameObject[] rewardimage;
    public UILabel[] rewards;
    public GameObject recordmark;

    /// <summary>
    /// Parallel per-opponent arrays indexed by slot 0 to 2; InitOpponent writes slot i from the
    /// rank-sorted opponent[i].
    /// </summary>
    public UITexture[] bodyimage;
    public BitmapFont[] bodylevel;
    public UILabel[] bodyname;
    public BitmapFont[] bodyrank;
    public BitmapFont[] bodypower;
    public UIImageButton[] bodyfight;
    public GameObject[] opponentinfo;

    public UIImageButton refreshbtn;
    public UIImageButton backbtn;

    public GameObject fighters;
    public PopFightRecordPanel popfightrecordpanel;
    public PopRankPanel poprankpanel;
    public PopRolePanel poprolepanel;
    public ShopPanel jjcshoppanel;

    public PopOpponentPanel popopponentpanel;

    /// <summary>
    /// Replaced wholesale by the data array of each rank reply.
    /// </summary>
    public ArenaMemberInfo[] rank;

    /// <summary>
    /// Replaced in OnOpponentAck by a list holding only the non-null opponents, then sorted by rank
    /// in InitOpponent.
    /// </summary>
    public List<ArenaMemberInfo> opponent = new List<ArenaMemberInfo>();
    public ArenaMemberInfo playerself;     //  自己

    /// <summary>
    /// Cooldown seconds copied from battleCD; zero or below means no cooldown, which hides the
    /// countdown and reset button.
    /// </summary>
    public float cdf = 0.0f;

    /// <summary>
    /// Seconds elapsed since cdf was last set; OnJJCPlayerInfoAck zeroes it together with the new
    /// cdf.
    /// </summary>
    float time;

    /// <summary>
    /// Five parallel slots describing the player's own cards, slot i matching playerself.cards[i];
    /// Start sizes them to five and clear_arrays blanks them before each refill.
    /// </summary>
    public string[] icon;
    public int[] stat;
    public int[] quality;
    public int[] lv;
    public long[] lo_id;
    public string[] s_name;
    /// <summary>
    /// OnJJCPlayerInfoAck adds the fc of each non-null card to this value; clear_arrays does not
    /// touch it.
    /// </summary>
    public int ps_fc = 0;

    public UIImageButton buybtn;
    /// <summary>
    /// Shows purchasable fights left as the VIP level's aren_buy_num minus buyAreanFightNum, out of
    /// aren_buy_num.
    /// </summary>
    public UILabel vipbuycut;

    void Start()
    {
        GameObject.Find("UIManager").audio.enabled = true;

        // The slot arrays are created before any request goes out, because OnJJCPlayerInfoAck
        // writes into them by index when the reply arrives.
        icon = new string[5] { "", "", "", "", "" };
        stat = new int[5];
        quality = new int[5];
        lv = new int[5];
        lo_id = new long[5];
        s_name = new string[5] { "", "", "","","" };
        // Three requests go out here: arena info, opponents and rank list; their replies come back
        // later through OnJJCPlayerInfoAck, OnOpponentAck and OnRankAck.
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetArenaInfo, null);
        Engine.ShowWaitingUI();

        //巡逻对手
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ArenaGetOpponent, null);
        Engine.ShowWaitingUI();

        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ArenaGetRank, null);

        UIEventListener.Get(groupsetbtn.gameObject).onClick = OnGroupSet;
        UIEventListener.Get(resetbtn.gameObject).onClick = OnTimeReset;
        UIEventListener.Get(JJCBtn.gameObject).onClick = OnJJCBtn;
        UIEventListener.Get(ranklistbtn.gameObject).onClick = OnRank;
        UIEventListener.Get(fightrecordbtn.gameObject).onClick = OnRecord;
        UIEventListener.Get(rolebtn.gameObject).onClick = OnRole;
        UIEventListener.Get(medalshopbtn.gameObject).onClick = OnMedalShop;
        // Each fight button passes its own slot index to the opponent popup, matching the sorted
        // order InitOpponent used.
        UIEventListener.Get(bodyfight[0].gameObject).onClick = OnFight1;
        UIEventListener.Get(bodyfight[1].gameObject).onClick = OnFight2;
        UIEventListener.Get(bodyfight[2].gameObject).onClick = OnFight3;
        UIEventListener.Get(refreshbtn.gameObject).onClick = OnRefresh;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;


        UIEventListener.Get(buybtn.gameObject).onClick = OnBuyjjccount;

        // The record mark is shown when recordlogwatched finds at least one log with check still
        // false.
        recordmark.SetActive(recordlogwatched());

        // The buy button starts hidden; InitInfo and OnJJCPlayerInfoAck decide later whether to
        // show it.
        buybtn.gameObject.SetActive(false);
    }

    void Update()
    {
        time += Time.deltaTime;
        // Remaining cooldown is cdf minus the seconds elapsed since cdf arrived, truncated
        // to whole seconds. Example: 3725 seconds left gives 1 hour, 2 minutes, 5 seconds, shown
        // as 01, 02, 05.
        int hours = (int)(cdf - time) / 3600;
        int minutes = (int)(cdf - time) % 3600 / 60;
        int seconds = (int)(cdf - time) % 3600 % 60;
        // Pads each part to two digits, so 7 becomes 07 and 12 stays 12.
        string hourText = hours > 9 ? hours.ToString() : string.Format("0{0}", hours);
        string minuteText = minutes > 9 ? minutes.ToString() : string.Format("0{0}", minutes);
        string secondText = seconds > 9 ? seconds.ToString() : string.Format("0{0}", seconds);
        // When the cooldown has passed, zeros are shown instead, because truncation would
        // otherwise give negative parts; for example, cdf 10 and time 12.5 give -2.5, cast to -2,
        // which would show -2 seconds.
        if (cdf - time < 0)
        {
            cdtime.text = string.Format(DataSet.text("ui_next_fight_jjc_3"), 0, 0, 0);
        }
        else
        {
            cdtime.text = string.Format(DataSet.text("ui_next_fight_jjc_3"), hourText, minuteText, secondText);
        }
    }

    public void OnBuyjjccount(GameObject go)
    {
        // The cost entry is picked by how many fights were already bought, so after two purchases
        // entry 2 of arean_buy_num_cost_diamond is shown.
        string text_buyjjccount = string.Format(DataSet.text("ui_confirm_b_q1"), DataSet.world.arean_buy_num_cost_diamond[GamePlayer.LocalPlayer.buyAreanFightNum]);
        UIDialog.Open(text_buyjjccount, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnBuyjjc);
    }

    /// <summary>
    /// Receives the text of the clicked dialog button, so it compares against the localized ui_ok
    /// string and sends the purchase only for that button.
    /// </summary>
    void OnBuyjjc(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            Engine.HideWaitingUI();
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_BuyAreanFightNum, null);
        }
    }
	/// <summary>
	/// An empty error means success. It shows a confirmation, updates the VIP purchase count and
	/// asks for arena info again so the fight count and buy button are redrawn; otherwise the error
	/// is mapped to a message.
	/// </summary>
	public void OnBuyjjccountAck(Msg msg){
		Engine.HideWaitingUI();
		GameWorld.Msg_s2c_BuyAreanFightNumAck _buyjjccountack = msg.BodyToObject<GameWorld.Msg_s2c_BuyAreanFightNumAck>();
		if (string.IsNullOrEmpty(_buyjjccountack.error)) {
			UIDialog.Open(DataSet.text("ui_bss"));
			vipbuycut.text = string.Format(DataSet.text("ui_bct_2"),DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).aren_buy_num - GamePlayer.LocalPlayer.buyAreanFightNum ,DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).aren_buy_num);
			Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetArenaInfo, null);
		}
		else {
			UIDialog.Open(DataSet.GetErrorString(_buyjjccountack.error));
		}
	}
    // 查看是否有战报没看
    public bool recordlogwatched()
    {
        // Returns true at the first log whose check flag is false; an empty log list gives false.
        bool watchornot = false;
        for (int i = 0, imax = GamePlayer.LocalPlayer.ArenaMember.logs.Count; i < imax; ++i)
        {
            GameArenaLog log = GamePlayer.LocalPlayer.ArenaMember.logs[i];
            if (!log.check)
            {
                watchornot = true;
                break;
            }
        }
        return watchornot;
    }

    /// <summary>
    /// The static Close destroys this panel, then the main table opens in its place.
    /// </summary>
    public void OnBack(GameObject go)
    {
        Close();
        MainTable.Open();
    }
    public void OnGroupSet(GameObject go)
    {
        PopSetGroupPanel.Open(0);
    }
    /// <summary>
    /// On success, new arena info is requested so a fresh battleCD reaches cdf and the countdown
    /// restarts; on failure the mapped error text is shown.
    /// </summary>
    public void OnResetJJC_CDAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_ResetCDAck _resetack = msg.BodyToObject<GameWorld.Msg_s2c_ResetCDAck>();

        if (string.IsNullOrEmpty(_resetack.error))
        {
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetArenaInfo, null);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(_resetack.error));
        }
    }
    /// <summary>
    /// Only the ok button acts: it reports the purchase to TDGAItem with count 1 and the reset
    /// cost, shows the waiting UI that OnResetJJC_CDAck hides, and sends the reset request.
    /// </summary>
    void OnResetCD(String btnName)
    {
        if (btnName == DataSet.text("ui_ok"))
        {
            TDGAItem.OnPurchase("重置JJCCD", 1, DataSet.world.arena_reset_cd_diamond);
            Engine.ShowWaitingUI();
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ResetJJC_CD, null);
        }
    }
    public void OnTimeReset(GameObject go)
    {
        // Confirmation dialog showing the diamond cost; the answer goes to OnResetCD.
        UIDialog.Open(string.Format(DataSet.text("ui_cost_to_cd_q1"), DataSet.world.arena_reset_cd_diamond), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnResetCD);

    }
    /// <summary>
    /// Switches back to the fighters view: the rank and record popups are hidden and cleared, and
    /// the fighter controls are shown. It needs playerself, which is set by OnJJCPlayerInfoAck.
    /// </summary>
    public void OnJJCBtn(GameObject go)
    {
        fighters.SetActive(true);
        poprankpanel.gameObject.SetActive(false);
        poprankpanel.OnCls();
        popfightrecordpanel.gameObject.SetActive(false);
        popfightrecordpanel.OnCls(null);
        cdtime.gameObject.SetActive(true);
        lefttimes.gameObject.SetActive(true);
        resetbtn.gameObject.SetActive(true);
        medalshopbtn.gameObject.SetActive(true);
        groupsetbtn.gameObject.SetActive(true);
        refreshbtn.gameObject.SetActive(true);

        // The buy button is shown only when exactly five fights have been used; otherwise its
        // current state stays as it is.
        if (playerself.battleCountToday == 5)
        {
            buybtn.gameObject.SetActive(true);
        }

        // Comes after the unconditional activations above so that, with no cooldown, the countdown
        // and reset button end up hidden.
        if (cdf <= 0)
        {
            cdtime.gameObject.SetActive(false);
            resetbtn.gameObject.SetActive(false);
        }

    }
    public void OnRank(GameObject go)
    {
        // Rank view: fighters, the record popup and every fighter control, the buy button
        // included, are hidden while the rank list is built.
        fighters.SetActive(false);
        poprankpanel.gameObject.SetActive(true);
        poprankpanel.CreateRanklist();
        popfightrecordpanel.gameObject.SetActive(false);
        popfightrecordpanel.OnCls(null);
        cdtime.gameObject.SetActive(false);
        lefttimes.gameObject.SetActive(false);
        resetbtn.gameObject.SetActive(false);
        medalshopbtn.gameObject.SetActive(false);
        groupsetbtn.gameObject.SetActive(false);
        refreshbtn.gameObject.SetActive(false);

        buybtn.gameObject.SetActive(false);

    }
    public void OnRecord(GameObject go)
    {
        fighters.SetActive(false);
        poprankpanel.gameObject.SetActive(false);
        poprankpanel.OnCls();
        popfightrecordpanel.gameObject.SetActive(true);
        popfightrecordpanel.CreateRecordList();

        // Opening the records also tells the server to clear the arena member's video check state.
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.ArenaMember.GetID(), (int)GameArenaMember.MsgType.eMT_c2s_ClearArenaVideoCheckState, null);

        cdtime.gameObject.SetActive(false);
        lefttimes.gameObject.SetActive(false);
        resetbtn.gameObject.SetActive(false);
        medalshopbtn.gameObject.SetActive(false);
        groupsetbtn.gameObject.SetActive(false);
        refreshbtn.gameObject.SetActive(false);

        buybtn.gameObject.SetActive(false);
    }
    public void OnRole(GameObject go)
    {
        poprolepanel.gameObject.SetActive(true);
        // Writes the arena rule text into the popup's child named Label.
        poprolepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_arena;
    }
    public void OnMedalShop(GameObject go)
    {
        jjcshoppanel.SetAct(true);
        // The shop is activated first, then the static shop012 is set to 2.
        ShopPanel.shop012 = 2;
    }

    public void OnFight1(GameObject go)
    {
        popopponentpanel.gameObject.SetActive(true);
        popopponentpanel.InitInfo(0);
    }
    public void OnFight2(GameObject go)
    {
        popopponentpanel.gameObject.SetActive(true);
        popopponentpanel.InitInfo(1);
    }
    public void OnFight3(GameObject go)
    {
        popopponentpanel.gameObject.SetActive(true);
        popopponentpanel.InitInfo(2);
    }

    public void OnRefresh(GameObject go)
    {
        // The waiting UI shown here is hidden by OnOpponentAck, which redraws all three slots.
        Engine.ShowWaitingUI();
        //巡逻对手
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ArenaGetOpponent, null);
    }

    public void InitInfo(ArenaMemberInfo gam)
    {
        // The cooldown label and reset button are only hidden here; OnJJCBtn and the scene's
        // default state decide when they are shown.
        if (cdf <= 0)
        {
            cdtime.gameObject.SetActive(false);
            resetbtn.gameObject.SetActive(false);
        }
        playerrank.number = gam.rank;
        power.number = gam.fc();
        lefttimes.text = string.Format(DataSet.text("ui_fight_day_count_2"), 5 - gam.battleCountToday, 5);
        rankforrewards.text = string.Format(DataSet.text("ui_current_rank_day_1"), gam.rank);
        // Finds the reward band with arena[i-1].rank <= rank < arena[i].rank. For example, with
        // band ranks 1, 11 and 51, rank 20 matches at i = 2, so index is 1. A rank that matches no
        // band keeps index 0, and any rank of 10000 or more forces the last entry.
        int index = 0;
        for (int i = 1, imax = DataSet.arena.Count; i < imax; i++)
        {
            if (gam.rank >= DataSet.arena[i - 1].rank && gam.rank < DataSet.arena[i].rank)
            {
                index = i - 1;
            }
            if (gam.rank >= 10000)
            {
                index = imax - 1;
            }
        }
        int showdaimond = DataSet.arena[index].diamond;
        int showgold = DataSet.arena[index].gold;
        int showmedal = DataSet.arena[index].medal;
        int itemicon = DataSet.arena[index].item;
        int itemnumber = DataSet.arena[index].number;


        rewards[0].text = string.Format("{0}", showdaimond);
        rewards[1].text = string.Format("{0}", showgold);
        // A zero medal reward hides its icon instead of showing 0; the item reward below works the
        // same way.
        if (showmedal == 0)
        {
            rewardimage[2].SetActive(false);
        }
        else
        {
            rewards[2].text = string.Format("{0}", showmedal);
        }

        if (itemnumber == 0)
        {
            rewardimage[3].SetActive(false);
        }
        else
        {
            // The item icon comes from the item table entry for the band's item id.
            rewardimage[3].GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(itemicon).icon);
            rewards[3].text = string.Format("{0}", itemnumber);
        }


        // Buying is offered only when all five fights are used and no cooldown runs; the reset
        // button is then hidden, since there is nothing to reset.
        if (gam.battleCountToday == 5 && cdf <= 0)
        {
            resetbtn.gameObject.SetActive(false);
            buybtn.gameObject.SetActive(true);
        }
        else
        {
            buybtn.gameObject.SetActive(false);
        }

        lefttimes.text = string.Format(DataSet.text("ui_fight_day_count_2"), 5 - gam.battleCountToday, 5);

        //购买竞技场次数
        vipbuycut.text = string.Format(DataSet.text("ui_bct_2"), DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).aren_buy_num - GamePlayer.LocalPlayer.buyAreanFightNum, DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).aren_buy_num);

    }

    /// <summary>
    /// Orders by ascending rank number, so after sorting opponent[0] has the lowest rank value.
    /// </summary>
    public int sortopp(ArenaMemberInfo a, ArenaMemberInfo b)
    {
        if (a.rank > b.rank) { return 1; }
        else if (a.rank < b.rank) { return -1; }
        else if (a.rank == b.rank) { return 0; }
        return 0;
    }
    public void resetgroup()
    {
        // Passing 0 blanks each of the fifteen slots before new opponents are drawn.
        for (int i = 0; i < 5; ++i)
        {
            p1[i].SmallRobotInfo(0);
            p2[i].SmallRobotInfo(0);
            p3[i].SmallRobotInfo(0);
        }
    }
    public void GroupShow(int op)
    {
        // Fills only the row for op from opponent[op]; card slots that are null keep their blanked
        // state, and every slot shows the opponent's level. It needs opponent to hold at least op
        // + 1 entries and each cards array to hold five.
        for (int i = 0; i < 5; ++i)
        {
            if (op == 0)
                if (opponent[0] != null && opponent[0].cards[i] != null)
                    p1[i].SmallRobotInfo(DataSet.GetCard(opponent[0].cards[i].baseId).icon1, opponent[0].cards[i].star, DataSet.GetCard(opponent[0].cards[i].baseId).quality, opponent[0].level);
            if (op == 1)
                if (opponent[1] != null && opponent[1].cards[i] != null)
                    p2[i].SmallRobotInfo(DataSet.GetCard(opponent[1].cards[i].baseId).icon1, opponent[1].cards[i].star, DataSet.GetCard(opponent[1].cards[i].baseId).quality, opponent[1].level);
            if (op == 2)
                if (opponent[2] != null && opponent[2].cards[i] != null)
                    p3[i].SmallRobotInfo(DataSet.GetCard(opponent[2].cards[i].baseId).icon1, opponent[2].cards[i].star, DataSet.GetCard(opponent[2].cards[i].baseId).quality, opponent[2].level);
        }
    }
    //对手站位
    public void InitOpponent()
    {
        // All three slots are hidden first, so when fewer than three opponents arrive, the extra
        // slots stay hidden.
        opponentinfo[0].SetActive(false);
        opponentinfo[1].SetActive(false);
        opponentinfo[2].SetActive(false);
        if (opponent.Count != 0)
        {
            opponent.Sort(new Comparison<ArenaMemberInfo>(sortopp));
        }
        // Slot i shows opponent[i]; the UI arrays have room for three opponents.
        for (int i = 0, imax = opponent.Count; i < imax; ++i)
        {
            if (opponent[i] != null)
            {
                opponentinfo[i].SetActive(true);
                ArenaMemberInfo sm = opponent[i];
                bodyimage[i].mainTexture = ResourceManager.LoadIcon(sm.icon);
                bodylevel[i].number = sm.level;
                bodyname[i].text = sm.name;
                bodyrank[i].number = sm.rank;
                bodypower[i].number = sm.fc();
				
                GroupShow(i);
            }
        }
    }
    //获取对手阵容
    public void OnOpponentAck(Msg msg)
    {
        // Hides the waiting UI shown by Start or OnRefresh.
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_GetOpponentAck alist = msg.BodyToObject<GameWorld.Msg_s2c_GetOpponentAck>();

        // Dropping the null entries keeps the opponent indexes contiguous, so slot i and fight
        // button i refer to the same opponent.
        List<ArenaMemberInfo> list = new List<ArenaMemberInfo>();
        for (int i = 0; i < alist.opponents.Length; i++)
        {
            if (alist.opponents[i] != null)
            {
                list.Add(alist.opponents[i]);
            }
        }
        opponent = list;
        // The rows are blanked before redrawing, so cards from a previous opponent set do not
        // remain in slots the new set leaves empty.
        resetgroup();
        InitOpponent();

    }

    public void OnRankAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_GetRank logack = msg.BodyToObject<GameWorld.Msg_s2c_GetRank>();
        rank = logack.data;
    }
    public void OnRecordAck(Msg msg)
    {

    }

    /// <summary>
    /// Blanks all five slots, so when the new cards array is shorter or has null entries, values
    /// from the previous reply do not remain.
    /// </summary>
    void clear_arrays()
    {
        for (int i = 0; i < 5; ++i)
        {
            icon[i] = "";
            stat[i] = 0;
            quality[i] = 0;
            lv[i] = 0;
            lo_id[i] = 0;
            s_name[i] = "";
        }
    }

    public void OnJJCPlayerInfoAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_GetArenaAck arenaack = msg.BodyToObject<GameWorld.Msg_s2c_GetArenaAck>();

        playerself = arenaack.arenaMember;

        clear_arrays();

        // Slot i copies card i's icon, name, star, quality, level and id; a null card leaves its
        // slot blank.
        for (int i = 0; i < playerself.cards.Length; ++i)
        {
            if (playerself.cards[i] != null)
            {
                CardInfo cards1 = playerself.cards[i];
                UnityEngine.Debug.Log(i);
                UnityEngine.Debug.Log(cards1.id);
                UnityEngine.Debug.Log(DataSet.GetCard(cards1.baseId).icon1);
                icon[i] = DataSet.GetCard(cards1.baseId).icon1;
                s_name[i] = DataSet.GetCard(cards1.baseId).name;
                stat[i] = cards1.star;
                quality[i] = DataSet.GetCard(cards1.baseId).quality;
                lv[i] = cards1.level;
                lo_id[i] = cards1.id;
                ps_fc += cards1.fc;
            }
        }

        // The new cooldown and a zeroed timer must be set together, or Update would subtract the
        // time elapsed under the old cooldown.
        cdf = playerself.battleCD;
        time = 0;
        InitInfo(playerself);

    }

    // 设置战斗用卡组
    public void SetGroupAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_ChangeBattleGroupAck setgack = msg.BodyToObject<GameWorld.Msg_s2c_ChangeBattleGroupAck>();
        // A positive result closes the group popup and asks for arena info again to load the new
        // lineup; any other result opens a dialog with the literal text null.
        if (setgack.result > 0)
        {
            PopSetGroupPanel.Close();
            //请求新的阵容信息
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetArenaInfo, null);
        }
        else
        {
            UIDialog.Open("null");
        }

    }

    void OnDestroy()
    {
        // Clears the static reference, so the next Open creates a fresh panel instead of returning
        // a destroyed one.
        Instance = null;
    }

    /// <summary>
    /// Returns the open panel if there is one; otherwise it instantiates the UIJJCPanel prefab
    /// under the UI root and keeps its UIJJC component.
    /// </summary>
    public static UIJJC Open()
    {
        if (Instance != null)
            return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UIJJCPanel") as GameObject).GetComponent<UIJJC>();
        return Instance;
    }

    /// <summary>
    /// Does nothing when no panel is open; otherwise it destroys the panel and clears Instance.
    /// </summary>
    public static void Close()
    {
        if (Instance == null)
            return;
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }

    public static UIJJC Instance = null;
}
