/*
 * Lineup picker for six slots. Slots 0 to 4 take cards from the local player's package, and slot 5
 * takes a mercenary robot offered by another union member. Open creates a single instance and
 * hands it the caller's id and name arrays; Start then locks slot 5 if the map already holds a
 * card there, builds the robot list and wires the buttons. The slot handlers read the card and
 * barracksrobotinfo fields, which this class itself only ever clears. OnConfirm writes rtid back
 * to MapInfo and the lineup view, then closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Hashtable = System.Collections.Hashtable;

/*
 * 阵容
 **/
public class PopVFightingSetGroup6 : MonoBehaviour {

    public GameObject father=null;
    public GameObject son=null;
    public GameObject son2=null;
    public UIButton ownrt=null;
    public UIButton frirt=null;
    public UIImageButton btnback=null;
    public UIImageButton confirm=null;

    /// <summary>
    /// Card id per slot, with 0 meaning empty. Open replaces this array with the caller's array, so
    /// writes here also land in the caller's array.
    /// </summary>
    public long[] rtid = new long[6];
    /// <summary>
    /// Display name per slot, kept in step with rtid: the slot handlers set or clear both together.
    /// </summary>
    public string[] rtname = new string[]{"","","","","",""};

    //各类型用的机器人列表
    public  ArrayList robotObj = new ArrayList();
    /// <summary>
    /// At most one of robotObj and unionrobotObj holds entries at a time, because both list
    /// builders destroy both lists before filling one.
    /// </summary>
    public  ArrayList unionrobotObj = new ArrayList();

    /// <summary>
    /// Six slot buttons. Index 5 is the mercenary slot: it is disabled on the own tab and hidden
    /// when there is no union.
    /// </summary>
    public UIImageButton[] robotset=null;

    public UISprite[] kuang = null;
    /// <summary>
    /// One star object array per slot, indexed by star count minus one.
    /// </summary>
    public GameObject[] stars1 = null;
    public GameObject[] stars2 = null;
    public GameObject[] stars3 = null;
    public GameObject[] stars4 = null;
    public GameObject[] stars5 = null;
    public GameObject[] stars6 = null;

    public UITexture[] image=null;

    public UISprite[] lv=null;

    public BitmapFont[] showlevel = null;

    public UISprite[] hp = null;
    public UISprite[] en = null;

    /// <summary>
    /// Package card waiting to be placed. OnSet1 to OnSet5 consume it and set it back to null.
    /// </summary>
    public GameCard card = null;

    //玩家自己选择的机器人
    public CardInfo barracksrobotinfo = null;


    private void Start()
    {


        Debug.Log(MapInfo.Info.cards[5]);

        //机器人初始化判断
        if (MapInfo.Info.cards[5] != 0)
        {
            // A nonzero id from the map means slot 5 is already filled. Disabling its button and
            // copying the id keeps it fixed, since OnSet6 returns while rtid[5] is nonzero.
            robotset[5].isEnabled = false;
            rtid[5] = MapInfo.Info.cards[5];

            GameCard card = ObjectManager.Find<GameCard>(rtid[5]);
            rtname[5] = card.GetName();
        }


        UpdateRobotListWithNoSelect();

	
        //联盟相关
        if (GameUnion.Instance != null)
        {
           

			
        }

        UIEventListener.Get(ownrt.gameObject).onClick = OnOwn;
        UIEventListener.Get(frirt.gameObject).onClick = OnFri;
        UIEventListener.Get(btnback.gameObject).onClick = OnBack;
        UIEventListener.Get(confirm.gameObject).onClick = OnConfirm;
        UIEventListener.Get(robotset[0].gameObject).onClick = OnSet1;
        UIEventListener.Get(robotset[1].gameObject).onClick = OnSet2 ;
        UIEventListener.Get(robotset[2].gameObject).onClick = OnSet3;
        UIEventListener.Get(robotset[3].gameObject).onClick = OnSet4;
        UIEventListener.Get(robotset[4].gameObject).onClick = OnSet5;
        UIEventListener.Get(robotset[5].gameObject).onClick = OnSet6;

        // Bars start empty and are filled for slots 0 to 4 only when RefreshGroup runs after a
        // slot change.
        for (int i = 0; i < 6; i++)
        {
            hp[i].fillAmount = 0;
            en[i].fillAmount = 0;
        }
        // Starts on the own-robot tab. This rebuilds the list that was built just above.
        OnOwn(null);

        // Without a union there are no mercenaries, so the friend tab and slot 5 are hidden.
        if (GameUnion.Instance == null)
        {
            frirt.gameObject.SetActive(false);
            robotset[5].gameObject.SetActive(false);
        }

    }




