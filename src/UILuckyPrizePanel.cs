/*
 * Drives a lucky-draw screen. Start builds the prize showcase grid and asks the server for draw
 * info, and OnLuckyChouJiangInfoAck fills the pool, the half-price count, the prices and the
 * luckier log. The one-draw and ten-draw buttons send draw type 0 or 1 after a 2-second machine
 * animation when the diamond check passes, or at once otherwise. Each draw ack restores the
 * machine and asks for the info again, so labels refresh through the same info handler. A separate
 * request fills the player's own log popup. A single instance lives in the static Instance.
 */
using UnityEngine;




public class UILuckyPrizePanel : MonoBehaviour
{
    public UIImageButton rulebtn;
    public UILabel acttime;
    public UIImageButton buyone;
    public UIImageButton buyten;
    public GameObject father;
    public GameObject son;
    public UIImageButton backbtn;
    public UIImageButton mybuylog;

    public UILabel gold;
    public UILabel diamond;

    /// <summary>
    /// Text built from the daily half-price limit minus today's half-price draws.
    /// </summary>
    public UILabel halfbuycount;//半价购买剩余次数

    public UILabel acttimeshow;
    public UILabel superegg_diamond;

    /// <summary>
    /// price[0] is the single draw and price[1] is the ten draw.
    /// </summary>
    public UILabel[] price;//价格

    public GameObject machinebase;
    public GameObject machineanimation;

    public UILabel luckierlogs;



    public PopRolePanel rulepanel;

    public UILabel logs;
    public GameObject bubble;

    public PopChouJiangLogs mylogspanel;

    public static UILuckyPrizePanel Instance;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(rulebtn.gameObject).onClick = OnRules;
        UIEventListener.Get(buyone.gameObject).onClick = OnOne;
        UIEventListener.Get(buyten.gameObject).onClick = OnTen;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(mybuylog.gameObject).onClick = OnLogs;
        CreateItemsToShow();

