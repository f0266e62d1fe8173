/*
 * Shows four purchase rows (robot limit, power, friend limit, gold) with their remaining daily
 * counts and prices, and turns each button click into a confirm dialog. Each button stores its row
 * in buyflag before opening the dialog, because all four dialogs share SendPayMsg as their
 * callback and it reads buyflag to choose what to send. Only the power and gold rows send a
 * request. Their server replies go to OnBuyPowerAck and OnBuyGoldAck, which refresh money and
 * counts on success.
 */
using UnityEngine;
using LitJson;

public class AddCapatityPanel : MonoBehaviour {

    public UILabel[] buytimelimit;//可购买次数
    public UILabel[] buyprice;//可购买价格

	public UIButton addrobotmax;							//添加机器人上限
	public UIButton addpower;								//购买体力
	public UIButton addfriendmax;							//添加好友上 限

	public UIButton addgold;								//购买金币句柄

	/// <summary>
	/// Row of the last clicked button: 0 robot limit, 1 power, 2 friend limit, 3 gold. SendPayMsg
	/// reads it later, so it must be set before the dialog opens.
	/// </summary>
	private int buyflag = 0;

	// Use this for initialization
	void Start () {
        Updatetimelimit();

		UIEventListener.Get (addrobotmax.gameObject).onClick = OnAddRtM;
		UIEventListener.Get (addpower.gameObject).onClick = OnAddPower;
		UIEventListener.Get (addfriendmax.gameObject).onClick = OnAddFriM;
		UIEventListener.Get (addgold.gameObject).onClick = OnAddGold;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Every count row uses one format with two arguments, remaining and daily maximum. For power
    /// and gold the maximum comes from the player's VIP level entry, and remaining is that maximum
    /// minus today's purchases. For example, a daily limit of 10 with 3 bought today passes 7 and
    /// 10. This runs again after each successful ack, so the counts follow the server.
    /// </summary>
    public void Updatetimelimit()
    {
        buytimelimit[0].text = string.Format(DataSet.text("ui_can_buy_count_2"),4,5);

        buytimelimit[1].text = string.Format(DataSet.text("ui_can_buy_count_2"), DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).buy_power_count_everyday - GamePlayer.LocalPlayer.buy_power_count_today, DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).buy_power_count_everyday);

        buytimelimit[2].text = string.Format(DataSet.text("ui_can_buy_count_2"), 4,5);
        buytimelimit[3].text = string.Format(DataSet.text("ui_can_buy_count_2"), DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).buy_gold_count_everyday - GamePlayer.LocalPlayer.buy_gold_count_today, DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).buy_gold_count_everyday);

        buyprice[0].text = string.Format("{0}", 0);
        // The power price is looked up by how many times power was bought today, so
        // buy_power_count_today must stay below the length of the cost table. Gold uses one flat
        // cost.
        buyprice[1].text = string.Format("{0}", DataSet.world.player_buy_power_cost[GamePlayer.LocalPlayer.buy_power_count_today]);
        buyprice[2].text = string.Format("{0}", 0);
        buyprice[3].text = string.Format("{0}", DataSet.world.player_buy_gold_cost);

    }

	/// <summary>
	/// 添加机器人上限.
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnAddRtM(GameObject go){

        buyflag = 0;
        UIDialog.Open(DataSet.text("ui_cost_30"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, SendPayMsg);
	}
	/// <summary>
	/// 购买体力.
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnAddPower(GameObject go){

        buyflag = 1;
        // The dialog text takes the same cost entry shown in the power row, plus the amount of
        // power each purchase grants.
        string content = string.Format(DataSet.text("ui_cost_get_tl_2"), DataSet.world.player_buy_power_cost[GamePlayer.LocalPlayer.buy_power_count_today], DataSet.world.player_buy_power_number);
        UIDialog.Open(content, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, SendPayMsg);
	}

	/// <summary>
	/// 添加好友上 限.
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnAddFriM(GameObject go){

        buyflag = 2;
        UIDialog.Open(DataSet.text("ui_cost_30"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, SendPayMsg);
	}

	/// <summary>
	/// 购买金币.
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnAddGold(GameObject go){

        buyflag = 3;
        string content = string.Format(DataSet.text("ui_cost_get_jb_2"), DataSet.world.player_buy_gold_cost, DataSet.world.player_buy_gold_number);
        UIDialog.Open(content, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, SendPayMsg);
	}

    /// <summary>
    /// Callback for every confirm dialog opened here; name is the label of the pressed button. Only
    /// the ok label acts, and it dispatches on buyflag.
    /// </summary>
    public void SendPayMsg(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            if (buyflag == 0)
            {
            }
            if (buyflag == 1)
            {
                #region 购买体力
                // The power request carries no body. Money is refreshed right away and again when
                // the ack arrives.
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyPower, null);
                UISpaceStation.Instance.UpdateMoney();
                #endregion
            }
            if (buyflag == 2)
            {
            }
            if (buyflag == 3)
            {
                #region 购买金币
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyGold, null);
                UISpaceStation.Instance.UpdateMoney();
                #endregion
            }
        }
        if (name == DataSet.text("ui_cancel")) return;
    }

	/// <summary>
	/// 添加机器人上限
	/// </summary>
	/// <param name="msg">Message.</param>
	public void OnBuyRobotCapatityAck(Msg msg){
	}
	
	/// <summary>
	/// 购买体力.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void OnBuyPowerAck(Msg msg){

		// Decode the server reply. A null or empty error string means the purchase succeeded.
		GamePlayer.Msg_s2c_BuyPowerAck we = msg.BodyToObject<GamePlayer.Msg_s2c_BuyPowerAck> ();

		if (string.IsNullOrEmpty (we.error)) {

            UIDialog.Open(DataSet.text("ui_bss"), null, null);

            UISpaceStation.Instance.UpdateMoney();
            // Recompute the remaining counts and the next power price, since today's purchase
            // count has changed.
            Updatetimelimit();
		} else {

            // error is a key that DataSet.GetErrorString turns into display text.
            UIDialog.Open(DataSet.GetErrorString(we.error), null, null);
		}
	}
	
	/// <summary>
	/// 添加好友上限
	/// </summary>
	/// <param name="msg">Message.</param>
	public void OnBuyFriendsMaxAck(Msg msg){
	}
	
	/// <summary>
	/// 购买金币
	/// </summary>
	/// <param name="msg">Message.</param>
	public void OnBuyGoldAck(Msg msg){

		// Same flow as the power ack: on success a dialog, a money refresh and a recount;
		// otherwise a localized error.
		GamePlayer.Msg_s2c_BuyGoldAck we = msg.BodyToObject<GamePlayer.Msg_s2c_BuyGoldAck> ();
		
		if (string.IsNullOrEmpty (we.error)) {

            UIDialog.Open(DataSet.text("ui_bss"), null, null);
            UISpaceStation.Instance.UpdateMoney();
            Updatetimelimit();
		} else {

            UIDialog.Open(DataSet.GetErrorString(we.error), null, null);
		}
	}
}