    private void Update()
    {
        
    }


    /// <summary>
    /// Own tab: only slots 0 to 4 accept clicks.
    /// </summary>
    public void OnOwn(GameObject go)
    {
        //清除原来列表创建新列表
        UpdateRobotListWithNoSelect();


        robotset[0].isEnabled = true;
        robotset[1].isEnabled = true;
        robotset[2].isEnabled = true;
        robotset[3].isEnabled = true;
        robotset[4].isEnabled = true;
        robotset[5].isEnabled = false;
    }


    /// <summary>
    /// Friend tab: the union list replaces the own list and only slot 5 accepts clicks. The list
    /// shows only what members holds, so it is empty until the member list has arrived.
    /// </summary>
    public void OnFri(GameObject go)
    {
       


        UpdateUnionRobotList();


        robotset[0].isEnabled = false;
        robotset[1].isEnabled = false;
        robotset[2].isEnabled = false;
        robotset[3].isEnabled = false;
        robotset[4].isEnabled = false;
        robotset[5].isEnabled = true;


    }


    /// <summary>
    /// Closes without touching MapInfo. Slot edits already made remain in rtid, which is the
    /// caller's own array.
    /// </summary>
    public void OnBack(GameObject go)
    {
        Close();
    }


    /// <summary>
    /// 确定
    /// </summary>
    /// <param name="go"></param>
    public void OnConfirm(GameObject go)
    {

        // Assigns the array itself, so MapInfo and this panel share one array. The lineup view is
        // then redrawn from the same ids.
        MapInfo.Info.cards = rtid;
        UIVFighting.Instance.teamgroup6.GroupInfo(rtid, null);
        Close();
    }


    /// <summary>
    /// 弹出已拥有的机器人选择列表，目前只显示本人所有机器人
    /// </summary>
    public void UpdateRobotListWithNoSelect()
    {


        // Both lists are cleared first so the shared parent only ever holds one list.
        DestroyRobotList();
        DestroyUnionRobotList();


        int cardsize = GamePlayer.LocalPlayer.Package.cards.Count;

        for (int i = 0; i < cardsize; i++)
        {
            //保存数据局
            GameCard card = GamePlayer.LocalPlayer.Package.cards[i];
            CallRobot pb = NGUITools.AddChild(father, son).GetComponent<CallRobot>();
            // Rows are stacked 120 units apart starting at y = 210: row 0 at 210, row 1 at 90, row
            // 2 at -30.
            pb.transform.localPosition = new Vector3(0, 210 - 120 * i, 0);
            pb.RobotInfo(card);

            robotObj.Add(pb);
        }


    }

    /// <summary>
    /// 清除机器人列表
    /// </summary>
    public void DestroyRobotList()
    {
        // Destroys each row's GameObject and empties the list. On an empty list nothing happens.
        if (robotObj.Count != 0)
        {
            for (int i = 0; i < robotObj.Count; i++)
            {
                CallRobot pbtn = robotObj[i] as CallRobot;
                GameObject.Destroy(pbtn.gameObject);
                
            }

            robotObj.Clear();
        }

    }





