/*
 * Builds the union management button list for the local player's rank, as a single instance opened
 * from the union panel. CreateBtns reads the player's rank from the member list, picks how many
 * buttons to show, sizes the background to match, and adds each button, which slides into place
 * one after another. A click on this object closes it, and Close or OnDestroy clears Instance so
 * the next Open builds a fresh list.
 */
using System;
using UnityEngine;

public class UnionManagementBtns : MonoBehaviour
{
    public GameObject father;
    public GameObject son;
    public UISprite background;
    static public UnionManagementBtns Instance;
    //创建 1 联盟管理按钮
    void Start()
    {
       CreateBtns();
       UIEventListener.Get(this.gameObject).onClick = OnClose;
    }

    void Update()
    {

    }

    public void OnClose(GameObject go)
    {
        Close();
    }
    //判断权限
  
    private int memberlevel = -1;/* 当前用户的职位 */
    public void CreateBtns()
    {
         string myname = string.Empty;

        // If the player is not found, memberlevel keeps its initial -1.
        if (GameUnion.Instance != null)
        {
            int count = UIUnion.Instance.members.Length;

            for (int i = 0; i < count; ++i)
            {
                GameUnion.MemberInfo item = UIUnion.Instance.members[i];

                if (item.pi.id.Equals(GamePlayer.LocalPlayer.GetID()))
                {
                    memberlevel = item.level;

                    myname = item.pi.name;
                }
            }
        }

        Debug.Log(memberlevel);

        int Create_Btns_num = 0;
        int[] Create_Btns ={0,1,2,3,4,5,6};
      
        // Rank 1 gets 3 buttons, rank 2 gets 5 and rank 3 gets 7; any other rank gets none.
        if (memberlevel==1)
        {
            Create_Btns_num = 3;
        }
        if (memberlevel == 2)
        {
            Create_Btns_num = 5;
        }
        if (memberlevel == 3)
        {
            Create_Btns_num = 7;
        }
        UnityEngine.Debug.Log(Create_Btns_num);
        // The background shrinks 60 units for each button left out: 5 buttons give 400 - 2 * 60 =
        // 280.
        int heightnum = (400 - (7 - Create_Btns_num) * 60);
        background.GetComponent<UISprite>().height = heightnum;
        for (int i = 0; i < Create_Btns_num; i++)
        {
            CallManagementBtns match = NGUITools.AddChild(father, son).GetComponent<CallManagementBtns>();
            // Button i moves to local y = -60 * i over 0.1 s, starting 0.1 s after the one before
            // it.
            iTween.MoveTo(match.gameObject,iTween.Hash("position", new Vector3(0, -60 * i, 0), "islocal", true, "time", 0.1f, "delay", i*0.1f));
            // Create_Btns[i] equals i, so the lower ranks get the first entries of the same list.
            match.BtnInfo(Create_Btns[i]);
        }
    }

    /// <summary>
    /// Returns the existing instance if there is one; otherwise loads the prefab and adds it under
    /// the object named UIUnionPanel(Clone).
    /// </summary>
    static public UnionManagementBtns Open()
    {
        if (Instance != null)
        {
            return Instance;
        }

        GameObject father = GameObject.Find("UIUnionPanel(Clone)");

        UnityEngine.Object obj = Resources.Load("UnionManagementBtns");

        Instance = NGUITools.AddChild(father, obj as GameObject).GetComponent<UnionManagementBtns>();

        return Instance;

    }

    void OnDestroy()
    {
       Instance = null;
    }

    static public void Close()
    {
        if (Instance == null)
        {
            return;
        }

        UnityEngine.Object.Destroy(Instance.gameObject);

        Instance = null;

    }
}
