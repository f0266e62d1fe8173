/*
 * A member row for union management that shows a member's details and activity value. It decides
 * which controls appear by comparing the viewer's rank with the member's rank. MemberControlInfo
 * stores the member's id, which the demote and promote handlers send to the server as the target.
 * The viewer's rank comes from scanning UIUnion's member list for the local player. All three
 * state objects are hidden first, and at most one is then shown.
 */
using UnityEngine;

public class CallMemberControl : MonoBehaviour {
	
	public UITexture memberimage;//玩家形象
	public UILabel membername;//玩家姓名
	public BitmapFont memberlevel;//玩家等级
	public UILabel memberposition;//玩家职位
	public UILabel contribution;
	public UIImageButton alterpositionbtn;//更改职位按钮
	public UIImageButton uppositionbtn;//晋升按钮
	public GameObject[] state;
	/// <summary>
	/// Target id for both requests; it stays 0 until MemberControlInfo runs.
	/// </summary>
	long playerid;
	public UILabel pre_contribution;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(alterpositionbtn.gameObject).onClick = OnAlterPosition;
		UIEventListener.Get(uppositionbtn.gameObject).onClick = OnUpPosition;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void OnAlterPosition(GameObject go)
	{
		// Sends LevelDown for the stored member; the reply is handled elsewhere.
		GameUnion.Msg_c2s_LevelDown msg = new GameUnion.Msg_c2s_LevelDown();
		msg.targetId = playerid;
		Client.Instance.SendMessage(GameUnion.Instance.GetID(),(int)GameUnion.MsgType.eMT_c2s_LevelDown,msg);
	}
	public void OnUpPosition(GameObject go)
	{
		GameUnion.Msg_c2s_LevelUp msg = new GameUnion.Msg_c2s_LevelUp();
		msg.targetId = playerid;
		Client.Instance.SendMessage(GameUnion.Instance.GetID(),(int)GameUnion.MsgType.eMT_c2s_LevelUp,msg);
	}
	public void MemberControlInfo(GameUnion.MemberInfo gm)
	{
		playerid = gm.id;
		memberimage.mainTexture = ResourceManager.LoadIcon(gm.pi.icon);
		membername.text = gm.pi.name;
		memberlevel.number = gm.pi.level;
		if(gm.level == 3)
		{
			memberposition.text = DataSet.text("ui_position_dj");
		}
		if(gm.level == 2)
		{
			memberposition.text = DataSet.text("ui_position_dz");
		}
		if(gm.level == 1)
		{
			memberposition.text = DataSet.text("ui_position_dw");
		}
		if(gm.level == 0)
		{
			memberposition.text = DataSet.text("ui_position_wz");
		}
		pre_contribution.text = DataSet.text("ui_hyd");
		// The [009900] prefix is an NGUI color tag that tints the value green.
		contribution.text = string.Format("[009900]{0}",gm.active_value);
		// If the local player is not in the list, the viewer's rank defaults to 0 and the name
		// stays empty.
		int mylevel = 0;
		string myname = string.Empty;
		if(GameUnion.Instance!=null){
			// Scans every entry, so if the local player appears more than once the last match
			// wins.
			for(int i=0,length =UIUnion.Instance.members.Length;i<length;i++){
				GameUnion.MemberInfo targetmem = UIUnion.Instance.members[i];
				if(targetmem.pi.id == GamePlayer.LocalPlayer.GetID()){
					mylevel = targetmem.level;
					myname = targetmem.pi.name;
				}
			}
		}
		// All three start hidden, so any rank pair not matched below shows nothing.
		state[0].SetActive(false);
		state[1].SetActive(false);
		state[2].SetActive(false);
		// A rank 3 viewer gets no control on another rank 3 member. On ranks 2 and 1 it gets
		// state[1] labelled "ui_low", and on rank 0 it gets state[1] labelled "ui_out".
		if(mylevel == 3)
		{
			if(gm.level == 3)
			{
				state[0].SetActive(false);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 2)
			{
				state[0].SetActive(false);
				state[1].SetActive(true);
				alterpositionbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_low");
				// This is the only place where the promote button's visibility changes.
				uppositionbtn.gameObject.SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 1)
			{
				state[0].SetActive(false);
				state[1].SetActive(true);
				alterpositionbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_low");
				state[2].SetActive(false);
			}
			else if(gm.level == 0)
			{
				state[0].SetActive(false);
				state[1].SetActive(true);
				alterpositionbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_out");
				state[2].SetActive(false);
			}
		}
		// A rank 2 viewer gets state[0] for a rank 3 member and nothing for an equal rank. It gets
		// state[1] labelled "ui_low" for rank 1 and "ui_out" for rank 0.
		if(mylevel == 2)
		{
			if(gm.level == 3)
			{
				state[0].SetActive(true);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 2)
			{
				state[0].SetActive(false);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 1)
			{
				state[0].SetActive(false);
				state[1].SetActive(true);
				alterpositionbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_low");
				state[2].SetActive(false);
			}
			else if(gm.level == 0)
			{
				state[0].SetActive(false);
				state[1].SetActive(true);
				alterpositionbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_out");
				state[2].SetActive(false);
			}
		}
		// A rank 1 viewer gets state[0] for higher ranks and nothing for an equal rank. It gets
		// state[1] labelled "ui_out" for rank 0.
		if(mylevel == 1)
		{
			if(gm.level == 3)
			{
				state[0].SetActive(true);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 2)
			{
				state[0].SetActive(true);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 1)
			{
				state[0].SetActive(false);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 0)
			{
				state[0].SetActive(false);
				state[1].SetActive(true);
				alterpositionbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_out");
				state[2].SetActive(false);
			}
		}
		// A rank 0 viewer gets state[0] for every higher rank and nothing for another rank 0.
		// state[2] is not shown by any branch of this method.
		if(mylevel == 0)
		{
			if(gm.level == 3)
			{
				state[0].SetActive(true);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 2)
			{
				state[0].SetActive(true);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 1)
			{
				state[0].SetActive(true);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
			else if(gm.level == 0)
			{
				state[0].SetActive(false);
				state[1].SetActive(false);
				state[2].SetActive(false);
			}
		}
	}
}
