/*
 * Shows the top-up screen: one row per configured order, VIP progress, and the gold and diamond
 * labels. panel1 holds the orders and panel2 the VIP rewards. Buying runs in two steps: a row
 * click stores the order id and asks the server whether the order may be placed, then
 * OnCanPlaceOrderAck passes that stored id to SDK.Pay on success. OnPlaceOrderAck refreshes the
 * VIP display when no error comes back. Open and Close keep one panel through the static Instance.
 */
using UnityEngine;
using static GamePlayer;

public class TopUpPanel : MonoBehaviour {
    public BitmapFont viplevel;
    public BitmapFont vipnext;
    public GameObject vipnet;
    public UISprite vipbar;
    public UILabel vipexp;
    public UILabel vipleavetoup;

    public UIOrder orderPrefab;
    public UITable orderTable;

    public UIImageButton backbtn;
    public UIImageButton vipprizebtn;
    /// <summary>
    /// Static panel selector that Start reads: 1 opens on the VIP reward panel and 0 on the orders.
    /// OnBack sets it back to 0.
    /// </summary>
    public static int pl = 0;
    public UILabel gold;
    public UILabel diamond;
    public UIButton addgold;
    public UIButton adddiamond;
    private string str = string.Empty;

    public GameObject panel1;
    public GameObject panel2;
    public UILabel title;

    private int topupnum;

    int buying_order_id = 0;
    /// <summary>
    /// Static, so it still holds the clicked order when the server's ack arrives, and SDK.Pay
    /// receives it. A second click before the ack replaces it.
    /// </summary>
    static int order_id = 0;
    public static int overTimeCount;

    void Start() {
        UIEventListener.Get(addgold.gameObject).onClick = Onaddgold;
        UIEventListener.Get(adddiamond.gameObject).onClick = Onadddiamond;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(vipprizebtn.gameObject).onClick = OnVipPrize;

       
        TopupInfo();

        // Row flags depend on position. The first row shows none. Rows 2 to 6 show doubleFlag when
        // pay_item_count[id - 1] is 0 and zengsong when it is above 0. Rows 7 and 8 show tuijian,
        // and rows from the ninth on keep the prefab's flags. Order ids must therefore start at 1
        // and stay within pay_item_count.
        for (int i = 0; i < DataSet.order.Count; i++) {
            UIOrder newOrder = NGUITools.AddChild(orderTable.gameObject, orderPrefab.gameObject).GetComponent<UIOrder>();
            newOrder.Init(DataSet.order[i]);
            //修正第一档>
            if (i == 0) {
                newOrder.doubleFlag.SetActive(false);
                newOrder.tuijian.SetActive(false);
                newOrder.zengsong.SetActive(false);
            }
            //2,3,4,5,6档
            if (i > 0 && i < 6) {
                newOrder.doubleFlag.SetActive(LocalPlayer.pay_item_count[DataSet.order[i].id - 1] == 0);
                newOrder.tuijian.SetActive(false);
                newOrder.zengsong.SetActive(LocalPlayer.pay_item_count[DataSet.order[i].id - 1] > 0);
            }
            //7,8档
            if (i == 6 || i == 7) {
                newOrder.doubleFlag.SetActive(false);
                newOrder.tuijian.SetActive(true);
                newOrder.zengsong.SetActive(false);
            }
            UIEventListener.Get(newOrder.gameObject).onClick = OnPlaceOrder;
        }

        // ShowOrderPanel runs first, and the pl check may then switch to panel2. Only that check
        // sets the title.
        ShowOrderPanel();
        if (pl == 0) {
            title.text = DataSet.text("ui_czzx");
            panel2.SetActive(false);
            panel1.SetActive(true);
        }
        if (pl == 1) {
            title.text = DataSet.text("ui_vip_reward_day");
            panel2.SetActive(true);
            panel1.SetActive(false);
        }
    }

