/*
 * Shows one of four shops, chosen by the static shop012 (0–3). Each shop has its own goods array,
 * cell fill method, refresh cost table and dialog text. Start builds a CallGoods cell per item,
 * fills the gold, diamond and coin labels, shows the next refresh hour, and may open
 * CallSellPanel. A refresh goes through OnFresh, then a confirm dialog, then SendRefreshMsg
 * (message 2 to the shop object), and OnFreshAck redraws the cells and money. OnBuyAck and
 * OnSellItemAck handle the purchase and sale replies. Open and Close keep one static Instance.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 商店面板。
/// </summary>
public class ShopPanel : MonoBehaviour {

    /// <summary>
    /// Static, so it stays set after the panel is destroyed and must be set before Open. Values
    /// other than 0–3 create no cells.
    /// </summary>
    public static int shop012 = 0;

    public GameObject father;
    public GameObject son;

    public UIImageButton backbtn;//返回

    public UILabel coin;

    public UILabel refreshtime;

    /// <summary>
    /// Holds CallGoods cells in creation order, so cell i matches goods index i when Refresh reuses
    /// them.
    /// </summary>
    ArrayList CGObj = new ArrayList();

    public UIImageButton btnrefresh;

    //主角资产栏
    public UILabel gold;
    public UILabel diamond;

    public UIButton addgold;
    public UIButton adddiamond;
    // Use this for initialization
    public static ShopPanel Instance;

    void Start()
    {
        Creattemp();
        refreshtime.text = string.Empty;

        UIEventListener.Get(btnrefresh.gameObject).onClick = OnFresh;

        // Only when gold is assigned are the diamond label and the add buttons touched.
        if (gold != null)
        {
            string gs = (GamePlayer.LocalPlayer.gold > 1000000) ?
                string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) :
                GamePlayer.LocalPlayer.gold.ToString();
            gold.text = gs;
            diamond.text = GamePlayer.LocalPlayer.diamond.ToString();

            UIEventListener.Get(addgold.gameObject).onClick = Onaddgold;
            UIEventListener.Get(adddiamond.gameObject).onClick = Onadddiamond;
        }

        if (backbtn != null)
        {
            UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        }
        // The checks run in order and later matches overwrite earlier ones. If UIUnion and
        // UIVFighting both exist, vb is shown. With none of them present the label stays "0".
        if (coin != null)
        {
            coin.text = "0";

            if (UIJJC.Instance != null || UIPanelGroup.Instance != null)
            {
                coin.text = GamePlayer.LocalPlayer.medal.ToString();
            }
            if (UIUnion.Instance != null)
            {
                coin.text = GamePlayer.LocalPlayer.ub.ToString();
            }
            if (UIVFighting.Instance != null)
            {
                coin.text = GamePlayer.LocalPlayer.vb.ToString();
            }
        }

        timeshow();
        

        // Package counts for item ids 45, 46 and 47.
        int heroExps = GamePlayer.LocalPlayer.Package.ItemNumber(45);
        int stoneAs = GamePlayer.LocalPlayer.Package.ItemNumber(46);
        int stoneSs = GamePlayer.LocalPlayer.Package.ItemNumber(47);

        // The sell panel opens only in shop 0, and only when at least one of the three counts is
        // nonzero.
        if (shop012 == 0)
        {
            if (heroExps != 0 || stoneAs != 0 || stoneSs != 0)
            {
                CallSellPanel.Open(heroExps, stoneAs, stoneSs);
            }
        }
    }

    /// <summary>
    /// Takes the first configured hour later than the current hour, in array order. If none is
    /// later, it wraps to entry 0. With times {6,12,18}: at 13 it shows 18, at 12 it also shows 18
    /// because the test is strict, and at 20 it shows 6. The array must be non-empty.
    /// </summary>
    public void timeshow()
    {
        int nowTime = System.DateTime.Now.Hour;
        int[] refreshtime1 = DataSet.world.shop_refresh_times;
        for (int i = 0; i < refreshtime1.Length; i++)
        {
            if (nowTime < refreshtime1[i])
            {
                refreshtime.text = string.Format(DataSet.text("ui_next_fresh_time_1"), refreshtime1[i]);
                return;
            }
        }
                refreshtime.text = string.Format(DataSet.text("ui_next_fresh_time_1"), refreshtime1[0]);
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame so the coin label follows balance changes made elsewhere. It uses the
        // same order as Start, so the last matching source wins.
        if (coin != null)
        {
            if (UIJJC.Instance != null || UIPanelGroup.Instance != null)
            {
                //如果coin中value的值是否等于gp.medal.toString的值，如果不同的话就赋给coin.text.
                if (coin.text != GamePlayer.LocalPlayer.medal.ToString())
                {
                    coin.text = GamePlayer.LocalPlayer.medal.ToString();
                }
            }
            if (UIUnion.Instance != null)
            {
                if (coin.text != GamePlayer.LocalPlayer.ub.ToString())
                {
                    coin.text = GamePlayer.LocalPlayer.ub.ToString();
                }
            }
            if (UIVFighting.Instance != null)
            {
                if (coin.text != GamePlayer.LocalPlayer.vb.ToString())
                {
                    coin.text = GamePlayer.LocalPlayer.vb.ToString();
                }
            }
        }
    }

    public void OnBack(GameObject go)
    {
        // When opened from JJC, Union or VFighting, the panel is only hidden and keeps its cells
        // for SetAct(true).
        if (UIJJC.Instance != null)
        {
            this.SetAct(false);
            return;
        }
        if (UIUnion.Instance != null)
        {
            this.SetAct(false);
            return;
        }

        if (UIVFighting.Instance != null)
        {
            this.SetAct(false);
            return;
        }
        
        // From UIPanelGroup, the panel is destroyed and MainTable opened only if no MainTable
        // exists. Otherwise it is just hidden.
        if (UIPanelGroup.Instance != null)
        {
            if (MainTable.Instance == null)
            {
                Close();
                MainTable.Open();
            }
            else
            {
                this.SetAct(false);
            }
            return;
        }
        Close();
        MainTable.Open();

    }

    /// <summary>
    /// 增加金币。
    /// </summary>
    /// <param name="go">事件触发者</param>
    public void Onaddgold(GameObject go)
    {
    }

    /// <summary>
    /// 增加钻石。
    /// </summary>
    /// <param name="go">事件触发者</param>
    public void Onadddiamond(GameObject go)
    {
    }



    public void Creattemp()
    {
        if (shop012 == 0)
        {
            int len = GamePlayer.LocalPlayer.Shop0.goods.Length;
            Debug.Log(len);
            for (int i = 0; i < len; i++)
            {
                GameObject obj = NGUITools.AddChild(father, son);

                CallGoods call = obj.GetComponent<CallGoods>();
                // Cells fill two rows, column by column: column i/2, row i%2. For i=3 that gives x
                // = -290 + 290 = 0 and y = 100 - 190 = -90.
                call.transform.localPosition = new Vector3(-290 + (i / 2) * 290, 100 - (i % 2) * 190, 0);
                call.index = i;
                call.GoodsInfo();
                this.CGObj.Add(call);
            }

        }

        if (shop012 == 1)
        {
            int len = GamePlayer.LocalPlayer.Shop1.goods.Length;
            Debug.Log(len);
            for (int i = 0; i < len; i++)
            {
                GameObject obj = NGUITools.AddChild(father, son);

                CallGoods call = obj.GetComponent<CallGoods>();
                call.transform.localPosition = new Vector3(-290 + (i / 2) * 290, 100 - (i % 2) * 190, 0);
                call.index = i;
                call.GoodsInfo1();
                this.CGObj.Add(call);
            }
        }

        if (shop012 == 2)
        {
            int len = GamePlayer.LocalPlayer.Shop2.goods.Length;
            Debug.Log(len);
            for (int i = 0; i < len; i++)
            {
                GameObject obj = NGUITools.AddChild(father, son);

                CallGoods call = obj.GetComponent<CallGoods>();
                call.transform.localPosition = new Vector3(-290 + (i / 2) * 290, 100 - (i % 2) * 190, 0);
                call.index = i;
                call.GoodsInfo2();
                this.CGObj.Add(call);

            }
        }

        if (shop012 == 3)
        {
            int len = GamePlayer.LocalPlayer.Shop3.goods.Length;
            Debug.Log(len);
            for (int i = 0; i < len; i++)
            {
                GameObject obj = NGUITools.AddChild(father, son);

                CallGoods call = obj.GetComponent<CallGoods>();
                call.transform.localPosition = new Vector3(-290 + (i / 2) * 290, 100 - (i % 2) * 190, 0);
                call.index = i;
                call.GoodsInfo3();
                this.CGObj.Add(call);
            }
        }
    }

    public void Refresh()
    {

        // Nothing to update before Creattemp has made cells. The loops index CGObj by the current
        // goods count, so that count must not exceed the number of cells made.
        if (this.CGObj.Count == 0)
        {
            return;
        }
        if (shop012 == 0)
        {
            int leng = GamePlayer.LocalPlayer.Shop0.goods.Length;
            for (int i = 0; i < leng; i++)
            {
                CallGoods call = this.CGObj[i] as CallGoods;
                call.GoodsInfo();
            }
        }
        if (shop012 == 1)
        {
            int len = GamePlayer.LocalPlayer.Shop1.goods.Length;
            for (int i = 0; i < len; i++)
            {
                CallGoods call = this.CGObj[i] as CallGoods;
                call.GoodsInfo1();
            }
        }

        if (shop012 == 2)
        {
            int len = GamePlayer.LocalPlayer.Shop2.goods.Length;
            for (int i = 0; i < len; i++)
            {
                CallGoods call = this.CGObj[i] as CallGoods;
                call.GoodsInfo2();

            }
        }
        if (shop012 == 3)
        {
            int len = GamePlayer.LocalPlayer.Shop3.goods.Length;
            for (int i = 0; i < len; i++)
            {
                CallGoods call = this.CGObj[i] as CallGoods;
                call.GoodsInfo3();

            }
        }

    }

    public void OnFresh(GameObject go)
    {
        if (shop012 == 0)
        {
            int refreshcount;
            refreshcount = GamePlayer.LocalPlayer.Shop0.refreshCountToDay;
            // Today's refresh count indexes the cost table and is clamped to the last entry. With
            // costs {10,20,50} and a count of 5, index 2 is used, giving 50.
            if (GamePlayer.LocalPlayer.Shop0.refreshCountToDay >= DataSet.world.shop_item_refresh_cost.Length)
            {
                refreshcount = DataSet.world.shop_item_refresh_cost.Length - 1;
            }
            string msg = string.Format(DataSet.text("ui_cost_fresh_1"), DataSet.world.shop_item_refresh_cost[refreshcount]);
            // The dialog calls SendRefreshMsg with the label of the button that was pressed.
            UIDialog.Open(msg, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, SendRefreshMsg);

        }
        if (shop012 == 1)
        {
            int refreshcount;
            refreshcount = GamePlayer.LocalPlayer.Shop1.refreshCountToDay;
            if (GamePlayer.LocalPlayer.Shop1.refreshCountToDay >= DataSet.world.shop_union_refresh_cost.Length)
            {
                refreshcount = DataSet.world.shop_union_refresh_cost.Length - 1;
            }
            string msg = string.Format(DataSet.text("ui_cost_fresh_lmb_1"), DataSet.world.shop_union_refresh_cost[refreshcount]);
            UIDialog.Open(msg, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, SendRefreshMsg);

        }

        if (shop012 == 2)
        {
            int refreshcount;
            refreshcount = GamePlayer.LocalPlayer.Shop2.refreshCountToDay;
            if (GamePlayer.LocalPlayer.Shop2.refreshCountToDay >= DataSet.world.shop_arena_refresh_cost.Length)
            {
                refreshcount = DataSet.world.shop_arena_refresh_cost.Length - 1;
            }
            string msg = string.Format(DataSet.text("ui_cost_fresh_xz_1"), DataSet.world.shop_arena_refresh_cost[refreshcount]);
            UIDialog.Open(msg, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, SendRefreshMsg);

        }

        if (shop012 == 3)
        {
            int refreshcount;
            refreshcount = GamePlayer.LocalPlayer.Shop3.refreshCountToDay;
            if (GamePlayer.LocalPlayer.Shop3.refreshCountToDay >= DataSet.world.shop_def_refresh_cost.Length)
            {
                refreshcount = DataSet.world.shop_def_refresh_cost.Length - 1;
            }
            string msg = string.Format(DataSet.text("ui_cost_fresh_vb_1"), DataSet.world.shop_def_refresh_cost[refreshcount]);
            UIDialog.Open(msg, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, SendRefreshMsg);

        }

    }

    public void SendRefreshMsg(string name)
    {
        // The button label is compared with the localized OK text. Cancel, or any other label,
        // sends nothing.
        if (name == DataSet.text("ui_ok"))
        {
            if (shop012 == 0)
            {
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop0.GetID(),
                2, null);
            }

            if (shop012 == 1)
            {
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop1.GetID(),
                2, null);
            }
            if (shop012 == 2)
            {
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop2.GetID(),
                2, null);
            }
            if (shop012 == 3)
            {
                Debug.Log("v作战商城刷新");
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop3.GetID(),
                2, null);
            }
        }

        if (name == DataSet.text("ui_cancel"))
        {
            return;
        }
    }

    public void SetAct(bool b)
    {
        // Activating the panel first redraws the existing cells from current shop data.
        if (b)//act up
        {
            Refresh();
        }
        else//actdown
        {


        }

        gameObject.SetActive(b);
    }

    public void OnBuyAck(Msg msg)
    {
        Engine.HideWaitingUI();

        GameShop.Msg_c2s_BuyItemAck ack =
            msg.BodyToObject<GameShop.Msg_c2s_BuyItemAck>();
        // Result 1 is success, and 0 shows the not-enough-money dialog. Any other value only hides
        // the waiting UI.
        if (ack.result == 1)
        {
            // When costindex is 1, the purchase is reported to TDGAItem with costmoney, and
            // costmoney is then reset to 0 so it is not reported twice.
            if (PopBuyPanel.costindex == 1)//钻石消耗
            {
                TDGAItem.OnPurchase("商城购买", 1, PopBuyPanel.costmoney);
                PopBuyPanel.costmoney = 0;
            }

            // The popup closes first, then the cells and money labels are redrawn.
            PopBuyPanel.Close();
            Refresh();
            Refreshgd();

            if (shop012 == 1)
            {
                coin.text = GamePlayer.LocalPlayer.ub.ToString();
            }

            if (shop012 == 2)
            {
                if (UIJJC.Instance != null)
                {
                    coin.text = GamePlayer.LocalPlayer.medal.ToString();
                }
            }

            if (shop012 == 3)
            {
                if (UIVFighting.Instance != null)
                {
                    coin.text = GamePlayer.LocalPlayer.vb.ToString();
                }
            }
        }
        else if (ack.result == 0)
        {
            UIDialog.Open(DataSet.text("ui_money_less")
                , null
                , null);
        }
    }

    public void Refreshgd()
    {

        if (shop012 == 0)
        {
            // Uses the same abbreviation above 1,000,000 as Start, and shakes a label only when
            // its text would change.
            string gs = (GamePlayer.LocalPlayer.gold > 1000000) ?
           string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) : GamePlayer.LocalPlayer.gold.ToString();

            if (gold.text != gs)
            {
                iTween.ShakeScale(gold.gameObject,
            iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
            }
            if (diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
            {
                iTween.ShakeScale(diamond.gameObject,
            iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
            }

            gold.text = gs;
            diamond.text = GamePlayer.LocalPlayer.diamond.ToString();

        }

        // For shops 1–3 only the coin label is rewritten, with no shake.
        if (shop012 == 1)
        {
            coin.text = GamePlayer.LocalPlayer.ub.ToString();
        }

        if (shop012 == 2)
        {
            coin.text = GamePlayer.LocalPlayer.medal.ToString();
        }

        if (shop012 == 3)
        {
            coin.text = GamePlayer.LocalPlayer.vb.ToString();
        }
    }

    public void OnFreshAck(Msg msg)
    {
        GameShop.Msg_c2s_RefreshShopAck ack =
           msg.BodyToObject<GameShop.Msg_c2s_RefreshShopAck>();
        // An empty error string means the refresh succeeded.
        if (string.IsNullOrEmpty(ack.error))
        {
            Refresh();
            Refreshgd();
            Debug.Log("v作战商城刷新返回1");

            if (shop012 == 1)
            {
                coin.text = GamePlayer.LocalPlayer.ub.ToString();
            }

            if (shop012 == 2)
            {
                coin.text = GamePlayer.LocalPlayer.medal.ToString();
            }

            if (shop012 == 3)
            {
                Debug.Log("v作战商城刷新返回2");
                coin.text = GamePlayer.LocalPlayer.vb.ToString();
            }
        }
        
        else if (ack.result == 0)
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error)
                , null
                , null);
        }
    }

    /// <summary>
    /// 出售道具返回
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnSellItemAck(Msg msg)
    {
        Engine.HideWaitingUI();

        // On result 1, it confirms the sale, updates the money labels and closes the sell panel.
        // Other results only hide the waiting UI.
        GamePlayer.Msg_s2c_SellItemAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_SellItemAck>();
        if (ack.result == 1)
        {
            UIDialog.Open(DataSet.text("ui_sale_success"),
                null,
                null);

            Refreshgd();
            CallSellPanel.Close();
        }
    }

    void OnDestroy()
    {
        // Resets CallGoods.shoptype to 0 and clears Instance, so the next Open builds a new panel.
        CallGoods.shoptype = 0;
        Instance = null;
    }

    public static ShopPanel Open()
    {
        //判断本面板是否存在，存在直接返回
        if (Instance != null) return Instance;
        // Returns the existing panel if there is one. Otherwise it loads the "ShopPanel" prefab
        // from Resources and attaches it under the UI root.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("ShopPanel") as GameObject).GetComponent<ShopPanel>();
        return Instance;
    }
    /// <summary>
    /// 关闭本面板。
    /// </summary>
    public static void Close()
    {
        // Does nothing when no panel is open.
        if (Instance == null) return;
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
