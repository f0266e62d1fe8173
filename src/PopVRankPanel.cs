/*
 * Shows a V operation ranking panel of ten rows. Start wires the close button and builds the rows
 * once. Closing only deactivates the object, so the rows survive and are not rebuilt when the
 * panel is shown again.
 */
using UnityEngine;
using System.Collections;
using System;
using Hashtable = System.Collections.Hashtable;


/*
 * V作战排名展示
 *  
 * */
public class PopVRankPanel : MonoBehaviour
{


    public GameObject father = null;
    public GameObject son = null;


    public UIImageButton closebtn = null;



    public  ArrayList vrankObj = new ArrayList();


    private void Start()
    {
        UIEventListener.Get(closebtn.gameObject).onClick = OnBtnClose;
        CreateVRankList();
    }

    private void Update()
    {

    }


    public void OnBtnClose(GameObject go)
    {
        gameObject.SetActive(false);
    }



    /// <summary>
    /// 创建排名列表
    /// </summary>
    public void CreateVRankList()
    {


        DestroyObj();

        int cardsize = 10;
      

        for (int i = 0; i < cardsize; i++)
        {
            CallVRank pb = NGUITools.AddChild(father, son).GetComponent<CallVRank>();
            // Rows sit 100 units apart starting at y = 180, so the tenth row lands at -720.
            pb.transform.localPosition = new Vector3(0, 180 - 100 * i, 0);
            pb.VRankInfo();

            vrankObj.Add(pb);
        }
  
    }


    /// <summary>
    /// 清除排名列表
    /// </summary>
    public void DestroyObj()
    {
            // The count is read once before the loop, and the list is cleared afterward, so a
            // repeated call starts from an empty list.
            for (int i = vrankObj.Count, j = 0; j < i; j++)
            {
                CallVRank rank = vrankObj[j] as CallVRank;
                GameObject.Destroy(rank.gameObject);
            }
            vrankObj.Clear();
        
    }


}
