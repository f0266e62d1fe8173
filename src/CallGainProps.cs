/*
 * Shows a detail popup for an item or card slot while it is held and hides it on release. What it
 * shows depends on whether card is set and whether itemid is zero.
 */
using UnityEngine;

public class CallGainProps : MonoBehaviour {

    public GameObject introduce;		// 道具详情
    public UILabel namenum;		// 道具名字和数量
    public UILabel price;		// 道具售价	
    public UILabel description;	// 道具描述
    public int itemid;
    public int cardid;
    public int cardStar;
    public int number;
    public GameCard card;
    public GameObject SEObj;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// 点击物品弹出物品详情窗口
    /// </summary>
    /// <param name="bl">If set to <c>true</c> bl.</param>
    void OnPress(bool bl) {

        // NGUI calls OnPress with true on press and false on release, so the popup stays up only
        // while the slot is held.
        if (bl)
        {
            introduce.SetActive(true);

            // A card with no item shows the card's own name and description, with no price.
            if (card != null && itemid == 0)
            {
                namenum.text = string.Format("{0}", card.GetName());
                price.text = string.Empty;
                description.text = card.GetDescription();
            }
            else if (card != null && itemid != 0)
            {
                // A card with an item shows how many of the card's star-up item the player owns
                // against the number needed, e.g. "3/10".
                namenum.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.Package.ItemNumber(card.GetCardSS()), card.GetAddStarItemCount());
                price.text = string.Empty;
                description.text = DataSet.GetItem(itemid).description;
            }
            else
            {
                // A plain item shows its name times the stack size, e.g. "Name X5", plus its sale
                // price.
                namenum.text = string.Format("{0}X{1}", DataSet.GetItem(itemid).name, number);
                price.text = string.Format(DataSet.text("ui_sale_price_1"), DataSet.GetItem(itemid).price);
                description.text = DataSet.GetItem(itemid).description;
            }
        }
        else
        {
            introduce.SetActive(false);
        }
    }
}
