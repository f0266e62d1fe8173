/*
 * Drives a popup where the player fills five team slots from a scrolling list of their cards, then
 * sends the team to the server for whichever screen singleton is present: relics, activity
 * dungeon, world boss, trade plane, arena or normal team, or super mirror. Start builds the list,
 * wires the slot buttons and seeds the slots from the open screen, checking arena, then world boss
 * or relics, then super mirror, then the normal team panel. The slot card IDs in rtid are the
 * shared state: the OnSet handlers edit them, RefreshGroup redraws slots and list markers from
 * them, UpdataFC totals their fight power and OnSaveGroup sends them. Server acks are handled by
 * the Ack methods, which store the reply, load a battle map and finish in a load callback that
 * reads the stored reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Open and Close keep at most one live panel in the static Instance field; OnDestroy clears it as
/// well.
/// </summary>
public class PopSetGroupPanel : MonoBehaviour
{
    /// <summary>
    /// Parent object that receives one cloned list entry per card.
    /// </summary>
    public GameObject father;
    /// <summary>
    /// Prefab cloned for each list entry; it must carry CallRobot, UIDragScrollView and, for the
    /// trade list, UIButton.
    /// </summary>
    public GameObject son;
    /// <summary>
    /// The five slot buttons; index i is slot i in rtid, kuang, image, showlevel and starsN.
    /// </summary>
    public UIImageButton[] robotset;
    public UISprite[] kuang;
    /// <summary>
    /// Star objects for slot 0 (stars2 to stars5 serve slots 1 to 4); element k is shown for a card
    /// of star k+1, and SetAllStarHide needs at least 10 elements in each.
    /// </summary>
    public GameObject[] stars1;
    public GameObject[] stars2;
    public GameObject[] stars3;
    public GameObject[] stars4;
    public GameObject[] stars5;
    public UITexture[] image;
    public UISprite[] lv;
    public BitmapFont[] showlevel;
    /// <summary>
    /// Shows the summed fight power of the cards in the five slots, written by UpdataFC.
    /// </summary>
    public BitmapFont fightpower;
    public UIImageButton backbtn;
    public UIImageButton savegroupbtn;
    /// <summary>
    /// Card waiting to be placed; an OnSet handler moves it into its slot and then clears it.
    /// </summary>
    public GameCard card;
    /// <summary>
    /// Card ID per slot, with 0 meaning empty; allocated in Start, so every method that reads it
    /// must run after Start.
    /// </summary>
    public long[] rtid;
    public string[] rtname;
    public GamePlane plane;
    /// <summary>
    /// List filter set by Open before Start runs: 0 lists every card, 1, 2 and 3 list only cards
    /// whose base classType is 0, 1 or 2.
    /// </summary>
    public int need_robottype;
    public UILabel tips;
    /// <summary>
    /// Holds the CallRobot component of each list entry, in list order.
    /// </summary>
    public System.Collections.ArrayList robotObj = new System.Collections.ArrayList();
    /// <summary>
    /// Cards read from a stored team by StaticGroup or JJCGroup, consumed by GroupSetShow; only
    /// indices 0 to 4 are used.
    /// </summary>
    public GameCard[] Setcard = new GameCard[6];
    /// <summary>
    /// Relics battle reply, kept so OnWKLoadFinished can read it after the map loads.
    /// </summary>
    public static GameWorld.Msg_s2c_WK_BattleAck body;
	/// <summary>
	/// Activity level ID saved when the dungeon request is sent, read back in
	/// OnEnterActivityLevelAck to choose the map.
	/// </summary>
	public static int activity_lvId;
	private GamePlayer.Msg_s2c_EnterActivityLevelAck _body;
    private GameWorld.Msg_s2c_AttackBossAck attack_world_boss_body;
    private GameMirrorSystem.Msg_s2c_BattleAck super_mirror_battle;

    void Start()
    {
        // Five empty slots; rtname starts as five empty strings rather than nulls.
        rtid = new long[5];
        rtname = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        // The trade list marks cards already on the plane; every other screen uses the filtered
        // list.
        if (TradePanel.Instance != null)
            TradePanelRobotList();//贸易界面
        else
            UpdateRobotListWithNoSelect();
        UIEventListener.Get(robotset[0].gameObject).onClick = OnSet1;
        UIEventListener.Get(robotset[1].gameObject).onClick = OnSet2;
        UIEventListener.Get(robotset[2].gameObject).onClick = OnSet3;
        UIEventListener.Get(robotset[3].gameObject).onClick = OnSet4;
        UIEventListener.Get(robotset[4].gameObject).onClick = OnSet5;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(savegroupbtn.gameObject).onClick = OnSaveGroup;

        // Battle screens label the save button as a go-to-fight action, the rest as saving the
        // team.
        if (UICarbon.Instance != null || UIWorldBoss.Instance != null || UIRelics.Instance != null)
            savegroupbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_go_fight");
        else
            savegroupbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_按钮_保阵");
        //竞技场
        if (UIJJC.Instance != null)
        {
            // The arena supplies the team as parallel arrays, so slots are filled from them first;
            // RefreshGroup then redraws each slot from ObjectManager lookups of those IDs.
            GroupSetShow(UIJJC.Instance.lo_id, UIJJC.Instance.s_name, UIJJC.Instance.icon, UIJJC.Instance.stat,UIJJC.Instance.quality,UIJJC.Instance.lv);
            RefreshGroup();
            UpdataFC();
            return;
        }

        if (UIWorldBoss.Instance != null || UIRelics.Instance != null)
        {
            // World boss and relics start from the player's stored Group.
            StaticGroup();
            GroupSetShow();
            UpdataFC();
            return;
        }
        //镜像
        if (UISuperMirrorPanel.Instance != null)
        {
            // Super mirror only fixes its mirror card in slot 0; the other slots start empty.
            SpecialRobotPosition();
            RefreshGroup();
            UpdataFC();
            return;
        }
        //普通
        if (UIPanelGroup.Instance != null && UIPanelGroup.Instance.gameObject.activeSelf)
        {
            // The normal team panel starts from the arena member cards.
            JJCGroup();
            GroupSetShow();
            UpdataFC();
            return;
        }

    }
    private void Update()
    {

    }
    public void UpdataFC()
    {
        // Slots with ID 0 or whose card is not found add nothing; for example cards of 1200 and
        // 800 in two slots give 2000.
        int totalFC = 0;
        for (int i = 0; i < 5; i++)
        {
            if (rtid[i] != 0)
            {
                GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
                if(card !=null)
                {
                    totalFC += card.fc();
                }
            }
        }
        fightpower.number = totalFC;
    }
    public void SpecialRobotPosition()
    {
        // Disabling the slot 0 button keeps the mirror card there, since OnSet1 cannot run to
        // replace or clear it.
        this.robotset[0].isEnabled = false;
        rtid[0] = UISuperMirrorPanel.Instance.mirrorid;
        // The card must exist in ObjectManager, as its name is read without a null check.
        GameCard card = ObjectManager.Find<GameCard>(rtid[0]);
        rtname[0] = card.GetName();
        savegroupbtn.gameObject.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_go_fight");
    }
    //副本，世界BOSS编队信息
    public void StaticGroup()
    {
        for (int i = 0; i < 5; i++)
        {
            // A slot whose ID matches no card leaves a null entry, which GroupSetShow treats as
            // empty.
            Setcard[i] = ObjectManager.Find<GameCard>(GamePlayer.LocalPlayer.Group[i]);
        }
    }
    /// <summary>
    /// 竞技场，正常编队信息
    /// </summary>
    public void JJCGroup()
    {
        for (int i = 0; i < 5; i++)
        {
            Setcard[i] = ObjectManager.Find <GameCard>(GamePlayer.LocalPlayer.ArenaMember.cards[i]);
        }
    }
    public void GroupSetShow()
    {
        // For a filled slot, star() picks the star to show (3 stars shows element 2) and the ID
        // and name are copied into the slot arrays; an empty slot keeps its old ID.
        if (Setcard[0] != null)
        {
            stars1[Setcard[0].star() - 1].SetActive(true);
            rtid[0] = Setcard[0].GetID();
            rtname[0] = Setcard[0].GetName();
        }
        else
        {
            SetAllStarHide(0);
        }
        if (Setcard[1] != null)
        {
            stars2[Setcard[1].star() - 1].SetActive(true);
            rtid[1] = Setcard[1].GetID();
            rtname[1] = Setcard[1].GetName();
        }
        else
        {
            SetAllStarHide(1);
        }
        if (Setcard[2] != null)
        {
            stars3[Setcard[2].star() - 1].SetActive(true);
            rtid[2] = Setcard[2].GetID();
            rtname[2] = Setcard[2].GetName();
        }
        else
        {
            SetAllStarHide(2);
        }
        if (Setcard[3] != null)
        {
            stars4[Setcard[3].star() - 1].SetActive(true);
            rtid[3] = Setcard[3].GetID();
            rtname[3] = Setcard[3].GetName();
        }
        else
        {
            SetAllStarHide(3);
        }
        if (Setcard[4] != null)
        {
            stars5[Setcard[4].star() - 1].SetActive(true);
            rtid[4] = Setcard[4].GetID();
            rtname[4] = Setcard[4].GetName();
        }
        else
        {
            SetAllStarHide(4);
        }
        RobotSetShow(0, Setcard[0]);
        RobotSetShow(1, Setcard[1]);
        RobotSetShow(2, Setcard[2]);
        RobotSetShow(3, Setcard[3]);
        RobotSetShow(4, Setcard[4]);

        // RefreshGroup hides every star again and redraws each slot from rtid, so the list markers
        // match the new slots.
        RefreshGroup();
    }

    public void OnSet1(GameObject go)
    {
        // The outer card is the field, while the one declared in the loop is a local lookup of
        // each slot.
        if (card != null)
        {
            // Clears any slot already holding the waiting card, so placing it moves it: with the
            // card in slot 2, tapping slot 1 sets rtid[1] to 0 and rtid[0] to its ID.
            for (int i = 0; i < 5; i++)
            {
                GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
                if(card== this.card)
                {
                    rtid[i] = 0;
                }
            }
            rtid[0] = card.GetID();
            // Clears the field, so the next tap on a slot with nothing waiting removes that slot's
            // card.
            card = null;
        }
        else
        {
            // Tapping an empty slot with nothing waiting does nothing and skips the redraw.
            if (rtid[0] == 0) return;
            rtid[0] = 0;
        }
        RefreshGroup();
        UpdataFC();
    }
    public void OnSet2(GameObject go)
    {
        // Same as OnSet1 for slot index 1: remove the waiting card from any slot, place it here,
        // then clear it.
        if (card != null)
        {
            for (int i = 0; i < 5; i++)
            {
                GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
                if (card == this.card)
                {
                    rtid[i] = 0;
                }
            }
            rtid[1] = card.GetID();
            card = null;
        }
        else
        {
            if (rtid[1] == 0) return;
            rtid[1] = 0;
        }
        RefreshGroup();
        UpdataFC();

    }
    public void OnSet3(GameObject go)
    {
        // Same as OnSet1 for slot index 2.
        if (card != null)
        {
            for (int i = 0; i < 5; i++)
            {
                GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
                if (card == this.card)
                {
                    rtid[i] = 0;
                }
            }
            rtid[2] = card.GetID();
            card = null;
        }
        else
        {
            if (rtid[2] == 0) return;
            rtid[2] = 0;
        }
        RefreshGroup();
        UpdataFC();
    }
    public void OnSet4(GameObject go)
    {
        // Same as OnSet1 for slot index 3.
        if (card != null)
        {
            for (int i = 0; i < 5; i++)
            {
                GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
                if (card == this.card)
                {
                    rtid[i] = 0;
                }
            }
            rtid[3] = card.GetID();
            card = null;
        }
        else
        {
            if (rtid[3] == 0) return;
            rtid[3] = 0;
        }
        RefreshGroup();
        UpdataFC();
    }
    public void OnSet5(GameObject go)
    {
        // Same as OnSet1 for slot index 4.
        if (card != null)
        {
            for (int i = 0; i < 5; i++)
            {
                GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
                if (card == this.card)
                {
                    rtid[i] = 0;
                }
            }
            rtid[4] = card.GetID();
            card = null;
        }
        else
        {
            if (rtid[4] == 0) return;
            rtid[4] = 0;
        }
        RefreshGroup();
        UpdataFC();
    }


    /// <summary>
    /// Must run after every change to rtid; the list markers and slot views are redrawn only here
    /// and in the show methods.
    /// </summary>
    public void RefreshGroup()//编队之后刷新每个头像信息
    {
        //刷新未选中的
        int count = robotObj.Count;
        for (int i = 0; i < count; i++)
        {
            CallRobot robot = robotObj[i] as CallRobot;
            // Hides each list marker except the three listed status sprites, so those statuses
            // stay visible on cards not in the team.
            if (robot.groupsign.spriteName != "20联盟_卡片守营中标志" && robot.groupsign.spriteName != "20联盟_卡片贸易中标志" && robot.groupsign.spriteName != "21V作战_已阵亡标志")
                robot.groupsign.gameObject.SetActive(false);
        }
        //对选中的进行刷新
        for (int i = 0; i < count; i++)
        {
            CallRobot robot = robotObj[i] as CallRobot;
            // A card in any of the five slots gets the sortie marker, which replaces a status
            // sprite it showed before.
            if (robot.card.GetID() == rtid[0] || robot.card.GetID() == rtid[1] || robot.card.GetID() == rtid[2] || robot.card.GetID() == rtid[3] || robot.card.GetID() == rtid[4])
            {
                robot.groupsign.gameObject.SetActive(true);
                robot.groupsign.spriteName = "06战斗出击标头信息底图";
            }
        }

        Debug.Log("队伍卡牌数据列表");
        for (int i = 0; i < 5; i++)
        {
            Debug.Log(rtid[i]);
            GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
            // Stars are hidden before Starset, so each slot shows only the star of its current
            // card, or none when empty.
            SetAllStarHide(i);
            if (card != null)
            {
                Starset(i, card);
            }
            // Called with a null card for empty slots so the frame hides and the icon clears.
            RobotSetShow(i,card);
        }
    }
    /// <summary>
    /// Chooses the star array by slot index; an index outside 0 to 4 changes nothing.
    /// </summary>
    public void Starset(int ips,GameCard cd)
    {
        if (ips == 0)
        {
            stars1[cd.star() - 1].SetActive(true);
        }
        if (ips == 1)
        {
            stars2[cd.star() - 1].SetActive(true);
        }
        if (ips == 2)
        {
            stars3[cd.star() - 1].SetActive(true);
        }
        if (ips == 3)
        {
            stars4[cd.star() - 1].SetActive(true);
        }
        if (ips == 4)
        {
            stars5[cd.star() - 1].SetActive(true);
        }
    }

    public void UpdateRobotListWithNoSelect()
    {
        // Destroys the earlier entries so rebuilding never duplicates them.
        if (robotObj.Count != 0)//目的：清空列表下面内容
        {
            for (int o = 0; o < robotObj.Count; o++)
            {
                CallRobot robot = (robotObj[o]) as CallRobot;
                Destroy(robot.gameObject);
            }
            robotObj.Clear();
        }
        // Filter 0 shows the dungeon tip only when UICarbon exists; carbontype starts at 1, so
        // type 1 reads activity[0].
        if (need_robottype == 0)//全部选用卡牌
        {
            this.tips.gameObject.SetActive(true);
            tips.text = string.Empty;
            if (UICarbon.Instance != null)
            {
                tips.text = DataSet.activity[UICarbon.Instance.popdifpanel.carbontype - 1].act_desc;
            }
            int jjc_allrobot = GamePlayer.LocalPlayer.Package.cards.Count;
            for (int b = 0; b < jjc_allrobot; b++)
            {
                GameCard card = GamePlayer.LocalPlayer.Package.cards[b];
                GameObject go = NGUITools.AddChild(this.father, this.son);
                CallRobot script = go.GetComponent<CallRobot>();
                // Entries stack 120 units apart from y 180: the third entry sits at 180 - 240 =
                // -60.
                script.transform.localPosition = new Vector3(0f, 180 - 120 * b, 0f);
                script.RobotInfo(card);
                robotObj.Add(script);
                // Dragging is turned off when the player owns fewer than 5 cards in all, judged on
                // the total count rather than the entries shown.
                if (jjc_allrobot < 5)
                    script.GetComponent<UIDragScrollView>().enabled = false;
            }
        }
        else if (need_robottype == 1)//近身攻击
        {
            this.tips.gameObject.SetActive(true);
            // Filters 1 to 3 read UICarbon.Instance without a check, so they need the dungeon
            // screen to be open.
            tips.text = DataSet.activity[UICarbon.Instance.popdifpanel.carbontype - 1].act_desc;
            int jjc_allrobot = GamePlayer.LocalPlayer.Package.cards.Count;
            int allrobot1 = 0;//近身个数
            for (int b = 0; b < jjc_allrobot; b++)
            {
                GameCard card = GamePlayer.LocalPlayer.Package.cards[b];
                // Only cards of class 0 are added; allrobot1 counts added entries, so positions
                // have no gaps for skipped cards.
                if (card.BaseData().classType == 0)
                {
                    GameObject go = NGUITools.AddChild(this.father, this.son);
                    CallRobot script = go.GetComponent<CallRobot>();
                    script.transform.localPosition = new Vector3(0f, 180 - 120 * allrobot1, 0f);
                    script.RobotInfo(card);
                    robotObj.Add(script);
                    if (jjc_allrobot < 5)
                        script.GetComponent<UIDragScrollView>().enabled = false;
                    allrobot1++;
                }
            }
        }
        else if (need_robottype == 2)//远程攻击
        {
            this.tips.gameObject.SetActive(true);
            tips.text = DataSet.activity[UICarbon.Instance.popdifpanel.carbontype - 1].act_desc;
            int jjc_allrobot = GamePlayer.LocalPlayer.Package.cards.Count;
            int allrobot2 = 0;//远程攻击个数
            for (int b = 0; b < jjc_allrobot; b++)
            {
                GameCard card = GamePlayer.LocalPlayer.Package.cards[b];
                // Same as filter 1, keeping class 1 cards counted by allrobot2.
                if (card.BaseData().classType == 1)
                {
                    GameObject go = NGUITools.AddChild(this.father, this.son);
                    CallRobot script = go.GetComponent<CallRobot>();
                    script.transform.localPosition = new Vector3(0f, 180 - 120 * allrobot2, 0f);
                    script.RobotInfo(card);
                    robotObj.Add(script);
                    if (jjc_allrobot < 5)
                        script.GetComponent<UIDragScrollView>().enabled = false;
                    allrobot2++;
                }
            }
        }
        else if (need_robottype == 3)//神的召唤
        {
            this.tips.gameObject.SetActive(true);
            tips.text = DataSet.activity[UICarbon.Instance.popdifpanel.carbontype - 1].act_desc;
            int jjc_allrobot = GamePlayer.LocalPlayer.Package.cards.Count;
            int allrobot3 = 0;//神的召唤个数
            for (int b = 0; b < jjc_allrobot; b++)
            {
                GameCard card = GamePlayer.LocalPlayer.Package.cards[b];
                // Same as filter 1, keeping class 2 cards counted by allrobot3.
                if (card.BaseData().classType == 2)
                {
                    GameObject go = NGUITools.AddChild(this.father, this.son);
                    CallRobot script = go.GetComponent<CallRobot>();
                    script.transform.localPosition = new Vector3(0f, 180 - 120 * allrobot3, 0f);
                    script.RobotInfo(card);
                    robotObj.Add(script);
                    if (jjc_allrobot < 5)
                        script.GetComponent<UIDragScrollView>().enabled = false;
                    allrobot3++;
                }
            }
        }
    }
    /// <summary>
    /// Lists every card with no class filter and no tip text.
    /// </summary>
    public void TradePanelRobotList()
    {
        if (robotObj.Count != 0)//目的：清空列表下面内容
        {
            for (int o = 0; o < robotObj.Count; o++)
            {
                CallRobot robot = (robotObj[o]) as CallRobot;
                Destroy(robot.gameObject);
            }
            robotObj.Clear();
        }
        int jjc_allrobot = GamePlayer.LocalPlayer.Package.cards.Count;
        for (int b = 0; b < jjc_allrobot; b++)
        {
            GameCard card = GamePlayer.LocalPlayer.Package.cards[b];
            GameObject go = NGUITools.AddChild(this.father, this.son);
            CallRobot script = go.GetComponent<CallRobot>();
            script.transform.localPosition = new Vector3(0f, 180 - 120 * b, 0f);
            script.RobotInfo(card);
            robotObj.Add(script);
            // A card already on this plane gets its button disabled and its marker shown, so it
            // cannot be picked; RefreshGroup later hides that marker unless its sprite is one of
            // the listed status sprites.
            if (GamePlayer.LocalPlayer.IsCardInPlane(card, plane))
            {
                script.GetComponent<UIButton>().enabled = false;
                script.groupsign.gameObject.SetActive(true);
            }
            if (jjc_allrobot < 5)
                script.GetComponent<UIDragScrollView>().enabled = false;
        }
    }
    /// <summary>
    /// Draws one slot: shown frame, icon loaded from icon1, quality colour and level, or hidden
    /// frame, no icon and level 0 when empty.
    /// </summary>
    public void RobotSetShow(int position, GameCard card)
    {
        if (card != null)
        {
            this.kuang[position].gameObject.SetActive(true);
            this.image[position].mainTexture = ResourceManager.LoadIcon(card.BaseData().icon1);
            QualityColor(position, card);
            showlevel[position].number = card.level();

        }
        else
        {
            this.kuang[position].gameObject.SetActive(false);
            this.image[position].mainTexture = null;
            QualityColor(position, card);
            showlevel[position].number = 0;
        }
    }
    public void SetAllStarHide(int p)
    {
        // Loops 10 times, so each star array needs at least 10 elements.
        for (int i = 0; i < 10; i++)
        {
            if (p == 0)
            {
                stars1[i].SetActive(false);
            }
            if (p == 1)
            {
                stars2[i].SetActive(false);
            }
            if (p == 2)
            {
                stars3[i].SetActive(false);
            }
            if (p == 3)
            {
                stars4[i].SetActive(false);
            }
            if (p == 4)
            {
                stars5[i].SetActive(false);
            }
        }
    }
    public void QualityColor(int pos, GameCard card)
    {
        // An empty slot gets the Vector4 converted to a Color, with 255 in each colour channel and
        // alpha 1.
        if (card == null)
        {
            kuang[pos].color = new Vector4(255f, 255f, 255f, 1f);
            return;
        }
        // Filled slots take their colour from the card's base quality through Util.quality_color.
        int quality = card.BaseData().quality;
        kuang[pos].color = Util.quality_color(quality);
    }
    public void OnBack(GameObject go)
    {
        Close();
    }
	//保存编阵
    public void OnSaveGroup(GameObject go)//发送编队信息
    {
        // A team with all five slots empty is refused with a dialog and nothing is sent.
        if (rtid[0] == 0 && rtid[1] == 0 && rtid[2] == 0 && rtid[3] == 0 && rtid[4] == 0)
		{
            UIDialog.Open(DataSet.text("ui_least_one_c"),null, null);
            return;
        }
        //荣光回忆
        if(UIRelics.Instance!=null)
        {
            GameWorld.Msg_c2s_WK_Battle msg = new GameWorld.Msg_c2s_WK_Battle();
            msg.level = UIRelics.Instance.selectlevel;
            msg.group = rtid;
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_WK_Battle, msg);
            Engine.ShowWaitingUI();
        }
        //副本
		if (UICarbon.Instance != null) 
		{
			// The dungeon sends the slot IDs with the chosen activity level; that level is kept in
			// activity_lvId for the reply handler.
			GamePlayer.Msg_c2s_EnterActivityLevel msg = new GamePlayer.Msg_c2s_EnterActivityLevel ();
			msg.group = rtid;
			msg.activity_level_id = UICarbon.Instance.popdifpanel.actid;
			activity_lvId = msg.activity_level_id;
			Client.Instance.SendMessage (GamePlayer.LocalPlayer.GetID (), (int)GamePlayer.MsgType.eMT_c2s_EnterActivityLevel, msg);
			Engine.ShowWaitingUI ();
            return;
		}
        //世界boss
        if (UIWorldBoss.Instance != null)
        {
            // World boss sends only the slot IDs.
            Engine.ShowWaitingUI();
            GameWorld.Msg_c2s_AttackBoss msg = new GameWorld.Msg_c2s_AttackBoss();
            msg.group = rtid;
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_AttackBoss, msg);
            return;
        }
        //贸易
        if(TradePanel.Instance!=null)
        {
            Engine.ShowWaitingUI();
            // Trade sends the slot IDs to the plane object itself, not to the world.
            GamePlane.Msg_c2s_GroupCard msg = new GamePlane.Msg_c2s_GroupCard();
            msg.cards = rtid;
            Client.Instance.SendMessage(plane.GetID(), (int)GamePlane.MsgType.eMT_c2s_GroupCard, msg);
            return;
        }
        //竞技场
        if(UIJJC.Instance!=null || (UIPanelGroup.Instance != null && UIPanelGroup.Instance.gameObject.activeSelf))
        {
            Engine.ShowWaitingUI();
            GameWorld.Msg_c2s_ChangeBattleGroup msg = new GameWorld.Msg_c2s_ChangeBattleGroup();
            msg.group = rtid;
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ChangeBattleGroup, msg);
            return;
        }
        //超级镜像
        if (UISuperMirrorPanel.Instance != null)
        {
            // Super mirror sends the mirror card ID beside the slots and needs the player's mirror
            // system to exist; otherwise a dialog shows and nothing is sent.
            if (GamePlayer.LocalPlayer.mirrorSystem != null)
            {
                Engine.ShowWaitingUI();
                GameMirrorSystem.Msg_c2s_Battle msg = new GameMirrorSystem.Msg_c2s_Battle();
                msg.card = UISuperMirrorPanel.Instance.mirrorid;
                msg.group = rtid;
                Client.Instance.SendMessage(GamePlayer.LocalPlayer.mirrorSystem.GetID(), (int)GameMirrorSystem.MsgType.eMT_c2s_Battle, msg);
            }
            else
            {
                UIDialog.Open("GamePlayer.LocalPlayer.mirrorSystem not exist",null,null);
            }
        }
    }
    public void OnWKBattleAck(Msg msg)
    {
        Engine.HideWaitingUI();
        // Stored in the static body so the load callback can reach the scene and video data.
        body = msg.BodyToObject<GameWorld.Msg_s2c_WK_BattleAck>();
        // An empty or null error means success; any other value is shown as a localized error.
        if (string.IsNullOrEmpty(body.error))
        {
            Engine.Instance.LoadLevelAsync(DataSet.world.wk_static_map, OnWKLoadFinished);

        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(body.error), null, null);
        }
    }
    void OnWKLoadFinished()
    {
        // Rebuilds the scene from its JSON, takes the first object as the map and replays the
        // battle video from a node named root.
        NetSerialize ns = new NetSerialize();
        ns.fromJSONString(body.scene);
        GameMap gm = ns.Objects[0] as GameMap;
        JSDocument jsonroot = new JSDocument();
        JSDocument.JSNode node = new JSDocument.JSNode("root", body.video);
        gm.SerializeVideo(true, node);
    }
    void OnLoadFinish()
    {
        // The scene arrives as bytes and is decoded as UTF-8 before being parsed.
        Debug.Log(_body.scene);
        NetSerialize ns = new NetSerialize();
        ns.fromJSONString(System.Text.Encoding.UTF8.GetString(_body.scene));
    }
 
    public void OnEnterActivityLevelAck(Msg msg)
    {
        // Kept in _body so OnLoadFinish can read the scene after the map loads.
        GamePlayer.Msg_s2c_EnterActivityLevelAck body = msg.BodyToObject<GamePlayer.Msg_s2c_EnterActivityLevelAck>();
		_body = body;

		if (string.IsNullOrEmpty(body.error))
		{
			// activity_id starts at 1, so activity 1 updates the count at index 0.
			GamePlayer.LocalPlayer.activity_battle_count [body.activity_id -1] = body.count;
			Debug.Log ("activity " + GamePlayer.LocalPlayer.activity_battle_count[body.activity_id -1]);

				// The map comes from the level saved in OnSaveGroup, not from the reply.
				config_activity_level child = DataSet.GetActivityLevel(activity_lvId);
				Engine.Instance.LoadLevelAsync (child.static_map, OnLoadFinish);
            
		} 
        else
		{
			UIDialog.Open (DataSet.GetErrorString (body.error), null, null); 
		} 
    }

    private void OnLoadWorldBossMapFinish()
    {
        // Same replay path as OnWKLoadFinished, using the stored world boss reply.
        NetSerialize ns = new NetSerialize();
        ns.fromJSONString(attack_world_boss_body.scene);
        GameMap gm = ns.Objects[0] as GameMap;
        JSDocument jsonroot = new JSDocument();
        JSDocument.JSNode node = new JSDocument.JSNode("root", attack_world_boss_body.video);
        gm.SerializeVideo(true, node);
    }
    /// <summary>
    /// 世界BOSS战斗反馈
    /// </summary>
    public void OnAttackBossAck(Msg msg)
    {
        Engine.HideWaitingUI();
        attack_world_boss_body = msg.BodyToObject<GameWorld.Msg_s2c_AttackBossAck>();
        if (string.IsNullOrEmpty(attack_world_boss_body.error))
        {
            Dictionary<string, object> key_value = new Dictionary<string, object>();
            // Groups the player level into bands of ten for analytics: level 37 gives "30~40" and
            // level 40 gives "40~50".
            string level = string.Format("{0}~{1}", ((GamePlayer.LocalPlayer.level) / 10) * 10, ((GamePlayer.LocalPlayer.level) / 10 + 1) * 10);
            key_value.Add("等级", level);
            TalkingDataGA.OnEvent("BOSS挑战", key_value);
            // The map loads only after the analytics event is sent; the callback reads the reply
            // stored above.
            Engine.Instance.LoadLevelAsync(DataSet.world.world_boss_static_map, OnLoadWorldBossMapFinish);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(attack_world_boss_body.error), null, null);
        }
    }

    private void OnLoadSuperMirrorMapFinish()
    {
        NetSerialize ns = new NetSerialize();
        // Rebuilds the scene from the stored mirror reply and takes its first object as the map.
        ns.fromJSONString(super_mirror_battle.scene);
        GameMap gm = ns.Objects[0] as GameMap;
    }
    /// <summary>
    /// 超级镜像战斗反回
    /// </summary>
    public void SuperMirrorFightAck(Msg msg)
    {
        Engine.HideWaitingUI();
        super_mirror_battle = msg.BodyToObject<GameMirrorSystem.Msg_s2c_BattleAck>();
        // The mirror reply reports failure in result rather than error; empty or null means
        // success.
        if (string.IsNullOrEmpty(super_mirror_battle.result))
        {
            // The map comes from the mirror level linked to the mirror card's base data, so that
            // card must still be found.
            GameCard card = ObjectManager.Find<GameCard>(UISuperMirrorPanel.Instance.mirrorid);
            config_mirror_level mirrorLevel = DataSet.GetMirrorLevel(card.BaseData().mirror_level_id);
            Engine.Instance.LoadLevelAsync(mirrorLevel.static_map, OnLoadSuperMirrorMapFinish);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(super_mirror_battle.result), null, null);
        }
    }

    #region 公共方法
    private void OnDestroy()
    {
        Instance = null;
    }

    public static PopSetGroupPanel Instance;
    /// <summary>
    /// Returns the existing panel unchanged, so a second Open does not apply its type; otherwise it
    /// clones UI prefab 17 under the UI root and sets the filter before Start runs.
    /// </summary>
    public static PopSetGroupPanel Open(int type)
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[17]).GetComponent<PopSetGroupPanel>();
        Instance.need_robottype = type;

        return Instance;
    }
    /// <summary>
    /// Does nothing when no panel is open.
    /// </summary>
    public static void Close()
    {
        if (Instance == null)
            return;
        Destroy(Instance.gameObject);
        Instance = null;
    }
    #endregion
    /// <summary>
    /// Fills slots from parallel arena arrays; an empty name marks an empty slot, whose ID stays as
    /// before.
    /// </summary>
    public void GroupSetShow(long[] l_id, string[] s_n, string[] icon, int[] star,int[] quality,int[] lvl)
    {
        Debug.Log("返回的卡牌long ID");
        // A filled slot shows the star from star[i], so a value of 2 shows element 1.
        if (s_n[0] != string.Empty)
        {
            stars1[star[0] - 1].SetActive(true);
            rtid[0] = l_id[0];
            rtname[0] = s_n[0];
        }
        else
        {
            SetAllStarHide(0);
        }
        if (s_n[1] != string.Empty)
        {
            stars2[star[1] - 1].SetActive(true);
            rtid[1] = l_id[1];
            rtname[1] = s_n[1];
        }
        else
        {
            SetAllStarHide(1);
        }
        if (s_n[2] != string.Empty)
        {
            stars3[star[2] - 1].SetActive(true);
            rtid[2] = l_id[2];
            rtname[2] = s_n[2];
        }
        else
        {
            SetAllStarHide(2);
        }
        if (s_n[3] != string.Empty)
        {
            stars4[star[3] - 1].SetActive(true);
            rtid[3] = l_id[3];
            rtname[3] = s_n[3];
        }
        else
        {
            SetAllStarHide(3);
        }
        if (s_n[4] != string.Empty)
        {
            stars5[star[4] - 1].SetActive(true);
            rtid[4] = l_id[4];
            rtname[4] = s_n[4];
        }
        else
        {
            SetAllStarHide(4);
        }

        Debug.Log("队伍信息");
        for (int i = 0; i < 5; i++)
        {
            Debug.Log(l_id[i]);
            Debug.Log(s_n[i]);
            // Draws each slot from the supplied icon, quality and level; empty slots still read
            // quality[i] for the frame colour.
            if (s_n[i] != string.Empty)
            {
                this.kuang[i].gameObject.SetActive(true);
                this.image[i].mainTexture = ResourceManager.LoadIcon(icon[i]);
                kuang[i].color = Util.quality_color(quality[i]);
                showlevel[i].number = lvl[i];

            }
            else
            {
                this.kuang[i].gameObject.SetActive(false);
                this.image[i].mainTexture = null;
                kuang[i].color =Util.quality_color(quality[i]);
                showlevel[i].number =0;
            }
        }
    }
}
