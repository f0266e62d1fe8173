/*
 * Fills one shop slot's UI from the local player's shop data and starts a purchase when the slot
 * is clicked. One of the GoodsInfo methods must run before a click: it shows the name, icon,
 * count, price and sold-out flag for entry `index` of one of the four shops, and writes that
 * shop's number into the static `shoptype`. OnClick reads `shoptype` to reject sold-out goods, or
 * else copies item id, price slot, price and count into static fields on PopBuyPanel and opens it.
 * GoToBuyGold and GoToBuyDiamond are dialog callbacks keyed on the localized button text.
 */
using UnityEngine;

public class CallGoods : MonoBehaviour 
{
	public UILabel goodsnameandnum;
	public UITexture goodsimage;
	public UILabel goodsnum;
	/// <summary>
	/// Price icons indexed by slot: 0 is gold and 1 is diamond for shop 0, 3 is shop 1, 2 is shop 2
	/// and 4 is shop 3. The same slot numbers are passed on as PopBuyPanel.costindex.
	/// </summary>
	public UISprite[] costtype;
	public UILabel[] cost;
	public UISprite selloutflag;
	
	/// <summary>
	/// Static, so every CallGoods instance shares it. The GoodsInfo variant that ran last decides
	/// which shop every slot's OnClick uses.
	/// </summary>
	public static int shoptype=0;
	
	/// <summary>
	/// Position in the shop's goods and sold arrays. goods[index] is the shop-table id passed to
	/// DataSet.GetShop.
	/// </summary>
	public int index;//商品序号
	private int priced;
	private int priceg;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Hides all five price icons so that only the one chosen by the GoodsInfo variant that follows
	/// stays visible. The array must hold at least five entries.
	/// </summary>
	public void resetcosttype(){
		costtype[0].gameObject.SetActive(false);
		costtype[1].gameObject.SetActive(false);
		costtype[2].gameObject.SetActive(false);
		costtype[3].gameObject.SetActive(false);
		costtype[4].gameObject.SetActive(false);
	}
	
