/*
 * Shows and upgrades the skills of one GameCard in five slots. CardInfo fills each slot from the
 * card, and SetAct(true) calls it with UIFactory.Instance.card. The button handlers send add-level
 * or reset-point requests through Client.Instance and show a waiting UI; OnUpSkillAck and
 * OnBuySkillPointAck hide it and apply the reply. Slots 0 and 1 show skill3 and skill4 with SP
 * costs, slots 3 and 4 show skill1 and skill2 with EN costs, and SkillImageShow always draws slot
 * 2 as locked. A level-up handler stores its slot in skilloperator so that the ack can light that
 * slot's effect, which Update hides one second later.
 */
using UnityEngine;
using DataInfo = DataSet;
using System;

public class RobotSkillPanel : MonoBehaviour
{
    /// <summary>
    /// The card whose skills are shown. CardInfo sets it only when given a non-null card, and the
    /// level-up and tip handlers read it, so it must be set before any of their buttons are
    /// pressed.
    /// </summary>
    public GameCard card;
    public UIImageButton closebtn;
    /// <summary>
    /// The per-slot arrays are indexed by slot 0-4 as laid out above, so each one needs at least
    /// five entries.
    /// </summary>
    public UITexture[] skillimage;
    public GameObject[] bubbleshow;
    public UIImageButton[] uplevel;
    public UILabel[] sp_en_need;
    public UISprite[] sskill1;
    public UISprite[] sskill2;
    public UISprite[] wskill1;
    public UISprite[] wskill2;
    public UISprite[] wskill3;
    /// <summary>
    /// Holds at least ten markers: 0-4 are the gold cost markers for slots 0-4 and 5-9 are the
    /// diamond cost markers for the same slots.
    /// </summary>
    public UISprite[] costtype;
    public UISprite[] bubble;
    public GameObject[] skillclose;
    public GameObject[] skillopen;
    public UILabel[] opennotice;
    public UILabel[] skillname;
    /// <summary>
    /// Level-up effect objects indexed by slot. OnUpSkillAck turns one on, and Update turns it off
    /// again.
    /// </summary>
    public GameObject[] seobj;
    
    /// <summary>
    /// Slot index of the last level-up request, set by OnUplevel1-5 before sending. OnUpSkillAck
    /// reads it to choose which seobj effect to show, so it must stay unchanged until the reply
    /// arrives.
    /// </summary>
    int skilloperator = 0;

    public UIImageButton buyskillpointsbtn;
    public UILabel skillpoints;

    public GameObject bkclick;

