/*
 * One cell of the diamond shop grid, showing and buying the Shop5 entry at position index.
 */
using UnityEngine;

public class DiamGoods : MonoBehaviour
{
    public UITexture image;
    public UILabel num;
    public UILabel cost;
    public int index;
    // Use this for initialization
    void Start () 
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
    
    public void DiamGoodsInfo()
    {
        // Each value is found by resolving goods[index] to a shop row, then that row's itemId to
        // an item for the icon.
        image.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop5.goods[index]).itemId).icon);
        num.text = string.Format("{0}", DataSet.GetShop(GamePlayer.LocalPlayer.Shop5.goods[index]).number);
        cost.text = DataSet.GetShop(GamePlayer.LocalPlayer.Shop5.goods[index]).diamond.ToString();
    }

    void OnClick()
    {
        PopBuyPanel.id = DataSet.GetShop(GamePlayer.LocalPlayer.Shop5.goods[index]).itemId;
        PopBuyPanel.costindex = 5;
        PopBuyPanel.costmoney = DataSet.GetShop(GamePlayer.LocalPlayer.Shop5.goods[index]).diamond;
        PopBuyPanel.num = DataSet.GetShop(GamePlayer.LocalPlayer.Shop5.goods[index]).number;
        // shoptype -1 matches none of the numbered shop branches in PopBuyPanel.OnBuy, so the
        // request goes to Shop5 while the diamond shop is open and no VIP shop panel is.
        CallGoods.shoptype = -1;
        PopBuyPanel.indexshop = index;
        PopBuyPanel.Open();
    }
}
