/*
 * Shows the union's join applicants. CreateApplicantList rebuilds one row per entry in UIUnion's
 * applicant array, and DestroyApplicant removes the rows it made. Back clears the rows, asks for
 * the member list and hides the panel. OnAcceptAck handles the accept reply by setting ispartask
 * and asking for the applicant list again.
 */
using UnityEngine;
using System.Collections;

public class PartApplicantPanel : MonoBehaviour {
	public GameObject father;
	public GameObject son;
	public UIImageButton backbtn;		// 返回按钮
	/// <summary>
	/// Holds the callApplicant rows created here so they can be destroyed later; it is untyped, so
	/// each entry is cast back.
	/// </summary>
	System.Collections.ArrayList applicantobj = new System.Collections.ArrayList();
	
	
	// Use this for initialization
	void Start () {
		// 返回按钮注册
		UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void OnBack(GameObject go)
	{
		DestroyApplicant();
		Client.Instance.SendMessage(GameUnion.Instance.GetID(),(int)GameUnion.MsgType.eMT_c2s_GetMemberList,null);
		gameObject.SetActive(false);
	}
	//创建申请名单列表
	public void CreateApplicantList()
	{
		// Clearing first stops repeated calls from stacking rows.
		DestroyApplicant();
		int applicantnum = UIUnion.Instance.applicants.Length;
		for(int i=0;i<applicantnum;++i)
		{
			callApplicant applicant = NGUITools.AddChild(father,son).GetComponent<callApplicant>();
			// Rows step 80 down from y 120, so the fourth row sits at -120.
			applicant.transform.localPosition = new Vector3(-160,120-(80*i),0);
			PlayerInfo info = UIUnion.Instance.applicants[i];
			//将数据传给玩家情报
			
			applicant.ApplicantInfo(info);
			applicant.state1.gameObject.SetActive(true);
			applicant.state2.gameObject.SetActive(false);
			applicantobj.Add(applicant);
		}
	}
	//销毁申请列表
	public void DestroyApplicant()
	{
		if(applicantobj.Count != 0)
		{
			for(int i=0;i<applicantobj.Count;i++)
			{
				callApplicant applicant =(callApplicant) applicantobj[i];
				Destroy(applicant.gameObject);
			}
			
			applicantobj.Clear();
			
		}
	}

	public void OnAcceptAck(Msg msg)
	{
		GameUnion.Msg_s2c_AcceptPlayerAck ack = msg.BodyToObject<GameUnion.Msg_s2c_AcceptPlayerAck>();
		// A null or empty error means the accept succeeded; otherwise the error key is shown in a
		// dialog.
		if(string.IsNullOrEmpty(ack.error))
		{
			UIUnion.Instance.ispartask = true;
			Client.Instance.SendMessage(GameUnion.Instance.GetID(),(int)GameUnion.MsgType.eMT_c2s_GetAskList,null);
		}
		else
		{
			UIDialog.Open(DataSet.GetErrorString(ack.error));
		}
	}
}
