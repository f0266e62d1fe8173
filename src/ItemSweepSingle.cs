/*
 * Handles sweeping a cleared level, either once or as a three- or ten-sweep batch. OnSweep is a
 * dialog callback: it parses "chapter|gate|difficulty" into fields, checks stars, power, sweep
 * tickets and elite attempts through IdentifyStarOrPowerOrTicket, then sends sweep messages.
 * Failed checks open their dialogs through Invoke after 0.8 s. The elite-attempt path leads to
 * BuyFBCountTip and then ConfirmBuyTicket, which sends a purchase message for the level in
 * `gateid`. The last instance to run Awake becomes the static Instance.
 */
using UnityEngine;
/// <summary>
/// 挂机扫荡单独类
/// </summary>
public class ItemSweepSingle : MonoBehaviour 
{
	public static  ItemSweepSingle Instance;
	public int chapter = 0;
 	public int gateid = 0;
    public int dify = 0;

    void Awake()
    {
        Instance = this;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnBuyTicket(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            UIDialog.Open("去购买扫荡券");
        }
    }
	
	void NOThreeStar(){
		UIDialog.Open(DataSet.text("ui_no3star"));
	}
	
	/// <summary>
	/// Checks run in a fixed order and stop at the first failure. Power must cover level power ×
	/// num; for example level power 6 with num 10 needs 60. The count of item 41 must be at least
	/// num.
	/// </summary>
	bool IdentifyStarOrPowerOrTicket(int num){
		if(GamePlayer.LocalPlayer.score[gateid-1]!=3){
			Debug.Log("没有3星");
			Invoke("NOThreeStar",0.8f);
			return false;
		}
		
		if(GamePlayer.LocalPlayer.power<DataSet.GetLevel(gateid).power*num){
			Debug.Log("体力不足");
			BuyAttentionPanel.type = 1;
			BuyAttentionPanel.Open();
			return false;
		}
		
		int ticket=GamePlayer.LocalPlayer.Package.ItemNumber(41);
		if(ticket<num){
			Debug.Log("扫荡券不足");
			Invoke("NoTicket",0.8f);
			return false;
		}
		// For difficulty 1, remaining elite attempts = max − count. Zero leads to the buy-attempts
		// prompt. When remaining is neither 0 nor 3, only a single sweep is allowed; for example
		// remaining 2 with num 3 is rejected.
		if(dify==1){
			if(DataSet.world.instance_elite_max_battle_count-GamePlayer.LocalPlayer.count[gateid-1]==0)
			{
				Debug.Log("副本次数不足");
				Invoke("BuyFBCountTip",0.8f);
				return false;
			}
			//这里判断挑战3次扫荡
			
			if(DataSet.world.instance_elite_max_battle_count-GamePlayer.LocalPlayer.count[gateid-1]!=0&&
			   DataSet.world.instance_elite_max_battle_count-GamePlayer.LocalPlayer.count[gateid-1]!=3&&num!=1)
			{
				Invoke("NoThree",0.8f);
				return false;
			}
			
		}
		return true;
	}
	
	void NoTicket(){
		UIDialog.Open(DataSet.text("ui_noticket"));	
	}
	
	void NoThree(){
		UIDialog.Open(DataSet.text("ui_no3"));
	}
	
	void ConfirmBuyTicket(string name)
	{
		if(name==DataSet.text("ui_ok"))
		{
			Engine.ShowWaitingUI();
			GamePlayer.Msg_c2s_BuyLevelTicket  m=new GamePlayer.Msg_c2s_BuyLevelTicket ();
			m.level_id=gateid;
			Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyLevelTicket,m);
		}
	}
	
	void BuyFBCountTip()
	{
		// Price grows with how many times this level was reset, clamped to the last entry of the
		// table. For example, with costs [10, 20, 50] and 5 resets, the price is 50.
		int buyprice=(GamePlayer.LocalPlayer.level_reset_count[gateid-1]<DataSet.world.instance_elite_buy_cost.Length?
		              DataSet.world.instance_elite_buy_cost[GamePlayer.LocalPlayer.level_reset_count[gateid-1]]:
		              DataSet.world.instance_elite_buy_cost[DataSet.world.instance_elite_buy_cost.Length-1]);
		
		
		string tips= string.Format(DataSet.text("ui_fb_count_buy_1"),buyprice);
		
		UIDialog.Open(tips,
		              new string[]{DataSet.text("ui_ok"), DataSet.text("ui_cancel")},
		              ConfirmBuyTicket);
	}
	
	void sendsweepmsg(){
		GameWorld.Msg_c2s_SweepLevel msg=new GameWorld.Msg_c2s_SweepLevel();
		msg.levelId=gateid;
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_SweepLevel,msg);	
	}
	
	public void OnSweep(string name,string s){
		chapter=0;
		gateid=0;
        dify = 0;
		// An empty or null argument leaves chapter, gate and difficulty at 0. Otherwise it must
		// hold at least three '|'-separated integers, such as "2|15|1", or int.Parse or the array
		// access throws.
		if(!string.IsNullOrEmpty(s)){
			string[] str=s.Split('|');
			chapter=int.Parse(str[0]);
			gateid=int.Parse(str[1]);
            dify=int.Parse(str[2]);
		}
		Debug.Log(string.Format("章节:{0} 关卡:{1} 难度:{2}",chapter,gateid,dify));
		// Button names are compared against localized text. A single sweep shows the waiting UI
		// and sends one message right away.
		if(name==DataSet.text("ui_按钮_扫荡")&&IdentifyStarOrPowerOrTicket(1)){
			Engine.ShowWaitingUI();
			GameWorld.Msg_c2s_SweepLevel msg=new GameWorld.Msg_c2s_SweepLevel();
			msg.levelId=gateid;
			Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_SweepLevel,msg);
			return;
		}
		if(name==DataSet.text("ui_ten_sweep")&&IdentifyStarOrPowerOrTicket(10)){
			// Sets the batch flag on whichever of the laboratory or factory screens exists, for
			// their handling of sweep results.
			if(UILaboratory.Instance!=null)
				UILaboratory.Instance.onekeytensweep=true;
			if(UIFactory.Instance!=null)
				UIFactory.Instance.onekeytensweep=true;
			Debug.Log("10连扫荡");
			int tennum=10;
			// Each iteration schedules sendsweepmsg with the same 0.8 s delay, so all scheduled
			// sends fire at about the same time.
			for(int i=0;i<tennum;i++){
				Invoke("sendsweepmsg",0.8f);
			}
			
		}
		if(name==DataSet.text("ui_three_sweep")&&IdentifyStarOrPowerOrTicket(3)){
			if(UILaboratory.Instance!=null)
				UILaboratory.Instance.onekeytensweep=true;
			if(UIFactory.Instance!=null)
				UIFactory.Instance.onekeytensweep=true;
			Debug.Log("3连扫荡");
			int tennum=3;
			for(int i=0;i<tennum;i++){
			Invoke("sendsweepmsg",0.8f);
			}
			
		}
	}
}
