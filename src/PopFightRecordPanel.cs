/*
 * Lists the local player's arena logs as CallRecord rows, built under father from the son
 * template, and destroys them all when the panel is closed.
 */
using UnityEngine;
using System.Collections;

public class PopFightRecordPanel : MonoBehaviour {

    public GameObject father;
    public GameObject son;
    public UIImageButton closebtn;
    public ArrayList RecordObj = new ArrayList();
	// Use this for initialization
	void Start () {
        if (closebtn != null) { UIEventListener.Get(closebtn.gameObject).onClick = OnCls; }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Rows are removed only here, so each CreateRecordList call adds a full set on top of any rows
    /// still present.
    /// </summary>
    public void OnCls(GameObject go)
    {        if (RecordObj.Count != 0)
        {
            for (int i = 0; i < RecordObj.Count; i++)
            {
				CallRecord rn=RecordObj[i] as CallRecord;
                Destroy(rn.gameObject);
            }
            RecordObj.Clear();
        }
        gameObject.SetActive(false);
    }
    public void CreateRecordList()
    {
      int l=GamePlayer.LocalPlayer.ArenaMember.logs.Count;
        for(var i=0;i<l;i++)
        {
            CallRecord rn = NGUITools.AddChild(father, son).GetComponent<CallRecord>();
            rn.transform.localPosition = new Vector3(0,150-100*i,0f);
            // Logs are read from the end of the list backwards. With three logs, logs[2] sits at y
            // 150, logs[1] at 50 and logs[0] at -50.
            GameArenaLog gal=GamePlayer.LocalPlayer.ArenaMember.logs[l-i-1];
            rn.RecordInfo(gal);
            RecordObj.Add(rn);
        }
    }
}
