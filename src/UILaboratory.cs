/*
 * Drives the laboratory screen. It shows gold and diamond counts and switches between three tabs
 * (storage, parts, equipment). Each tab rebuilds a grid of CallProps tiles from a filtered
 * inventory list, and the tiles are refreshed after server replies for using, selling, sweeping
 * and buying tickets. The static IDN method is the shared filter: slot i of the package item array
 * holds the count of item id i+1, and IDN returns id/count pairs chosen by a type code. Tab
 * handlers store that result in mainshowlist and pass it to Frush, which recreates the tiles kept
 * in PropsObj; FrushProps then relies on PropsObj still matching mainshowlist. Open and Close keep
 * at most one screen in the static Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UILaboratory:MonoBehaviour {
	public UISprite	robotcompoundmark;
	public UISprite equipcompoundmark;
	public GameObject grid;
	public GameObject props;

	public UILabel gold;
	public UILabel diamond;
	public UIButton addgold;
	public UIButton adddiamond;

	public UIImageButton btnback;
	public UIButton[] btntab;
	
	public StoragePanel storagepanel;
	public PartsPanel partspanel;
	public EquipmentPanel equipmentpanel;
	
	public GameObject threepanel;
	public GameObject poppanels;
	public GameObject movepanel;
	
	public PopStoragePanel popstoragepanel;
	public PopPartsPanel poppartspanel;
	public PopEquipmentPanel popequipmentpanel;
	
	public SaleNumSetPanel numsetpanel;
	/// <summary>
	/// Active tab: 0 storage, 1 parts, 2 equipment. Frush and ReCreateIfZero branch on it to choose
	/// tile marks and how to rebuild.
	/// </summary>
	public int index = 0;
	/// <summary>
	/// Item id tested by ReCreateIfZero and FrushProps; nothing in this class assigns it.
	/// </summary>
	public int propsid = 0;
	/// <summary>
	/// When true, OnUseItemAck skips its success dialog; it is reset to false after each successful
	/// use.
	/// </summary>
	public static bool isbox;
	public static UILaboratory Instance;
	/// <summary>
	/// When set, OnQuickBattleAck treats each reply as one round of a repeated sweep and counts
	/// rounds in quicktime instead of showing a single result.
	/// </summary>
	public bool onekeytensweep;
	private int quicktime = 0;
	/// <summary>
	/// Tiles currently in the grid, in the same order as the list last passed to Frush.
	/// </summary>
	public ArrayList PropsObj = new ArrayList();
	
	/// <summary>
	/// Set by StateMarks when some robot part stack reaches 20, and reset by UpdateMark after it
	/// shows the robot mark.
	/// </summary>
	private static bool cancomp = false;
	/// <summary>
	/// Item id (slot index plus one) with a count. For the compound lists from IDN types 5 and 6,
	/// num is always 0.
	/// </summary>
	public class IDAndNum
	{
		public int id;
		public int num;
	}
	public List<IDAndNum> mainshowlist = new List<IDAndNum>();
	
	public virtual void	OnSweep(string name, string s){
		
	}
	// Use this for initialization
	void Start () {
		// OnQuickBattleAck and OnBuyLevelTicketAck later read dify and gateid through
		// ItemSweepSingle.Instance.
		this.gameObject.AddComponent<ItemSweepSingle>();
		// The screen starts with the storage list (IDN type 3) but builds no tiles; only tab
		// handlers and replies call Frush.
		mainshowlist=IDN(3);
		
		
		// Gold above 1,000,000 is shown in units of ten thousand through a text template. For
		// example, 2,345,678 fills the template with 234 (integer division).
		string s = ((GamePlayer.LocalPlayer.gold > 1000000)?string.Format(DataSet.text("ui_money_w_1"),GamePlayer.LocalPlayer.gold / 10000):(GamePlayer.LocalPlayer.gold).ToString());
		gold.text = s;
		diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
		
		UIEventListener.Get (addgold.gameObject).onClick = OnAddGold;
		UIEventListener.Get (adddiamond.gameObject).onClick = OnAddDiamond;
		
		UIEventListener.Get (btnback.gameObject).onClick = OnBack;
		UIEventListener.Get (btntab[0].gameObject).onClick = OnStorage;
		UIEventListener.Get (btntab[1].gameObject).onClick = OnCompoundParts;
		UIEventListener.Get (btntab[2].gameObject).onClick = OnUpEquipments;
		
		UpdateMark();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// Shakes each label whose text is about to change, so the player notices the new amount, then
	/// writes both labels.
	/// </summary>
	public void UpdateMoney(){
		string s = ((GamePlayer.LocalPlayer.gold > 1000000)?string.Format("{0}万",GamePlayer.LocalPlayer.gold / 10000):(GamePlayer.LocalPlayer.gold).ToString());
		if(gold.text != s)
		{
			iTween.ShakeScale(gold.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
		}
		if(diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
		{
			iTween.ShakeScale(diamond.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
		}
		gold.text = s;
		diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
	}
	/// <summary>
	/// Returns true when any unowned robot part stack (IDN type 1) has at least 20 pieces, or when
	/// at least one item can be compounded now (IDN type 6). The 20-piece case also sets cancomp
	/// and returns at once, so the type 6 check runs only when no stack reaches 20.
	/// </summary>
	public static bool StateMarks()
	{
		bool rs = false;
		int num = IDN(1).Count;
		for(int i=0;i<num;i++)
		{
			if(IDN(1)[i].num>=20)
			{
				cancomp = true;
				rs = true;
				return rs;
			}
		}
		if(IDN(6).Count != 0)
		{
			rs = true;
		}
		return rs;
	}
	public void UpdateMark()
	{
		// The robot mark shows only when this call set cancomp, and cancomp is cleared again so
		// the next call starts from false.
		StateMarks();
		robotcompoundmark.gameObject.SetActive(false);
		if (cancomp) {
			robotcompoundmark.gameObject.SetActive(true);
			cancomp = false;
		}
		Debug.Log(IDN(6).Count);

		// The equipment mark follows whether any item can be compounded now.
		equipcompoundmark.gameObject.SetActive (false);
		if(IDN(6).Count != 0)
		{
			equipcompoundmark.gameObject.SetActive(true);
		}
	}
	public void OnAddGold(GameObject go)
	{
		Debug.Log(GamePlayer.LocalPlayer.Package.ItemNumber(0));
		
	}
	public void OnAddDiamond(GameObject go)
	{
	}
	
	public void OnBack(GameObject go)
	{
		UILaboratory.Close();
		MainTable.Open();
	}
	/// <summary>
	/// Each tab handler uses the same order: set index, show the shared panel, enable one
	/// sub-panel, hide the pop-ups, rebuild mainshowlist, then call Frush.
	/// </summary>
	public void OnStorage(GameObject go)
	{
		index = 0;
		threepanel.gameObject.SetActive(true);
		storagepanel.SetAct(true);
		partspanel.SetAct(false);
		equipmentpanel.SetAct(false);
		poppanels.gameObject.SetActive(false);
		mainshowlist=IDN(3);
		Frush(mainshowlist);
		// Forces the storage panel's fourth tab toggle on, both now and as its starting state.
		storagepanel.tab[3].transform.GetComponent<UIToggle>().value = true;
		storagepanel.tab[3].transform.GetComponent<UIToggle>().startsChecked = true;
		// Slides the moving panel back to local (0,10,0) over 0.3 s, but only when its x is not
		// zero, so a panel already in place is not animated again.
		if(movepanel.transform.localPosition.x!=0){
			iTween.MoveTo(movepanel, iTween.Hash("position", new Vector3(0,10,0), "islocal", true, "time", 0.3f, "delay", 0.1f));
		}
	}
	public void OnCompoundParts(GameObject go)
	{
		index = 1;
		threepanel.gameObject.SetActive(true);
		storagepanel.SetAct(false);
		partspanel.SetAct(true);
		equipmentpanel.SetAct(false);
		poppanels.gameObject.SetActive(false);
		// Robot items with no owned card, largest stacks first.
		mainshowlist=IDN(1);
		Frush(mainshowlist);
		if(movepanel.transform.localPosition.x!=0){
			iTween.MoveTo(movepanel, iTween.Hash("position", new Vector3(0,10,0), "islocal", true, "time", 0.3f, "delay", 0.1f));
		}
	}
	public void OnUpEquipments(GameObject go)
	{
		index = 2;
		threepanel.gameObject.SetActive(true);
		storagepanel.SetAct(false);
		partspanel.SetAct(false);
		equipmentpanel.SetAct(true);
		poppanels.gameObject.SetActive(false);
		// Items that can be compounded now come first, then items with some component owned.
		mainshowlist=cancomgofirst();
		Frush(mainshowlist);
		if(movepanel.transform.localPosition.x!=0){
			iTween.MoveTo(movepanel, iTween.Hash("position", new Vector3(0,10,0), "islocal", true, "time", 0.3f, "delay", 0.1f));
		}
	}
	/// <summary>
	/// Comparison for List.Sort giving descending quality: a lower-quality a returns 1 and sorts
	/// after b. Equal qualities return 0, and since List.Sort is not stable their order is not
	/// kept.
	/// </summary>
	public int qsort(IDAndNum a,IDAndNum b){
		if(DataSet.GetItem(a.id).quality<DataSet.GetItem(b.id).quality){
				return 1;
			}
			if( DataSet.GetItem(a.id).quality>DataSet.GetItem(b.id).quality){
				return -1;
			}
			if( DataSet.GetItem(a.id).quality==DataSet.GetItem(b.id).quality){
				return 0;
			}
			 return 0;
	}
	//可合成的怪物
	public List<IDAndNum> cancomgofirst()
	{
		// Builds the equipment list. First come all items IDN type 6 reports as compoundable now.
		// Then each IDN type 5 item (some component owned), sorted by quality descending, is added
		// unless its id is already present. Example: type 6 gives [7] and sorted type 5 gives
		// [9,7,4], so the result is [7,9,4].
		List<IDAndNum> rs = new List<IDAndNum > ();
		List<IDAndNum> havenot = new List<IDAndNum > ();
		List<IDAndNum> canbuild = new List<IDAndNum > ();
		havenot=IDN(5);
		havenot.Sort( qsort );
		canbuild = IDN(6);
		int num = havenot.Count;
		int num2 = canbuild.Count;
		Debug.Log(num);
        Debug.Log(num2);
        for (int i=0;i<num2;i++){
			rs.Add(canbuild[i]);
		}
		bool have = false;
		for (int i=0;i<num;i++){
			foreach(IDAndNum item in canbuild)
			{
				if(havenot[i].id==item.id){
					have = true;
				}
			}
			if(!have){
				rs.Add( havenot[i]);
			}
			// Reset after each entry so a match for one id does not suppress the next.
			have = false;
		}
        Debug.Log(rs.Count);
        return rs;
	}
	/// <summary>
	/// Comparison for List.Sort giving descending count: a=30, b=5 returns -1, so 30 comes first.
	/// </summary>
	public static int numsort(IDAndNum a , IDAndNum b)
    {
        if (a.num < b.num)
        {
            return 1;
        }
        if (a.num > b.num)
        {
            return -1;
        }
        if (a.num == b.num)
        {
            return 0;
        }
		return 0;
    }
	/// <summary>
	/// Filters the local package by a type code. Codes 0–4 and 8 return owned items (non-zero
	/// count) by DataSet item type: 0 any type but 4, 1 type 2 with no matching card ssId (sorted
	/// by count), 2 type 1, 3 types 0 or 3, 4 type 2, 8 type 5. Codes 5 and 6 check compound
	/// recipes instead. Any other code, including 7, returns null, which makes Frush clear the grid
	/// and stop.
	/// </summary>
	public static List<IDAndNum > IDN(int type)
	{
		List<IDAndNum> rs = new List<IDAndNum > ();
		rs.Clear();
		int num = GamePlayer.LocalPlayer.Package.items.Length;
		if (type==0)
		{
			for (int i=0;i<num;i++)
			{
				int n = GamePlayer.LocalPlayer.Package.items[i];
				if ( n!=0 && DataSet.GetItem(i+1).type!=4)
				{
					IDAndNum pt = new IDAndNum();
					pt.id = i+1;
					pt.num = n;
					rs.Add(pt);
				}
			}
		return rs;
		}
		
		if (type==1)     //机器人
		{
			bool have = false;
			for (int i=0;i<num;i++)
			{
				int n = GamePlayer.LocalPlayer.Package.items[i];
				int cardtype = DataSet.GetItem(i+1).type;
				if ( n!=0 && cardtype==2)
				{
					// An item counts as already owned as a card when any card's base ssId equals
					// its id; such items are left out.
					for(int j=0;j<GamePlayer.LocalPlayer.Package.cards.Count;j++)
					{
						if(i+1==GamePlayer.LocalPlayer.Package.cards[j].BaseData().ssId)
						{
							have = true;
						}
					}
					if(!have){
						IDAndNum pt = new IDAndNum();
						pt.id = i+1;
						pt.num = n;
						rs.Add(pt);
					}
					// Reset for the next item so one owned card does not hide later items.
					have = false;
				}
			}
			rs.Sort(numsort);
		return rs;
		}
		if (type==2)
		{
			for (int i=0;i<num;i++)
			{
				int n = GamePlayer.LocalPlayer.Package.items[i];
				int itemtype = DataSet.GetItem(i+1).type;
				if ( n!=0 && itemtype==1)
				{
					IDAndNum pt = new IDAndNum();
					pt.id = i+1;
					pt.num = n;
					rs.Add(pt);
				}
			}
		return rs;
		}
		if (type==3)
		{
			for (int i=0;i<num;i++)
			{
				int n = GamePlayer.LocalPlayer.Package.items[i];
				int itemtype = DataSet.GetItem(i+1).type;
				if ( n!=0 )
				{
					if(itemtype==0 || itemtype==3)
					{
						IDAndNum pt = new IDAndNum();
						pt.id = i+1;
						pt.num = n;
						rs.Add(pt);
					}
				}
			}
		return rs;
		}
		//装备界面
		if (type==4)
		{
			for (int i=0;i<num;i++)
			{
				int n = GamePlayer.LocalPlayer.Package.items[i];
				int cardtype = DataSet.GetItem(i+1).type;
				if ( n!=0 && cardtype==2)
				{
					IDAndNum pt = new IDAndNum();
					pt.id = i+1;
					pt.num = n;
					rs.Add(pt);
				}
			}
		return rs;
		}
		//合成怪物没有或者不够
		if (type==5)
		{
			bool itemone = false;
			bool itemtwo = false;
			bool itemthree = false;
			for (int i=0;i<num;i++)
			{
				// Adds each compoundable item for which at least one non-zero component id is held
				// in any amount; the required amount is not compared. An item whose three
				// component ids are all 0 is never added.
				if(DataSet.GetItem(i+1).canCompound==1)
				{
					//部件
					if(DataSet.GetItem(i+1).item1 != 0)
					{
						if(GamePlayer.LocalPlayer.Package.ItemNumber(DataSet.GetItem(i+1).item1) != 0 )
						{
							itemone = true;
						}
					}

					if(DataSet.GetItem(i+1).item2 != 0)
					{
						if(GamePlayer.LocalPlayer.Package.ItemNumber(DataSet.GetItem(i+1).item2) != 0 )
						{
							itemtwo = true;
						}
					}
		
					if(DataSet.GetItem(i+1).item3 != 0)
					{
						if(GamePlayer.LocalPlayer.Package.ItemNumber(DataSet.GetItem(i+1).item3) != 0 )
						{
							itemthree = true;
						}
					}
					if(itemone || itemtwo || itemthree)
					{
							IDAndNum pt = new IDAndNum();
							pt.id = i+1;
							pt.num = 0;
							rs.Add(pt);
							itemone = false;
							itemtwo = false;
							itemthree = false;
					}
					itemone = false;
					itemtwo = false;
					itemthree = false;
				}
			}
		return rs;
		}
		//可合成怪物
		if (type==6)
		{
			// Each component slot passes if it is empty (id 0) or held in at least num1/num2/num3.
			// Example: item1 needs 3 and 4 are owned (pass), item2 is 0 (pass), item3 needs 2 and
			// 1 is owned (fail), so the item is skipped.
			bool itemone = false;
			bool itemtwo = false;
			bool itemthree = false;
			for (int i=0;i<num;i++)
			{
				//是否可以合成
				if(DataSet.GetItem(i+1).canCompound==1)
				{
					//部件
					if(DataSet.GetItem(i+1).item1 != 0)
					{
						if(GamePlayer.LocalPlayer.Package.ItemNumber(DataSet.GetItem(i+1).item1) >= DataSet.GetItem(i+1).num1 )
						{
							itemone = true;
						}
					}
					else
					{
						itemone = true;
					}
					if(DataSet.GetItem(i+1).item2 != 0)
					{
						if(GamePlayer.LocalPlayer.Package.ItemNumber(DataSet.GetItem(i+1).item2) >= DataSet.GetItem(i+1).num2 )
						{
							itemtwo = true;
						}
					}
					else
					{
						itemtwo = true;
					}
					if(DataSet.GetItem(i+1).item3 != 0)
					{
						if(GamePlayer.LocalPlayer.Package.ItemNumber(DataSet.GetItem(i+1).item3) >= DataSet.GetItem(i+1).num3 )
						{
							itemthree = true;
						}
					}
					else
					{
						itemthree = true;
					}
					if(itemone  && itemtwo && itemthree)
					{
							IDAndNum pt = new IDAndNum();
							pt.id = i+1;
							pt.num = 0;
							rs.Add(pt);
							itemone = false;
							itemtwo = false;
							itemthree = false;
					}
					itemone = false;
					itemtwo = false;
					itemthree = false;
				}
				}
			
		Debug.Log(rs.Count);
		return rs;
		}
		if (type==8)
		{
			for (int i=0;i<num;i++)
			{
				int n = GamePlayer.LocalPlayer.Package.items[i];
				int itemtype = DataSet.GetItem(i+1).type;
				if ( n!=0 && itemtype==5)
				{
					IDAndNum pt = new IDAndNum();
					pt.id = i+1;
					pt.num = n;
					rs.Add(pt);
				}
			}
		return rs;
		}
		return null;
	}
	/// <summary>
	/// Rebuilds the grid from list. It destroys every tile in PropsObj, then, for a non-null list,
	/// creates one tile per entry in four columns 110 units apart. Entry j goes to x = -165 +
	/// (j%4)*110 and y = 200 - 110*(j/4), so j=5 lands at (-55, 90).
	/// </summary>
	public void Frush(List<IDAndNum > list)
	{
		List<IDAndNum> havenot = new List<IDAndNum > ();
		havenot.Clear();
		havenot = IDN(6);
		if( PropsObj.Count != 0)
		{
			for(int i=0;i<PropsObj.Count;i++)
			{
				CallProps p = PropsObj[i] as CallProps;
				Destroy(p.gameObject);
			}
			PropsObj.Clear();
		}
		if (list==null) {
			return;
		}
		int num = list.Count;
				// Springs the grid toward local (0,-30,0), adding a SpringPanel if it has none.
				NGUITools.AddMissingComponent<SpringPanel>(grid).target = new Vector3(0,-30,0);
				NGUITools.AddMissingComponent<SpringPanel>(grid).enabled = true;
				for(int j = 0; j<num;j++)
				{
					CallProps cl = NGUITools.AddChild(grid,props).GetComponent<CallProps>() ;
					cl.transform.localPosition = new Vector3(-165+j%4*110,(int)(200-110*(j/4)),0);
					// The parts tab marks stacks of 20 or more, the same threshold StateMarks
					// uses.
					if(this.index==1 && list[j].num >= 20)
					{
					cl.canmark.gameObject.SetActive(true);
					}
					// The equipment tab marks entries that IDN type 6 lists as compoundable now.
					if(this.index==2){
						
						for(int m=0;m<havenot.Count;m++){
							if(list[j].id == havenot[m].id){
								cl.canmark.gameObject.SetActive(true);
							}
						}	
					}
					cl.index = list[j].id;
					cl.PropsInfo();
					PropsObj.Add(cl);
					// With fewer than 12 tiles (three full rows), dragging the tiles does not
					// scroll the view.
					if(num<12){
						cl.GetComponent<UIDragScrollView>().enabled = false;
					}
				}				
	}
	/// <summary>
	/// When the propsid item is used up, the open view is rebuilt so its tile goes away. On
	/// storage, the sub-tab matching popstoragepanel.sltclassfiy (0–4) is run again and the storage
	/// pop-up is closed. On parts, the parts tab is run again and its pop-up is closed. Index 2 is
	/// not rebuilt here.
	/// </summary>
	public void ReCreateIfZero()
	{
		if(GamePlayer.LocalPlayer.Package.ItemNumber(propsid) == 0)
		{
			if(index==0)
			{
				if(popstoragepanel.sltclassfiy == 0 ){
					storagepanel.OnAll(null);
				}
				if(popstoragepanel.sltclassfiy == 1 ){
					storagepanel.OnParts(null);
				}
				if(popstoragepanel.sltclassfiy == 2 ){
					storagepanel.OnEquipments(null);
				}
				if(popstoragepanel.sltclassfiy == 3 ){
					storagepanel.OnProps(null);
				}
				if(popstoragepanel.sltclassfiy == 4 ){
					storagepanel.OnDiam(null);
				}
				popstoragepanel.gameObject.SetActive(false);
			}
			if(index==1)
			{
					OnCompoundParts(null);
					poppartspanel.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Refreshes tiles in place after an inventory change. Each tile re-reads its info, its mark is
	/// recomputed from IDN type 6, and the propsid tile is clicked again. It indexes PropsObj up to
	/// mainshowlist.Count, so it needs at least that many tiles, as Frush(mainshowlist) leaves it.
	/// </summary>
	public void FrushProps()
	{
		ReCreateIfZero();
		List<IDAndNum> havenot = new List<IDAndNum > ();
		havenot.Clear();
		havenot = IDN(6);
		int num = mainshowlist.Count;
		Debug.Log(num);
		for(int i=0;i<num;i++)
		{
			Debug.Log("刷新");
			CallProps cl = PropsObj[i] as CallProps;
			cl.PropsInfo();
			// The mark is cleared first so only entries still compoundable keep it; on the parts
			// tab this replaces the 20-piece mark.
			cl.canmark.gameObject.SetActive(false);
			if(cl.index==propsid)
			{
				cl.OnClick();
			}
			for(int j=0;j<havenot.Count;j++)
			{
				if(cl.index == havenot[j].id){
					cl.canmark.gameObject.SetActive(true);
				}
			}
		}
	}
	/// <summary>
	/// Reply to using an item. Result 1 refreshes the tiles and shows a dialog unless isbox is set.
	/// Results -1, -2 and 0 show error dialogs and leave the tiles as they are. Any other value
	/// only hides the waiting UI.
	/// </summary>
	public void OnUseItemAck(Msg msg)
	{
		Engine.HideWaitingUI();	
		GamePlayer.Msg_s2c_UseItemAck data = msg.BodyToObject<GamePlayer.Msg_s2c_UseItemAck>();
		if (data.result==1){
			if(!isbox)
			{
				UIDialog.Open(DataSet.text("ui_use_success"));
			}
			
			FrushProps();
			isbox = false;
		}
		else if(data.result==-1) UIDialog.Open("没有此道具");
		else if(data.result==-2) UIDialog.Open("道具不可使用");
		else if(data.result==0)  UIDialog.Open("错误的道具id");
		
	}
	/// <summary>
	/// Reply to a sale. On success it closes the quantity panel and refreshes the tiles before the
	/// money labels, so the gold shake shows the proceeds.
	/// </summary>
	public void OnSellItemAck(Msg msg)
	{
		Engine.HideWaitingUI();
		GamePlayer.Msg_s2c_SellItemAck data = msg.BodyToObject<GamePlayer.Msg_s2c_SellItemAck>();

		if(data.result==1)
		{
			numsetpanel.gameObject.SetActive(false);
			UIDialog.Open(DataSet.text("ui_sale_success"));
			FrushProps();
			UpdateMoney();
		}
		else if(data.result==-1) UIDialog.Open("没有这个道具!");
		else if(data.result==-2) UIDialog.Open("卖出失败返回-2!");
		else if(data.result==0)  UIDialog.Open("错误的道具id!");
		
	}
	void OnDestroy()
	{
		Instance = null;
	}
	public static UILaboratory Open()
	{	
		// Reuses the open screen if there is one; otherwise it instantiates UIList slot 7 under
		// the UI root.
		if (Instance!=null)
			return Instance;
		
		Instance = NGUITools.AddChild (UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[7]).GetComponent<UILaboratory> ();
		
		return Instance;
	}
	public static void Close()
	{
		// Re-enables the UIManager audio that UIManager.Start turns off; this runs even when no
		// screen is open.
		GameObject.Find("UIManager").audio.enabled = true;
		if (Instance==null)		
			return;
		
		GameObject.Destroy(Instance.gameObject);
		Instance = null;
	}
	/// <summary>
	/// Reply to a sweep. In repeated mode, each reply adds one round to the gain panel and
	/// increments quicktime. The run ends and the tiles are rebuilt after 10 replies when dify is
	/// 0, or after 3 when dify is 1. Otherwise an empty result string means success and shows the
	/// single result, and a non-empty one is an error key.
	/// </summary>
	public  void OnQuickBattleAck(Msg msg)
	{	
		Debug.Log("扫荡返回");
		Engine.HideWaitingUI();
		GameWorld.Msg_s2c_SweepLevelAck data = msg.BodyToObject<GameWorld.Msg_s2c_SweepLevelAck>();
		
		if(onekeytensweep){
			int num = GamePlayer.LocalPlayer.Package.ItemNumber(41);
			if(PopQuickBattleGainPanel.Open() != null){
				PopQuickBattleGainPanel.Instance.TenBattleShow(data.items,data.ext_items,data.exp,data.gold, quicktime);
			}else{
				PopQuickBattleGainPanel.Open().TenBattleShow(data.items,data.ext_items,data.exp,data.gold, quicktime);
			}
			quicktime++;
			if(ItemSweepSingle.Instance.dify == 0&&quicktime == 10){
				quicktime = 0;
				onekeytensweep = false;
				Frush(mainshowlist);
				FrushProps();
			}
			if(ItemSweepSingle.Instance.dify == 1&&quicktime == 3){
				quicktime = 0;
				onekeytensweep = false;
				Frush(mainshowlist);
				FrushProps();
			}
			return;
		}
		if(string.IsNullOrEmpty(data.result ))
		{
			PopQuickBattleGainPanel.Open().QuickBattleResultInfo(data.items,data.ext_items,data.exp,data.gold);
			int num = GamePlayer.LocalPlayer.Package.ItemNumber(41);	
			Frush(mainshowlist);
		}
		else
		{
			UIDialog.Open(DataSet.GetErrorString(data.result));
		}
		
	}

	public void OnBuyLevelTicketAck(GamePlayer.Msg_s2c_BuyLevelTicketAck msg)
		{
			Engine.HideWaitingUI();
			if(string.IsNullOrEmpty (msg.error))
			{
				// Price of this reset: the instance_elite_buy_cost entry at this gate's reset
				// count (gateid is 1-based), capped at the last entry. Example: with costs
				// [10,20,50] and count 5, the price is 50.
				int cost =  GamePlayer.LocalPlayer.level_reset_count[ItemSweepSingle.Instance.gateid-1] < DataSet.world.instance_elite_buy_cost.Length ?
						DataSet.world.instance_elite_buy_cost[GamePlayer.LocalPlayer.level_reset_count[ItemSweepSingle.Instance.gateid-1]]:
						DataSet.world.instance_elite_buy_cost[DataSet.world.instance_elite_buy_cost.Length -1];
				// Records the purchase through TDGAItem with quantity 1 and the computed cost.
				TDGAItem.OnPurchase("重置副本", 1, cost);
				UIDialog.Open (DataSet.text ("ui_bss"));
				UpdateMoney();
			}
			else
			{
				UIDialog.Open(DataSet.GetErrorString(msg.error));
			}
		}
}