        Engine.ShowWaitingUI();
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetLuckyChouJiangInfo, null);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnLuckyChouJiangInfoAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_GetLuckyChouJiangInfoAck ack = msg.BodyToObject<GameWorld.Msg_s2c_GetLuckyChouJiangInfoAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            superegg_diamond.text = string.Format("{0}", ack.storeDiamond);
            // The remaining count is the world limit minus today's count. For example, a limit of
            // 3 with 1 used shows 2.
            halfbuycount.text = string.Format(DataSet.text("ui_half_count_1"), DataSet.world.choujiang_max_half_diamond_count - GamePlayer.LocalPlayer.onsale_choujiang_count_today);
            // While any half-price draws remain, the single price is half the base cost in green.
            // For example, a base of 100 shows 50. At zero remaining, the full base cost is shown.
            price[0].text = (DataSet.world.choujiang_max_half_diamond_count - GamePlayer.LocalPlayer.onsale_choujiang_count_today) != 0 ? (string.Format("[00ff00]{0}", DataSet.world.luckyprize_choujiang_diamond / 2)) : (DataSet.world.luckyprize_choujiang_diamond.ToString());
            UpdateMoney();
            luckierlogs.text = "";
            if (ack.Luckiers_logs != null)
            {
                Debug.Log(ack.Luckiers_logs.Count);
                for (int i = 0; i < ack.Luckiers_logs.Count; i++)
                {
                    // Each log entry is put on its own line, and the collider is resized so the
                    // taller label keeps scrolling over its full height.
                    luckierlogs.text += ack.Luckiers_logs[i] + '\n';
                    luckierlogs.GetComponent<UIWidget>().ResizeCollider();
                }
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }

    }



    public void OnRules(GameObject go)
    {
        rulepanel.gameObject.SetActive(true);
        rulepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_Lucky_ChouJiang;
    }

    /// <summary>
    /// The cost tested matches the displayed single price: half the base while half-price draws
    /// remain, full otherwise. The draw request is sent in every case. Only when the check passes
    /// is the machine animation played for 2 seconds before the request.
    /// </summary>
    public void OnOne(GameObject go)
    {
        Engine.ShowWaitingUI();
        if (DataSet.world.choujiang_max_half_diamond_count - GamePlayer.LocalPlayer.onsale_choujiang_count_today != 0)
        {
            if(Commom.EnoughDiamond(DataSet.world.luckyprize_choujiang_diamond/2))
            {
                machinebase.SetActive(false);
                machineanimation.SetActive(true);
                Invoke("choujiang0", 2f);
            }
            else
            {
                Invoke("choujiang0", 0f);
            }
            
        }
        else
        {           
            if (Commom.EnoughDiamond(DataSet.world.luckyprize_choujiang_diamond))
            {
                machinebase.SetActive(false);
                machineanimation.SetActive(true);
                Invoke("choujiang0", 2f);
            }
            else
            {
                Invoke("choujiang0", 0f);
            }
        }
        
        
    }
    /// <summary>
    /// Invoked by name from OnOne, so renaming it requires changing the Invoke string too.
    /// </summary>
    public void choujiang0()
    {
        GameWorld.Msg_c2s_LuckyChouJiang getmsg = new GameWorld.Msg_c2s_LuckyChouJiang();
        getmsg.type = 0;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_LuckyChouJiang, getmsg);
    }

    public void choujiang1()
    {
        GameWorld.Msg_c2s_LuckyChouJiang getmsg = new GameWorld.Msg_c2s_LuckyChouJiang();
        getmsg.type = 1;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_LuckyChouJiang, getmsg);
    }

    public void OnTen(GameObject go)
    {
        Engine.ShowWaitingUI();
        // The ten-draw check uses nine times the base cost, matching the price[1] label.
        if (Commom.EnoughDiamond(DataSet.world.luckyprize_choujiang_diamond*9))
        {
            machinebase.SetActive(false);
            machineanimation.SetActive(true);
            Invoke("choujiang1", 2f);
        }
        else
        {
            Invoke("choujiang1", 0f);
        }
        
    }

    public void OnBack(GameObject go)
    {
        Close();
        MainTable.Open();
    }

    public void OnLogs(GameObject go)
    {
        Engine.ShowWaitingUI();
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetSelfChouJiangLogs, null);
    }

    /// <summary>
    /// 更新钻石金币
    /// </summary>
    public void UpdateMoney()
    {
        string goldstr = GamePlayer.LocalPlayer.gold > 1000000 ? (string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000)) : GamePlayer.LocalPlayer.gold.ToString();
        gold.text = goldstr;
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
    }



    /// <summary>
    /// 生产可显示物品
    /// </summary>
    public void CreateItemsToShow()
    {

        int leng = DataSet.world.luckychoujiang_item_show.Length;

        for (int i = 0; i < leng; i++)
        {
            CallProps cp = NGUITools.AddChild(father, son).GetComponent<CallProps>();
            // Lays items out in rows of four, 90 units apart across and 70 down. For example, i =
            // 5 lands at (-45, -35) in the second row.
            cp.transform.localPosition = new Vector3(-135 + (i % 4) * 90, 35 - (i / 4) * 70, 0);
            cp.propsnum.gameObject.SetActive(false);
            cp.transform.localScale = new Vector3(0.6f, 0.6f, 1f);

            cp.index = DataSet.world.luckychoujiang_item_show[i];
            Debug.Log(cp.index);
            cp.PropsInfo();
        }
        // The active period is built from the world config's start and end times in green.
        acttimeshow.text = string.Format("[00ff00]{0}——{1}", DataSet.world.luckyprize_start_time, DataSet.world.luckyprize_end_time);
        price[0].text = (DataSet.world.choujiang_max_half_diamond_count - GamePlayer.LocalPlayer.onsale_choujiang_count_today) != 0 ? (string.Format("[00ff00]{0}", DataSet.world.luckyprize_choujiang_diamond / 2)) : (DataSet.world.luckyprize_choujiang_diamond.ToString());
        price[1].text = string.Format("{0}", DataSet.world.luckyprize_choujiang_diamond * 9);
        UpdateMoney();

    }


    /// <summary>
    /// The draw result is not read here. The waiting UI stays up and the info request is sent
    /// again, and OnLuckyChouJiangInfoAck hides the waiting UI and refreshes the screen.
    /// </summary>
    public void OnLuckyChouJiangAck(Msg msg)
    {
        Engine.ShowWaitingUI();
        // Puts the static machine back after the animation shown while the draw request was
        // pending.
        machinebase.SetActive(true);
        machineanimation.SetActive(false);

        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetLuckyChouJiangInfo, null);
    }


    public void OnGetSelfChouJiangLogsAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_GetSelfChouJiangLogsAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_GetSelfChouJiangLogsAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            mylogspanel.gameObject.SetActive(true);
            mylogspanel.logs.text = "";
            // Resets the log popup's scroll panel to (0, -30) each time it opens, so it starts at
            // the top.
            NGUITools.AddMissingComponent<SpringPanel>(mylogspanel.transform.Find("Panel").gameObject).target = new Vector3(0, -30, 0);
            NGUITools.AddMissingComponent<SpringPanel>(mylogspanel.transform.Find("Panel").gameObject).enabled = true;

            for (int i = 0; i < ack.player_choujiang_logs.Count; i++)
            {
                mylogspanel.logs.text += ack.player_choujiang_logs[i] + '\n';
                mylogspanel.logs.GetComponent<UIWidget>().ResizeCollider();
            }

        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }

    }

    void OnDestroy()
    {
        // Clears the static reference when destroyed, so Open rebuilds the panel and does not
        // return a dead one.
        Instance = null;
    }

    public static UILuckyPrizePanel Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, (GameObject)Resources.Load("UILuckyPrizePanel")).GetComponent<UILuckyPrizePanel>();
        return Instance;
    }
    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }
        if (Instance != null)
        {
            GameObject.Destroy(Instance.gameObject);
            Instance = null;
        }
    }
}
