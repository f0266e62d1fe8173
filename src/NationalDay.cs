/*
 * Runs the holiday activity panel. Start wires the buttons, fills the money labels, sends request
 * 63 and shows the waiting UI. OnHolidayRankAck hides that UI, stores the ranking, score and
 * free-draw time, and redraws everything. A single or ten-draw sends request 65 with type 0 or 1,
 * and its ack asks for 63 again so the panel refreshes. Claiming the reward sends 67, and
 * OnGetHolidayRewardAck reports the result. Open and Close keep one static Instance, which
 * OnDestroy also clears.
 */
using UnityEngine;
using System.Collections.Generic;

public class NationalDay:MonoBehaviour {
	//my
	public GameObject father;
	public GameObject son;
	/// <summary>
	/// Rows created by the last CreatRankList, kept so the next call can destroy them first.
	/// </summary>
	public List<GameObject> lineObj=new List<GameObject>();

	//Inspecter Button
	public UIImageButton getrewardbtn;
	public UIImageButton randomgetcardbtn;
	public UIImageButton gettenbtn;
	
	//Inspecter label
	public UILabel actname;
	public SmallRobot reward;
	public UISprite gainrewardbar;
	public UILabel gainrewardnumpernum;
	public UILabel activitytimelimit;
	public UILabel freerandomgetcard;
	public UILabel playerrank;
	public UILabel introduce;
	public UILabel rewardintr;
	
	//money
	public UILabel gold;
	public UILabel diamond;
	public UIButton addgold;
	public UIButton adddiamond;
	
	//back
	public UIImageButton backbtn;
	
	//call Msg
	private PlayerInfo[] playersrank;
	private int myrank;
	private int myscore;
	private float free_time_left;
	/// <summary>
	/// Indexed in step with playersrank, so scores[i] belongs to playersrank[i].
	/// </summary>
	List<int> scores=new List<int>();

	//Instance
	public static NationalDay Instance;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(getrewardbtn.gameObject).onClick =OnGetReward;
		UIEventListener.Get(randomgetcardbtn.gameObject).onClick =OnGetCard;
		UIEventListener.Get(gettenbtn.gameObject).onClick =OnGetTen;
		UIEventListener.Get(addgold.gameObject).onClick = Onaddgold;
		UIEventListener.Get(adddiamond.gameObject).onClick = Onadddiamond;
		UIEventListener.Get(backbtn.gameObject).onClick = OnBack;