	public void GoodsInfo(){
		resetcosttype();
		shoptype=0;
		selloutflag.gameObject.SetActive(false);
		// The label reads item name, then "X", then quantity. For example an item named Potion
		// sold in fives shows "PotionX5".
		goodsnameandnum.text=string.Format("{0}X{1}",DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).itemId).name,
		                                                                                      DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).number);
		//GamePlayer.LocalPlayer.Shop0.goods[index]是第几个商品的id
		goodsimage.mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).itemId).icon);
		goodsnum.text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).number.ToString();
		int goldnum=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).gold;
		int diamondnum=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).diamond;

		// A gold price of zero means the item is sold for diamonds. If both prices are zero, both
		// price icons show. If both are nonzero, neither shows.
		if(goldnum==0){
			costtype[1].gameObject.SetActive(true);
			cost[1].text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).diamond.ToString();
			priced=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).diamond;
		}
		if(diamondnum==0){
			costtype[0].gameObject.SetActive(true);
			cost[0].text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).gold.ToString();
			priceg=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).gold;
		}
		// The sold-out flag was hidden above, so a slot reused for an unsold entry does not keep
		// an old flag.
		if(GamePlayer.LocalPlayer.Shop0.sold[index]==true)
			selloutflag.gameObject.SetActive(true);
	}
	
	
		/// <summary>
		/// Same as GoodsInfo but for shop 1. Its price is always shown as diamonds in slot 3,
		/// whatever the gold field holds.
		/// </summary>
		public void GoodsInfo1(){
		resetcosttype();
		shoptype=1;
		selloutflag.gameObject.SetActive(false);
		goodsnameandnum.text=string.Format("{0}X{1}",DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop1.goods[index]).itemId).name,
		                                                                                      DataSet.GetShop(GamePlayer.LocalPlayer.Shop1.goods[index]).number);
		goodsimage.mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop1.goods[index]).itemId).icon);
		goodsnum.text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop1.goods[index]).number.ToString();
		
		costtype[3].gameObject.SetActive(true);
		cost[3].text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop1.goods[index]).diamond.ToString();
		
		if(GamePlayer.LocalPlayer.Shop1.sold[index]==true)
			selloutflag.gameObject.SetActive(true);
	}
	
		/// <summary>
		/// Shop 2 variant; the diamond price goes in slot 2.
		/// </summary>
		public void GoodsInfo2(){
		resetcosttype();
		shoptype=2;
		selloutflag.gameObject.SetActive(false);
		goodsnameandnum.text=string.Format("{0}X{1}",DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[index]).itemId).name,
		                                                                                      DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[index]).number);
		goodsimage.mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[index]).itemId).icon);
		goodsnum.text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[index]).number.ToString();
		
		costtype[2].gameObject.SetActive(true);
		cost[2].text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[index]).diamond.ToString();
		
		if(GamePlayer.LocalPlayer.Shop2.sold[index]==true)
			selloutflag.gameObject.SetActive(true);
	}
	
		/// <summary>
		/// Shop 3 variant; the diamond price goes in slot 4.
		/// </summary>
		public void GoodsInfo3(){
		resetcosttype();
		shoptype=3;
		selloutflag.gameObject.SetActive(false);
		goodsnameandnum.text=string.Format("{0}X{1}",DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop3.goods[index]).itemId).name,
		                                                                                      DataSet.GetShop(GamePlayer.LocalPlayer.Shop3.goods[index]).number);
		goodsimage.mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(DataSet.GetShop(GamePlayer.LocalPlayer.Shop3.goods[index]).itemId).icon);
		goodsnum.text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop3.goods[index]).number.ToString();
		
		costtype[4].gameObject.SetActive(true);
		cost[4].text=DataSet.GetShop(GamePlayer.LocalPlayer.Shop3.goods[index]).diamond.ToString();
		
		if(GamePlayer.LocalPlayer.Shop3.sold[index]==true)
			selloutflag.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Dialog callback: the argument is the text of the pressed button. OK opens BuyAttentionPanel
	/// in mode 0. Cancel and any other text do nothing.
	/// </summary>
	public void GoToBuyGold(string name)
	{
		if(name == DataSet.text("ui_ok"))
		{
			BuyAttentionPanel.type = 0;
			BuyAttentionPanel.Open();
		}
		if(name == DataSet.text("ui_cancel"))
		{
			return;
		}
	}
	
	
	/// <summary>
	/// Dialog callback. OK closes the shop before opening the top-up panel, so the two panels are
	/// not open at once.
	/// </summary>
	public void GoToBuyDiamond(string name)
	{
		if(name == DataSet.text("ui_ok"))
		{
			ShopPanel.Close();
			TopUpPanel.Open();
		}
		if(name == DataSet.text("ui_cancel"))
		{
			return;
		}
	}
	
	
	/// <summary>
	/// Checks sold-out first so that no PopBuyPanel fields are written for an item that can't be
	/// bought.
	/// </summary>
	void OnClick(){
		if(shoptype==0){
			if(GamePlayer.LocalPlayer.Shop0.sold[index]){
				UIDialog.Open(DataSet.text("ui_sale_out"));
				return;
			}
		}
		
		if(shoptype==1){
			if(GamePlayer.LocalPlayer.Shop1.sold[index]){
			UIDialog.Open(DataSet.text("ui_sale_out"));
			return;}
		}
		if(shoptype==2){
			if(GamePlayer.LocalPlayer.Shop2.sold[index]){
			UIDialog.Open(DataSet.text("ui_sale_out"));
			return;}
		}
		if(shoptype==3){
			if(GamePlayer.LocalPlayer.Shop3.sold[index]){
			UIDialog.Open(DataSet.text("ui_sale_out"));
			return;}
		}
		
		// The gold check runs before the diamond check, so an entry with both prices nonzero ends
		// up with the diamond slot 1 and the diamond price. If both are zero, costindex and
		// costmoney keep whatever earlier values they held.
		if(shoptype==0){
			PopBuyPanel.id=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).itemId;
			int gnum =DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).gold;
			int dnum=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).diamond;
			if(gnum!=0){
				PopBuyPanel.costindex = 0;
				PopBuyPanel.costmoney=gnum;
			}
			if(dnum!=0){
				PopBuyPanel.costindex = 1;
				PopBuyPanel.costmoney=dnum;
			}
			PopBuyPanel.num=DataSet.GetShop(GamePlayer.LocalPlayer.Shop0.goods[index]).number;
		}
		if(shoptype==1){
			PopBuyPanel.id=DataSet.GetShop(GamePlayer.LocalPlayer.Shop1.goods[index]).itemId;
			PopBuyPanel.costindex = 3;
			PopBuyPanel.costmoney=DataSet.GetShop(GamePlayer.LocalPlayer.Shop1.goods[index]).diamond;
			PopBuyPanel.num=DataSet.GetShop(GamePlayer.LocalPlayer.Shop1.goods[index]).number;
		}
		if(shoptype==2){
			PopBuyPanel.id=DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[index]).itemId;
			PopBuyPanel.costindex = 2;
			PopBuyPanel.costmoney=DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[index]).diamond;
			PopBuyPanel.num=DataSet.GetShop(GamePlayer.LocalPlayer.Shop2.goods[index]).number;
		}
		if(shoptype==3){
			PopBuyPanel.id=DataSet.GetShop(GamePlayer.LocalPlayer.Shop3.goods[index]).itemId;
			PopBuyPanel.costindex = 4;
			PopBuyPanel.costmoney=DataSet.GetShop(GamePlayer.LocalPlayer.Shop3.goods[index]).diamond;
			PopBuyPanel.num=DataSet.GetShop(GamePlayer.LocalPlayer.Shop3.goods[index]).number;
		}
		// Passes the goods position so PopBuyPanel can identify the entry. The static fields must
		// be set before Open.
		PopBuyPanel.indexshop=index;
		PopBuyPanel.Open();
		
	}
}
