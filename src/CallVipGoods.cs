/*
 * Displays one VIP4 shop item and opens the buy panel for it. GoodsInfo fills the labels, icon and
 * sold-out mark and keeps the quantity. The index field is set separately, because the click
 * handler reads the shop's sold flags and goods by that index.
 */
using UnityEngine;

public class CallVipGoods : MonoBehaviour {

    public UILabel name;
    public UILabel description;
    public GameObject selloutmark;
    public UITexture image;
    public UILabel price;
    public int index;
    public int nu;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Vip商品信息刷新
    /// </summary>
    /// <param name="na"></param>
    /// <param name="des"></param>
    /// <param name="im"></param>
    /// <param name="p"></param>
    /// <param name="sellout"></param>
    /// <param name="num"></param>
    public void GoodsInfo(string na, string des, string im, int p, bool sellout,int num)
    {

        name.text = string.Format("{0}", na);
        description.text = string.Format("{0}", des);
        image.mainTexture = ResourceManager.LoadIcon(im);
        price.text = string.Format("{0}", p);
        selloutmark.SetActive(sellout);
        nu = num;

    }
    /// <summary>
    /// The sold flag is checked before anything else, so a sold-out slot only shows a dialog and
    /// never reaches the buy panel.
    /// </summary>
    private void OnClick()
    {

        /*
         * 
         *  因为钻石不足经常导致的消耗异常：5.29打开开局引导发现此问题
         *  不太好的解决办法：打开购买面板前先检测是否购买完
         * 
         * 
         */
        if (GamePlayer.LocalPlayer.Shop4.sold[index])
        {
            UIDialog.Open(DataSet.text("ui_sale_out"), null, null);
            return;
        }

        // The buy panel is configured through static fields, all assigned before Open is called.
        // The item id and the diamond cost both come from the shop entry at goods[index].
        PopBuyPanel.id = DataSet.GetShop(GamePlayer.LocalPlayer.Shop4.goods[index]).itemId;
        PopBuyPanel.costindex = 1;
        PopBuyPanel.costmoney = DataSet.GetShop(GamePlayer.LocalPlayer.Shop4.goods[index]).diamond;


        PopBuyPanel.num = nu;
        PopBuyPanel.indexshop = index;//此物品是VIP4商店中放在第 "index" 个

        PopBuyPanel.Open();


    }
}