    /// <summary>
    /// Seconds the level-up effect has been visible. It only advances while lvupstate is true.
    /// </summary>
    float time;
    /// <summary>
    /// True from a successful level-up ack until Update has counted past one second.
    /// </summary>
    bool lvupstate;
    // Use this for initialization
    void Start()
    {
        // Wires the controls to their handlers. The hard-coded indexes assume bubbleshow and
        // uplevel each hold at least five entries.
        UIEventListener.Get(closebtn.gameObject).onClick = OnBack;
        UIEventListener.Get(bubbleshow[0]).onPress = Onsskill1;
        UIEventListener.Get(bubbleshow[1]).onPress = Onsskill2;
        UIEventListener.Get(bubbleshow[2]).onPress = Onwskill1;
        UIEventListener.Get(bubbleshow[3]).onPress = Onwskill2;
        UIEventListener.Get(bubbleshow[4]).onPress = Onwskill3;
        UIEventListener.Get(uplevel[0].gameObject).onClick = OnUplevel1;
        UIEventListener.Get(uplevel[1].gameObject).onClick = OnUplevel2;
        UIEventListener.Get(uplevel[2].gameObject).onClick = OnUplevel3;
        UIEventListener.Get(uplevel[3].gameObject).onClick = OnUplevel4;
        UIEventListener.Get(uplevel[4].gameObject).onClick = OnUplevel5;
        UIEventListener.Get(buyskillpointsbtn.gameObject).onClick = OnBuyskillpoints;

        UIEventListener.Get(bkclick.gameObject).onClick = OnBKclick;
    }
    void Update()
    {
        // After a level-up the effect on seobj[skilloperator] stays visible for just over one
        // second. Then the flag and timer reset for the next level-up.
        if(lvupstate)
        {
            time += Time.deltaTime;
            if (time > 1) 
            {
                seobj[skilloperator].SetActive(false);
                lvupstate = false;
                time = 0.0f;
            }
        }

        // Splits the free-point timer into minutes and seconds with no zero padding, for example
        // 125 gives "2:5".
        string skillpointsTime = string.Format("{0}:{1}", (int)GamePlayer.LocalPlayer.free_skill_point_timer / 60, (int)GamePlayer.LocalPlayer.free_skill_point_timer % 60);
        // When the player's points equal the item's max_count, the label shows the full text
        // instead of the count and timer. The label is rebuilt every frame, so changes to
        // skill_point or the timer appear without a call to CardInfo.
        string skillpointsShow = GamePlayer.LocalPlayer.skill_point == DataInfo.GetItem(GamePlayer.ITEM_ID_SKILL_POINT).max_count ? DataInfo.text("ui_skill_point_full") : string.Format(DataInfo.text("ui_skill_point_current_2"), GamePlayer.LocalPlayer.skill_point, skillpointsTime);
        skillpoints.text = skillpointsShow;
    }
    void OnBKclick(GameObject go)
    {
        SetAct(false);
        // Closing the panel also selects btn0's toggle and marks it as checked from the start, so
        // that tab shows as active once this panel is hidden.
        UIFactory.Instance.btn0.GetComponent<UIToggle>().value = true;
        UIFactory.Instance.btn0.GetComponent<UIToggle>().startsChecked = true;
    }
    void OnBack(GameObject go)
    {
        SetAct(false);
        UIFactory.Instance.btn0.GetComponent<UIToggle>().value = true;
        UIFactory.Instance.btn0.GetComponent<UIToggle>().startsChecked = true;
    }

    /// <summary>
    /// Asks to buy skill points at DataInfo.world.player_skill_point_reset_diamond. The answer is
    /// handled by onconfirm.
    /// </summary>
    public void OnBuyskillpoints(GameObject go)
    {
        string question = string.Format(DataInfo.text("ui_buy_skill_point_q1_tip"), DataInfo.world.player_skill_point_reset_diamond);
        UIDialog.Open(question, new string[] { DataInfo.text("ui_ok"), DataInfo.text("ui_cancel") }, onconfirm);
    }

