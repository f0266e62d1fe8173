/*
 * Diamond shop window. Open creates it from the CrystalShopPanel resource only when none exists,
 * and it holds one DiamGoods cell per Shop5 entry and shows the kn balance. Purchases start in
 * PopBuyPanel, which records the item id in baoshiid. OnBuyAck then reads that id for analytics,
 * clears it and refreshes the balance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiamondShopPanel : MonoBehaviour
{
    public GameObject father;
    public GameObject son;
    public UIImageButton backbtn;
    public UILabel diamp;
    /// <summary>
    /// Item id of the purchase in flight, set by PopBuyPanel.OnBuy and reset after a successful
    /// ack.
    /// </summary>
    public static int baoshiid = 0;
    private List<DiamGoods> dgobj = new List<DiamGoods>();

    public static DiamondShopPanel Instance;
	void Start ()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = this.OnBack;
        CreateDiamGoods();
	}

	void Update ()
    {
	}

    void OnBack(GameObject go)
    {
        Close();
    }

    public void CreateDiamGoods()
    {
        // Destroying the old cells first lets this method be called again to rebuild the grid
        // without duplicates.
        if (dgobj.Count != 0)
        {
            for (int i = 0; i < dgobj.Count; i++)
            {
                DiamGoods obj = dgobj[i];
                Destroy(obj.gameObject);
            }
            dgobj.Clear();
        }
        diamp.text = string.Format("{0}", GamePlayer.LocalPlayer.kn);
        int n = GamePlayer.LocalPlayer.Shop5.goods.Length;
        for (int i = 0; i < n; i++)
        {
            DiamGoods obj = NGUITools.AddChild(father, son).GetComponent<DiamGoods>();
            // Four columns 200 apart and rows 180 apart, e.g. i = 5 lands at (-100, -50).
            obj.transform.localPosition = new Vector3(-300 + i % 4 * 200, 130 - i / 4 * 180);
            obj.index = i;
            obj.DiamGoodsInfo();
            dgobj.Add(obj);
            // With fewer than 12 goods, dragging on a cell does not scroll the view.
            if (n < 12)
            {
                obj.GetComponent<UIDragScrollView>().enabled = false;
            }
        }
    }

    public void OnBuyAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameShop.Msg_c2s_BuyItemAck ack = msg.BodyToObject<GameShop.Msg_c2s_BuyItemAck>();
        if (string.IsNullOrEmpty(ack.error))
        {

            Dictionary<string, object> dict = new Dictionary<string, object>();
            string lv = string.Format("{0}~{1}", GamePlayer.LocalPlayer.level / 10 * 10, (GamePlayer.LocalPlayer.level / 10 + 1) * 10);
            dict.Add("等级", lv);
            dict.Add("玩家名", GamePlayer.LocalPlayer.name);
            // baoshiid must still hold the bought item at this point; it is cleared right after.
            TalkingDataGA.OnEvent(string.Format("购买宝石:{0}",DataSet.GetItem(baoshiid).name), dict);
            baoshiid = 0;
            UIDialog.Open(DataSet.text("ui_buy_success_at_store"),null,null);
            // PopBuyPanel.Close also resets its static purchase fields.
            PopBuyPanel.Close();
            diamp.text = string.Format("{0}", GamePlayer.LocalPlayer.kn);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error),null,null);
        }
    }
   
    public static DiamondShopPanel Open()
    {
        // Returns the existing window rather than creating a second one.
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject,
            (GameObject)Resources.Load("CrystalShopPanel")).GetComponent<DiamondShopPanel>();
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