    //取出所有佣兵机器人信息
    //兵营机器人结构
    public struct UnionRobot
    {
        /// <summary>
        /// Card data of a mercenary. The str field holds the owning member's name, which is passed
        /// on to the list row.
        /// </summary>
        public CardInfo ci;
        //机器人所属人物
        public string str;
    }


    /// <summary>
    /// 炫耀兵营队员机器人数据的存取
    ///       1>取出队员信息
    ///       2>存到机器人结构
    /// </summary>
    public List<UnionRobot> GetAllBarracksRobots()
    {
        List<UnionRobot> BarracksRobotList = new List<UnionRobot>();

        // members stays null until OnGetUnionMemberAck stores a reply, so the result is empty
        // before then.
        if (GameUnion.Instance != null && members != null)
        {

         
			for (int  count= 0;count<members.Length; ++count) {
			
				GameUnion.MemberInfo mergerInfo = members [count];


				// Each member contributes up to two mercenaries, from slots 0 and 1. Entries whose
				// member name equals the local player's name are skipped, so the player's own
				// mercenaries never appear. A member with two mercenaries yields two rows with the
				// same name.
				if (mergerInfo.mercenary [0] != null && mergerInfo.pi.name != GamePlayer.LocalPlayer.name ) {

					UnionRobot nUnionRobot = new UnionRobot ();
					
					nUnionRobot.ci = mergerInfo.mercenary [0].card;
					nUnionRobot.str = mergerInfo.pi.name;
					BarracksRobotList.Add (nUnionRobot);

				}
				
				if (mergerInfo.mercenary [1] != null && mergerInfo.pi.name != GamePlayer.LocalPlayer.name) {

					UnionRobot nUnionRobot = new UnionRobot ();
					
					nUnionRobot.ci = mergerInfo.mercenary [1].card;
					nUnionRobot.str = mergerInfo.pi.name;
					BarracksRobotList.Add (nUnionRobot);

				}
			
			
			}






            
        }

        return BarracksRobotList;
    }




    /// <summary>
    /// 联盟列表界面
    /// </summary>
    public void UpdateUnionRobotList()
    {



        DestroyRobotList();
        DestroyUnionRobotList();


        List<UnionRobot> alllbarracksrobots = GetAllBarracksRobots();


        int size = alllbarracksrobots.Count;

        //创建孩子列表
        for (int i = 0; i < size; i++)
        {

            UnionRobot pp = alllbarracksrobots[i];

            CallUnionrobot pb = NGUITools.AddChild(father, son2).GetComponent<CallUnionrobot>();

            // Uses the same 120-unit spacing as the own list.
            pb.transform.localPosition = new Vector3(0, 210 - 120 * i, 0);
            pb.UnionRobotInfo(pp.ci, pp.str);

            unionrobotObj.Add(pb);

        }



    }


    /// <summary>
    /// 清除机器人列表
    /// </summary>
    public void DestroyUnionRobotList()
    {
        if (unionrobotObj.Count != 0)
        {
            for (int i = 0; i < unionrobotObj.Count; i++)
            {
                CallUnionrobot pbtn = unionrobotObj[i] as CallUnionrobot;
                GameObject.Destroy(pbtn.gameObject);
             
            }

            unionrobotObj.Clear();
        }
    }


    /// <summary>
    /// 机器人展示
    /// </summary>
    /// <param name="position"></param>
    /// <param name="card"></param>
    public void RobotSetShow(int position, GameCard card)
    {
        // For a card, shows the frame, icon, quality tint and level. For null, hides the frame,
        // clears the icon and sets the level to 0; QualityColor handles the null case as well.
        if (card != null)
        {
            kuang[position].gameObject.SetActive(true);
            image[position].mainTexture = ResourceManager.LoadIcon(card.BaseData().icon1);

            QualityColor(position, card);

            showlevel[position].number = card.level();
        }
        else
        {
            kuang[position].gameObject.SetActive(false);
            image[position].mainTexture = null;
            QualityColor(position, card);
            showlevel[position].number = 0;
        }


    }


