/*
 * Shows a found enemy boat with its owner, the gold that can be robbed, its total gold, the power
 * cost and the next search cost. The player can rob it or search again. RobBoatInfo stores the
 * boat and owner data used by the rob handler and by the hold-to-show card group. Both rob and
 * search send the id of TradePanel's current boat.
 */
using UnityEngine;

public class RobBoatPanel : MonoBehaviour {
	
	public UILabel boatname;	//补给船名称	
	public UILabel robbenefit;	//抢劫收益
	public UILabel allrevenue;	//全部收益
	public UILabel chestnum;	//宝箱数量
	public UILabel searchcost;
	public UITexture boatimage;	//补给船示意图
	public UIImageButton backbtn;	//返回按钮
	public UIImageButton robbtn;	//抢劫按钮
	public UIButton boatgroup;	//船上卡组
	public UIImageButton searchnext;	//搜索下一艘
	public GameObject bubble;	//对船只卡组的说明
	public TeamGroup groups;	//卡组渲染
	//对方玩家个人信息
	public UITexture enemyimage;
	public UILabel enemyname;
	public BitmapFont enemylv;
	public UILabel enemyunion;
	public BitmapFont enemyfc;
	
	GamePlane.PlaneInfo boatinformation;
	PlayerInfo enemyplayerinformation;
	/// <summary>
	/// Target boat id sent with the attack; set by RobBoatInfo.
	/// </summary>
	long boatid;
	
	public UILabel robpowerneed;
	// Use this for initialization
	void Start () {
		//返回按钮触发事件
		UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
		UIEventListener.Get(robbtn.gameObject).onClick = OnRob;
		UIEventListener.Get(boatgroup.gameObject).onPress = OnShowGroup;
		UIEventListener.Get(searchnext.gameObject).onClick = OnSearch;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	//返回按钮函数
	public void OnBack(GameObject go){
		gameObject.SetActive(false);
	}
	//当抢 按钮单击时
	public void OnRob(GameObject go)
	{
		// Without enough power, the buy dialog opens with type 1 and no request is sent.
		if(GamePlayer.LocalPlayer.power<DataSet.world.star_trade_battle_power)
		{
			BuyAttentionPanel.type = 1;
			BuyAttentionPanel.Open();
			return;
		}
		GameWorld.Msg_c2s_AttackPlane msg = new GameWorld.Msg_c2s_AttackPlane();
		msg.my_planeId = TradePanel.Instance.plane.GetID();
		msg.planeId = boatid;
		Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_AttackPlane,msg);
		Engine.ShowWaitingUI();
	}
	/// <summary>
	/// Pressing shows the bubble with the enemy deck and owner, and releasing hides it. The power
	/// total sums fc over the non-null cards, so 300, an empty slot and 450 give 750.
	/// </summary>
	public void OnShowGroup(GameObject go,bool b){
		if(b){
			bubble.SetActive(true);
			groups.GroupInfo(null,boatinformation.cards);
			Debug.Log(enemyplayerinformation.icon);
			enemyimage.mainTexture = ResourceManager.LoadIcon(enemyplayerinformation.icon);
			enemyname.text = enemyplayerinformation.name;
			enemylv.number = enemyplayerinformation.level;
			enemyunion.text = enemyplayerinformation.union;
			int temp_fc = 0;
			for(int i=0;i<boatinformation.cards.Length;i++){
				if(boatinformation.cards[i]!=null){
					temp_fc+=boatinformation.cards[i].fc;
				}
			}
			enemyfc.number = temp_fc;
		}else{
			bubble.SetActive(false);
		}
	}
	public void OnSearch(GameObject go)
	{
		Engine.ShowWaitingUI();
		GameWorld.Msg_c2s_SearchPlane msg = new GameWorld.Msg_c2s_SearchPlane();
		msg.plane_id = TradePanel.Instance.plane.GetID();
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_SearchPlane,msg);
		
	}
	
	public void RobBoatInfo(GamePlane.PlaneInfo boat,PlayerInfo pinfo){
		boatinformation = boat;
		enemyplayerinformation = pinfo;
		boatid = boat.id;
		// The name is the owner, an asterisk, then the boat type name looked up by baseId.
		boatname.text = boat.ownerName+"*"+DataSet.GetPlane(boat.baseId).name;
		string texturename = "Textures/"+DataSet.GetPlane(boat.baseId).picture;
		Texture tex = Resources.Load(texturename) as Texture;
		boatimage.mainTexture = tex;
		boatimage.width = 370;
		boatimage.height = 170;
		// NGUI color tags tint the robbable gold green and the total gold red.
		robbenefit.text = string.Format("[00ff00]{0}",boat.can_losed_gold);
		
		allrevenue.text = string.Format("[ff0000]{0}",boat.gold);
		chestnum.text = string.Format("{0}",1);
		robpowerneed.text = string.Format("{0}",DataSet.world.star_trade_battle_power);
		// The search count indexes the price table, capped at the last entry.
		int sc = GamePlayer.LocalPlayer.search_plane_count;
		if(GamePlayer.LocalPlayer.search_plane_count>=DataSet.world.star_trade_search_plane_gold.Length)
		{
			sc = DataSet.world.star_trade_search_plane_gold.Length-1;
		}
		searchcost.text = string.Format("{0}",DataSet.world.star_trade_search_plane_gold[sc]);
	}
}
