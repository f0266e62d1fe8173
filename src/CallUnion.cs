/*
 * A row in the union search list. UnionInfo fills it from a UnionAskInfo and keeps that info. The
 * join button sends a join request for that union's id, then marks the row as applied and disables
 * the button.
 */
using UnityEngine;

public class CallUnion : MonoBehaviour {
	
	public UITexture unionimage;		//联盟标志
	public UILabel unionname;		//联盟名字
	public UILabel unionid;		//联盟ID
	public UILabel unionlevel;	//联盟等级
	public UILabel joinlevel;		//加入等级
	public UILabel unionmanifesto;	//联盟宣言
	public UIImageButton joinbtn;	//加入按钮
	/// <summary>
	/// Set by UnionInfo and read by OnJoin for the id, so UnionInfo must run first.
	/// </summary>
	public GameWorld.UnionAskInfo askInfo;
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(joinbtn.gameObject).onClick = OnJoin;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void OnJoin(GameObject go)
	{
		Engine.ShowWaitingUI();
		//发送申请加入联盟
		GameWorld.Msg_c2s_JoinUnion msg = new GameWorld.Msg_c2s_JoinUnion();
		msg.unionId = askInfo.id;
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_JoinUnion,msg);
		// The button is disabled right after sending, without waiting for the reply.
		joinbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_already_applicate");
		joinbtn.isEnabled = false;
	}
	
	public void UnionInfo(GameWorld.UnionAskInfo info)
	{
		askInfo = info;
		unionimage.mainTexture = ResourceManager.LoadIcon(info.icon);
		unionname.text = info.name;
		unionid.text = "ID:" + info.guid.ToString();
		unionlevel.text = string.Empty;
		joinlevel.text = string.Format(DataSet.text("ui_join_lv_1"),info.minLevel);
		unionmanifesto.text = info.declaration;
		
		// A union the player has already applied to starts disabled; a false value leaves the
		// button as it was.
		if(info.ask)
		{
			joinbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_already_applicate");
			joinbtn.isEnabled = false;
		}
		
	}
}