    /// <summary>
    /// Hides star objects 0 to 9 of the array for slot p. Any p outside 0 to 5 changes nothing.
    /// </summary>
    public void SetAllStarHide(int p)
    {
        for (int i = 0; i < 10; i++)
        {
            if (p == 0)
                stars1[i].SetActive(false);
            if (p == 1)
                stars2[i].SetActive(false);
            if (p == 2)
                stars3[i].SetActive(false);
            if (p == 3)
                stars4[i].SetActive(false);
            if (p == 4)
                stars5[i].SetActive(false);
            if (p == 5)
                stars6[i].SetActive(false);
        }

    }



    /// <summary>
    /// Turns on the star object that matches the card's star count; for example, star() 3 lights
    /// element 2. Only slots 0 to 4 are handled here, because slot 5's stars are set in OnSet6.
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

  
    /// <summary>
    /// Bar fill for slot i is the current hp and en from MapInfo's battler entry divided by the
    /// card's maximums, so 300 of 1200 hp gives 0.25. A card with no entry, or with a null entry,
    /// shows full bars, and no card shows empty bars.
    /// </summary>
    public void HpEn(int i,GameCard cd)
    {

        if (cd != null)
        {

            //判断地图中玩家信息索引中是否含有该卡牌数据
            if (MapInfo.Info.BattlerMap.ContainsKey(cd.GetID()))
            {

                BattlerInfo batinfo = null;
                MapInfo.Info.BattlerMap.TryGetValue(cd.GetID(), out batinfo);

                if (batinfo != null)
                {
                    hp[i].fillAmount = (float)batinfo.hp/(float)cd.maxhp();
                    en[i].fillAmount = (float)batinfo.en / (float)cd.maxen();

                }
                else
                {
                    hp[i].fillAmount = (float)cd.maxhp() / (float)cd.maxhp();
                    en[i].fillAmount = (float)cd.maxen() / (float)cd.maxen();
                }
                
                
            }
            else {

                hp[i].fillAmount = 1;
                en[i].fillAmount = 1;
            
            
            }

        }
        else 
        {
            hp[i].fillAmount = 0;
            en[i].fillAmount = 0;
        }
        
    }



    /// <summary>
    /// Redraws the list markers and slots 0 to 4 from rtid. robotObj is indexed by package
    /// position, so this expects robotObj to hold the own list as UpdateRobotListWithNoSelect
    /// builds it: one row per package card, in order.
    /// </summary>
    public void RefreshGroup()
    {
        

        //清楚机器人列表上的小锁坐标和状态


        int cardsize=GamePlayer.LocalPlayer.Package.cards.Count;


        for (int i = 0; i < cardsize; i++)
        {
            CallRobot cr = robotObj[i] as CallRobot;
            // Clears every marker except the three state sprites tested here, so those states
            // survive the redraw.
            if (cr.groupsign.spriteName != "20联盟_卡片守营中标志" && cr.groupsign.spriteName != "20联盟_卡片贸易中标志"&& cr.groupsign.spriteName!= "21V作战_已阵亡标志")
            {
                cr.groupsign.gameObject.SetActive(false);
            }
            
        }


        //添加机器人列表上的小锁坐标和状态
        for (int j=0; j < cardsize; j++)
        {
            CallRobot cr2 = robotObj[j] as CallRobot;

            // Cards sitting in slots 0 to 4 get the lineup marker.
            if (cr2.card.GetID() == rtid[0] || cr2.card.GetID() == rtid[1] || cr2.card.GetID() == rtid[2] || cr2.card.GetID() == rtid[3] || cr2.card.GetID() == rtid[4])
            {
                cr2.groupsign.gameObject.SetActive(true);
                cr2.groupsign.spriteName = "06战斗出击标头信息底图";
            }

        }



        for (int i = 0; i < 5; i++)
        {

            GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
            
            // Stars are hidden before one is lit, so a card moved out of the slot leaves no
            // leftover star.
            SetAllStarHide(i);
            if (card != null)
            {
                Starset(i, card);
            }

            RobotSetShow(i, card);

            HpEn(i, card);
        
        }


    }



