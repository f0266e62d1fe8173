/*
 * Purchase confirmation popup driven by static fields the caller fills before Open: id, indexshop,
 * costindex, costmoney and num. Start reads them once through InfoInit. OnBuy checks the matching
 * balance and sends a buy request to the shop chosen by CallGoods.shoptype and by which shop
 * panels are open. Close resets all five fields to zero, and the purchase result is handled
 * outside this class, e.g. by DiamondShopPanel.OnBuyAck.
 */
using UnityEngine;

public class PopBuyPanel : MonoBehaviour
{
    public UIImageButton btnback;
    public UIImageButton btnbuy;
    public UITexture image;
    public UILabel eqname;
    public UILabel eqnum;
    public GameObject[] atrbtobj;
    public UILabel[] attribute;
    public UILabel eqdescription;
    public UISprite[] costtype;
    public UILabel[] cost;
    public static int id = 0;
    public static int indexshop = 0;
    /// <summary>
    /// Index into costtype and cost that selects which currency sprite and label InfoInit shows;
    /// the funds checks treat 0 as gold and 1 as diamond.
    /// </summary>
    public static int costindex = 0;
    public static int costmoney = 0;
    public static int num = 0;

    public static PopBuyPanel Instance;

    void Start()
    {
        InfoInit();
        UIEventListener.Get(btnback.gameObject).onClick = this.OnBack;
        UIEventListener.Get(btnbuy.gameObject).onClick = this.OnBuy;
    }
    void Update()
    {

    }

    public void OnBack(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Dialog callback that compares the pressed button's text: OK leaves this popup for the
    /// gold-buying panel, and cancel does nothing.
    /// </summary>
    public void GoToBuyGold(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            Close();
            BuyAttentionPanel.type = 0;
            BuyAttentionPanel.Open();
        }
        if (name == DataSet.text("ui_cancel"))
        {
            return;
        }
    }

    /// <summary>
    /// Same pattern, but OK also closes both shop panels and opens top-up.
    /// </summary>
    public void GoToBuyDiamond(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            Close();
            ShopPanel.Close();
            UIVipShopPanel.Close();
            TopUpPanel.Open();
        }
        if (name == DataSet.text("ui_cancel"))
        {
            return;
        }
    }

    public void OnBuy(GameObject go)
    {
        //检查钱是否足够

        if (CallGoods.shoptype == 0 && costindex == 1 && costmoney > GamePlayer.LocalPlayer.diamond)
        {
            // Shop 0 priced in diamonds: OK in this dialog leads to top-up through GoToBuyDiamond.
            UIDialog.Open(DataSet.text("ui_nls_less_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, this.GoToBuyDiamond);
            return;
        }

        if (CallGoods.shoptype == 0 && costindex == 0 && costmoney > GamePlayer.LocalPlayer.gold)
        {
            UIDialog.Open(DataSet.text("ui_jb_less_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, this.GoToBuyGold);
            return;
        }
  
        // While the diamond shop is open the price is compared with kn, whatever shoptype holds.
        if (DiamondShopPanel.Instance != null && costmoney > GamePlayer.LocalPlayer.kn)
        {
            UIDialog.Open(DataSet.text("ui_kn_less"), null, null);
            return;
        }

        // The waiting UI stays up until an ack handler hides it, as DiamondShopPanel.OnBuyAck
        // does.
        Engine.ShowWaitingUI();
        GameShop.Msg_c2s_BuyItem req = new GameShop.Msg_c2s_BuyItem();
        req.index = indexshop;
        // Branch order matters: shop 0 is used only when no VIP shop panel is open, an open VIP
        // shop panel takes precedence over the diamond shop, and shoptype -1 from DiamGoods falls
        // through to the last branches.
        if (CallGoods.shoptype == 0 && UIVipShopPanel.Instance == null)
        {
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop0.GetID(), (int)GameShop.MsgType.eMT_c2s_BuyItem, req);
        }
        else if (CallGoods.shoptype == 1)
        {
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop1.GetID(), (int)GameShop.MsgType.eMT_c2s_BuyItem, req);
        }
        else if (CallGoods.shoptype == 2)
        {
            Commom.Debug(string.Format("商场3", new object[0]));
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop2.GetID(), (int)GameShop.MsgType.eMT_c2s_BuyItem, req);
        }
        else if (CallGoods.shoptype == 3)
        {
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop3.GetID(), (int)GameShop.MsgType.eMT_c2s_BuyItem, req);
        }
        else if (UIVipShopPanel.Instance != null)
        {
            //购买vip商品
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop4.GetID(), (int)GameShop.MsgType.eMT_c2s_BuyItem, req);
        }
        else if (DiamondShopPanel.Instance != null)
        {
            // Stored for the analytics in DiamondShopPanel.OnBuyAck; shoptype is set back to 0
            // after sending.
            DiamondShopPanel.baoshiid = id;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.Shop5.GetID(), (int)GameShop.MsgType.eMT_c2s_BuyItem, req);
            CallGoods.shoptype = 0;
        }


    }

    public void InfoInit()
    {
        image.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(id).icon);
        eqname.text = string.Format("{0}X{1}", DataSet.GetItem(id).name, num);
        eqnum.text = string.Format(DataSet.text("ui_have_num_1"), GamePlayer.LocalPlayer.Package.ItemNumber(id));
        eqdescription.text = GamePlayer.GetItemDetailInfo(id,null);
        eqdescription.GetComponent<UIWidget>().ResizeCollider();
        
        // costtype and cost must have an entry at costindex; DiamGoods uses 5.
        costtype[costindex].gameObject.SetActive(true);
        cost[costindex].text = string.Format("{0}", costmoney);
    }

    void OnDestroy()
    {
        // Clears the singleton whenever the object is destroyed, not only through Close.
        Instance = null;
    }

    public static PopBuyPanel Open()
    {
        // An open popup is returned as is; its Start has already run, so changed static fields are
        // not redisplayed.
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[27]).GetComponent<PopBuyPanel>();
        return Instance;
    }

    public static void Close()
    {
        id = 0;
        indexshop = 0;
        costindex = 0;
        costmoney = 0;
        num = 0;

        if (Instance == null)
            return;

        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
