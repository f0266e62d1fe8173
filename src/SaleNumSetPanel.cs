/*
 * Lets the player pick how many of one item to sell. ItemInfo stores the item id, clears the
 * input, and shows the item's name and total owned. Every frame, Update keeps the input numeric
 * and no larger than the owned count. OnConfirm sells the entered amount and Sellall sells
 * everything, both as message 15 for UILaboratory.Instance.propsid.
 */
using UnityEngine;

public class SaleNumSetPanel : MonoBehaviour {

    public UIInput numset;
    public UIImageButton confirmbtn;
    public GameObject screenbtn;
    public UIImageButton allsalebtn;
    public UIImageButton closebtn;
    public UILabel totalnum;
    public UILabel itemname;

    private int item_id;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
        UIEventListener.Get(allsalebtn.gameObject).onClick = OnAllSale;
        UIEventListener.Get(closebtn.gameObject).onClick = OnCls;
	}
	
	// Update is called once per frame
	void Update () {
        // TryParse fails on empty or non-numeric text, and that clears the field. A number above
        // the owned count is cut down, so with 7 owned, typing 12 becomes "7".
        int i = 0;
        bool result = int.TryParse(numset.value, out i);
        if (result == true)
        {
            if (!string.IsNullOrEmpty(numset.value))
                if (int.Parse(numset.value) > GamePlayer.LocalPlayer.Package.ItemNumber(item_id))
                    numset.value = GamePlayer.LocalPlayer.Package.ItemNumber(item_id).ToString();
        }
        else
        {
            numset.value = string.Empty;
        }
	}

    public void ItemInfo(int id)
    {
        item_id = id;
        numset.value = string.Empty;
        // Wraps the name in the NGUI color tag for its quality; that inner tag sets the name's
        // color inside the outer green tag.
        string uistring = "[" + Util.quality_color_string(DataSet.GetItem(id).quality) + "]" + DataSet.GetItem(id).name;
        itemname.text = string.Format("[00ff00]{0}",uistring);
        totalnum.text = string.Format(DataSet.text("ui_whole_num_1"),GamePlayer.LocalPlayer.Package.ItemNumber(id));
    }

    public void OnCls(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    //出售出售数量
    public void OnConfirm(GameObject go)
    {
        int i = 0;
        int uint_num = 0;
        if (int.TryParse(numset.value, out i))
        {
            // Sends the smaller of the entered number and the owned count, so with 5 owned, an
            // entry of 8 sells 5.
            uint_num = int.Parse(numset.value) >= GamePlayer.LocalPlayer.Package.ItemNumber(item_id)
                ? GamePlayer.LocalPlayer.Package.ItemNumber(item_id)
                : int.Parse(numset.value);
        }
        else
        {

            // Unparseable input shows a prompt and sends nothing.
            UIDialog.Open(DataSet.text("ui_input_correct"));
            return;
        }
        GamePlayer.Msg_c2s_SellItem msg = new GamePlayer.Msg_c2s_SellItem();
        msg.itemId = UILaboratory.Instance.propsid;
        msg.count = uint_num;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),
                                    15,
                                    msg);
        Engine.ShowWaitingUI();
    }
    //全部出售
    public void OnAllSale(GameObject go)
    {
        UIDialog.Open(DataSet.text("ui_sale_all_q"),new string[]{DataSet.text("ui_ok"),DataSet.text("ui_cancel")},Sellall);
    }
    public void Sellall(string name)
    {
        // Only the OK answer sells; the count is everything currently owned of item_id.
        if (name == DataSet.text("ui_ok"))
        {
            GamePlayer.Msg_c2s_SellItem msg = new GamePlayer.Msg_c2s_SellItem();
            msg.itemId = UILaboratory.Instance.propsid;
            msg.count = GamePlayer.LocalPlayer.Package.ItemNumber(item_id);
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),
                                        15,
                                        msg);
            Engine.ShowWaitingUI();
        }
        if (name == DataSet.text("ui_cancel"))
        {
            return;
        }
    }

    public void OnScreen(GameObject go)
    {
        this.gameObject.SetActive(false);
    }
}
