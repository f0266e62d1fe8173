/*
 * Difficulty chooser for an activity dungeon, kept in the scene and toggled active. CallCarbon
 * sets carbontype and enables it, and OnEnable then runs ThInfo. ThInfo gathers the activity's
 * four level requirements into inbattlelv, unlocks or greys out the four difficulty buttons
 * against the player's level, and refreshes the ticket counts. Buying a ticket goes through a
 * confirm dialog and a server request whose ack calls UpdateBuyCount again, and choosing a
 * difficulty resolves actid and opens the group setup panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopChoiceDifficultyPanel : MonoBehaviour
{
    public UILabel leavecount;
    public UILabel costpower;
    public UIImageButton backbtn;
    public UIImageButton[] difficultybtn;
    public UILabel[] lvlimit;
    public UILabel labelBuyCost;
    public UILabel btnBuyText;
    public UIImageButton btnBuyCount;
    public UILabel timeslimit;
    /// <summary>
    /// Activity id counted from 1; per-activity arrays are indexed with carbontype - 1.
    /// </summary>
    public int carbontype;
    public int actid;

    /// <summary>
    /// Required levels of the four difficulties in table order; OnBack clears the list so the next
    /// ThInfo refills it from index 0.
    /// </summary>
    private List<int> inbattlelv = new List<int>();
    /// <summary>
    /// Original background colors, captured on the first ThInfo so that locked buttons can be
    /// restored.
    /// </summary>
    private Color[] btnColors;
    /// <summary>
    /// Ticket price noted when a purchase is confirmed; it stays nonzero only until the next
    /// UpdateBuyCount logs it.
    /// </summary>
    public static int nxfbcost = 0;
    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = this.OnBack;
        UIEventListener.Get(btnBuyCount.gameObject).onClick = this.OnBuyCount;
    }
    void Update()
    {
    }

    public void ThInfo()
    {
        // Captured once, before any button is tinted, so the saved colors are the unlocked ones.
        if (btnColors == null)
        {
            btnColors = new Color[4];
            for (int i = 0; i < 4; i++)
            {
                btnColors[i] = difficultybtn[i].transform.Find("Background").GetComponent<UISprite>().color;
            }
        }
        // Every button starts enabled with its own color, and the checks below lock only the
        // levels the player has not reached. Assigning onClick replaces the handler, so repeated
        // calls add no duplicates.
        for (int i = 0; i < 4; i++)
        {
            UIEventListener.Get(difficultybtn[i].gameObject).onClick = this.OnChoiceDifficulty;
            difficultybtn[i].isEnabled = true;
            difficultybtn[i].transform.Find("Background").GetComponent<UISprite>().color = btnColors[i];
        }
        int n = DataSet.activity_levels.Count;
        int j = 0;
        int k = 0;
        // Scans all activity levels in table order and takes the first four that belong to
        // carbontype; at least four must exist, or the checks below fail on inbattlelv.
        while (j < n)
        {
            if (DataSet.activity_levels[j].activityId == carbontype)
            {
                int x = DataSet.activity_levels[j].level;
                if (k < 4)
                {
                    lvlimit[k].text = String.Format(DataSet.text("ui_open_lv_1"), x);
                    inbattlelv.Add(x);
                }
                k++;
            }
            j++;
        }

        UpdateBuyCount();

        // Locks every difficulty above the player's level, e.g. requirements 10, 20, 30, 40 at
        // level 25 leave buttons 0 and 1 open and tint 2 and 3.
        for (int i = 0; i < 4; i++)
        {
            if (GamePlayer.LocalPlayer.level < inbattlelv[0])
            {
                difficultybtn[0].isEnabled = false;
                difficultybtn[0].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
                difficultybtn[1].isEnabled = false;
                difficultybtn[1].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
                difficultybtn[2].isEnabled = false;
                difficultybtn[2].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
                difficultybtn[3].isEnabled = false;
                difficultybtn[3].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
            }
            if (GamePlayer.LocalPlayer.level >= inbattlelv[0] && GamePlayer.LocalPlayer.level < inbattlelv[1])
            {
                difficultybtn[1].isEnabled = false;
                difficultybtn[1].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
                difficultybtn[2].isEnabled = false;
                difficultybtn[2].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
                difficultybtn[3].isEnabled = false;
                difficultybtn[3].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
            }
            if (GamePlayer.LocalPlayer.level >= inbattlelv[1] && GamePlayer.LocalPlayer.level < inbattlelv[2])
            {
                difficultybtn[2].isEnabled = false;
                difficultybtn[2].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
                difficultybtn[3].isEnabled = false;
                difficultybtn[3].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
            }
            if (GamePlayer.LocalPlayer.level >= inbattlelv[2] && GamePlayer.LocalPlayer.level < inbattlelv[3])
            {
                difficultybtn[3].isEnabled = false;
                difficultybtn[3].transform.Find("Background").GetComponent<UISprite>().color = new Color(0, 1, 1);
            }
            if (GamePlayer.LocalPlayer.level >= inbattlelv[3])
            {
                break;
            }
        }
        // Requirement labels are cleared for difficulties the player has already reached.
        for (int i = 0; i < 4; i++)
        {
            if (GamePlayer.LocalPlayer.level >= inbattlelv[i])
            {
                lvlimit[i].text = string.Empty;
            }
        }
    }

    private void OnBuyCount(GameObject go)
    {
        // canBuy is the VIP daily allowance minus today's purchases, e.g. 5 - 2 = 3.
        int buy_count = GamePlayer.LocalPlayer.activity_buy_count[carbontype - 1];//今天已经购买的次数
        int canBuy = DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).buy_activity_count_everyday - buy_count;//可购买的次数
        string text = string.Format(DataSet.text("ui_buy_carbon_ticket_1"), canBuy);
        UIDialog.Open(text, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, ConfirmBuy);
    }

    private void ConfirmBuy(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            // Remembered so that UpdateBuyCount can log the purchase after the ack.
            nxfbcost = DataSet.world.activity_buy_cost;
            GamePlayer.Msg_c2s_BuyActivityTicket req = new GamePlayer.Msg_c2s_BuyActivityTicket();
            req.activity_id = carbontype;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), 55/*C2S_BuyActivityTicket*/, req);
            Engine.ShowWaitingUI();

        }
    }

    private void UpdateBuyCount()
    {
        if (GamePlayer.LocalPlayer.activity_buy_count[carbontype - 1] >= DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).buy_activity_count_everyday)
        {
            btnBuyText.text = DataSet.text("ui_up_buy_count");
        }
        else
        {
            btnBuyText.text = DataSet.text("ui_buy_one");
        }
        // Remaining battles are the base count plus purchased tickets minus battles fought, e.g. 3
        // + 1 - 2 = 2.
        int canBattle = GamePlayer.ACTIVITY_MAX_BATTLE_COUNT + GamePlayer.LocalPlayer.activity_buy_count[carbontype - 1] - GamePlayer.LocalPlayer.activity_battle_count[carbontype - 1];//还剩多少次
        timeslimit.text = string.Format(DataSet.text("ui_fb_buy_info_3"), canBattle, DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).buy_activity_count_everyday - GamePlayer.LocalPlayer.activity_buy_count[carbontype - 1], DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).buy_activity_count_everyday);
        
        labelBuyCost.text = DataSet.world.activity_buy_cost.ToString();
        UICarbon.Instance.UpdateMoney();

        // Only a confirmed purchase sets nxfbcost, so the call from ThInfo logs nothing; resetting
        // it keeps one ack from being logged twice.
        if (nxfbcost > 0)
        {
            TDGAItem.OnPurchase("购买逆袭副本", 1, nxfbcost);
        }
        nxfbcost = 0;
    }

    public void OnBuyActivityTicketAck(GamePlayer.Msg_s2c_BuyActivityTicketAck ack)
    {
        Engine.HideWaitingUI();
        if (string.IsNullOrEmpty(ack.error))
        {
            UpdateBuyCount();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }

    }

    public void OnEnable()
    {
        ThInfo();
    }

    public void OnBack(GameObject go)
    {
        gameObject.SetActive(false);
        inbattlelv.Clear();
    }

    public void OnChoiceDifficulty(GameObject go)
    {

        for (int i = 0; i < 4; i++)
        {
            if (go == difficultybtn[i].gameObject)
            {
                int n = DataSet.activity_levels.Count;
                for (int j = 0; j < n; j++)
                {
                    if (DataSet.activity_levels[j].activityId == carbontype)
                    {
                        // The difficulty's row id is the activity's first row id plus the button
                        // index, so an activity's rows must have consecutive ids in difficulty
                        // order.
                        actid = DataSet.activity_levels[j].id + i;
                        PopSetGroupPanel.Open(DataSet.activity[carbontype - 1].type_limit);
                        // Stops at the first row of the activity; the outer loop goes on, but no
                        // other button matches go.
                        break;
                    }
                }
            }
        }
    }
}
