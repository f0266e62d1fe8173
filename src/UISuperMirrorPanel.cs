/*
 * Runs the mirror battle panel. On Start it wires its buttons, spawns one icon for each super-type
 * card in the local player's package, and fills the labels and slots from the player's mirror
 * system state. The selected card in mirrorid decides which evolution-element slots are shown: the
 * card's own item plus up to three piece items found through PieceID. It also decides whether the
 * fight button is enabled. Buying a ticket goes through a confirm dialog and a server message, and
 * the ack handlers refresh the panel by calling SuperMirrorInfo again. One panel is kept in the
 * static Instance through Open and Close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UISuperMirrorPanel : MonoBehaviour {
    public GameObject father;
    public GameObject son;
    public UIImageButton rulebtn;
    public UIImageButton backbtn;
    public UIImageButton buybtn;
    public UIButton[] drops;
    public UITexture[] dropsicon;
    public UIImageButton blessbtn;
    public UIImageButton fightbtn;
    public UILabel todaycount;   //今日次数
    public UILabel buycost;      //购买成本
    public UILabel buffvalue;    //当前BUFF加成
    public UILabel blessinfo;    //祈愿信息      
    public UILabel blesscount;   //祈愿次数 X ／ X
    public GameObject bubble;    //界面提示
    public PopRolePanel poprulepanel;   //规则文本
    public PopBlessPanel popblesspanel; //祈愿信息

    /// <summary>
    /// Zero means no card is selected: SuperMirrorInfo then hides every element slot and disables
    /// fight. A nonzero value must resolve to a GameCard through ObjectManager.Find, because OnDrop
    /// and SuperMirrorInfo read its baseId directly.
    /// </summary>
    public long mirrorid;         //全局SuperCardid
    /// <summary>
    /// Set by CreateSuperIcon to the number of super cards found; zero disables both the bless and
    /// fight buttons.
    /// </summary>
    public int supercardnum = 0;

    /// <summary>
    /// Set by Open and cleared by Close, so there is at most one panel reached through it.
    /// </summary>
    public static UISuperMirrorPanel Instance;

    /// <summary>
    /// Keeps the spawned icons so Destroycsiobj can remove them before CreateSuperIcon builds a new
    /// set.
    /// </summary>
    private List<CallSuperIcon> csiobj = new List<CallSuperIcon>();

    void Start() {
        UIEventListener.Get(rulebtn.gameObject).onClick = OnRule;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(buybtn.gameObject).onClick = OnBuy;
        // The slots use onPress rather than onClick, so the bubble stays up while the slot is held
        // and OnDrop hides it on release.
        UIEventListener.Get(drops[0].gameObject).onPress = OnDrop;
        UIEventListener.Get(drops[1].gameObject).onPress = OnDrop;
        UIEventListener.Get(drops[2].gameObject).onPress = OnDrop;
        UIEventListener.Get(drops[3].gameObject).onPress = OnDrop;
        UIEventListener.Get(blessbtn.gameObject).onClick = OnBless;
        UIEventListener.Get(fightbtn.gameObject).onClick = OnFight;

        // CreateSuperIcon must run first because SuperMirrorInfo reads supercardnum to enable the
        // buttons.
        CreateSuperIcon();
        SuperMirrorInfo();
    }

    void Update() {

    }
    public void OnRule(GameObject go) {
        poprulepanel.gameObject.SetActive(true);
        // The rule text is written into the popup's child "Label" each time it opens.
        poprulepanel.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_mirror_system;
    }
    public void OnBack(GameObject go) {
        UISuperMirrorPanel.Close();
        MainTable.Open();
    }
    /// <summary>
    /// Dialog callback that gets the caption of the pressed button. Only the localized "ui_ok"
    /// caption sends the ticket request, which has no body. The waiting UI shown here is hidden
    /// again in BuySuperMirrorCountAck.
    /// </summary>
    void OnConfirmBy(string name) {
        if(name == DataSet.text("ui_ok")){
            if (GamePlayer.LocalPlayer.mirrorSystem != null) {
                Engine.ShowWaitingUI();
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.mirrorSystem.GetID(), (int)GameMirrorSystem.MsgType.eMT_c2s_BuyBattleTicket, null);
            } else {
                UIDialog.Open("GamePlayer.LocalPlayer.mirrorSystem not exist");
            }
        } else {
            return;
        }
    }
    public void OnBuy(GameObject go) {
        UIDialog.Open(DataSet.text("ui_mirror_buy_count"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnConfirmBy);
    }
    /// <summary>
    /// b is true on press and false on release. On press, slot 0 shows the selected card's own item
    /// and slots 1 to 3 show its piece items. For example, if PieceID returns [a, b], the loop
    /// checks i = 1 and 2, and pressing drops[2] shows item b (pieceid[1]). On release the bubble
    /// is hidden and its text cleared.
    /// </summary>
    public void OnDrop(GameObject go, bool b) {
        if (b == true) {
            bubble.SetActive(true);
            GameCard gc = ObjectManager.Find<GameCard>(mirrorid);
            int ssid = DataSet.GetCard(gc.baseId).ssId;
            string gcname = DataSet.GetCard(gc.baseId).name;
            List<int> pieceid = PieceID(gcname);
            if (go == drops[0].gameObject) {
                if (GamePlayer.LocalPlayer.mirrorSystem != null) {
                    bubble.transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}\n\n{1}", DataSet.GetItem(ssid).name, DataSet.GetItem(ssid).description);
                }
            }
            // Slot i shows piece i-1. The loop also stops at the last slot, so pieces beyond
            // drops[3] have no slot.
            for (int i = 1; i < pieceid.Count + 1 && i < drops.Length; ++i) {
                if (go == drops[i].gameObject) {
                    Debug.Log(i);
                    if (GamePlayer.LocalPlayer.mirrorSystem != null) {
                        bubble.transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}\n\n{1}", DataSet.GetItem(pieceid[i - 1]).name, DataSet.GetItem(pieceid[i - 1]).description);
                    }
                }
            }
        }
        else {
            bubble.SetActive(false);
            bubble.transform.Find("Label").GetComponent<UILabel>().text = string.Empty;
        }
    }
    public void OnBless(GameObject go) {
        popblesspanel.gameObject.SetActive(true);
    }
    public void OnFight(GameObject go) {
        PopSetGroupPanel.Open(0);
    }

    /// <summary>
    /// Destroys each icon's GameObject and empties the list, so repeated rebuilds don't stack
    /// icons.
    /// </summary>
    void Destroycsiobj() {
        if (csiobj.Count != 0) {
            for (int i = 0; i < csiobj.Count; ++i) {
                CallSuperIcon csi = csiobj[i];
                UnityEngine.Object.Destroy(csi.gameObject);
            }
            csiobj.Clear();
        }
    }

    /// <summary>
    /// Keeps only package cards whose DataSet type is Super, then lays out one icon for each.
    /// </summary>
    public void CreateSuperIcon() {
        Destroycsiobj();
        List<GameCard> supercards = new List<GameCard>();
        for (int i = 0; i < GamePlayer.LocalPlayer.Package.cards.Count; ++i) {
            if (DataSet.GetCard(GamePlayer.LocalPlayer.Package.cards[i].baseId).type == (int)enumCardType.Super) {
                supercards.Add(GamePlayer.LocalPlayer.Package.cards[i]);
            }
        }
        int count = supercards.Count;
        for (int i = 0; i < count; ++i) {
            CallSuperIcon csi = NGUITools.AddChild(father, son).GetComponent<CallSuperIcon>();
            // Three columns 100 apart starting at x = -100, with rows 110 apart going down from y
            // = 80. For example, i = 4 gives column 1 and row 1, at (0, -30).
            csi.transform.localPosition = new Vector3(-100 + i % 3 * 100, 80 - i / 3 * 110, 0);
            csi.SuperIconInfo(supercards[i].icon1());
            // Each icon keeps the id of the card it stands for.
            csi.supercardid = supercards[i].GetID();
            csiobj.Add(csi);
        }
        supercardnum = count;
        supercards.Clear();
    }

    /// <summary>
    /// Scans every super_evolution row whose target card has this name and collects the ssId of
    /// each nonzero ingredient (card1, card2, card3). Duplicates are skipped, and the order follows
    /// the table rows. Matching is by name, so rows for any cards sharing the name all count.
    /// Returns an empty list when nothing matches.
    /// </summary>
    public List<int> PieceID(string name)   //寻找碎片ID
    {
        List<int> pieceid = new List<int>();
        int count = DataSet.super_evolution.Count;
        for (int i = 0; i < count; ++i) {
            int card1 = DataSet.super_evolution[i].card1;
            if (card1 != 0 && DataSet.GetCard(DataSet.super_evolution[i].card_target).name == name) {
                if (!pieceid.Contains(DataSet.GetCard(card1).ssId)) {
                    pieceid.Add(DataSet.GetCard(card1).ssId);
                }
            }
            int card2 = DataSet.super_evolution[i].card2;
            if (card2 != 0 && DataSet.GetCard(DataSet.super_evolution[i].card_target).name == name) {
                if (!pieceid.Contains(DataSet.GetCard(card2).ssId)) {
                    pieceid.Add(DataSet.GetCard(card2).ssId);
                }
            }
            int card3 = DataSet.super_evolution[i].card3;
            if (card3 != 0 && DataSet.GetCard(DataSet.super_evolution[i].card_target).name == name) {
                if (!pieceid.Contains(DataSet.GetCard(card3).ssId)) {
                    pieceid.Add(DataSet.GetCard(card3).ssId);
                }
            }
        }
        return pieceid;
    }

    /// <summary>
    /// Same scan as PieceID but returns item icon names, with no duplicate check. Its list can
    /// therefore be longer than PieceID's, and the two lists' positions need not match.
    /// </summary>
    public List<string> PieceStr(string name)  //超进化图标
    {
        List<string> piecestr = new List<string>();
        int count = DataSet.super_evolution.Count;
        for (int i = 0; i < count; ++i) {
            int card1 = DataSet.super_evolution[i].card1;
            if (card1 != 0 && DataSet.GetCard(DataSet.super_evolution[i].card_target).name == name) {
                piecestr.Add(DataSet.GetItem(DataSet.GetCard(card1).ssId).icon);
            }
            int card2 = DataSet.super_evolution[i].card2;
            if (card2 != 0 && DataSet.GetCard(DataSet.super_evolution[i].card_target).name == name) {
                piecestr.Add(DataSet.GetItem(DataSet.GetCard(card2).ssId).icon);
            }
            int card3 = DataSet.super_evolution[i].card3;
            if (card3 != 0 && DataSet.GetCard(DataSet.super_evolution[i].card_target).name == name) {
                piecestr.Add(DataSet.GetItem(DataSet.GetCard(card3).ssId).icon);
            }
        }
        return piecestr;
    }

    /// <summary>
    /// Recomputes button states, element slots and every label from the current mirror system. The
    /// ack handlers call it again after each change.
    /// </summary>
    public void SuperMirrorInfo() {
        #region Button
        // Bless is enabled only when there are super cards, the mirror system exists, battles
        // remain, and no bless level is set yet.
        blessbtn.isEnabled = true;
        if (supercardnum == 0 || GamePlayer.LocalPlayer.mirrorSystem == null || GamePlayer.LocalPlayer.mirrorSystem.battle_left_count == 0 || GamePlayer.LocalPlayer.mirrorSystem.bless_level != 0) {
            blessbtn.isEnabled = false;
        }
        fightbtn.isEnabled = true;
        // Disabled again when no card is picked or no battles remain.
        if (supercardnum == 0 || GamePlayer.LocalPlayer.mirrorSystem == null || GamePlayer.LocalPlayer.mirrorSystem.battle_left_count == 0 || mirrorid == 0) {
            fightbtn.isEnabled = false;
        }
        #endregion

        #region 进化要素
        // All four slots are hidden first, so slots left from an earlier card or a shorter piece
        // list disappear.
        drops[0].gameObject.SetActive(false);
        drops[1].gameObject.SetActive(false);
        drops[2].gameObject.SetActive(false);
        drops[3].gameObject.SetActive(false);
        dropsicon[0].gameObject.SetActive(false);
        dropsicon[1].gameObject.SetActive(false);
        dropsicon[2].gameObject.SetActive(false);
        dropsicon[3].gameObject.SetActive(false);
        if (mirrorid != 0) {
            GameCard gc = ObjectManager.Find<GameCard>(mirrorid);
            int ssid = DataSet.GetCard(gc.baseId).ssId;
            string gcname = DataSet.GetCard(gc.baseId).name;
            List<int> pieceicon = PieceID(gcname);
            drops[0].gameObject.SetActive(true);
            dropsicon[0].gameObject.SetActive(true);
            dropsicon[0].mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(ssid).icon);
            // Only three piece slots exist after slot 0, so pieces past the third are dropped;
            // five pieces show the first three.
            for (int i = 0; i < pieceicon.Count; ++i) {
                if (i < 3) {
                    drops[i + 1].gameObject.SetActive(true);
                    dropsicon[i + 1].gameObject.SetActive(true);
                    dropsicon[i + 1].mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(pieceicon[i]).icon);
                }
            }
        }
        #endregion

        if (GamePlayer.LocalPlayer.mirrorSystem != null) {
            Commom.Debug(GamePlayer.LocalPlayer.mirrorSystem.bless_level);
            Debug.Log(GamePlayer.LocalPlayer.mirrorSystem.battle_left_count);
            todaycount.text = string.Format(DataSet.text("ui_times_1"), GamePlayer.LocalPlayer.mirrorSystem.battle_left_count);   // X次

            // buy_ticket_count indexes the cost table. Once it reaches the table length, the cost
            // shows "∞" and the button shows the bought-out caption. For example, with a table of
            // length 3, counts 0 to 2 show a price and count 3 shows ∞.
            if (GamePlayer.LocalPlayer.mirrorSystem.buy_ticket_count < DataSet.world.mirror_system_buy_ticket_cost.Length) {
                buycost.text = string.Format("{0}", DataSet.world.mirror_system_buy_ticket_cost[GamePlayer.LocalPlayer.mirrorSystem.buy_ticket_count]);
                buybtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_buy_count");
            }
            else {
                buycost.text = "∞";
                buybtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_buy_out");
            }

            // Buff = bonuses + unit_bonuses × current bless players, and 0 with no bless level.
            // For example, 0.1 + 0.02 × 5 = 0.2, shown as 20 after the × 100.
            float f = GamePlayer.LocalPlayer.mirrorSystem.bless_level == 0 ? 0.0f : (DataSet.GetMirrorBless(GamePlayer.LocalPlayer.mirrorSystem.bless_level).bonuses
                + DataSet.GetMirrorBless(GamePlayer.LocalPlayer.mirrorSystem.bless_level).unit_bonuses * GamePlayer.LocalPlayer.mirrorSystem.current_bless_player_count);
            buffvalue.text = string.Format(DataSet.text("ui_current_buff_p_1"), f * 100);    // BUFF%

            int msg_list_count = GamePlayer.LocalPlayer.mirrorSystem.msg_list.Count;
            // Rebuilt from scratch each call, one message per line with a trailing newline.
            blessinfo.text = string.Empty;
            for (int i = 0; i < msg_list_count; ++i) {
                blessinfo.text += string.Format("{0}\n", GamePlayer.LocalPlayer.mirrorSystem.msg_list[i]);
            }

            // Required player count for the current bless level, or 0 when none is set.
            int t = (GamePlayer.LocalPlayer.mirrorSystem.bless_level == 0 ? 0 : DataSet.GetMirrorBless(GamePlayer.LocalPlayer.mirrorSystem.bless_level).bless_player_count);
            blesscount.text = string.Format(DataSet.text("ui_current_bless_count_2"), GamePlayer.LocalPlayer.mirrorSystem.current_bless_player_count, t);  //xx／xx人
        }
        else {
            UIDialog.Open("GamePlayer.LocalPlayer.mirrorSystem not exist");
        }
    }

    /// <summary>
    /// On an empty error it shows success, disables bless and refreshes. On an error it shows the
    /// localized error text.
    /// </summary>
    public void SetBlessGradeAck(Msg msg) {
        Engine.HideWaitingUI();
        GameMirrorSystem.Msg_s2c_SetBlessLevelAck ack = msg.BodyToObject<GameMirrorSystem.Msg_s2c_SetBlessLevelAck>();
        if (string.IsNullOrEmpty(ack.error)) {
            UIDialog.Open(DataSet.text("ui_bless_success"));
            blessbtn.isEnabled = false;
            SuperMirrorInfo();
        }
        else {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }
    /// <summary>
    /// On success it refreshes, so the count, cost and buy caption reflect the new ticket count.
    /// </summary>
    public void BuySuperMirrorCountAck(Msg msg) {
        Engine.HideWaitingUI();
        GameMirrorSystem.Msg_s2c_BuyBattleTicketAck ack = msg.BodyToObject<GameMirrorSystem.Msg_s2c_BuyBattleTicketAck>();
        if (string.IsNullOrEmpty(ack.error)) {
            UIDialog.Open(DataSet.text("ui_bss"));
            SuperMirrorInfo();
        }
        else {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    /// <summary>
    /// Returns the open panel if there is one. Otherwise it builds the "UISuperMirrorPanel" prefab
    /// from Resources under the UI root.
    /// </summary>
    public static UISuperMirrorPanel Open() {
        if (Instance != null) {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UISuperMirrorPanel") as GameObject).GetComponent<UISuperMirrorPanel>();
        return Instance;
    }
    /// <summary>
    /// Does nothing when no panel is open. Otherwise it destroys the panel and clears Instance so
    /// the next Open builds a new one.
    /// </summary>
    public static void Close() {
        if (Instance == null) {
            return;
        }
        UnityEngine.Object.Destroy(Instance.gameObject);
        Instance = null;
    }
}
