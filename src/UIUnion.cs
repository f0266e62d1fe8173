/*
 * Runs the union screen. When the player has no union (GameUnion.Instance is null), it shows the
 * union list and search view (union1) and asks the world for the union list. Otherwise it shows
 * the member view (partunion2) and asks for applicants and members. Ack handlers turn server
 * replies into members, applicants and list entries, then tell the sub-panels to rebuild their
 * lists. OnEnable also requests level info for the union land ids, and one screen is kept in the
 * static Instance through Open and Close.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIUnion : MonoBehaviour
{
    public GameObject father;
    public GameObject son;
    public UIInput searchunioninput;
    public UIImageButton createunionbtn;
    public UIImageButton searchunionbtn;
    public UIImageButton backbtn;
    public GameObject union1;
   
    public PartUnion2 partunion2;
    public PartApplicantPanel partapplicantpanel;
    public PartUnionSetPanel partunionsetpanel;
    public PartAlterNoticePanel partalternoticepanel;
    public PartDissolvePanel partdissolvepanel;
    public PartBarraksPanel partbarrackspanel;
    public PartCreateUnionPanel partcreateunionpanel;
    public PartMemberManagePanel partmembermanagepanel;
    public PartUnionBuildPanel partunionbuildpanel;
    public ShopPanel unionshoppanel;
    public PopChangeIconPanel popchangeiconpanel;
    public PopGetSalaryPanel popgetsalarypanel;
    
    public PartUnionBank bank;

    /// <summary>
    /// Holds the spawned CallUnion entries so DestroyUnion can clear them before a new list or
    /// search result is shown.
    /// </summary>
    private ArrayList unionobj = new ArrayList();

    public static UIUnion Instance;

    /// <summary>
    /// Replaced on each member-list ack; UpdateLocalMember and GetMercenaryList read it.
    /// </summary>
    public GameUnion.MemberInfo[] members;
    public PlayerInfo[] applicants;
    public GameWorld.LvInfo[] landinfolist;
    /// <summary>
    /// ispartack is set once the applicant list has arrived. If ispartask is true at that moment,
    /// the ack builds the applicant list and resets ispartask.
    /// </summary>
    public bool ispartask;
    public bool ispartack;
    public List<int> landidlist = new List<int>();
    
    /// <summary>
    /// The members entry whose player id is the local player's; it is left unchanged when no entry
    /// matches.
    /// </summary>
    public GameUnion.MemberInfo LocalMember;

    void UpdateLocalMember()
    {
        for (int i = 0; i < members.Length; ++i)
        {
            if (members[i].pi.id == GamePlayer.LocalPlayer.GetID())
            {
                LocalMember = members[i];
                break;
            }
        }
    }

    /// <summary>
    /// Reads mercenary slots 0 and 1 of every member directly, so each mercenary array must have at
    /// least two entries. Null slots are skipped.
    /// </summary>
    public List<GameUnion.MercenaryInfo> GetMercenaryList()
    {
        List<GameUnion.MercenaryInfo> rob = new List<GameUnion.MercenaryInfo>();
        for (int i = 0; i < members.Length; ++i)
        {
            if (members[i].mercenary[0] != null)
            {
                rob.Add(members[i].mercenary[0]);
            }
            if (members[i].mercenary[1] != null)
            {
                rob.Add(members[i].mercenary[1]);
            }
        }
        return rob;
    }

    void Start()
    {
        // Unity calls OnEnable before Start, so on first show PanelAndMsgSend sends its requests
        // from both.
        PanelAndMsgSend();
        
        UIEventListener.Get(createunionbtn.gameObject).onClick = OnCreate;
        UIEventListener.Get(searchunionbtn.gameObject).onClick = OnSearch;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;

    }

    void Update()
    {     
    }

    /// <summary>
    /// Shows the view that matches union membership and sends the matching requests. Only the
    /// member-list request shows the waiting UI, which OnGetUnionMemberAck hides.
    /// </summary>
    public void PanelAndMsgSend()
    {
        if (GameUnion.Instance == null)
        {
            union1.SetActive(true);
            partunion2.gameObject.SetActive(false);
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetUnionInfo, null);
        }
        else
        {
            union1.SetActive(false);
            partunion2.gameObject.SetActive(true);

            Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_GetAskList, null);
            
            Engine.ShowWaitingUI();
            Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_GetMemberList, null);
        }
    }
    /// <summary>
    /// Only errors are reported here; a successful join changes nothing on this screen.
    /// </summary>
    public void OnJoinUnionAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_JoinUnionAck ack = msg.BodyToObject<GameWorld.Msg_s2c_JoinUnionAck >();
        if (!string.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
       
    }
    /// <summary>
    /// Rebuilds the union list with one entry per union, each 80 lower than the last from y = 140;
    /// for example, entry 2 sits at y = -20.
    /// </summary>
    public void OnGetUnionInfoAck(Msg msg)
    {
        GameWorld.Msg_s2c_GetUnionInfoAck ack = msg.BodyToObject<GameWorld.Msg_s2c_GetUnionInfoAck >();
        if (string.IsNullOrEmpty(ack.error))
        {
            
            DestroyUnion();
            for (int i = 0; i < ack.unions.Length; ++i)
            {
                CallUnion cu = NGUITools.AddChild(father, son).GetComponent<CallUnion>();
                cu.transform.localPosition = new Vector3(0, 140 - 80 * i, 0);
                
                cu.UnionInfo(ack.unions[i]);

                unionobj.Add(cu);
                // With fewer than four unions the list does not need scrolling, so dragging is
                // turned off on every entry.
                if (ack.unions.Length < 4)
                {
                    cu.GetComponent<UIDragScrollView>().enabled = false;
                }
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    public void OnGetUnionMemberAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameUnion.Msg_s2c_GetMemberListAck ack = msg.BodyToObject<GameUnion.Msg_s2c_GetMemberListAck>();

        members = ack.members;
        // Each non-null mercenary is linked back to its owning member before the sub-panels read
        // the list.
        for (int i = 0; i < members.Length; ++i)
        {
            for (int j = 0; j < members[i].mercenary.Length; ++j)
            {
                if (members[i].mercenary[j] != null)
                {
                    members[i].mercenary[j].owner = members[i];
                }
            }
        }

        // LocalMember is updated before the sub-panels rebuild, so they see the current local
        // entry.
        UpdateLocalMember();

        UIUnion.Instance.partunion2.CreateMemberList();
        UIUnion.Instance.partbarrackspanel.GetSelfBarracksRobots();
        partmembermanagepanel.CreateMemberManageList();
    }

    public void OnGetApplicantAck(Msg msg)
    {
        ispartack = true;
        GameUnion.Msg_s2c_GetAskListAck ack = msg.BodyToObject<GameUnion.Msg_s2c_GetAskListAck>();

        applicants = ack.asks;
        if (ispartask)
        {
            partapplicantpanel.CreateApplicantList();
            ispartask = false;
        }
    }

    public void OnCreate(GameObject go)
    {
        union1.SetActive(false);
        partcreateunionpanel.gameObject.SetActive(true);
    }
    public void OnSearch(GameObject go)
    {
        // The list panel springs back to (0, -60) even when the search text is empty.
        NGUITools.AddMissingComponent<SpringPanel>(father).target = new Vector3(0, -60, 0);
        NGUITools.AddMissingComponent<SpringPanel>(father).enabled = true;
        string s = searchunioninput.value;
        long l = 0;
        if (string.IsNullOrEmpty(s))
        {
            return;
        }

        // The text is parsed as a long and range-checked so the int.Parse below cannot overflow.
        // For example, "3000000000" fails the check and gets the format error dialog.
        if (long.TryParse(s, out l) && l >= int.MinValue && l <= int.MaxValue)
        {
            Engine.ShowWaitingUI();
            GameWorld.Msg_c2s_SearchUnion ack = new GameWorld.Msg_c2s_SearchUnion();
            ack.unionId = int.Parse(s);
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_SearchUnion, ack);
        }
        else
        {
            UIDialog.Open(DataSet.text("ui_error_format_union_id"));
        }
         
    }

    public void OnBack(GameObject go)
    {
        MainTable.Open();
        Close();
    }

    public void DestroyUnion()
    {
        if (unionobj.Count != 0)
        {
            for (int i = 0; i < unionobj.Count; ++i)
            {
                CallUnion cu = unionobj[i] as CallUnion;
                UnityEngine.Object.Destroy(cu.gameObject);
            }
            unionobj.Clear();
        }
    }

    /// <summary>
    /// On success GameUnion.Instance is cleared, so PanelAndMsgSend switches back to the list view
    /// and requests the union list.
    /// </summary>
    public void OnDestroyUnionAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_DestroyUnionAck ack = msg.BodyToObject<GameWorld.Msg_s2c_DestroyUnionAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            GameUnion.Instance = null;
            UIDialog.Open(DataSet.text("ui_dismiss_union_success"));
            Instance.partdissolvepanel.gameObject.SetActive(false);
            PanelAndMsgSend();
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    public void OnSearchUnionAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_SearchUnionAck ack = msg.BodyToObject<GameWorld.Msg_s2c_SearchUnionAck>();
        if (string.IsNullOrEmpty(ack.error))
        {

            // The list is replaced by the single result in the top row at y = 140.
            DestroyUnion();
            CallUnion cu = NGUITools.AddChild(father, son).GetComponent<CallUnion>();
            cu.transform.localPosition = new Vector3(0, 140, 0);

            cu.UnionInfo(ack.union);
            
            unionobj.Add(cu);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    void OnEnable()
    {
        PanelAndMsgSend();
        // Requests level info for every union land id listed in DataSet.
        landidlist = DataSet.UnionLandIDList();
        GameWorld.Msg_c2s_GetLevelInfo msg = new GameWorld.Msg_c2s_GetLevelInfo();
        msg.level_ids = landidlist.ToArray();
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetLevelInfo, msg);
    }
    void OnDestroy()
    {
        // Clears Instance even when the screen is destroyed some way other than Close, so Open
        // builds a new one.
        Instance = null;
    }

    public static UIUnion Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UIUnionPanel") as GameObject).GetComponent<UIUnion>();
        return Instance;
    }
    public static void Close()
    {
        // The AudioSource on the "UIManager" object is re-enabled before the Instance check, so
        // this happens even when no screen is open.
        GameObject g = GameObject.Find("UIManager");
        g.audio.enabled = true;
        if (Instance == null)
        {
            return;
        }
        UnityEngine.Object.Destroy(Instance.gameObject);
        Instance = null;
    }
}
