/*
 * Lists record rows built from arena logs. CreateRecordList adds one row per log under father, and
 * the back button destroys every row and hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyRecordPanel : MonoBehaviour {
	
	public GameObject father;
	public GameObject son;
	public List<CallRecord> RecordObj = new List<CallRecord>();	// 记录列表
	
	public UIImageButton btnback;	//返回按钮
	// Use this for initialization
	void Start () {
		
		UIEventListener.Get(btnback.gameObject).onClick = OnBack;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnBack(GameObject go)
	{
		if(RecordObj.Count != 0)
		{
			for(int i=0;i<RecordObj.Count;i++)
			{
				CallRecord callrecord =(CallRecord) RecordObj[i];
				Destroy(callrecord.gameObject);
			}
			RecordObj.Clear();
		}
		gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Rows are added without clearing first, so a second call before OnBack adds to the existing
	/// rows. Positions start at y 210 and step 100 down, so the third row sits at 10, and the last
	/// log in the list goes on top.
	/// </summary>
	public virtual List<CallRecord> CreateRecordList(List<GameArenaLog> logs)
	{
		int a = logs.Count; 
		for(int i=0;i<a;i++)
		{
			
			CallRecord callrecord = NGUITools.AddChild(father,son).GetComponent<CallRecord>();
			callrecord.transform.localPosition = new Vector3(0,210-(100*i),0);
			GameArenaLog log = logs[a-i-1];
			callrecord.RecordInfo(log);
			
			RecordObj.Add(callrecord);
		}
		
		return RecordObj;
	}
}