    void OnPlaceOrder(GameObject go) {
        order_id = go.GetComponent<UIOrder>().order.id;
        GameWorld.Msg_c2s_iosCanPlaceOrder msg = new GameWorld.Msg_c2s_iosCanPlaceOrder();
        msg.order_id = go.GetComponent<UIOrder>().order.id;
        buying_order_id = msg.order_id;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_iosCanPlaceOrder, msg);
        Engine.ShowWaitingUI();
    }

    public void OnCanPlaceOrderAck(Msg msg) {
        Engine.HideWaitingUI();
        var ackMsg = msg.BodyToObject<GameWorld.Msg_s2c_iosCanPlaceOrderAck>();
        if (ackMsg.result) {
            SDK.Pay(order_id);
        }
        else {
            UIDialog.Open(DataSet.text("ui_no_need_buy"));
        }
    }

    public void OnPlaceOrderAck(Msg msg) {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_PlaceOrderAck msgAck = msg.BodyToObject<GameWorld.Msg_s2c_PlaceOrderAck>();
        // A nonempty error string is mapped through GetErrorString. Otherwise only the VIP bar and
        // money labels are refreshed.
        if (!string.IsNullOrEmpty(msgAck.error)) {
            UIDialog.Open(DataSet.GetErrorString(msgAck.error));
        }
        else {
            TopupInfo();
        }
    }

    void Update() {

    }

    public void UpdateMoney() {
        string goldcount = LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), LocalPlayer.gold / 10000) : LocalPlayer.gold.ToString();
        if (gold.text != goldcount)
            iTween.ShakeScale(gold.gameObject, iTween.Hash("amount", new Vector3(2.0f, 2.0f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (diamond.text != LocalPlayer.diamond.ToString())
            iTween.ShakeScale(diamond.gameObject, iTween.Hash("amount", new Vector3(2.0f, 2.0f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        gold.text = goldcount;
        diamond.text = LocalPlayer.diamond.ToString();
    }

    public void ShowOrderPanel() {
        panel2.SetActive(false);
        panel1.SetActive(true);
        orderTable.Reposition();
        TopupInfo();
    }

    public void ShowVipRewardPanel() {
        panel2.SetActive(true);
        panel1.SetActive(false);
    }

    public void Onaddgold(GameObject go) {

    }

    public void Onadddiamond(GameObject go) {

    }

    public void TopupInfo() {
        // Below the top level, the bar shows progress toward the current level's diamond total:
        // 300 of 1000 gives a fill of 0.3 and 700 still needed. At the last level in DataSet.vip,
        // the bar is full and the next-level objects are hidden.
        if (LocalPlayer.vipLevel < DataSet.vip.Count - 1) {

            vipbar.fillAmount = (float)LocalPlayer.vipExp / (float)DataSet.GetVip(LocalPlayer.vipLevel).diamond;
            vipexp.text = string.Format("[ffff00]{0}/{1}", LocalPlayer.vipExp, DataSet.GetVip(LocalPlayer.vipLevel).diamond);

            int needexp = DataSet.GetVip(LocalPlayer.vipLevel).diamond - LocalPlayer.vipExp;
            vipleavetoup.text = string.Format(DataSet.text("ui_buy_more_to_get_1"), needexp);
        } else {
            vipbar.fillAmount = 1;
            vipexp.text = DataSet.text("ui_max_vip");
            vipleavetoup.gameObject.SetActive(false);
            vipnet.SetActive(false);
        }
        viplevel.number = LocalPlayer.vipLevel;
        vipnext.number = LocalPlayer.vipLevel + 1;

        string goldcount = LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), LocalPlayer.gold / 10000) : LocalPlayer.gold.ToString();
        gold.text = goldcount;
        diamond.text = LocalPlayer.diamond.ToString();
    }

    public void OnBack(GameObject go) {
        // Sends CheckNewInfo with no body before returning to the main table, and resets pl so the
        // next Open starts on the orders.
        Engine.ShowWaitingUI();
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_CheckNewInfo, null);
        pl = 0;
        Close();
        MainTable.Open();
    }

    public void OnVipPrize(GameObject go) {
        title.text = DataSet.text("ui_vip_reward_day");
        panel1.SetActive(false);
        panel2.SetActive(true);
    }

    public static TopUpPanel Instance;

    void OnDestroy() {
        Instance = null;
    }

    public static TopUpPanel Open() {
        if (Instance != null)
            return Instance;

        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject
            , UIManager.Instance.UIList[26]
            ).GetComponent<TopUpPanel>();
        // The receipt check runs only when a new panel is created, not when an already open one is
        // returned.
        PureSingleton<MyIAP>.instance.CheckIAPReceipt();

        return Instance;
    }

    public static void Close() {
        if (Instance == null)
            return;
        Destroy(Instance.gameObject);
        Instance = null;
    }
}