    /// <summary>
    /// The dialog returns the chosen button's label, so the check compares it with the same
    /// localized texts used to build the buttons. Only the OK choice sends the reset request, with
    /// no body, and its reply arrives in OnBuySkillPointAck.
    /// </summary>
    void onconfirm(string name)
    {
        if (name == DataInfo.text("ui_ok"))
        {
            Engine.ShowWaitingUI();
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_ResetSkillPoint, null);
        }
        if (name == DataInfo.text("ui_cancel"))
        {
            return;
        }
    }

    /// <summary>
    /// Hides the upgrade buttons for slots 3 and 4 when their skill's level equals the card's
    /// level, which caps those skills at the card level. Buttons 0-2 are not touched here.
    /// </summary>
    public void updateskillbtn()
    {
        if (card.skill1().level() == card.level())
        {
            uplevel[3].gameObject.SetActive(false);
        }
        else
        {
            uplevel[3].gameObject.SetActive(true);
        }

        if (card.skill2().level() == card.level())
        {
            uplevel[4].gameObject.SetActive(false);
        }
        else
        {
            uplevel[4].gameObject.SetActive(true);
        }
    }

    public void CardInfo(GameCard card)
    {
        // This label formats the raw timer value, while Update formats it as minutes and seconds
        // on the next frame.
        string skillpointsShow = GamePlayer.LocalPlayer.skill_point == DataInfo.GetItem(GamePlayer.ITEM_ID_SKILL_POINT).max_count ? DataInfo.text("ui_skill_point_full") : string.Format(DataInfo.text("ui_skill_point_current_2"), GamePlayer.LocalPlayer.skill_point, GamePlayer.LocalPlayer.free_skill_point_timer);
        skillpoints.text = skillpointsShow;
        // The buy button is shown only when the player has exactly zero points.
        if (GamePlayer.LocalPlayer.skill_point == 0)
        {
            buyskillpointsbtn.gameObject.SetActive(true);
        }
        else
        {
            buyskillpointsbtn.gameObject.SetActive(false);
        }


        // A null card still refreshes the point label and buy button above, but leaves the slot
        // widgets and the stored card unchanged.
        if (card == null) { return; }
        this.card = card;

        updateskillbtn();
        SkillCostSign(card);
        SkillSPENNeed(card);
        LvShow(card);
        SkillImageShow(card);

        // skillname is indexed by slot. Its world position also anchors the tip in Showbubble.
        skillname[0].text = card.skill3().name();
        skillname[1].text = card.skill4().name();
        skillname[3].text = card.skill1().name();
        skillname[4].text = card.skill2().name();
    }

    /// <summary>
    /// Press handlers get b as true on press and false on release. They pass the slot index and
    /// that slot's skill, so the tip stays visible only while held.
    /// </summary>
    public void Onsskill1(GameObject go, bool b)
    {
        Showbubble(0, b, card.skill3());
    }
    public void Onsskill2(GameObject go, bool b)
    {
        Showbubble(1, b, card.skill4());
    }
    public void Onwskill1(GameObject go, bool b) { 
    }
    public void Onwskill2(GameObject go, bool b)
    {
        Showbubble(3, b, card.skill1());
    }
    public void Onwskill3(GameObject go, bool b)
    {
        Showbubble(4, b, card.skill2());
    }
    /// <summary>
    /// On press, builds the skill's detail text from the card's attack and opens the shared tip at
    /// the world position of the slot's name label. On release it closes the tip.
    /// </summary>
    public void Showbubble(int i, bool b, Skill skl)
    {

        if (b)
        {
            UIPanelTip.Open();
            string attribute = GameCard.GetSkillDetallInfo(skl, card.atk());
            Vector3 temp = skillname[i].transform.TransformPoint(new Vector3(0.0f, 0.0f, 0.0f));
            UIPanelTip.Instance.SetTip(true, temp, attribute);
        }
        else
        {
            UIPanelTip.Close();
        }
    }

    /// <summary>
    /// Every OnUplevel handler follows the same steps. With no points it offers the purchase dialog
    /// instead. Otherwise it shows the waiting UI, records its slot and sends the card ID with a
    /// skill index. The slot-to-index map is 0→3, 1→4, 2→0, 3→1 and 4→2.
    /// </summary>
    public void OnUplevel1(GameObject go)
    {
        if(GamePlayer.LocalPlayer.skill_point <= 0)
        {
            string question = string.Format(DataInfo.text("ui_buy_skill_point_q1_tip"), DataInfo.world.player_skill_point_reset_diamond);
            UIDialog.Open(question, new string[] { DataInfo.text("ui_ok"), DataInfo.text("ui_cancel") }, onconfirm);
            return;
        }

        // The waiting UI stays up until OnUpSkillAck hides it.
        Engine.ShowWaitingUI();
        skilloperator = 0;
        GamePlayer.Msg_c2s_AddSkillLevel msg = new GamePlayer.Msg_c2s_AddSkillLevel();
        msg.card = card.GetID();
        msg.skillIndex = 3;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_AddSkillLevel, msg);
    }
    public void OnUplevel2(GameObject go)
    {
        if (GamePlayer.LocalPlayer.skill_point <= 0)
        {
            string question = string.Format(DataInfo.text("ui_buy_skill_point_q1_tip"), DataInfo.world.player_skill_point_reset_diamond);
            UIDialog.Open(question, new string[] { DataInfo.text("ui_ok"), DataInfo.text("ui_cancel") }, onconfirm);
            return;
        }

        Engine.ShowWaitingUI();
        skilloperator = 1;
        GamePlayer.Msg_c2s_AddSkillLevel msg = new GamePlayer.Msg_c2s_AddSkillLevel();
        msg.card = card.GetID();
        msg.skillIndex = 4;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_AddSkillLevel, msg);
    }
    public void OnUplevel3(GameObject go)
    {
        if (GamePlayer.LocalPlayer.skill_point <= 0)
        {
            string question = string.Format(DataInfo.text("ui_buy_skill_point_q1_tip"), DataInfo.world.player_skill_point_reset_diamond);
            UIDialog.Open(question, new string[] { DataInfo.text("ui_ok"), DataInfo.text("ui_cancel") }, onconfirm);
            return;
        }

        Engine.ShowWaitingUI();
        skilloperator = 2;
        GamePlayer.Msg_c2s_AddSkillLevel msg = new GamePlayer.Msg_c2s_AddSkillLevel();
        msg.card = card.GetID();
        msg.skillIndex = 0;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_AddSkillLevel, msg);
    }
    public void OnUplevel4(GameObject go)
    {
        if (GamePlayer.LocalPlayer.skill_point <= 0)
        {
            string question = string.Format(DataInfo.text("ui_buy_skill_point_q1_tip"), DataInfo.world.player_skill_point_reset_diamond);
            UIDialog.Open(question, new string[] { DataInfo.text("ui_ok"), DataInfo.text("ui_cancel") }, onconfirm);
            return;
        }

        Engine.ShowWaitingUI();
        skilloperator = 3;
        GamePlayer.Msg_c2s_AddSkillLevel msg = new GamePlayer.Msg_c2s_AddSkillLevel();
        msg.card = card.GetID();
        msg.skillIndex = 1;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_AddSkillLevel, msg);
    }
    public void OnUplevel5(GameObject go)
    {
        if (GamePlayer.LocalPlayer.skill_point <= 0)
        {
            string question = string.Format(DataInfo.text("ui_buy_skill_point_q1_tip"), DataInfo.world.player_skill_point_reset_diamond);
            UIDialog.Open(question, new string[] { DataInfo.text("ui_ok"), DataInfo.text("ui_cancel") }, onconfirm);
            return;

        }

        Engine.ShowWaitingUI();
        skilloperator = 4;
        GamePlayer.Msg_c2s_AddSkillLevel msg = new GamePlayer.Msg_c2s_AddSkillLevel();
        msg.card = card.GetID();
        msg.skillIndex = 2;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_AddSkillLevel, msg);
    }

    /// <summary>
    /// Turns a quality number 0-5 into grade text, for example 3 gives "S". Any other value gives
    /// an empty string.
    /// </summary>
    public string SkillNeedQuality(int quly)
    {
        string str = string.Empty;
        switch (quly)
        {
            case 0:
                str = "C";
                break;
            case 1:
                str = "B";
                break;
            case 2:
                str = "A";
                break;
            case 3:
                str = "S";
                break;
            case 4:
                str = "SS";
                break;
            case 5:
                str = "SSS";
                break;
            default:
                break;
        }
        return str;
    }

    /// <summary>
    /// Loads each slot's icon from the skill table by the skill's ID. Learned skills get full color
    /// and the open state. Unlearned ones are tinted with red removed, shown closed, and given an
    /// unlock hint naming the required grade.
    /// </summary>
    public void SkillImageShow(GameCard card)
    {
        skillimage[0].mainTexture = ResourceManager.LoadIcon(DataInfo.GetSkill(card.skill3().id()).icon);
        skillimage[1].mainTexture = ResourceManager.LoadIcon(DataInfo.GetSkill(card.skill4().id()).icon);
        skillimage[3].mainTexture = ResourceManager.LoadIcon(DataInfo.GetSkill(card.skill1().id()).icon);
        skillimage[4].mainTexture = ResourceManager.LoadIcon(DataInfo.GetSkill(card.skill2().id()).icon);

        if (card.skill3().learn())
        {
            skillimage[0].color = new Color(1, 1, 1);
            skillclose[0].SetActive(false);
            skillopen[0].SetActive(true);
        }
        else
        {
            skillimage[0].color = new Color(0, 1, 1);
            skillclose[0].SetActive(true);
            skillopen[0].SetActive(false);
            // card_learn_skill_quality is read with the same slot-to-index map as the level-up
            // requests, so slot 0 uses entry 3, slot 1 entry 4, slot 2 entry 0, slot 3 entry 1 and
            // slot 4 entry 2.
            opennotice[0].text = string.Format(DataInfo.text("ui_c_unlock_1"), SkillNeedQuality(DataInfo.world.card_learn_skill_quality[3]));
        }

        if (card.skill4().learn())
        {
            skillimage[1].color = new Color(1, 1, 1);
            skillclose[1].SetActive(false);
            skillopen[1].SetActive(true);
        }
        else
        {
            skillimage[1].color = new Color(0, 1, 1);
            skillclose[1].SetActive(true);
            skillopen[1].SetActive(false);
            opennotice[1].text = string.Format(DataInfo.text("ui_c_unlock_1"), SkillNeedQuality(DataInfo.world.card_learn_skill_quality[4]));
        }

        // Slot 2 takes no skill from the card and is always drawn locked with its unlock hint.
        skillimage[2].color = new Color(0, 1, 1);
        skillclose[2].SetActive(true);
        skillopen[2].SetActive(false);
        opennotice[2].text = string.Format(DataInfo.text("ui_c_unlock_1"), SkillNeedQuality(DataInfo.world.card_learn_skill_quality[0]));

        if (card.skill1().learn())
        {
            skillimage[3].color = new Color(1, 1, 1);
            skillclose[3].SetActive(false);
            skillopen[3].SetActive(true);
        }
        else
        {
            skillimage[3].color = new Color(0, 1, 1);
            skillclose[3].SetActive(true);
            skillopen[3].SetActive(false);
            opennotice[3].text = string.Format(DataInfo.text("ui_c_unlock_1"), SkillNeedQuality(DataInfo.world.card_learn_skill_quality[1]));
        }

        if (card.skill2().learn())
        {
            skillimage[4].color = new Color(1, 1, 1);
            skillclose[4].SetActive(false);
            skillopen[4].SetActive(true);
        }
        else
        {
            skillimage[4].color = new Color(0, 1, 1);
            skillclose[4].SetActive(true);
            skillopen[4].SetActive(false);
            opennotice[4].text = string.Format(DataInfo.text("ui_c_unlock_1"), SkillNeedQuality(DataInfo.world.card_learn_skill_quality[2]));
        }
    }

    /// <summary>
    /// Fills per-slot gold and diamond costs and shows a marker only when its value is non-zero.
    /// Entries not assigned here stay 0, so their markers are hidden and their labels read 0.
    /// </summary>
    public void SkillCostSign(GameCard card)
    {
        int[] goldnum = new int[5];
        int[] diamondnum = new int[5];
        goldnum[0] = card.skill3().gold();
        goldnum[1] = card.skill4().gold();
        goldnum[3] = card.skill1().gold();
        goldnum[4] = card.skill2().gold();

        for (int i = 0; i < 5; i++)
        {
            if (goldnum[i] != 0)
            {
                costtype[i].gameObject.SetActive(true);
            }
            else
            {
                costtype[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < 5; i++)
        {
            if (diamondnum[i] != 0)
            {
                costtype[i + 5].gameObject.SetActive(true);
            }
            else
            {
                costtype[i + 5].gameObject.SetActive(false);
            }
        }

        // Each cost marker must have a child named Label with a UILabel, or Find returns null and
        // the lookup throws.
        costtype[0].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", goldnum[0]);
        costtype[1].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", goldnum[1]);
        costtype[2].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", goldnum[2]);
        costtype[3].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", goldnum[3]);
        costtype[4].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", goldnum[4]);
        costtype[5].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", diamondnum[0]);
        costtype[6].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", diamondnum[1]);
        costtype[7].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", diamondnum[2]);
        costtype[8].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", diamondnum[3]);
        costtype[9].transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}", diamondnum[4]);
    }

    /// <summary>
    /// Adds a plus sign to positive values, for example 5 gives "+5", 0 gives "0" and -3 gives
    /// "-3".
    /// </summary>
    String IntShowFlag(int a)
    {
        return a > 0 ? "+" + a : a.ToString();
    }

    /// <summary>
    /// Slots 0 and 1 show the skill's SP cost, and slots 3 and 4 show the skill's EN cost. Slot 2
    /// is never assigned, so its label reads "EN 0".
    /// </summary>
    public void SkillSPENNeed(GameCard card)
    {
        int[] spneeds = new int[5];
        spneeds[0] = card.skill3().costSp();
        spneeds[1] = card.skill4().costSp();
        spneeds[3] = card.skill1().costEn();
        spneeds[4] = card.skill2().costEn();

        sp_en_need[0].text = string.Format("SP {0}",IntShowFlag(spneeds[0]));
        sp_en_need[1].text = string.Format("SP {0}",IntShowFlag(spneeds[1]));
        sp_en_need[2].text = string.Format("EN {0}", IntShowFlag(spneeds[2]));
        sp_en_need[3].text = string.Format("EN {0}", IntShowFlag(spneeds[3]));
        sp_en_need[4].text = string.Format("EN {0}", IntShowFlag(spneeds[4]));
    }

    /// <summary>
    /// Sets all ten dot sprites in spt to the style for the 10-level band containing it, with 91
    /// and above using the last band. For example, 23 picks the 21-30 style. A level of 0 or less
    /// matches no band and leaves the sprites unchanged. spt needs at least ten entries.
    /// </summary>
    public void Switchskilllevelimage(UISprite[] spt, int it)
    {
        // The comparison checks whether spt is the same array object as wskill2. Both branches
        // pick the same sprite for the same level.
        if (spt == wskill2)
        {
            for (int i = 0; i < 10; i++)
            {
                if (it > 0 && it < 11)
                {
                    spt[i].spriteName = "07技能等级点01-10级";
                }
                if (it >= 11 && it < 21)
                {
                    spt[i].spriteName = "07技能等级点11-20级";
                }
                if (it >= 21 && it < 31)
                {
                    spt[i].spriteName = "07技能等级点21-30级";
                }
                if (it >= 31 && it < 41)
                {
                    spt[i].spriteName = "07技能等级点31-40级";
                }
                if (it >= 41 && it < 51)
                {
                    spt[i].spriteName = "07技能等级点41-50级";
                }
                if (it >= 51 && it < 61)
                {
                    spt[i].spriteName = "07技能等级点51-60级";
                }
                if (it >= 61 && it < 71)
                {
                    spt[i].spriteName = "07技能等级点61-70级";
                }
                if (it >= 71 && it < 81)
                {
                    spt[i].spriteName = "07技能等级点71-80级";
                }
                if (it >= 81 && it < 91)
                {
                    spt[i].spriteName = "07技能等级点81-90级";
                }
                if (it >= 91)
                {
                    spt[i].spriteName = "07技能等级点91-99级";
                }
            }
        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                if (it > 0 && it < 11)
                {
                    spt[i].spriteName = "07技能等级点01-10级";
                }
                if (it >= 11 && it < 21)
                {
                    spt[i].spriteName = "07技能等级点11-20级";
                }
                if (it >= 21 && it < 31)
                {
                    spt[i].spriteName = "07技能等级点21-30级";
                }
                if (it >= 31 && it < 41)
                {
                    spt[i].spriteName = "07技能等级点31-40级";
                }
                if (it >= 41 && it < 51)
                {
                    spt[i].spriteName = "07技能等级点41-50级";
                }
                if (it >= 51 && it < 61)
                {
                    spt[i].spriteName = "07技能等级点51-60级";
                }
                if (it >= 61 && it < 71)
                {
                    spt[i].spriteName = "07技能等级点61-70级";
                }
                if (it >= 71 && it < 81)
                {
                    spt[i].spriteName = "07技能等级点71-80级";
                }
                if (it >= 81 && it < 91)
                {
                    spt[i].spriteName = "07技能等级点81-90级";
                }
                if (it >= 91)
                {
                    spt[i].spriteName = "07技能等级点91-99级";
                }

            }
        }
    }
    public void LvShow(GameCard card)
    {
        // Writes the four skill levels to the Unity log each time the panel refreshes.
        Debug.Log(card.skill3().level());
        Debug.Log(card.skill4().level());
        Debug.Log(card.skill1().level());
        Debug.Log(card.skill2().level());

        // Only slots 3 and 4 get level dots. sskill1, sskill2 and wskill1 are not updated here.
        Switchskilllevelimage(wskill2, card.skill1().level());
        Switchskilllevelimage(wskill3, card.skill2().level());

        // The number of lit dots is the level's place within its band of 10, for example level 23
        // lights 3 dots in the 21-30 style. A whole multiple of 10 lights all ten, so level 20 shows a full band.
        for (int i = 0; i < 10; i++)//技能等级点
        {
            // At level 0 the expression gives (0-1)%10+1 = -1+1 = 0 under C# remainder rules, so
            // no dots are lit.
            if (i < (card.skill1().level() - 1) % 10 + 1)
            {
                wskill2[i].gameObject.SetActive(true);
            }
            else
            {
                wskill2[i].gameObject.SetActive(false);
            }
            if (i < (card.skill2().level() - 1) % 10 + 1)
            {
                wskill3[i].gameObject.SetActive(true);
            }
            else
            {
                wskill3[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reply to an add-level request. An empty result means success: the effect for the stored slot
    /// is shown, the free-point timer is taken from the server, the one-second timer in Update
    /// starts, and the whole panel and the money display are refreshed. Any other result is shown
    /// as an error dialog.
    /// </summary>
    public void OnUpSkillAck(Msg msg)
    {
        Engine.HideWaitingUI();

        GamePlayer.Msg_s2c_AddSkillLevelAck skillpar = msg.BodyToObject<GamePlayer.Msg_s2c_AddSkillLevelAck>();
        if (string.IsNullOrEmpty(skillpar.result))
        {
            seobj[skilloperator].SetActive(true);
            GamePlayer.LocalPlayer.free_skill_point_timer = skillpar.time_left;
            lvupstate = true;

            // Reloading the stored card updates the levels, costs and cap checks of updateskillbtn
            // for the new skill level.
            this.CardInfo(this.card);
            UIFactory.Instance.UpdateMoney();
        }
        else
        {
            UIDialog.Open(DataInfo.GetErrorString(skillpar.result), null, null);
        }
    }

    /// <summary>
    /// Reply to the skill-point purchase. On success it reports the purchase with the reset price,
    /// takes the timer from the server, hides the buy button and shows a confirmation. The point
    /// count is not changed here, and the label follows whatever GamePlayer.LocalPlayer holds on
    /// the next Update.
    /// </summary>
    public void OnBuySkillPointAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_ResetSkillPointAck info = msg.BodyToObject<GamePlayer.Msg_s2c_ResetSkillPointAck>();
        if(string.IsNullOrEmpty(info.error))
        {
            TDGAItem.OnPurchase("购买技能升级点", 1, DataSet.world.player_skill_point_reset_diamond);
            GamePlayer.LocalPlayer.free_skill_point_timer = info.time_left;
            buyskillpointsbtn.gameObject.SetActive(false);
            UIDialog.Open(DataInfo.text("ui_bss"), null, null);
        }
        else
        {
            UIDialog.Open(DataInfo.GetErrorString(info.error), null, null);
        }
    }

    /// <summary>
    /// Shows or hides the panel. Showing it always reloads from UIFactory.Instance.card, so that
    /// card must be set first.
    /// </summary>
    public void SetAct(bool b)
    {
        gameObject.SetActive(b);
        if (b)
        {
            this.CardInfo(UIFactory.Instance.card);
        }
    }
}