    /// <summary>
    /// 位置设定
    /// </summary>
    /// <param name="go"></param>
    public void OnSet1(GameObject go)
    {
		
        // With a pending card, the card is first removed from whichever of slots 0 to 4 holds it
        // and then placed here, so a card occupies at most one slot. For example, a card in slot 2
        // clicked onto slot 0 leaves slot 2 empty. Without a pending card, the click empties the
        // slot, and an already empty slot returns without redrawing.
        if (card != null)
        {
            for (int i = 0; i < 5; i++)
            {
                GameCard card2 = ObjectManager.Find<GameCard>(rtid[i]);

                if(card2==card){
                    rtid[i] = 0;
                    rtname[i] = "";
                }
            }
            rtid[0] = card.GetID();
            rtname[0] = card.GetName();
            card = null;
        }
        else
        {

            if (rtid[0] == 0)
                return;

            rtid[0] = 0;
            rtname[0] = "";
		
		
        }

        RefreshGroup();
		
		
    }


    public void OnSet2(GameObject go)
    {
        // Same steps as OnSet1, applied to slot 1.
        if (card != null)
        {
            for (int i = 0; i < 5; i++)
            {
                GameCard card2 = ObjectManager.Find<GameCard>(rtid[i]);

                if (card2 == card)
                {
                    rtid[i] = 0;
                    rtname[i] = "";
                }
            }

            rtid[1] = card.GetID();
            rtname[1] = card.GetName();
            card = null;
        }
        else
        {

            if (rtid[1] == 0)
                return;

            rtid[1] = 0;
            rtname[1] = "";
        
        }

        RefreshGroup();
    }


    public void OnSet3(GameObject go)
    {
        // Same steps as OnSet1, applied to slot 2.
        if (card != null)
        {
            for (int i = 0; i < 5; i++)
            {
                GameCard card2 = ObjectManager.Find<GameCard>(rtid[i]);

                if (card2 == card)
                {
                    rtid[i] = 0;
                    rtname[i] = "";
                }
            }

            rtid[2] = card.GetID();
            rtname[2] = card.GetName();
            card = null;
        }
        else
        {

            if (rtid[2] == 0)
                return;

            rtid[2] = 0;
            rtname[2] = "";
        
        }

        RefreshGroup();
    }


    public void OnSet4(GameObject go)
    {
        // Same steps as OnSet1, applied to slot 3.
        if (card != null)
        {

            for (int i = 0; i < 5; i++)
            {
                GameCard card2 = ObjectManager.Find<GameCard>(rtid[i]);

                if (card2 == card)
                {
                    rtid[i] = 0;
                    rtname[i] = "";
                }
            }



            rtid[3] = card.GetID();
            rtname[3] = card.GetName();
            card = null;
        }
        else
        {

            if (rtid[3] == 0)
                return;

            rtid[3] = 0;
            rtname[3] = "";
        
        }

        RefreshGroup();
    }


    public void OnSet5(GameObject go)
    {
        // Same steps as OnSet1, applied to slot 4.
        if (card != null)
        {
            for (int i = 0; i < 5; i++)
            {
                GameCard card2 = ObjectManager.Find<GameCard>(rtid[i]);

                if (card2 == card)
                {
                    rtid[i] = 0;
                    rtname[i] = "";
                }
            }
            rtid[4] = card.GetID();
            rtname[4] = card.GetName();
            card = null;
        }

        else
        {

            if (rtid[4] == 0)
                return;

            rtid[4] = 0;
            rtname[4] = "";
			
        
        }

        RefreshGroup();
    }


