/*
 * Shows the current boat's level, flight time, revenue and picture beside those of the boat it
 * upgrades into, and sends a level-up request to the server. BoatUpLevelInfo fills the panel from
 * DataSet entries keyed by the plane's id and stores the diamond cost in a static field.
 * BoatLevelUpAck handles the server reply: it reports that cost, plays an effect, refreshes the
 * panel with the same plane and updates the trade panel. The plane field ties the button, the
 * refresh and the reply together, so BoatUpLevelInfo must run before the upgrade button is used.
 */
using UnityEngine;

public class BoatLevelUpPanel : MonoBehaviour {
	
	public UILabel[] preboatinfo1;	// 具体信息1
	public UILabel[] preboatinfo2;	// 具体信息2
	public UITexture [] boatimage;	//船只标示
	public UILabel[] boatuplevelcost;	// 升级花销
	public UILabel maxleveltip;		// 已满级提示
	public  GameObject costobj;// 升级消费物品集
	public GameObject pre1act;	//上个船只状态
	public GameObject pre2act;	//下个船只状态
	/// <summary>
	/// Diamond cost of the pending upgrade. BoatUpLevelInfo sets it, and BoatLevelUpAck reads it
	/// and resets it to 0. Being static, it is shared by every instance.
	/// </summary>
	public static int boatupcost = 0;
	public UIImageButton backbtn;		// 返回按钮
	public UIImageButton uplevelbtn;	// 升级按钮
	public GamePlane plane;
	
	// Use this for initialization
	void Start () {
		// 返回按钮注册
		UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
		// 升级按钮注册
		UIEventListener.Get(uplevelbtn.gameObject).onClick = OnUpLevel;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// 返回按钮输入
	public void OnBack(GameObject go){
		gameObject.SetActive(false);
	}
	
	// 升级按钮输入
	public void OnUpLevel(GameObject go)
	{
		// No body is sent; the request goes to the plane's own id.
		Client.Instance.SendMessage(plane.GetID(),(int)GamePlane.MsgType.eMT_c2s_LevelUp,null);
	}
	
	public void BoatUpLevelInfo(GamePlane pl){
		maxleveltip.text = string.Empty;
		plane = pl;
		Debug.Log(pl.id);
		// For an id of 0 the method only clears the max-level tip, so the rest of the previous
		// text stays on screen.
		if(pl.id==0){
			return;
		}
		preboatinfo1[0].text = string.Format(DataSet.text("ui_current_lv_1"),DataSet.GetPlane(pl.id).level);
		
		int a = DataSet.GetPlane(pl.id).time;
		// Splits seconds into h:m:s without zero padding, so 3725 becomes 1:2:5.
		int h = (int)a/3600;
		int m = (int)(a%3600)/60;
		int s = (int)(a%3600)%60;
		string pretime = string.Format("{0}:{1}:{2}",h,m,s);
		preboatinfo1[1].text = string.Format(DataSet.text("ui_time_1"),pretime);
		
		preboatinfo1[2].text = string.Format(DataSet.text("ui_whole_revenue_1"),DataSet.GetPlane(pl.id).gold);
	
		
		string pretexname = "Textures/"+DataSet.GetPlane(pl.id).picture;
		Texture pretex = Resources.Load(pretexname) as Texture;
		boatimage[0].mainTexture=pretex;
		boatimage[0].width = 330;
		boatimage[0].height = 190;
		
		// Both are switched on again on each call because the max-level branch below hides them.
		costobj.gameObject.SetActive(true);
		pre2act.SetActive(true);
		// An upgradeTo of 0 marks the last level; any other value is the DataSet id of the next
		// boat.
		if(DataSet.GetPlane(plane.id).upgradeTo!=0){
			preboatinfo2[0].text = string.Format(DataSet.text("ui_next_lv_1"),DataSet.GetPlane(DataSet.GetPlane(pl.id).upgradeTo).level);
			int b = DataSet.GetPlane(DataSet.GetPlane(pl.id).upgradeTo).time;
			int h1 = (int)b/3600;
			int m1 = (int)(b%3600)/60;
			int s1 = (int)(b%3600)%60;
			string nextime = string.Format("{0}:{1}:{2}",h1,m1,s1);
			preboatinfo2[1].text = string.Format(DataSet.text("ui_time_1"),nextime);

			preboatinfo2[2].text = string.Format(DataSet.text("ui_whole_revenue_1"),DataSet.GetPlane(DataSet.GetPlane(pl.id).upgradeTo).gold); 
			
			string nextexname = "Textures/"+DataSet.GetPlane(DataSet.GetPlane(pl.id).upgradeTo).picture;
			Texture nextex = Resources.Load(nextexname) as Texture;
			boatimage[1].mainTexture = nextex;
			boatimage[1].width = 370;
			boatimage[1].height = 170;
			boatuplevelcost[0].text = DataSet.GetPlane(pl.id).needGold.ToString();
			boatuplevelcost[1].text = DataSet.GetPlane(pl.id).needDiamond.ToString();
			// Kept so BoatLevelUpAck can report it as the purchase amount.
			boatupcost = DataSet.GetPlane(pl.id).needDiamond;
		}
		else{
			preboatinfo2[0].text = string.Empty;
			preboatinfo2[1].text = string.Empty;
			preboatinfo2[2].text = string.Empty;
			boatimage[1].mainTexture=null;
			costobj.gameObject.SetActive(false);
			pre2act.SetActive(false);
			maxleveltip.text = DataSet.text("ui_already_max_lv");
			
		}
	}
	// 返回升级结果
	public void BoatLevelUpAck(Msg msg)
	{
		GamePlane.Msg_s2c_LevelUpAck ack =  msg.BodyToObject<GamePlane.Msg_s2c_LevelUpAck>();
		// A null or empty result means success; any other string is an error key shown in a
		// dialog.
		if(string.IsNullOrEmpty(ack.result)){
			TDGAItem.OnPurchase("购买飞船升级",1,boatupcost);
			boatupcost = 0;
			PlayUpgradeFx();
			// Refreshes from the same GamePlane object, reading its id again.
			BoatUpLevelInfo(plane);
			TradePanel.Instance.TradeStartInfo();
		}else {
			UIDialog.Open(DataSet.GetErrorString(ack.result));
		}
	}
	
	public GameObject FX_shengji;
	GameObject lastUpgradeFx;
	void PlayUpgradeFx() {
		// Only one upgrade effect exists at a time: the previous one is destroyed before a new one
		// is added under pre1act.
		if(lastUpgradeFx!=null) Destroy(lastUpgradeFx);
		lastUpgradeFx = GameObjectUtil.AddChild2(pre1act, FX_shengji);
	}
}
