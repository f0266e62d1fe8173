/*
 * A stage-preparation panel: it shows a stage's name, rewards and sweep options, and lets the
 * player fill five lineup slots (indices 0-4) from their own robot cards plus a sixth slot (index
 * 5) with a union mercenary. The slot state lives in rtid and rtname, and an id of 0 means an
 * empty slot. It is changed by the OnSet handlers, by InitInfo (from the saved group or the
 * stage's story cards) and by OnAssistBack. Fight and sweep requests go to the server, and the
 * replies come back through the public Ack methods. Open and Close keep one shared Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopFightPanel : MonoBehaviour
{
	/// <summary>
	/// When this is non-null, the next OnSet1–OnSet5 click places this card into that slot and then
	/// clears it; when it is null, the click empties the slot instead.
	/// </summary>
	public GameCard card;
	public int sltid;
	public GameObject father;
	public GameObject son;
	public GameObject son2;

	public GameObject bubble;
	public UIButton[] drops;
	public UILabel gatename;
	public UILabel gatediscription;
	public UILabel powerneed;

	public UILabel limitrt;
	public UIButton ownrt;
	public UIButton frirt;

	public UIImageButton btnback;
	public UIImageButton btnquickattack;
	public UIImageButton fighting;

	public UILabel rewardsexp;
	public UILabel rewardsgold;
	public UITexture[] rewardsprops;
	public GameObject quickattackticket;

	public UIImageButton[] robotset;
	public UISprite[] kuang;

	public GameObject[] stars1;
	public GameObject[] stars2;
	public GameObject[] stars3;
	public GameObject[] stars4;
	public GameObject[] stars5;
	public GameObject[] stars6;
	public UITexture[] image;
	public UISprite[] lv;
	public BitmapFont[]showlevel;
	
	public UISprite[]plotmark;
	/// <summary>
	/// Rows of the own-robot list; rebuilding either list destroys the rows in both lists, so only
	/// one kind is on screen at a time.
	/// </summary>
	public List<CallRobot>robotObj=new List<CallRobot>();
	public ArrayList unionrobotObj=new ArrayList();
	
	public UILabel timesday;
	public GameObject resetbtn;//重置按钮
	public int lvpower;
	public GameUnion.MemberInfo[] members;
	/// <summary>
	/// Mercenary card that OnSet6 places into slot 5 and UpdateGroup previews; null makes OnSet6
	/// clear the slot.
	/// </summary>
	public CardInfo barracksrobotinfo=null;
	/// <summary>
	/// Number of leading lineup slots locked to story cards; InitInfo adds one for each non-empty
	/// scriptCard of the stage, and OnOwn disables that many leading slot buttons.
	/// </summary>
	int plotrobot=0;

	public UIImageButton getall;//一键扫荡
	public UIImageButton btnBuyCount;//重置副本次数

	public UIImageButton setgroupbtn;//雇佣兵设置
	public GameObject assistpanel;//雇佣兵面板
	public UIImageButton assistbackbtn;//雇佣兵取消按钮
	public UIImageButton savegrpupbtn;//雇佣兵保存按钮

	public SmallRobot[] robottoshow;
	public UISprite[] star;

	public BitmapFont fightpower;
	//重置副本次数
	int fbrstcost=0;
	string czstring=string.Empty;

	/// <summary>
	/// True while a batch sweep from OnGetAll is running; it switches OnQuickBattleAck to counting
	/// replies in quicktime.
	/// </summary>
	bool onekeytensweep=false;
    public static PopFightPanel Instance;

	/// <summary>
	/// Parallel slot arrays: entries 0-4 are the player's robots and entry 5 is the mercenary. The
	/// rtid array itself is sent as the lineup in enter-level requests.
	/// </summary>
	public GameCard[] Setcard = new GameCard[6];
	public long[] rtid = new long[6];
	public string[] rtname = new string[6];

	/// <summary>
	/// Drop item ids sorted by quality, in the same order as the drop and reward icons, so
	/// OnShowdrops can look up the pressed icon by index.
	/// </summary>
	List<int> itemlst= new List<int>();

	void Start()
	{
		// The robot list is built before InitInfo, because InitInfo may call RefreshGroup, which
		// indexes robotObj row by row. rtid and rtname are reset here so that InitInfo starts from
		// empty slots.
		limitrt.gameObject.SetActive (false);
		rtid = new long[6];
		rtname=new string[6]{string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};
		UpdateRobotListWithNoSelect ();
		resetbtn.SetActive (false);
		InitInfo ();
		UIEventListener.Get (ownrt.gameObject).onClick = OnOwn;
		UIEventListener.Get (frirt.gameObject).onClick = OnFri;
		
		UIEventListener.Get (btnback.gameObject).onClick = OnBack;
		UIEventListener.Get (btnquickattack.gameObject).onClick = OnQuick;
		UIEventListener.Get (fighting.gameObject).onClick = OnFight;
		UIEventListener.Get (robotset [0].gameObject).onClick = OnSet1;
		UIEventListener.Get (robotset [1].gameObject).onClick = OnSet2;
		UIEventListener.Get (robotset [2].gameObject).onClick = OnSet3;
		UIEventListener.Get (robotset [3].gameObject).onClick = OnSet4;
		UIEventListener.Get (robotset [4].gameObject).onClick = OnSet5;
		UIEventListener.Get (robotset [5].gameObject).onClick = OnSet6;
		UIEventListener.Get (btnBuyCount.gameObject).onClick = OnBuyLevelCount;
		UIEventListener.Get (getall.gameObject).onClick = OnGetAll;

		UIEventListener.Get (setgroupbtn.gameObject).onClick = OnSetGroup;
		UIEventListener.Get (assistbackbtn.gameObject).onClick = OnAssistBack;
		UIEventListener.Get (savegrpupbtn.gameObject).onClick = OnSaveGroup;


		// Only four drop icons get press handlers, which matches the at most four reward icons
		// that RewardProps shows.
		for(int i=0;i<4;i++)
		{
			UIEventListener.Get(drops[i].gameObject).onPress = OnShowdrops;
		}



		// The panel opens in own-robot mode, with the mercenary slot and any story slots disabled.
		OnOwn (null);
		// Without a union, the union tab and the sixth slot with its preview are hidden.
		if (GameUnion.Instance == null) {
			frirt.gameObject.SetActive(false);
			robotset[5].gameObject.SetActive(false);
			robottoshow[5].gameObject.SetActive(false);
		}
		UpdateGroup ();
		GainStar (UIFighting.Instance.Selectgateid);
		UpdataFC ();
		// Difficulty 1 takes its counts from the elite limits in UpdateBuyLevelTicket; the label
		// names a batch of 10 or 3 sweeps to match the counts used in OnGetAll.
		if (UIFighting.Instance.Selectdifficulty == 0) {
			getall.transform.Find("Label").GetComponent<UILabel>().text =DataSet.text("ui_ten_sweep");
		}
		if (UIFighting.Instance.Selectdifficulty == 1) {
			getall.transform.Find("Label").GetComponent<UILabel>().text =DataSet.text("ui_three_sweep");
		}
	}

	void Update()
	{
	}


	/// <summary>
	/// Sums fc() over slots 0-4 only, so the mercenary never adds to the shown fight power. Each
	/// non-zero id is expected to resolve to a card.
	/// </summary>
	public void UpdataFC()
	{
		int fc = 0;
		for (int i = 0; i < 5; i ++)
		{
			if (rtid[i] != 0)
			{
				GameCard card = ObjectManager.Find<GameCard>(rtid[i]);
				fc += card.fc();
			}
		}
		fightpower.number = fc;
	}

	/// <summary>
	/// score is indexed by id - 1, so stage ids start at 1. A score of 2 leaves star[0] and star[1]
	/// visible and star[2] hidden.
	/// </summary>
	void GainStar(int id)
	{
		star [0].gameObject.SetActive (false);
		star [1].gameObject.SetActive (false);
		star [2].gameObject.SetActive (false);
		if (GamePlayer.LocalPlayer.score [id - 1] != 0) {
						int num = GamePlayer.LocalPlayer.score [id - 1];
						for (int i=0; i<num; i++) {
								star [i].gameObject.SetActive (true);
						}
				}
	}

	/// <summary>
	/// Refreshes the small previews: slots 0-4 by card id, and slot 5 from barracksrobotinfo's
	/// table data when a mercenary is set.
	/// </summary>
	public void UpdateGroup()
	{
		for (int i = 0; i < 5; i ++)
		{
			robottoshow[i].SmallRobotInfo(rtid[i], null);
		}
		if (barracksrobotinfo != null)
		{
			robottoshow[5].SmallRobotInfo(DataSet.GetCard(barracksrobotinfo.baseId).icon1,barracksrobotinfo.star,DataSet.GetCard(barracksrobotinfo.baseId).quality,barracksrobotinfo.level);
		}

	}

	/// <summary>
	/// Cancel empties the mercenary slot's id and name but keeps barracksrobotinfo.
	/// </summary>
	public void OnAssistBack(GameObject go)
	{
		rtname[5]=string.Empty;
		rtid[5]=0;
		assistpanel.SetActive(false);
	}

	//保存雇佣兵
	public void OnSaveGroup(GameObject go)
	{
		UpdateGroup();
		assistpanel.SetActive(false);
	}

	public void OnSetGroup(GameObject go)
	{
		assistpanel.SetActive(true);
	}

	//一键扫荡
	public void OnGetAll(GameObject go)
	{
		onekeytensweep=true;
		int x=0;
		if(UIFighting.Instance.Selectdifficulty==0)
		{
			x=10;
			getall.transform.Find("Label").GetComponent<UILabel>().text =DataSet.text("ui_ten_sweep");
		}
		if(UIFighting.Instance.Selectdifficulty==1)
		{
			x=3;
			getall.transform.Find("Label").GetComponent<UILabel>().text =DataSet.text("ui_three_sweep");
		}
		// Each Invoke schedules sendsweepmsg with the same 0.8 s delay, so all x requests go out
		// together about 0.8 s later; OnQuickBattleAck counts the replies.
		for (int i = 0; i < x; i++) {
			Invoke("sendsweepmsg",0.8f);
		}
	}

	/// <summary>
	/// Sends one sweep request for the selected stage; unlike OnQuick, there is no power check and
	/// no waiting UI here.
	/// </summary>
	void sendsweepmsg()
	{
		GameWorld.Msg_c2s_SweepLevel msg1 = new GameWorld.Msg_c2s_SweepLevel();
		Debug.Log ("扫荡关卡ID");
		Debug.Log (UIFighting.Instance.Selectgateid);
		msg1.levelId = UIFighting.Instance.Selectgateid;
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_SweepLevel,msg1);
	}
	//重置副本
	void OnBuyLevelCount(GameObject go)
	{
		// fbrstcost and czstring were set by the last UpdateBuyLevelTicket, which InitInfo runs.
		string str = string.Format(DataSet.text("ui_buy_fbticket_3"),fbrstcost, czstring);
		UIDialog.Open(str, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, ConfirmBuyTicket);
	}
	/// <summary>
	/// The choice is matched against the localized OK text; any other button does nothing.
	/// </summary>
	void ConfirmBuyTicket(string name)
	{
		if (name == DataSet.text("ui_ok"))
		{
			Engine.ShowWaitingUI();
			GamePlayer.Msg_c2s_BuyLevelTicket send_msg = new GamePlayer.Msg_c2s_BuyLevelTicket();
			send_msg.level_id = UIFighting.Instance.Selectgateid;
			Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyLevelTicket, send_msg);
		}
	}
	/// <summary>
	/// On success, logs the purchase with its cost to analytics, then refreshes the reset counts
	/// and the whole panel; otherwise shows the localized error.
	/// </summary>
	public void OnBuyLevelTicketAck(GamePlayer.Msg_s2c_BuyLevelTicketAck msg)
	{
		Engine.HideWaitingUI();
		if (string.IsNullOrEmpty(msg.error))
		{
            TDGAItem.OnPurchase("重置副本", 1, fbrstcost);
			UpdateBuyLevelTicket();
			InitInfo();
		}
		else
			UIDialog.Open(DataSet.GetErrorString(msg.error), null, null);
	}

	//长按关卡物品说明显示
	public void OnShowdrops(GameObject go,bool b)
	{
		if(b)
		{
			bubble.SetActive(true);
			for(int i=0;i<4;i++)
			{
				if(go==drops[i].gameObject)			
				{

					bubble.transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0}\n\n{1}", DataSet.GetItem(itemlst[i]).name, DataSet.GetItem(itemlst[i]).description);
					Debug.Log (itemlst[i]);
					}
				
			}
		}
		else
		{
			bubble.SetActive(false);
			bubble.transform.Find("Label").GetComponent<UILabel>().text =string.Empty;
		}
		
	}
	//自有机甲
	public void OnOwn(GameObject go)
	{
		UpdateRobotListWithNoSelect ();
		robotset [0].isEnabled = true;
		robotset [1].isEnabled = true;
		robotset [2].isEnabled = true;
		robotset [3].isEnabled = true;
		robotset [4].isEnabled = true;
		robotset [5].isEnabled = false;
		if (plotrobot != 0) {
						for(int i=0;i<plotrobot;i++)
						{
								robotset[i].isEnabled=false;
						}
				}
		// Springs the list container to a fixed position, the same one the mercenary mode uses, so
		// switching tabs scrolls the list back to its start.
		NGUITools.AddMissingComponent<SpringPanel>(father).target = new Vector3(-290, -20, 0);
		NGUITools.AddMissingComponent<SpringPanel>(father).enabled = true;
	}
	//军团机甲
	public void OnFri(GameObject go)
	{
		if (GameUnion.Instance != null)
		{
			Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_GetAvliableMCList, null);
			Engine.ShowWaitingUI();
		}
	}
	//返回
	public void OnBack(GameObject go)
	{
		Close ();
	}
	//扫荡
	public void OnQuick(GameObject go)
	{
		if (GamePlayer.LocalPlayer.power < DataSet.GetLevel(UIFighting.Instance.Selectgateid).power)
		{
			
			BuyAttentionPanel.type=1;
			BuyAttentionPanel.Open();
		}
		else
		{
		Engine.ShowWaitingUI();
		GameWorld.Msg_c2s_SweepLevel msg = new GameWorld.Msg_c2s_SweepLevel();
		msg.levelId = UIFighting.Instance.Selectgateid;
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_SweepLevel, msg);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Groups the player level into a bracket for analytics, e.g. level 27 gives "20~30" and
        // level 30 gives "30~40".
        string strlv = string.Format("{0}~{1}",GamePlayer.LocalPlayer.level/10*10,(GamePlayer.LocalPlayer.level/10+1)*10);
        parameters.Add("等级", strlv);
        parameters.Add("关卡名", gatename.text.ToString());
        TalkingDataGA.OnEvent("扫荡事件",parameters);
		}
		
	}
	//出击
	public void OnFight(GameObject go)
	{
		if (GamePlayer.LocalPlayer.power < DataSet.GetLevel(UIFighting.Instance.Selectgateid).power)
		{
			
			BuyAttentionPanel.type=1;
			BuyAttentionPanel.Open();
		}
		else
		{
			GameUnion.MercenaryInfo mcinfo=null;
		if (rtid [5] != 0)
		{
			// Searches both mercenary entries of every member for the id in slot 5; if more than
			// one matches, the last match supplies the price.
			for(int i=0;i<members.Length;i++)
			{
				if(members[i].mercenary[0]!=null){
					if(members[i].mercenary[0].card.id==rtid[5])
					{
						mcinfo=members[i].mercenary[0];			
					}
				}
				if(members[i].mercenary[1]!=null){
					if(members[i].mercenary[1].card.id==rtid[5])
					{
						mcinfo=members[i].mercenary[1];
					}
				}
			}
			string str = string.Format(DataSet.text("ui_hire_cost_1"), mcinfo.price);
			UIDialog.Open(str, new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnConfirm);	

		}
		else
		{
			GameWorld.Msg_c2s_EnterLevel msg = new GameWorld.Msg_c2s_EnterLevel();
			Debug.Log (UIFighting.Instance.Selectgateid);
			msg.levelId = UIFighting.Instance.Selectgateid;
			// All six entries of rtid are sent, so the mercenary id travels in the last position.
			msg.group = rtid;
			Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_EnterLevel,msg);
			Engine.ShowWaitingUI();			
		}

		}

	}
	/// <summary>
	/// Confirmation of the hire dialog; OK sends the same enter-level request that OnFight sends
	/// without a mercenary.
	/// </summary>
	public void OnConfirm(string name)
	{
		if (name == DataSet.text("ui_ok"))
		{
			GameWorld.Msg_c2s_EnterLevel msg = new GameWorld.Msg_c2s_EnterLevel();
			Debug.Log (UIFighting.Instance.Selectgateid);
			msg.levelId = UIFighting.Instance.Selectgateid;
			msg.group = rtid;
			Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_EnterLevel,msg);
			Engine.ShowWaitingUI();	
		}
	}
	//自有机甲目录
	public void UpdateRobotListWithNoSelect()
	{
		DestroyRobotList();
		DestroyUnionRobotList();
		int n = GamePlayer.LocalPlayer.Package.cards.Count;
		
		for (int i=0;i< n;i++)
		{
			GameCard card = GamePlayer.LocalPlayer.Package.cards[i];
			
			GameObject instance = NGUITools.AddChild(father, son);
			
			CallRobot iitem = instance.GetComponent<CallRobot>();
			iitem.transform.localPosition = new Vector3(0, (160 - 120 * i), 0);
			iitem.RobotInfo(card);
			robotObj.Add(iitem);
		}
	}
	/// <summary>
	/// Destroys the row objects and empties the list; an empty list is left as is.
	/// </summary>
	public  void DestroyRobotList()
	{
		if (robotObj.Count != 0)
		{
			for(int i=0; i < robotObj.Count; i++)
			{
				CallRobot obj = robotObj[i] as CallRobot;
				
				Destroy(obj.gameObject);
				
			}
			robotObj.Clear();
		}
	}
	//军团雇佣兵
	public struct UnionRobot
	{
		public CardInfo ci;
		public string str;
		public int gold;
	}
	/// <summary>
	/// Flattens the two mercenary entries of every member in members (filled by
	/// OnGetAvliableMCListAck) into one list. The list is empty without a union.
	/// </summary>
	public List<UnionRobot> GetAllBarracksRobots()
	{
		List<UnionRobot> rootlst=new List<UnionRobot>();
		if (GameUnion.Instance != null)
		{
			int n = members.Length;
			for (int i=0;i< n;i++)
			{
				GameUnion.MemberInfo member=members[i];
				if(member.mercenary[0]!=null){
					UnionRobot  itemt;
					itemt=new UnionRobot();
					itemt.ci=member.mercenary[0].card;
					itemt.str=member.pi.name;
					itemt.gold=member.mercenary[0].price;
					rootlst.Add(itemt);
				}
				if(member.mercenary[1]!=null){
					UnionRobot itemt;
					itemt=new UnionRobot();
					itemt.ci=member.mercenary[1].card;
					itemt.str=member.pi.name;
					itemt.gold=member.mercenary[1].price;
					rootlst.Add(itemt);
				}
			}
		}
		return rootlst;
	}
	/// <summary>
	/// Builds the mercenary list with the same layout as the own list; the price is set on each row
	/// before its card info.
	/// </summary>
	public void UpdateUnionRobotList()
	{
		DestroyRobotList();
		DestroyUnionRobotList();
		List<UnionRobot>list=GetAllBarracksRobots();
		int n = list.Count;
		for (int i=0;i< n;i++)
		{
			UnionRobot card = list[i];
			GameObject instance = NGUITools.AddChild(father, son2);
			CallUnionrobot iitem = instance.GetComponent<CallUnionrobot>();
			iitem.transform.localPosition = new Vector3(0, (160 - 120 * i), 0);
			iitem.guyonggold=card.gold;
			iitem.UnionRobotInfo(card.ci,card.str);
			unionrobotObj.Add(iitem);
		}
	}
	public  void DestroyUnionRobotList()
	{
		if (unionrobotObj.Count != 0)
		{
			for(int i=0; i < unionrobotObj.Count; i++)
			{
				CallUnionrobot obj = unionrobotObj[i] as CallUnionrobot;
				
				Destroy(obj.gameObject);
			}
			unionrobotObj.Clear();
		}
	}
	/// <summary>
	/// Scans item ids 1 to DataSet.item.Count and adds an id once for each of its three level
	/// fields that equals the selected stage. An item that names the stage in two fields is
	/// therefore listed twice.
	/// </summary>
	public    List<int> dropitems()
	{
		List<int> dropitemid=new List<int>();
		dropitemid.Clear ();
		for(int i=0;i<DataSet.item.Count;i++)
		{
			if(DataSet.GetItem(i+1).level1==UIFighting.Instance.Selectgateid)
			{
				dropitemid.Add(DataSet.GetItem(i+1).id);
			}
			if(DataSet.GetItem(i+1).level2==UIFighting.Instance.Selectgateid)
			{
				dropitemid.Add(DataSet.GetItem(i+1).id);
			}
			if(DataSet.GetItem(i+1).level3==UIFighting.Instance.Selectgateid)
			{
				dropitemid.Add(DataSet.GetItem(i+1).id);
			}
		}
		return dropitemid;
	}
	/// <summary>
	/// Comparison for Sort that orders items by falling quality, so a quality-5 item comes before a
	/// quality-3 one; equal qualities return 0.
	/// </summary>
	public int lstsort(int a,int b)
	{
		if(DataSet.GetItem(a).quality<DataSet.GetItem(b).quality)
		{
		return 1;
		}
		if(DataSet.GetItem(a).quality>DataSet.GetItem(b).quality)
		{
		return -1;
		}
		if(DataSet.GetItem(a).quality==DataSet.GetItem(b).quality)
		{
		return 0;
		}
		return 0;
	}


	/// <summary>
	/// Hides all four reward icons, then shows up to four of the highest-quality drops. With 6
	/// drops, only the first 4 after sorting appear.
	/// </summary>
	public void RewardProps()
	{
		rewardsprops [0].gameObject.SetActive (false);
		rewardsprops [1].gameObject.SetActive (false);
		rewardsprops [2].gameObject.SetActive (false);
		rewardsprops [3].gameObject.SetActive (false);
		itemlst=dropitems();
		itemlst.Sort(lstsort);
		int num=(itemlst.Count>4)?4:itemlst.Count;
		for(int i=0;i<num;i++)
		{
			rewardsprops[i].gameObject.SetActive(true);
			rewardsprops[i].mainTexture=ResourceManager.LoadIcon(DataSet.GetItem(itemlst[i]).icon);


		}
	}

	//更新剩余购买次数
	void UpdateBuyLevelTicket()
	{
		if(UIFighting.Instance.Selectdifficulty==1)
		{
			int fbid=UIFighting.Instance.Selectgateid;
			
			
			timesday.gameObject.SetActive(true);
			timesday.text = string.Format(DataSet.text("ui_can_fight_count_2"), DataSet.world.instance_elite_max_battle_count-GamePlayer.LocalPlayer.count[fbid-1],DataSet.world.instance_elite_max_battle_count);
			timesday.text += string.Format(DataSet.text("ui_have_buy_count_2"), GamePlayer.LocalPlayer.level_reset_count[fbid-1],DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).reset_instance_count_everyday);
			string czlimit=string.Format(DataSet.text("{0}/{1}"), GamePlayer.LocalPlayer.level_reset_count[fbid-1],DataSet.GetVip(GamePlayer.LocalPlayer.vipLevel).reset_instance_count_everyday);
			// The reset price is indexed by the resets already bought and capped at the last
			// entry: with costs [10, 20, 50] and 5 resets, the price is 50.
			int currentcost=GamePlayer.LocalPlayer.level_reset_count[fbid-1]<DataSet.world.instance_elite_buy_cost.Length?DataSet.world.instance_elite_buy_cost[GamePlayer.LocalPlayer.level_reset_count[fbid-1]]:DataSet.world.instance_elite_buy_cost[DataSet.world.instance_elite_buy_cost.Length-1];
			fbrstcost=currentcost;
			czstring=czlimit;			
			// The reset button only appears once no fights are left.
			if(DataSet.world.instance_elite_max_battle_count-GamePlayer.LocalPlayer.count[UIFighting.Instance.Selectgateid-1]==0)
			{
				resetbtn.SetActive(true);
			}
			else
			{
				resetbtn.SetActive(false);
			}
		}
		else
		{
			timesday.gameObject.SetActive(false);
		}
	}
	//基本信息显示
	public void InitInfo()
	{
		int n=GamePlayer.LocalPlayer.Package.ItemNumber (41);
		btnquickattack.gameObject.SetActive (false);
		quickattackticket.SetActive (false);
		if (n!=0&&GamePlayer.LocalPlayer.score[UIFighting.Instance.Selectgateid-1]==3) {
				btnquickattack.gameObject.SetActive (true);
				quickattackticket.SetActive (true);
				quickattackticket.transform.Find ("Label").GetComponent <UILabel> ().text = string.Format ("X{0}",n );
		}
		getall.gameObject.SetActive (false);
		if(UIFighting.Instance.Selectdifficulty == 0 && n>=10 && GamePlayer.LocalPlayer.score[UIFighting.Instance.Selectgateid-1]==3 && GamePlayer.LocalPlayer.power>=DataSet.GetLevel(UIFighting.Instance.Selectgateid).power*10)
		{
			getall.gameObject.SetActive(true);
			quickattackticket.transform.Find ("Label").GetComponent <UILabel> ().text = string.Format ("X{0}",n );
		}
		if(UIFighting.Instance.Selectdifficulty==1 && n>=3 && GamePlayer.LocalPlayer.score[UIFighting.Instance.Selectgateid-1]==3 && GamePlayer.LocalPlayer.power>=DataSet.GetLevel(UIFighting.Instance.Selectgateid).power*3
		   && DataSet.world.instance_elite_max_battle_count-GamePlayer.LocalPlayer.count[UIFighting.Instance.Selectgateid-1] == 3)
		{
			getall.gameObject.SetActive(true);
			quickattackticket.transform.Find ("Label").GetComponent <UILabel> ().text = string.Format ("X{0}",n );
		}
		gatename.text = DataSet.GetLevel (UIFighting.Instance.Selectgateid).name;
		gatediscription.text= string.Format("[ff0000]{0}",DataSet.GetLevel (UIFighting.Instance.Selectgateid).description);
		// lvpower is shown as it stands; this method never computes it.
		powerneed.text= string.Format("[00ff00]X{0}", lvpower);
		//满足条件的话，重置按钮才可见

		UpdateBuyLevelTicket();
		rewardsexp.text = string.Format("X{0}", DataSet.GetLevel(UIFighting.Instance.Selectgateid).playerExp);
		rewardsgold.text=string.Format("X{0}",DataSet.GetLevel(UIFighting.Instance.Selectgateid).gold);

		RewardProps();
		Debug.Log(UIFighting.Instance.Selectgateid);

		string scriptCard_1 = DataSet.GetLevel(UIFighting.Instance.Selectgateid).scriptCard1;
		string scriptCard_2 = DataSet.GetLevel(UIFighting.Instance.Selectgateid).scriptCard2;
		string scriptCard_3 = DataSet.GetLevel(UIFighting.Instance.Selectgateid).scriptCard3;

		GameCard plot1=null;
		GameCard plot2=null;
		GameCard plot3=null;



		// On a first attempt (score 0) with story cards, each non-empty scriptCardN locks slot N-1
		// to the package card of that name. If no card matches, the panel shows a dialog and
		// disables fighting.
		if (GamePlayer.LocalPlayer.score[UIFighting.Instance.Selectgateid-1]==0) {
			if(!string.IsNullOrEmpty(scriptCard_1)||!string.IsNullOrEmpty(scriptCard_2)||!string.IsNullOrEmpty(scriptCard_3))
			{
				Debug.Log ("首次征战,有剧情机甲");
			  if(!string.IsNullOrEmpty(scriptCard_1))
			  {
				  plotmark[0].gameObject.SetActive(true);
				  for(int i=0;i<GamePlayer.LocalPlayer.Package.cards.Count;i++)
				  {
						 GameCard my= GamePlayer.LocalPlayer.Package.cards[i];
						 if(my.GetName()==scriptCard_1)
						 {
							 rtid[0]=my.GetID();
							 rtname[0]=my.GetName();
							plot1=my;
						 }
				  }
				  plotrobot++;
				  if(rtid[0]==0)
				  {
					string str=string.Format(DataSet.text("ui_fight_no_c_1"),scriptCard_1);
					UIDialog.Open(str, null, null);
					  fighting.isEnabled=false;
				  }
			  }
			  if(!string.IsNullOrEmpty(scriptCard_2))
			  {
				  plotmark[1].gameObject.SetActive(true);
				  for(int i=0;i<GamePlayer.LocalPlayer.Package.cards.Count;i++)
				  {
						 GameCard my= GamePlayer.LocalPlayer.Package.cards[i];
						 if(my.GetName()==scriptCard_2)
						 {
						 rtid[1]=my.GetID();
						 rtname[1]=my.GetName();
							plot2=my;
						 }
				  }

				  plotrobot++;
				  if(rtid[1]==0)
				  {
					  string str=string.Format(DataSet.text("ui_fight_no_c_1"),scriptCard_2);
					  UIDialog.Open(str, null, null);
					  fighting.isEnabled=false;
				  }
			  }
			  if(!string.IsNullOrEmpty(scriptCard_3))
			  {
				  plotmark[2].gameObject.SetActive(true);
				  for(int i=0;i<GamePlayer.LocalPlayer.Package.cards.Count;i++)
				  {
						 GameCard my= GamePlayer.LocalPlayer.Package.cards[i];
						 if(my.GetName()==scriptCard_3)
						 {
						 rtid[2]=my.GetID();
						 rtname[2]=my.GetName();
							plot3=my;
						 }
				  }
				  plotrobot++;
				  if(rtid[2]==0)
				  {
					  string str=string.Format(DataSet.text("ui_fight_no_c_1"),scriptCard_3);
					  UIDialog.Open(str, null, null);
					  fighting.isEnabled=false;
				  }
			  }

				// The story slots cannot be changed by the player.
				for(int i=0;i<plotrobot;i++)
				{
					robotset[i].isEnabled=false;
				}
					// Fills the remaining slots from the saved Group and skips the story cards. y1
					// walks Group and x1 walks the slots; a story entry advances y1 and undoes the
					// x1 step. With one story card P and Group [P, A, B], the slots become P, A,
					// B. Filling only happens when every story card was found, and a 0 entry stops
					// y1 from advancing.
					int y1=0;
					for(int x1=plotrobot;x1<5 && y1<GamePlayer.LocalPlayer.Group.Length;x1++)
					{
						if(plotrobot==1 && plot1!=null)
						{
							if(GamePlayer.LocalPlayer.Group[y1]!=0 && GamePlayer.LocalPlayer.Group[y1]!=plot1.GetID())
							{
								rtid[x1]=GamePlayer.LocalPlayer.Group[y1];
								y1++;
							}
							if(y1<GamePlayer.LocalPlayer.Group.Length && GamePlayer.LocalPlayer.Group[y1]!=0 &&GamePlayer.LocalPlayer.Group[y1]==plot1.GetID())
							{
								y1++;x1--;
							}
						}
						if(plotrobot==2 && plot1!=null && plot2!=null)
						{

							if(GamePlayer.LocalPlayer.Group[y1]!=0 && GamePlayer.LocalPlayer.Group[y1]!=plot1.GetID()
							   && GamePlayer.LocalPlayer.Group[y1]!=plot2.GetID())
							{
								rtid[x1]=GamePlayer.LocalPlayer.Group[y1];
								y1++;
							}
							if(y1<GamePlayer.LocalPlayer.Group.Length && GamePlayer.LocalPlayer.Group[y1]!=0)
							{
								if(GamePlayer.LocalPlayer.Group[y1]==plot1.GetID()
							   	|| GamePlayer.LocalPlayer.Group[y1]==plot2.GetID())
								{
								y1++;x1--;
								}
							}
						}
						if(plotrobot==3 && plot1!=null && plot2!=null && plot3!=null)
						{

							if(GamePlayer.LocalPlayer.Group[y1]!=0 && GamePlayer.LocalPlayer.Group[y1]!=plot1.GetID()
							   && GamePlayer.LocalPlayer.Group[y1]!=plot2.GetID()
							   && GamePlayer.LocalPlayer.Group[y1]!=plot3.GetID())
							{
								rtid[x1]=GamePlayer.LocalPlayer.Group[y1];
								y1++;
							}
							if(y1<GamePlayer.LocalPlayer.Group.Length && GamePlayer.LocalPlayer.Group[y1]!=0)
							{
								if(GamePlayer.LocalPlayer.Group[y1]==plot1.GetID()
							   	|| GamePlayer.LocalPlayer.Group[y1]==plot2.GetID() || GamePlayer.LocalPlayer.Group[y1]==plot3.GetID())
								{
									y1++;x1--;
								}
							}
						}
					}

			  // Returns early, so the saved-group setup below is skipped for story stages.
			  RefreshGroup();
			   return;
			}
				
		}

		// Without story cards, slots 0-4 come from the saved Group. star() is 1-based, so a 3-star
		// card lights stars1[2].
		Setcard [0] = ObjectManager.Find<GameCard> (GamePlayer.LocalPlayer.Group [0]);
		Setcard [1] = ObjectManager.Find<GameCard> (GamePlayer.LocalPlayer.Group [1]);
		Setcard [2] = ObjectManager.Find<GameCard> (GamePlayer.LocalPlayer.Group [2]);
		Setcard [3] = ObjectManager.Find<GameCard> (GamePlayer.LocalPlayer.Group [3]);
		Setcard [4] = ObjectManager.Find<GameCard> (GamePlayer.LocalPlayer.Group [4]);
		if (Setcard [0] != null) {
						stars1 [Setcard [0].star () - 1].SetActive (true);
						rtid [0] = GamePlayer.LocalPlayer.Group [0];
						rtname [0] = Setcard [0].GetName ();		
				} else {
			SetAllStarHide(0);
				}
		if (Setcard [1] != null) {
						stars2 [Setcard [1].star () - 1].SetActive (true);
						rtid [1] = GamePlayer.LocalPlayer.Group [1];
						rtname [1] = Setcard [1].GetName ();		
				} else {
			SetAllStarHide(1);
				}
		if (Setcard [2] != null) {
						stars3 [Setcard [2].star () - 1].SetActive (true);
						rtid [2] = GamePlayer.LocalPlayer.Group [2];
						rtname [2] = Setcard [2].GetName ();		
				} else {
			SetAllStarHide(2);
				}
		if (Setcard [3] != null) {
						stars4 [Setcard [3].star () - 1].SetActive (true);
						rtid [3] = GamePlayer.LocalPlayer.Group [3];
						rtname [3] = Setcard [3].GetName ();		
				} else {
			SetAllStarHide(3);
				}
		if (Setcard [4] != null) {
						stars5 [Setcard [4].star () - 1].SetActive (true);
						rtid [4] = GamePlayer.LocalPlayer.Group [4];
						rtname [4] = Setcard [4].GetName ();		
				} else {
			SetAllStarHide(4);
				}
		RobotSetShow(0,Setcard[0]);
		RobotSetShow(1,Setcard[1]);
		RobotSetShow(2,Setcard[2]);
		RobotSetShow(3,Setcard[3]);
		RobotSetShow(4,Setcard[4]);
		RobotLimit();
	}

	/// <summary>
	/// Counts every non-zero slot, the mercenary included, and shows that count against the stage's
	/// maxTroops.
	/// </summary>
	public void RobotLimit()
	{
		int rtcount = 0;
		for (int i = 0; i < 6; i ++)
		{
			if (rtid[i] != 0)
				rtcount ++;
		}
		limitrt.text = string.Format(DataSet.text("ui_fight_go_2"), rtcount, DataSet.GetLevel(UIFighting.Instance.Selectgateid).maxTroops);
	}
	
	/// <summary>
	/// Shows a slot's frame, icon, quality colour and level; a null card hides the frame, clears
	/// the icon, resets the colour and shows level 0.
	/// </summary>
	public void RobotSetShow(int position,GameCard card)
	{
		if (card != null) {
			kuang[position].gameObject.SetActive(true);
			image[position].mainTexture = ResourceManager.LoadIcon(card.BaseData().icon1);
			QualityColor(position, card);
			showlevel[position].number = card.level();
				}
		else {
			kuang[position].gameObject.SetActive(false);
			image[position].mainTexture =null;
			QualityColor(position, card);
			showlevel[position].number = 0;
				}
	}
	
	/// <summary>
	/// Hides all ten star objects of slot p; a p outside 0-5 changes nothing.
	/// </summary>
	public void SetAllStarHide(int p)
	{
		for (int i=0; i<10; i++) {
						if (p == 0)
								stars1 [i].SetActive (false);
						if (p == 1)
								stars2 [i].SetActive (false);
						if (p == 2)
								stars3 [i].SetActive (false);
						if (p == 3)
								stars4 [i].SetActive (false);
						if (p == 4)
								stars5 [i].SetActive (false);
						if (p == 5)
								stars6 [i].SetActive (false);
				}
	}
	/// <summary>
	/// Lights the star marker matching the card's star count for slots 0-4; slot 5 is handled in
	/// OnSet6.
	/// </summary>
	public void Starset(int ips, GameCard cd)
	{
		if(ips == 0)
			stars1[cd.star()-1].SetActive(true);
		if(ips == 1)
		stars2[cd.star()-1].SetActive(true);
		if(ips == 2)
		stars3[cd.star()-1].SetActive(true);
		if(ips == 3)
		stars4[cd.star()-1].SetActive(true);
		if(ips == 4)
		stars5[cd.star()-1].SetActive(true);
	}
	/// <summary>
	/// Expects robotObj to hold one row per package card in package order, as
	/// UpdateRobotListWithNoSelect builds it. Rows whose card sits in slots 0-4 get the group sign.
	/// Each slot's stars, icon and frame are then redrawn, and the fight power is updated.
	/// </summary>
	public void RefreshGroup()
	{
		int n = GamePlayer.LocalPlayer.Package.cards.Count;
		for (int i = 0; i < n; i++)
		{
			CallRobot iitem = robotObj[i] as CallRobot;
			iitem.groupsign.gameObject.SetActive(false);
			
		}
		for (int i = 0; i < n; i++)
		{
			CallRobot iitem = robotObj[i] as CallRobot;
			
			if (iitem.card.GetID() == rtid[0] || iitem.card.GetID() == rtid[1] || iitem.card.GetID() == rtid[2] 
			    || iitem.card.GetID() == rtid[3] || iitem.card.GetID() == rtid[4] )
			{
				iitem.groupsign.gameObject.SetActive(true);
				iitem.groupsign.spriteName = "06战斗出击标头信息底图";
			}
		}
		for (int i = 0; i < 5; i ++)
		{
			GameCard Newcard = ObjectManager.Find<GameCard>(rtid[i]);
			SetAllStarHide(i);
			if(Newcard!=null)
			{
				Starset(i,Newcard);	
			}
			
			RobotSetShow(i, Newcard);
		}
		UpdataFC();
	}
	
	/// <summary>
	/// With a pending card, the card is first removed from any other slot so it appears only once,
	/// then placed in slot 0 and consumed. Without one, slot 0 is emptied; if it is already empty,
	/// the method returns without redrawing.
	/// </summary>
	public void OnSet1(GameObject go)
	{
		if (card != null)
		{
			for (int i = 0; i < 5; i ++)
			{
				GameCard Oldcard = ObjectManager.Find<GameCard>(rtid[i]);
				if (Oldcard == card)
				{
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
		RobotLimit();
	}
	
	/// <summary>
	/// Same as OnSet1, for slot 1.
	/// </summary>
	public void OnSet2(GameObject go)
	{
		if (card != null)
		{
			for (int i = 0; i < 5; i ++)
			{
				GameCard Oldcard = ObjectManager.Find<GameCard>(rtid[i]);
				if (Oldcard == card)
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
		RobotLimit();
	}
	
	/// <summary>
	/// Same as OnSet1, for slot 2.
	/// </summary>
	public void OnSet3(GameObject go)
	{
		if (card != null)
		{
			for (int i = 0; i < 5; i ++)
			{
				GameCard Oldcard = ObjectManager.Find<GameCard>(rtid[i]);
				if (Oldcard == card)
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
		RobotLimit();
	}
	
	/// <summary>
	/// Same as OnSet1, for slot 3.
	/// </summary>
	public void OnSet4(GameObject go)
	{
		if (card != null)
		{
			for (int i = 0; i < 5; i ++)
			{
				GameCard Oldcard = ObjectManager.Find<GameCard>(rtid[i]);
				if (Oldcard == card)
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
		RobotLimit();
	}
	
	/// <summary>
	/// Same as OnSet1, for slot 4.
	/// </summary>
	public void OnSet5(GameObject go)
	{
		if (card != null)
		{
			for (int i = 0; i < 5; i ++)
			{
				GameCard Oldcard = ObjectManager.Find<GameCard>(rtid[i]);
				if (Oldcard == card)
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
		RobotLimit();
	}
	
	/// <summary>
	/// The mercenary slot ignores card. It clears its visuals, then fills them from
	/// barracksrobotinfo, or leaves the slot empty when that is null. RefreshGroup is not called,
	/// so the fight power does not change.
	/// </summary>
	public void OnSet6(GameObject go)
	{
		if (barracksrobotinfo != null)
		{
			rtid[5]=0;
			SetAllStarHide(5);
			kuang[5].gameObject.SetActive(false);
			image[5].mainTexture=null;
			// Same reset colour that QualityColor uses for an empty slot.
			kuang[5].color=new Vector4(255,255,255,1);
			showlevel[5].number=0;
			Debug.Log(DataSet.GetCard(barracksrobotinfo.baseId).name);
			Debug.Log(barracksrobotinfo.id);
			rtname[5]=DataSet.GetCard(barracksrobotinfo.baseId).name;
			rtid[5]=barracksrobotinfo.id;
			kuang[5].gameObject.SetActive(true);
			image[5].mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(barracksrobotinfo.baseId).icon1);
			QualityColor2(barracksrobotinfo);
			showlevel[5].number = barracksrobotinfo.level;
			stars6[barracksrobotinfo.star-1].SetActive(true);
			

			
		}
		else
		{
			rtid[5]=0;
			SetAllStarHide(5);
			kuang[5].gameObject.SetActive(false);
		image[5].mainTexture = null;
			kuang[5].color=new Vector4(255,255,255,1);
			showlevel[5].number = 0;
			rtname[5]=string.Empty;
		}
		RobotLimit();
	}



	/// <summary>
	/// An empty slot gets the reset colour; otherwise the frame is tinted by the card's base
	/// quality through Util.quality_color.
	/// </summary>
	public void QualityColor(int pos,GameCard card)
	{
		if (card == null)
		{
			kuang[pos].color=new Vector4(255,255,255,1);
			return;
		}
		
		int q = card.BaseData().quality;
		kuang[pos].color = Util.quality_color(q);
	}
	/// <summary>
	/// Same as QualityColor, but always for frame 5, with the quality looked up from the
	/// mercenary's base id.
	/// </summary>
	public void QualityColor2(CardInfo info)
	{
		if (info == null)
		{
			kuang[5].color=new Vector4(255,255,255,1);
			return;
		}
		
		int q = DataSet.GetCard(info.baseId).quality;
		kuang[5].color = Util.quality_color(q);
	}



    /// <summary>
    /// Map bytes from the enter-level reply, kept until the scene has loaded; OnLoadSceneFinish
    /// parses them as a JSON string and then drops them.
    /// </summary>
    byte[] mapData = null;
    /// <summary>
    /// After parsing, battle skill resources are cached only when a map instance exists.
    /// </summary>
    void OnLoadSceneFinish()
    {
        NetSerialize msg = new NetSerialize();
        msg.fromJSONString(Util.bytesToString(mapData));
        mapData = null;

        if (GameMap.Instance != null)
            GameMap.Instance.CacheAllBattleSkillResource();
    }
    //进入关卡后关UI
    public void OnEnterLevelAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_EnterLevelAck ack = msg.BodyToObject<GameWorld.Msg_s2c_EnterLevelAck>();
		if (string.IsNullOrEmpty(ack.result))
        {
			Close();
            mapData = ack.map;
			Engine.Instance.LoadLevelAsync(UIFighting.Instance.maptype, OnLoadSceneFinish);
			UIFighting.Close();
        }
        else
            UIDialog.Open(DataSet.GetErrorString(ack.result), null, null);
    }
    /// <summary>
    /// Number of batch sweep replies received so far; it resets to 0 after 10 replies at difficulty
    /// 0 or 3 at difficulty 1.
    /// </summary>
    int quicktime = 0;
    /// <summary>
    /// In batch mode, every reply goes to TenBattleShow with its index, without checking
    /// ack.result, and the panel refreshes after the last one. In single mode, success shows the
    /// gains, updates the item count and reset counts, and refreshes the panel.
    /// </summary>
    public void OnQuickBattleAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_SweepLevelAck ack = msg.BodyToObject<GameWorld.Msg_s2c_SweepLevelAck>();
		if (onekeytensweep == true) {
						int ticketnum = GamePlayer.LocalPlayer.Package.ItemNumber (41);
						quickattackticket.transform.Find ("Label").GetComponent<UILabel> ().text = string.Format ("X{0}", ticketnum);
						if(PopQuickBattleGainPanel.Open()!=null)
						{
							PopQuickBattleGainPanel.Instance.TenBattleShow(ack.items,ack.ext_items,ack.exp,ack.gold,quicktime);
						}
						else
						{
							PopQuickBattleGainPanel.Open ().TenBattleShow (ack.items, ack.ext_items, ack.exp, ack.gold,quicktime);
						}
						quicktime++;
						if (UIFighting.Instance.Selectdifficulty == 0 && quicktime == 10) {
							quicktime = 0;
							onekeytensweep = false;
							InitInfo();
						}
						if (UIFighting.Instance.Selectdifficulty == 1 && quicktime == 3) {
							quicktime = 0;
							onekeytensweep = false;
							InitInfo();
						}
				} else {
						if (string.IsNullOrEmpty (ack.result)) {
				
							PopQuickBattleGainPanel.Open ().QuickBattleResultInfo (ack.items, ack.ext_items, ack.exp, ack.gold);
							int ticketnum = GamePlayer.LocalPlayer.Package.ItemNumber (41);
							quickattackticket.transform.Find ("Label").GetComponent<UILabel> ().text = string.Format ("X{0}", ticketnum);
							UpdateBuyLevelTicket ();
							InitInfo ();
						}  else
							UIDialog.Open (DataSet.GetErrorString (ack.result), null, null);
				}


    }
    /// <summary>
    /// Stores members for GetAllBarracksRobots and OnFight, shows the mercenary list, and allows
    /// only slot 5 to be clicked; the list springs to the same position used by own-robot mode.
    /// </summary>
    public void OnGetAvliableMCListAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameUnion.Msg_s2c_GetMemberListAck ack = msg.BodyToObject<GameUnion.Msg_s2c_GetMemberListAck>();
        members = ack.members;
        Debug.Log("members " + members.Length);
        UpdateUnionRobotList();
        robotset[0].isEnabled = false;
        robotset[1].isEnabled = false;
        robotset[2].isEnabled = false;
        robotset[3].isEnabled = false;
        robotset[4].isEnabled = false;
        robotset[5].isEnabled = true;
        NGUITools.AddMissingComponent<SpringPanel>(father).target = new Vector3(-290, -20, 0);
        NGUITools.AddMissingComponent<SpringPanel>(father).enabled = true;
    }
    
    /// <summary>
    /// Returns the existing instance, or creates the panel from its UI prefab under the UI root.
    /// </summary>
    public static PopFightPanel Open()
    {
        if (Instance != null)
            return Instance;
        
        GameObject go = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[(int)UIManager.UI.POPFIGHTPANEL]);
        Instance = go.GetComponent<PopFightPanel>();
        
        return Instance;
    }
    
    /// <summary>
    /// Refreshes the stage-select UI even when no panel exists, then destroys the panel and clears
    /// Instance so that the next Open creates a new one.
    /// </summary>
    public static void Close()
	{
		UIFighting.Instance.Frush2();
        if (Instance == null)
            return;

        Destroy(Instance.gameObject);
        Instance = null;
    }
}