    public void OnSet6(GameObject go)
    {

        // Slot 5 accepts a mercenary only while it is empty; once filled, including from map data
        // in Start, clicks are ignored. As a result, the else branch below only runs on an already
        // empty slot.
        if (rtid[5] != 0)
            return;


        if (barracksrobotinfo != null)
        {
            // The slot display is fully reset before the mercenary is drawn, so nothing from the
            // earlier state remains.
            rtid[5] = 0;

            SetAllStarHide(5);
            kuang[5].gameObject.SetActive(false);

            image[5].mainTexture = null;

            kuang[5].color = new Vector4(255, 255, 255, 1);

            showlevel[5].number = 0;
            rtid[5] = barracksrobotinfo.id;

            
            rtname[5] = DataSet.GetCard(barracksrobotinfo.baseId).name;
            kuang[5].gameObject.SetActive(true);
            image[5].mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(barracksrobotinfo.baseId).icon1);


            QualityColor2(barracksrobotinfo);
            showlevel[5].number = barracksrobotinfo.level;

            // Uses star minus one, so a 4-star robot lights element 3.
            stars6[barracksrobotinfo.star - 1].SetActive(true);

            hp[5].fillAmount = 1;
            en[5].fillAmount = 1;

            // Cleared after use, the same way card is cleared for the other slots.
            barracksrobotinfo = null;
        }
        else {

            rtid[5] = 0;
            SetAllStarHide(5);
            kuang[5].gameObject.SetActive(false);

            image[5].mainTexture = null;

            kuang[5].color = new Vector4(255, 255, 255, 1);

            showlevel[5].number = 0;
            rtname[5] = "";
            hp[5].fillAmount = 0;
            en[5].fillAmount = 0;
        
        
        }
    }

    /// <summary>
    /// A null card gets the fixed fallback color. Otherwise the frame takes the color for the
    /// card's base quality.
    /// </summary>
    public void QualityColor(int pos,GameCard card)
    {
        if (card == null)
        {

            kuang[pos].color = new Vector4(255, 255, 255, 1);
            return;
        }

        int ids = card.BaseData().quality;


        kuang[pos].color = Util.quality_color(ids);
    }


    /// <summary>
    /// 佣兵机器人的品质颜色
    /// </summary>
    /// <param name="info"></param>
    public void QualityColor2(CardInfo info)
    {

        // Uses the same fallback as QualityColor, but only for the mercenary slot 5.
        if (info == null)
        {

            kuang[5].color = new Vector4(255, 255, 255, 1);
            return;
        }

        int ids = DataSet.GetCard(info.baseId).quality;


        kuang[5].color = Util.quality_color(ids);


    }


   
    /// <summary>
    /// 取得联盟信息
    /// </summary>
    /// <param name="msg"></param>
    public void OnGetUnionMemberAck(Msg msg)
    {
        // Stores the member list that GetAllBarracksRobots reads. The friend list only reflects it
        // the next time UpdateUnionRobotList runs.
        Engine.HideWaitingUI();

        
        GameUnion.Msg_s2c_GetMemberListAck ack
             = msg.BodyToObject<GameUnion.Msg_s2c_GetMemberListAck>();

        members = ack.members;

    }

    private void OnDestroy()
    {
        // Clears the static reference so the next Open creates a new panel, even when the object
        // is destroyed without going through Close.
        Instance = null;
    }



    //联盟相关
    public GameUnion.MemberInfo[] members=null;
    /// <summary>
    /// The single open panel; Open and Close both go through this reference.
    /// </summary>
    public static PopVFightingSetGroup6 Instance;
    public static PopVFightingSetGroup6 Open(long[] log, string []str)
    {
        // An existing panel is returned as it is, without taking the new arrays.
        if (Instance != null)
        {
            return Instance;
        }

        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject,
            UIManager.Instance.UIList[21]).GetComponent<PopVFightingSetGroup6>();
        // Assigned right after instantiation and before Start runs, so Start and the slot handlers
        // work on the caller's arrays.
        Instance.rtid = log;
        Instance.rtname = str;
        return Instance;
    }
    public static void Close()
    {
        if (Instance == null)
            return;
        // Destroying the object also runs OnDestroy, which clears Instance as well.
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }

}
