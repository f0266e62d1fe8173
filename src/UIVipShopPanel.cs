/*
 * Runs a shop screen backed by LocalPlayer.Shop4. VipShopInfo fills the money labels, the refresh
 * count and cost, and then rebuilds one CallVipGoods entry per good. Refresh asks for confirmation
 * before sending the request. OnFreshAck and OnBuyAck report the cost to analytics, reset it, and
 * redraw the goods and money. Open and Close keep the panel in the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIVipShopPanel : MonoBehaviour {

    public GameObject father;
    public GameObject son;

    public UILabel gold;
    public UILabel diamond;
    public UIImageButton backbtn;
    public UIImageButton refreshbtn;
    public UILabel rcount;
    public UILabel rcost;    
    /// <summary>
    /// Entries built by CreateGoods, kept so the next rebuild can destroy them first.
    /// </summary>
    private List<CallVipGoods> cvgobj = new List<CallVipGoods>();
    /// <summary>
    /// Refresh cost saved by VipShopInfo so OnFreshAck can report it; the ack then sets it back to
    /// 0.
    /// </summary>
    private static int rstVipCD = 0;

    void Start () {

        UIEventListener.Get(backbtn.gameObject).onClick = this.OnBack;
        UIEventListener.Get(refreshbtn.gameObject).onClick = OnRefresh;

        VipShopInfo();
    }

    void Update() {

    }

    public void OnBack(GameObject go)
    {
        Close();
        MainTable.Open();
    }

    private void OnConfirmBuy(string name)
    {
        // The dialog passes back the label of the chosen button, so only the OK text sends the
        // refresh.
        if (name == DataSet.text("ui_ok"))
        {
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop4.GetID(), (int)GameShop.MsgType.eMT_c2s_RefreshShop, null);
        }
        else
            return;
    }
    
    public void OnRefresh(GameObject go)
    {
        UIDialog.Open(DataSet.text("ui_refresh_vipshop_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, this.OnConfirmBuy);        
    }

    public void OnFreshAck(Msg msg)
    {
        GameShop.Msg_c2s_RefreshShopAck ack = msg.BodyToObject<GameShop.Msg_c2s_RefreshShopAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            TDGAItem.OnPurchase("VIP商城刷新", 1, rstVipCD);
            rstVipCD = 0;
            UIDialog.Open(DataSet.text("ui_fresh_success"));           
            VipShopInfo();
            UpdateMoney();
            diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }   
    }

    public void VipShopInfo()
    {
        refreshbtn.gameObject.SetActive(false);
        // The refresh button shows only at vipLevel 2 or above.
        if (GamePlayer.LocalPlayer.vipLevel >= 2)
        {
            refreshbtn.gameObject.SetActive(true);
        }
        // Above 1,000,000 gold the amount is divided by 10000 for the format text, so 2,500,000
        // becomes 250.
        string showvalue_gold = (GamePlayer.LocalPlayer.gold > 1000000) ? (string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000)) : GamePlayer.LocalPlayer.gold.ToString();
        gold.text = showvalue_gold;
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
        rcount.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.Shop4.refreshCountToDay, DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).reset_shop_count_everyday);
        // A VIP level with no daily refreshes shows no count at all.
        if (DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).reset_shop_count_everyday == 0)
        {
            rcount.text = string.Empty;
        }
        int count = GamePlayer.LocalPlayer.Shop4.refreshCountToDay;
        // Refresh counts past the table's end use the last cost.
        if (GamePlayer.LocalPlayer.Shop4.refreshCountToDay >= DataSet.world.shop_vip_refresh_cost.Length)
        {
            // For example, with a table of 4 costs and 6 refreshes made today, index 3 is used.
            count = DataSet.world.shop_vip_refresh_cost.Length - 1;
        }
        rstVipCD = DataSet.world.shop_vip_refresh_cost[count];
        this.rcost.text = string.Format("{0}", DataSet.world.shop_vip_refresh_cost[count]);  
        CreateGoods();
    }
    
    public void UpdateMoney()
    {
        string showvalue_gold =(GamePlayer.LocalPlayer.gold > 1000000)?(string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000)) : GamePlayer.LocalPlayer.gold.ToString();
        // The labels are compared before they are overwritten, so only an amount that changed
        // shakes.
        if(gold.text != showvalue_gold)
        {
            iTween.ShakeScale(gold.gameObject, iTween.Hash("amount", new Vector3(1.2f,1.2f,0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        }
        if (diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
        {
            iTween.ShakeScale(diamond.gameObject, iTween.Hash("amount", new Vector3(1.2f,1.2f,0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        }
        gold.text = showvalue_gold;
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
    }

    public void OnBuyAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameShop.Msg_c2s_BuyItemAck ack = msg.BodyToObject<GameShop.Msg_c2s_BuyItemAck>();
        if (string.IsNullOrEmpty(ack.error))
        {           
            // The cost recorded by PopBuyPanel is reported and then reset, so it is not counted
            // twice.
            TDGAItem.OnPurchase("VIP商城购买", 1, PopBuyPanel.costmoney);
            PopBuyPanel.costmoney = 0;
            UIDialog.Open(DataSet.text("ui_bss"));
            PopBuyPanel.Close();            
            CreateGoods();
            UpdateMoney();
            diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    public void Destroycvgobj()
    {
        if (cvgobj.Count != 0)
        {
            for(int i = 0; i < cvgobj.Count; i++)
            {
                GameObject.Destroy(cvgobj[i].gameObject);
            }
            cvgobj.Clear();
        }
    }
    public void CreateGoods()
    {
        Destroycvgobj();
        // One entry per slot in Shop4.goods, with sold[i] passed in so each entry knows whether it
        // has already been bought.
        int count = GamePlayer.LocalPlayer.Shop4.goods.Length;
        for(int i = 0; i < count; i++)
        {
            string name = string.Format("{0}X{1}", DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop4.goods[i]).itemId).name, DataSet.GetShop(GamePlayer.LocalPlayer.Shop4.goods[i]).number);
            string numberStr = DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop4.goods[i]).itemId).description;
            string icpnName = DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop4.goods[i]).itemId).icon;
            int diamond = DataSet.GetShop(GamePlayer.LocalPlayer.Shop4.goods[i]).diamond;
            bool cost = GamePlayer.LocalPlayer.Shop4.sold[i];
            int nm = DataSet.GetShop(GamePlayer.LocalPlayer.Shop4.goods[i]).number;
            CallVipGoods callvgInfo = NGUITools.AddChild(father, son).GetComponent<CallVipGoods>();
            // Entries are spaced 240 apart starting at −240: i = 0 at −240, i = 1 at 0, i = 2 at
            // 240.
            callvgInfo.transform.localPosition = new Vector3(240 * (i - 1), 0, 0);
            callvgInfo.GoodsInfo(name, numberStr, icpnName, diamond, cost, nm);
            callvgInfo.index = i;
            cvgobj.Add(callvgInfo);
        }
    }

    void OnDestroy()
    {
        // Resets the shared CallGoods.shoptype and clears Instance so the next Open builds a fresh
        // panel.
        CallGoods.shoptype = 0;
        Instance = null;
    }

    public static UIVipShopPanel Instance;
    public static UIVipShopPanel Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UIVipShopPanel") as GameObject).GetComponent<UIVipShopPanel>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
