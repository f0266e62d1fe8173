/*
 * Shows one boat's trade flight: a progress bar and marker from the remaining flight time, the
 * boat's name and images, its original and current gold, the search cost and the robberies left.
 * It also counts the remaining time down each frame. BoatFlyInfo fills the panel and resets the
 * countdown, and the quit button sends a search request for this boat. Instance is set in Start
 * and cleared on destroy.
 */
using UnityEngine;

public class FlyPanel : MonoBehaviour {
	
	public static FlyPanel Instance;
	public UILabel boatname;	//补给船名称
	public UITexture boatimage;	//补给船示意图
	public UISprite bar;	//航程进度条
	public UILabel gold1;		//原始价值信息
	public UILabel gold2;		//当前价值信息
	public UILabel chestnum;	//宝箱次数
	
	public GameObject boatmark;	//船只标示
	public UITexture boatpic;		//船头像
	
	public GameObject robbermark;	//抢劫者标示
	public GameObject fightmark;	// 决斗者标示
	public GameObject chestmark;	// 宝箱标示
	
	public UIImageButton quittradebtn;	//离开贸易按钮
	public UILabel searchcost;
	public UILabel roblefttimes;
	public GameObject bbb;
	public GameObject underprotect;
	public UILabel timeleft;	// 飞船剩余时间
	/// <summary>
	/// Remaining flight seconds, copied from flyTime in BoatFlyInfo; time adds up the seconds
	/// elapsed since then.
	/// </summary>
	float lt;
	public GamePlane plane;
	float time;
	
	void Start () {
		Instance = this;
		UIEventListener.Get(quittradebtn.gameObject).onClick = OnQuitTrade;
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		// The cast truncates the difference, so lt 3661.7 and time 0.5 give 3661, shown as 1:1:1.
		// Once the difference is negative the label stays at 0:0:0.
		int h = (int)(lt - time) / 3600;
		int m = (int)(lt - time) % 3600 / 60;
		int s = (int)(lt - time) % 3600 % 60;
		timeleft.text = lt - time < 0 ? string.Format("{0}:{1}:{2}", 0, 0, 0) : string.Format("{0}:{1}:{2}", h, m, s);
	}
	
	// 离开贸易按钮输入
	public void OnQuitTrade(GameObject go)
	{
		Engine.ShowWaitingUI();
		GameWorld.Msg_c2s_SearchPlane msg = new GameWorld.Msg_c2s_SearchPlane();
		msg.plane_id = plane.GetID();
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_SearchPlane,msg);
		
	}
	
	public void BoatFlyInfo(GamePlane pl, int pindex){
		plane = pl;
		// Fraction of the flight already done, (total - remaining) / total: a total of 600 with
		// flyTime 150 gives 0.75. A total of 0 gives a non-finite value.
		float perwide = ((float)(DataSet.GetPlane(pl.id).time - plane.flyTime) / (float)DataSet.GetPlane(pl.id).time);
		bar.fillAmount = perwide;
		// Maps 0..1 onto x from -400 to 400, so 0.75 puts the marker at 200.
		boatmark.transform.localPosition = new Vector3(-400 + 800 * perwide,45,0);
		boatname.text = string.Format(DataSet.text("ui_bh_2"),DataSet.GetPlane(plane.id).name,pindex+1);
		string texturename = "Textures/" + DataSet.GetPlane(pl.id).picture;
		Texture tex = Resources.Load(texturename) as Texture;
		boatimage.mainTexture = tex;
		boatimage.width = 370;
		boatimage.height = 170;
		string iconname = "Textures/" + DataSet.GetPlane(pl.id).icon;
		Texture icontex = Resources.Load(iconname) as Texture;
		boatpic.mainTexture = icontex;
		boatpic.MakePixelPerfect();
		gold1.text = string.Format("{0}",DataSet.GetPlane(pl.id).gold);
		gold2.text = string.Format("{0}", pl.gold);
		chestnum.text = "1";
		// The event markers move to random spots on each call: the fight marker in 0.3-0.6, the
		// chest in 0.6-1 and the robber in 0-0.7 of the track.
		float Rand1 = UnityEngine.Random.Range(0.3f,0.6f);
		float Rand2 = UnityEngine.Random.Range(0.6f,1f);
		float Rand3 = UnityEngine.Random.Range(0,0.7f);
		robbermark.transform.localPosition = new Vector3(-400 + 800 * Rand3,45,0);
		fightmark.transform.localPosition = new Vector3(-400 + 800 * Rand1,45,0);
		chestmark.transform.localPosition = new Vector3(-400 + 800 * Rand2,45,0);
		underprotect.SetActive(false);
		// State 0 swaps this panel for the trade start panel; state 2 shows the protection mark.
		if(pl.state == 0) {
			TradePanel.Instance.startpanel.SetActive(true);
			TradePanel.Instance.flypanel.gameObject.SetActive(false);
		}
		if(pl.state == 2)
		{
			underprotect.SetActive(true);
		}
		lt = pl.flyTime;
		time = 0;
		int sc = GamePlayer.LocalPlayer.search_plane_count;
		// The search count indexes the cost table, clamped to the last entry: a count of 7 with 5
		// prices uses index 4.
		if(GamePlayer.LocalPlayer.search_plane_count>=DataSet.world.star_trade_search_plane_gold.Length)
		{
			sc = DataSet.world.star_trade_search_plane_gold.Length-1;
		}
		searchcost.text = string.Format("{0}",DataSet.world.star_trade_search_plane_gold[sc]);
		// Robberies left equal the boat type's attack_count minus the count already used by the
		// local player's boat at pindex, the same index shown in the name plus one.
		roblefttimes.text = string.Format(DataSet.text("ui_leftrob_count"),DataSet.GetPlane(GamePlayer.LocalPlayer.Planes[pindex].id).attack_count-GamePlayer.LocalPlayer.Planes[pindex].attack_count);
	}
	void OnDestroy(){
		Instance = null;
	}
}
