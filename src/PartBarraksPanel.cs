/*
 * Drives the union barracks screen, where the local player puts up to two of their own cards into
 * two shared slots and recalls them later. Two tabs fill a scroll list under father: one has a row
 * for every card in the local package, the other has a row for every card any member has posted.
 * Posting and recalling send a request to the union server and store the slot in robotpos. The
 * matching ack handler reads robotpos to decide which slot to redraw, so a second press before the
 * ack arrives changes the slot the ack acts on. Slot visuals use parallel arrays where index 0 is
 * the first slot and index 1 the second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartBarraksPanel : MonoBehaviour
{
    /// <summary>
    /// Parent under which list rows are created. son is the row prefab for the own-cards tab and
    /// must carry CallRobot; son2 is the row prefab for the union tab and must carry
    /// CallUnionrobot.
    /// </summary>
    public GameObject father;
    public GameObject son;
    public GameObject son2;
    public UILabel robotcount;
    public UIImageButton[] robotset;
    /// <summary>
    /// Each of kuang, image, showlevel, allincome, staytime, robotback and robotset is indexed 0
    /// for the first slot and 1 for the second.
    /// </summary>
    public UISprite[] kuang;
    /// <summary>
    /// Star markers for the first and second slot. Each array needs at least ten entries, because
    /// the hide loops walk indices 0 to 9 and a card's star value picks entry star - 1.
    /// </summary>
    public GameObject[] stars1;
    public GameObject[] stars2;
    public UITexture[] image;
    public UISprite[] lv;
    public BitmapFont[] showlevel;
    public UILabel[] allincome;
    public UILabel[] staytime;
    /// <summary>
    /// Two-state toggles per slot: entry 0 is shown while the slot holds a card, and entry 1 while
    /// it is empty.
    /// </summary>
    public GameObject[] piece1state;
    public GameObject[] piece2state;
    public UIButton ownrt;
    public UIButton frirt;
    public UIImageButton[] robotback;
    public UIImageButton backbtn;
    /// <summary>
    /// piece[1] is the second slot's container; it is hidden whenever neither slot holds a card.
    /// </summary>
    public GameObject[] piece;
    public PopGetBarracksGoldPanel popgetbarracksgoldpanel;

    /// <summary>
    /// One entry in the shared list: a posted card paired with the name of the member who posted
    /// it and its hire price.
    /// </summary>
    public struct UnionRobot
    {
        public CardInfo ci;
        public string str;
        public int gold;
    }

    [System.NonSerialized]
    public System.Collections.ArrayList robotObj = new System.Collections.ArrayList();
    [System.NonSerialized]
    public System.Collections.ArrayList unionrobotObj = new System.Collections.ArrayList();
    [System.NonSerialized]
    public int sltid=-1;
    [System.NonSerialized]
    public GameCard card;
    [System.NonSerialized]
    public GameUnion.MemberInfo playerselfbarracksrobots;
    [System.NonSerialized]
    public CardInfo[] unionbarracksallrobots;
    [System.NonSerialized]
    private int robotpos;

    void Start()
    {
        robotcount.text = string.Empty;
        // Index 0 buttons act on the first slot and index 1 buttons on the second; posting and
        // recalling each have one handler per slot.
        UIEventListener.Get(robotset[0].gameObject).onClick = OnSet1;
        UIEventListener.Get(robotset[1].gameObject).onClick = OnSet2;
        UIEventListener.Get(ownrt.gameObject).onClick = OnOwn;
        UIEventListener.Get(frirt.gameObject).onClick = OnFri;
        UIEventListener.Get(robotback[0].gameObject).onClick = OnRobotBack1;
        UIEventListener.Get(robotback[1].gameObject).onClick = OnRobotBack2;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
    }

    void Update()
    {

    }

    public void OnBack(GameObject go)
    {
        // Only the own-cards rows are destroyed here. Union-tab rows stay under father until the
        // next list rebuild.
        DestroyRobotList();
        UIUnion.Instance.PanelAndMsgSend();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds both slots from the local member's data. The second slot is hidden only while
    /// both slots are empty.
    /// </summary>
    public void BarracksInit()
    {
        // Both slots are reset to the empty look before Piece1 and Piece2 redraw them from the
        // cached member record. The final check dereferences that record directly, so the local
        // player must already be among UIUnion's members, although Piece1 and Piece2 themselves
        // accept null.
        GetSelfBarracksRobots();
        piece1state[0].SetActive(false);
        piece1state[1].SetActive(true);
        piece2state[0].SetActive(false);
        piece2state[1].SetActive(true);
        Piece1(playerselfbarracksrobots);
        Piece2(playerselfbarracksrobots);
        if (playerselfbarracksrobots.mercenary[0] == null && playerselfbarracksrobots.mercenary[1] == null)
            piece[1].SetActive(false);
        else
            piece[1].SetActive(true);
    }

    /// <summary>
    /// Scans every member and keeps the last one whose id equals the local player's. If none match,
    /// or GameUnion.Instance is null, the field keeps its previous value.
    /// </summary>
    public void GetSelfBarracksRobots()
    {
        if (GameUnion.Instance != null)
        {
            for (int i = 0, j = UIUnion.Instance.members.Length; i < j; i++)
            {
                GameUnion.MemberInfo player = UIUnion.Instance.members[i];
                if (player.pi.id == GamePlayer.LocalPlayer.GetID())
                {
                    playerselfbarracksrobots = player;
                }
            }
        }
    }

    /// <summary>
    /// Flattens every member's two slots into one list, in member order with the first slot before
    /// the second, and skips empty slots; the local player's own posted cards are included. If
    /// member A has both slots filled and member B only the second, the result is A's first, A's
    /// second, B's second. Returns an empty list when GameUnion.Instance is null.
    /// </summary>
    public List<UnionRobot> GetAllBarracksRobots()
    {
        List<UnionRobot> ur = new List<UnionRobot>();
        if (GameUnion.Instance != null)
        {
            for (int i = 0, j = UIUnion.Instance.members.Length; i < j; i++)
            {
                GameUnion.MemberInfo unionrobot = UIUnion.Instance.members[i];
                if (unionrobot.mercenary[0] != null)
                {
                    UnionRobot unionrbt = new UnionRobot();
                    unionrbt.ci = unionrobot.mercenary[0].card;
                    unionrbt.str = unionrobot.pi.name;
                    unionrbt.gold = unionrobot.mercenary[0].price;
                    ur.Add(unionrbt);
                }
                if (unionrobot.mercenary[1] != null)
                {
                    UnionRobot unionrbt = new UnionRobot();
                    unionrbt.ci = unionrobot.mercenary[1].card;
                    unionrbt.str = unionrobot.pi.name;
                    unionrbt.gold = unionrobot.mercenary[1].price;
                    ur.Add(unionrbt);
                }
            }
        }
        return ur;
    }

    /// <summary>
    /// Shows the union tab. Both row lists are cleared so only one tab's rows exist under father.
    /// Then one row per posted card is stacked 120 units apart, starting at y = 160, so the third
    /// row (index 2) sits at y = -80. The slots are refreshed last through BarracksInit.
    /// </summary>
    public void UpdateUnionRobotList()
    {
        DestroyRobotList();
        DestroyUnionRobotList();
        List<UnionRobot> unionrobot = GetAllBarracksRobots();
        for (int index = 0, count = unionrobot.Count; index < count; index++)
        {
            UnionRobot ci = unionrobot[index];
            var tmpGo = NGUITools.AddChild(father, son2);
            CallUnionrobot bstinfo = tmpGo.GetComponent<CallUnionrobot>();
            bstinfo.transform.localPosition = new Vector3(0, 160 - 120 * index, 0);
            // The row receives the price before UnionRobotInfo is given the card and the poster's
            // name.
            bstinfo.guyonggold = ci.gold;
            bstinfo.UnionRobotInfo(ci.ci,ci.str);
            unionrobotObj.Add(bstinfo);
        }
        BarracksInit();
    }

    public void DestroyUnionRobotList()
    {
        // The Count guard only skips work on an empty list; each row's GameObject is destroyed
        // before the list is emptied.
        if (unionrobotObj.Count != 0)
        {
            for (int i = 0; i < unionrobotObj.Count; i++)
            {
                CallUnionrobot obj = unionrobotObj[i] as CallUnionrobot;
                Destroy(obj.gameObject);
            }
            unionrobotObj.Clear();
        }
    }

    public void OnSet1(GameObject go)
    {
        if (card == null)
            return;
        // The request carries only the card id, so the slot is kept in robotpos for OnSendRobotAck
        // to read. Unlike recall, no waiting UI is shown here.
        robotpos = 1;
        GameUnion.Msg_c2s_SendMercenary unionsetrobot = new GameUnion.Msg_c2s_SendMercenary();
        unionsetrobot.cardId = card.GetID();
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_SendMercenary, unionsetrobot);
    }

    public void OnSet2(GameObject go)
    {
        if (card == null)
            return;
        // Sends the same request as OnSet1; only robotpos differs, marking the second slot.
        robotpos = 2;
        GameUnion.Msg_c2s_SendMercenary unionsetrobot = new GameUnion.Msg_c2s_SendMercenary();
        Debug.Log(card.GetID());
        unionsetrobot.cardId = card.GetID();
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_SendMercenary, unionsetrobot);
    }

    public void OnOwn(GameObject go)
    {
        UpdateRobotListWithNoSelect();
    }

    public void OnFri(GameObject go)
    {
        UpdateUnionRobotList();
    }

    public void OnRobotBack1(GameObject go)
    {
        // Recall needs the first slot to be filled, since it reads that card's id, and Piece1
        // shows robotback[0] only in that case. The waiting UI shown here is hidden by
        // OnRecvRobotAck whatever the result.
        robotpos = 1;
        GameUnion.Msg_c2s_RecvMercenary msg = new GameUnion.Msg_c2s_RecvMercenary();
        msg.cardId = playerselfbarracksrobots.mercenary[0].card.id;
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_RecvMercenary, msg);
        Engine.ShowWaitingUI();
    }

    public void OnRobotBack2(GameObject go)
    {
        // Second-slot counterpart of OnRobotBack1, reading mercenary[1].
        robotpos = 2;
        GameUnion.Msg_c2s_RecvMercenary msg = new GameUnion.Msg_c2s_RecvMercenary();
        msg.cardId = playerselfbarracksrobots.mercenary[1].card.id;
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_RecvMercenary, msg);
        Engine.ShowWaitingUI();
    }

    public void DestroyRobotList()
    {
        if (robotObj.Count != 0)
        {
            for (int i = 0; i < robotObj.Count; i++)
            {
                CallRobot obj = robotObj[i] as CallRobot;
                Destroy(obj.gameObject);
            }
            robotObj.Clear();
        }
    }

    /// <summary>
    /// Shows the own-cards tab. It clears both row lists and forces the own-tab toggle on. It then
    /// lists every card in the local package with the same 120-unit spacing as the union tab, and
    /// refreshes the slots.
    /// </summary>
    public void UpdateRobotListWithNoSelect()
    {
        DestroyRobotList();
        DestroyUnionRobotList();

        ownrt.gameObject.GetComponent<UIToggle>().value = true;
        ownrt.gameObject.GetComponent<UIToggle>().startsActive = true;
        for (int index = 0, count = GamePlayer.LocalPlayer.Package.cards.Count; index < count; index++)
        {
            GameCard ci = GamePlayer.LocalPlayer.Package.cards[index];
            var tmpGo = NGUITools.AddChild(father, son);
            CallRobot bstinfo = tmpGo.GetComponent<CallRobot>();
            bstinfo.transform.localPosition = new Vector3(0, 160 - 120 * index, 0);
            bstinfo.RobotInfo(ci);
            robotObj.Add(bstinfo);

        }
        BarracksInit();
    }


    public void SetAllStarHide1()
    {
        for (int j = 0; j < 10; j++)
        {
            stars1[j].SetActive(false);
        }
    }

    public void SetAllStarHide2()
    {
        for (int j = 0; j < 10; j++)
        {
            stars2[j].SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the first slot from a member record. It first resets to the empty look: recall
    /// button hidden, empty state shown, stars hidden. Then, if the record and its first slot are
    /// non-null, it shows the card, its star marker, total income and time posted. Passing null
    /// leaves the slot empty.
    /// </summary>
    public void Piece1(GameUnion.MemberInfo m)
    {
        robotback[0].gameObject.SetActive(false);
        piece1state[0].gameObject.SetActive(false);
        piece1state[1].gameObject.SetActive(true);
        SetAllStarHide(0);
        if (m != null && m.mercenary[0] != null)
        {
            robotback[0].gameObject.SetActive(true);
            piece1state[0].gameObject.SetActive(true);
            piece1state[1].gameObject.SetActive(false);
            stars1[m.mercenary[0].card.star - 1].SetActive(true);
            RobotSetShow(0, m.mercenary[0].card);
            // Income shown is the sum of attacker_money and defenser_money.
            allincome[0].text = string.Format("{0}", m.mercenary[0].attacker_money + m.mercenary[0].defenser_money);
            // timeElpased is split into whole hours and remaining minutes, and leftover seconds
            // are dropped. For example, 7384 gives 7384 / 3600 = 2 hours and 184 / 60 = 3 minutes.
            staytime[0].text = string.Format(DataSet.text("ui_h_m_2"), (int)m.mercenary[0].timeElpased / 3600, (int)m.mercenary[0].timeElpased % 3600 / 60);
        }
        else
        {
            RobotSetShow(0, null);
        }
    }

    /// <summary>
    /// Second-slot counterpart of Piece1, reading mercenary[1] and the index 1 widgets.
    /// </summary>
    public void Piece2(GameUnion.MemberInfo m)
    {
        robotback[1].gameObject.SetActive(false);
        piece2state[0].gameObject.SetActive(false);
        piece2state[1].gameObject.SetActive(true);
        SetAllStarHide(1);
        if (m != null && m.mercenary[1] != null)
        {
            robotback[1].gameObject.SetActive(true);
            piece2state[0].gameObject.SetActive(true);
            piece2state[1].gameObject.SetActive(false);
            stars2[m.mercenary[1].card.star - 1].SetActive(true);
            RobotSetShow(1, m.mercenary[1].card);
            allincome[1].text = string.Format("{0}", m.mercenary[1].attacker_money + m.mercenary[1].defenser_money);
            staytime[1].text = string.Format(DataSet.text("ui_h_m_2"), (int)m.mercenary[1].timeElpased / 3600, (int)m.mercenary[1].timeElpased % 3600 / 60);
        }
        else
        {
            RobotSetShow(1, null);
        }
    }

    /// <summary>
    /// pos 0 hides the first slot's ten star markers and pos 1 the second slot's; any other value
    /// hides nothing.
    /// </summary>
    public void SetAllStarHide(int pos)
    {
        for (int j = 0; j < 10; j++)
        {
            if (pos == 0)
            {
                stars1[j].SetActive(false);
            }
            if (pos == 1)
            {
                stars2[j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows a card in slot pos: its frame, its icon (icon1 of its DataSet entry, looked up by
    /// baseId), its quality colour and its level. A null card hides the frame, clears the icon and
    /// sets the level to 0.
    /// </summary>
    public void RobotSetShow(int pos, CardInfo cd)
    {
        if (cd != null)
        {
            kuang[pos].gameObject.SetActive(true);
            image[pos].mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(cd.baseId).icon1);
            QualityColor(pos, cd);
            showlevel[pos].number = cd.level;
        }
        else
        {
            kuang[pos].gameObject.SetActive(false);
            image[pos].mainTexture = null;
            QualityColor(pos, null);
            showlevel[pos].number = 0;
        }
    }

    public void QualityColor(int pos, CardInfo cd)
    {
        if (cd == null)
        {
            // An empty slot gets this fixed colour; otherwise Util.quality_color maps the card's
            // quality from DataSet.
            kuang[pos].color = new Vector4(255, 255, 255, 1);
            return;
        }
        int quality = 0;
        quality = DataSet.GetCard(cd.baseId).quality;
        kuang[pos].color = Util.quality_color(quality);
    }

    /// <summary>
    /// Server answer to a post request. On success both slots are redrawn from the returned member
    /// record, whichever slot was used. The cached playerselfbarracksrobots is not replaced here.
    /// </summary>
    public void OnSendRobotAck(Msg msg)
    {
        GameUnion.Msg_s2c_SendMercenaryAck ack = msg.BodyToObject<GameUnion.Msg_s2c_SendMercenaryAck>();
        if (String.IsNullOrEmpty(ack.error))
        {
            if (robotpos == 1)
            {
                SetAllStarHide1();
                SetAllStarHide2();
                Piece1(ack.mi);
                Piece2(ack.mi);
                // Filling the first slot reveals the second slot's container, which BarracksInit
                // hides while both slots are empty.
                piece[1].SetActive(true);
            }
            if (robotpos == 2)
            {
                SetAllStarHide1();
                SetAllStarHide2();
                Piece1(ack.mi);
                Piece2(ack.mi);
            }
            // Clearing card means another post needs a fresh selection. robotpos returns to 0, and
            // UIUnion is asked to resend its data.
            card = null;
            robotpos = 0;
            UIUnion.Instance.PanelAndMsgSend();
        }
        else
        {
            // On error, card and robotpos keep their values, so pressing a slot button again
            // resends the same card.
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    /// <summary>
    /// Server answer to a recall request. The waiting UI is hidden before the error check, so it
    /// also closes on failure.
    /// </summary>
    public void OnRecvRobotAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameUnion.Msg_s2c_RecvMercenaryAck ack = msg.BodyToObject<GameUnion.Msg_s2c_RecvMercenaryAck>();
        if (String.IsNullOrEmpty(ack.error))
        {
            if (robotpos == 1)
            {
                Piece1(null);
                popgetbarracksgoldpanel.gameObject.SetActive(true);
                // The gold popup gets the slot entry from the record cached before the recall, not
                // from the ack, so that entry still holds the recalled card's data.
                popgetbarracksgoldpanel.GetGoldInfo(playerselfbarracksrobots.mercenary[0]);
            }
            if (robotpos == 2)
            {
                Piece2(null);
                popgetbarracksgoldpanel.gameObject.SetActive(true);
                popgetbarracksgoldpanel.GetGoldInfo(playerselfbarracksrobots.mercenary[1]);
            }
            robotpos = 0;
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
            return;
        }
        // Reached only on success: the second slot's container is hidden once the returned record
        // has both slots empty.
        if (ack.mi.mercenary[0] == null && ack.mi.mercenary[1] == null)
            piece[1].SetActive(false);
    }
}
