/*
 * Shows one VIP level's description and daily reward at a time and lets the player step through
 * levels with the arrow buttons. Select draws a level from the VIP config and sets the reward
 * button: claimable for the player's own level while not yet taken today, hidden for any other
 * level. Claiming sends a reward request. Its reply marks today's reward as taken, redraws the
 * page and asks the parent TopUpPanel to refresh money. The top-up button and a higher-level claim
 * switch the parent TopUpPanel to its order page, so this panel must sit under a TopUpPanel
 * object.
 */
using UnityEngine;

public class TopupPanel2 : MonoBehaviour
{
    public UILabel labelVipLevel;
    public UILabel labelVipDesc;
    public UIImageButton topupbtn;
    public UILabel labelGold;
    public UILabel labelPower;
    public UITexture spriteItem1;
    public UILabel labelItem1;
    public UITexture spriteItem2;
    public UILabel labelItem2;
    public UIImageButton btnTakeReward;
    public UILabel labelTakeReward;
    public UISprite txtLight;

    /// <summary>
    /// Level last drawn by Select and used by the reward logic; seltvip holds the arrow position,
    /// and the two stay equal through Select.
    /// </summary>
    int _selected_vip_level;

    public UIImageButton leftbtn;
    public UIImageButton rightbtn; 
    int seltvip;

    public static TopupPanel2 Instance;
    void Start()
    {
        Instance = this;
        // A player at VIP 0 opens on level 1, since OnLeft never goes below 1.
        int currentvip = System.Math.Max(GamePlayer.LocalPlayer.vipLevel, 1);
        Select(currentvip);
        seltvip = currentvip;
        UIEventListener.Get(btnTakeReward.gameObject).onClick = OnTakeReward;
        UIEventListener.Get(leftbtn.gameObject).onClick = OnLeft;
        UIEventListener.Get(rightbtn.gameObject).onClick = OnRight;
        UIEventListener.Get(topupbtn.gameObject).onClick = Ontopup;
        
    }

    void Update()
    {

    }

    public void Ontopup(GameObject go)
    {
        transform.parent.GetComponent<TopUpPanel>().ShowOrderPanel();
        TopUpPanel.Instance.title.text = DataSet.text("ui_czzx");
    }

    public void OnLeft(GameObject go)
    {
        // Stops at 1 but still redraws the current level.
        if (seltvip > 1)
        {
            seltvip--;
        }

        Select( seltvip);
    }

    public void OnRight(GameObject go)
    {
        // The upper bound is DataSet.vip.Count - 1, so with 16 entries the arrow stops at 15.
        if (seltvip < DataSet.vip.Count - 1)
            seltvip++;
        Select( seltvip);
    }

    void OnTakeReward(GameObject go)
    {

        // Only the player's own level can be claimed, once per day; OnGetVipRewardAck hides the
        // waiting overlay.
        if (_selected_vip_level == GamePlayer.LocalPlayer.vipLevel && !GamePlayer.LocalPlayer.getVipRewardToday)
        {
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetVipReward, null);
            Engine.ShowWaitingUI();
        }
        else
        {
            // A higher level opens the order page instead; a lower one does nothing.
            if (_selected_vip_level > GamePlayer.LocalPlayer.vipLevel)
            {
                transform.parent.GetComponent<TopUpPanel>().ShowOrderPanel();
                TopUpPanel.Instance.title.text = DataSet.text("ui_czzx");
            }
        }
    }

    public void OnGetVipRewardAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_GetVipRewardAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_GetVipRewardAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            // Sets the flag locally, so the Select below switches the button to the taken text
            // straight away.
            GamePlayer.LocalPlayer.getVipRewardToday = true;
            Select(_selected_vip_level);
            transform.parent.GetComponent<TopUpPanel>().UpdateMoney();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }

    void Select(int lv)
    {
        // Turned back on first because an earlier selection may have hidden it; the branches below
        // hide it again where needed.
        btnTakeReward.gameObject.SetActive(true);
        _selected_vip_level = lv;
        config_vip vip = DataSet.GetVip(lv);

        labelVipLevel.text = string.Format(DataSet.text("ui_vip_intr_1"), lv);
        labelVipDesc.text = vip.description;

        labelGold.text = "x" +vip.gold;
        labelPower.text = "x" + vip.power;

        // An item id of 0 means that reward slot is empty, so its icon and count are hidden.
        if (vip.item1 != 0)
        {
            spriteItem1.gameObject.SetActive(true);
            labelItem1.gameObject.SetActive(true);
            spriteItem1.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(vip.item1).icon);

            labelItem1.text = vip.item1_number.ToString();

        }
        else
        {
            spriteItem1.gameObject.SetActive(false);
            labelItem1.gameObject.SetActive(false);

        }

        if (vip.item2 != 0)
        {
            spriteItem2.gameObject.SetActive(true);
            labelItem2.gameObject.SetActive(true);
            spriteItem2.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(vip.item2).icon);

            labelItem2.text = vip.item2_number.ToString();

        }
        else
        {
            spriteItem2.gameObject.SetActive(false);
            labelItem2.gameObject.SetActive(false);

        }

        if (_selected_vip_level == GamePlayer.LocalPlayer.vipLevel)
        {
            if (GamePlayer.LocalPlayer.getVipRewardToday)
            {
                labelTakeReward.text = DataSet.text("ui_have_get");
                txtLight.gameObject.SetActive(false);
            }
            else
            {
                txtLight.gameObject.SetActive(true);
                labelTakeReward.text = DataSet.text("ui_get_go");
            }
        }
        else
        {
            // For higher levels the label and glow are set, but the whole button is then hidden;
            // lower levels hide it as well.
            if (_selected_vip_level > GamePlayer.LocalPlayer.vipLevel)
            {
                txtLight.gameObject.SetActive(false);
                labelTakeReward.text = DataSet.text("ui_up_vip");
                btnTakeReward.gameObject.SetActive(false);
            }
            else
            {
                btnTakeReward.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        // Pairs with Start, which sets Instance.
        Instance = null;
    }
};