		// Balances above 1,000,000 go through the ui_money_w_1 format with gold/10000, so
		// 2,500,000 gold passes 250.
		string gs = (GamePlayer.LocalPlayer.gold > 1000000) ?
						string.Format(DataSet.text("ui_money_w_1"),GamePlayer.LocalPlayer.gold/10000) : GamePlayer.LocalPlayer.gold.ToString();
		gold.text = gs;
		diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
		// The reply arrives in OnHolidayRankAck, which hides the waiting UI shown next.
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),
			63,
			null);
		Engine.ShowWaitingUI();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Counts down in real time and is clamped at zero so the label never goes negative. Each
		// rank ack resets it from the server value.
		free_time_left -= RealTime.deltaTime;
		free_time_left = Mathf.Max(0, free_time_left);
		freerandomgetcard.text = DataSet.text("ui_free_time") + Util.toTimeString(free_time_left);
	}

	public void OnBack(GameObject go){
		Close();
		MainTable.Open();
	}

	public void UpdateMoney()
	{
		
		string gs = (GamePlayer.LocalPlayer.gold > 1000000) ?
			string.Format(DataSet.text("ui_money_w_1"),GamePlayer.LocalPlayer.gold/10000) : GamePlayer.LocalPlayer.gold.ToString();
		
		// Compared before the label is overwritten below, so only a changed balance triggers the
		// shake.
		if (gold.text != gs)
		{
			iTween.ShakeScale(gold.gameObject,
			                  iTween.Hash(
				"amount", new Vector3(2f, 2f, 0f),
				"islocal", true,
				"time", 0.3f,
				"delay", 0.1f
			));
		}
		if (diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
		{
			iTween.ShakeScale(diamond.gameObject,
			                  iTween.Hash(
				"amount", new Vector3(2f, 2f, 0f),
				"islocal", true,
				"time", 0.3f,
				"delay", 0.1f
			));
		}
		
		gold.text = gs;
		diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
		
	}

	public void Onaddgold(GameObject go)
	{
	}
	public void Onadddiamond(GameObject go)
	{
		
	}

	public void OnGetReward(GameObject go){
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),
		                            67,
		                            null);
	}

	public void OnGetCard(GameObject go){
		Debug.Log("choukakaishi");
		GameWorld.Msg_c2s_HolidayChouka req = new GameWorld.Msg_c2s_HolidayChouka();
		req.type = 0;
			Client.Instance.SendMessage(GameWorld.Instance.GetID(),
			                            65, req);
	}

	public void OnGetTen(GameObject go){
		GameWorld.Msg_c2s_HolidayChouka req = new GameWorld.Msg_c2s_HolidayChouka();
		req.type = 1;
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),
		                            65, req);
	}

	public void NormalShow(){
		actname.text = DataSet.world.holiday_name;
		activitytimelimit.text = DataSet.world.holiday_end_time;
		reward.HolidayRewardInfo(DataSet.world.holiday_reward_card_id, DataSet.world.holiday_reward_card_star);
		// Progress toward the reward score. For example, a score of 30 against 120 gives a fill of
		// 0.25.
		gainrewardbar.fillAmount = ((float)myscore/(float)DataSet.world.holiday_reward_card_socre);
		gainrewardnumpernum.text = string.Format("{0}/{1}",myscore,DataSet.world.holiday_reward_card_socre);
		introduce.text = DataSet.world.holiday_game_rule_description;
		introduce.GetComponent<UIWidget>().ResizeCollider();
		rewardintr.text = string.Format(DataSet.text("ui_act_c_reward_2"),
		                                                 DataSet.world.holiday_reward_card_star,
		                                                 DataSet.GetCard(DataSet.world.holiday_reward_card_id).name);
	}

	/// <summary>
	/// A draw changes the score and free time, so the rank request is sent again and its ack
	/// redraws the panel.
	/// </summary>
	public void OnHolidayChoukaAck(Msg msg){
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),
		                            63,
		                            null);
	}

	public void CreatRankList(){
		// Old rows are destroyed before rebuilding, so repeated acks do not stack rows.
		for(int i=0;i<lineObj.Count;i++){
			GameObject.Destroy(lineObj[i]);
		}
		lineObj.Clear();
		for(int i=0;i<playersrank.Length;i++){
			// Null entries are skipped, but i still sets the rank number and the row position, so
			// a gap is left in their place.
			if(playersrank[i]!=null){
				string playername = playersrank[i].name;
				// Assumes the ack sent at least as many scores as players.
				int grade = scores[i];
				Debug.Log(string.Format("积分{0}",grade));
				GameObject point = NGUITools.AddChild(father,son);
				point.transform.Find("Rank&Name").GetComponent<UILabel>().text=
					string.Format(DataSet.text("ui_act_rank_2"),i+1,playername);
				point.transform.Find("Grade").GetComponent<UILabel>().text= 
					string.Format(DataSet.text("ui_act_jf_1"),grade);
				// Rows step down 25 units from y=165, so the third row (i=2) sits at y=115.
				point.transform.localPosition= new Vector3(-15,165-i*25,0);
				lineObj.Add(point);
				// With fewer than 10 entries, dragging is turned off on every row.
				if(playersrank.Length<10){
					point.GetComponent<UIDragScrollView>().enabled=false;
				}
			}
		}
		playerrank.text = string.Format(DataSet.text("ui_act_current_p_rank_2"), myrank, myscore);

	}

	public void OnHolidayRankAck(Msg msg){
		// Cleared first so a repeated ack replaces the old scores rather than appending to them.
		scores.Clear();
		Engine.HideWaitingUI();
		GameWorld.Msg_s2c_GetHolidayRankAck ack = 
			msg.BodyToObject<GameWorld.Msg_s2c_GetHolidayRankAck>();
		playersrank = ack.players;
		for(int i=0;i<ack.scores.Length;i++){
			scores.Add(ack.scores[i]);
		}
		Debug.Log(string.Format("积分列表数目：{0}",scores.Count));
		myrank = ack.my_rank;
		myscore = ack.my_score;
		free_time_left = ack.my_free_time_left;
		// Runs after the fields above are set, because NormalShow reads myscore and CreatRankList
		// reads playersrank and scores.
		NormalShow();
		CreatRankList();
		UpdateMoney();
	}

	public void OnGetHolidayRewardAck(Msg msg){
		GameWorld.Msg_s2c_GetHolidayRewardAck ack = 
			msg.BodyToObject<GameWorld.Msg_s2c_GetHolidayRewardAck>();
		// An empty error string means the claim succeeded.
		if(string.IsNullOrEmpty(ack.error)){
			UIDialog.Open(DataSet.text("ui_get_success"), null, null);
		}
		else{
			UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
		}
	}

	void OnDestroy(){
		// Clearing Instance here lets Open build a fresh panel even when the object was destroyed
		// without going through Close.
		Instance = null;
	}
	public static NationalDay Open() {
		if (Instance != null) return Instance;
		// Builds the panel from entry 32 of UIManager's prefab list, under the UI root.
		Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[32]).GetComponent<NationalDay>();
		return Instance;
	}
	
	public static void Close() {
		if (Instance == null) return;
		GameObject.Destroy(Instance.gameObject);
		Instance = null;
	}
}
