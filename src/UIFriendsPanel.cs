/*
 * Shows the friends panel, which has three views. The first lists current friends. The second
 * lists recommended players, minus anyone already asked. The third lists incoming or outgoing
 * friend requests. Every view destroys the rows in cfobj and spawns new rows under father at y =
 * 120 - 110*i. It also springs the scroll panel back to (0, -10, 0). Friend data is read from
 * GamePlayer.LocalPlayer.Friend. The recommended list arrives in reply to the request sent in
 * Start and is stored in sysfrdlist. The server reply handlers hide the waiting UI. On success
 * they rebuild the affected view; on error they show a dialog. A single static Instance is managed
 * by Open and Close.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFriendsPanel : MonoBehaviour {
    public UIImageButton backbrn;
    public UIButton myfriendsbtn;
    public UIButton newfriendsbtn;
    public UISprite newfriendsmark;
    public UIButton threebtn;
    public UIImageButton blessallbtn;

    public UIPanel father;
    public GameObject son1;
    public GameObject son2;
    public GameObject son3;
    public UILabel myfriendsnum;
    public UILabel newfriendsnum;

    public UIInput input;
    public UIImageButton searchbtn;

    public UIButton acceptsbtn;
    public UIButton asksbtn;

    public GameObject state1;
    public GameObject state2;
    public GameObject state3;
    
    public GameObject setbubble;
    
    
    
    [HideInInspector]
    public List<GameObject> cfobj = new List<GameObject>();
    [HideInInspector]
    public List<GameFriendMgr.Friend> sysfrdlist = new List<GameFriendMgr.Friend>();

	void Start () {
        UIEventListener.Get(backbrn.gameObject).onClick = this.OnBack;
        UIEventListener.Get(myfriendsbtn.gameObject).onClick = this.OnMyFriends;
        UIEventListener.Get(newfriendsbtn.gameObject).onClick = this.OnNewFriends;
        UIEventListener.Get(threebtn.gameObject).onClick = this.OnThree;
        UIEventListener.Get(searchbtn.gameObject).onClick = this.OnSearch;
        UIEventListener.Get(acceptsbtn.gameObject).onClick = this.OnAccepts;
        UIEventListener.Get(asksbtn.gameObject).onClick = this.OnAsks;
        UIEventListener.Get(blessallbtn.gameObject).onClick = this.OnBlessAll;

        //每次打开该面板请求一次好友的数据

        OnMyFriends(null);
        
        UpdateMark();

        // Until the reply reaches OnSysFriendsAck, sysfrdlist is empty and the recommended view
        // shows no rows.
        Engine.ShowWaitingUI();
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetRecommendedFriends, null);
        // The bless-all button is visible only while at least one friend is unblessed.
        blessallbtn.gameObject.SetActive(HaveBlessFriInfo());
	}

    void Update() {

    }

    /// <summary>
    /// The reply goes to OnBlessAllAck, which disables this button.
    /// </summary>
    public void OnBlessAll(GameObject go)
    {
        Engine.ShowWaitingUI();
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.Friend.GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_BlessAllFriends, null);
    }

    public void UpdateMark()
    {
        // The red mark shows only when there is at least one incoming request.
        newfriendsmark.gameObject.SetActive(false);
        if (GamePlayer.LocalPlayer.Friend.asks.Count != 0)
        {
            newfriendsmark.gameObject.SetActive(true);
        }
    }
    
    public void OnBack(GameObject go)
    {
        Close();
        MainTable.Open();
    }
    
    /// <summary>
    /// Returns true at the first unblessed friend. It returns false for an empty list or when every
    /// friend is blessed.
    /// </summary>
    public bool HaveBlessFriInfo()
    {
        List<GameFriendMgr.Friend> myfri = GamePlayer.LocalPlayer.Friend.myfriends;
        int maxfri = myfri.Count;
        foreach (var fri in myfri)
        {
            if (!fri.blessed)
            {
                return true;
            }
        }
        return false;
    }
    
    public void OnMyFriends(GameObject go) {

        Destroycfobj();

        state1.SetActive(true);
        state2.SetActive(false);
        state3.SetActive(false);
        
        // AddMissingComponent adds a SpringPanel only if none exists. Targeting (0, -10, 0)
        // scrolls the list back to the top.
        father.gameObject.AddMissingComponent<SpringPanel>().target = new Vector3(0, -10, 0);
        father.gameObject.AddMissingComponent<SpringPanel>().enabled = true;

        List<GameFriendMgr.Friend> myfri = GamePlayer.LocalPlayer.Friend.myfriends;
        int maxfri = myfri.Count;
        // Shown as current friends over the limit from max_friends().
        myfriendsnum.text = string.Format("{0}/{1}",maxfri ,GamePlayer.LocalPlayer.Friend.max_friends());
        for (int i = 0; i < maxfri; i++) {
            CallFriend1 cf = NGUITools.AddChild(father.gameObject, son1).GetComponent<CallFriend1>();
            // Rows step down 110 units: i=0 at y=120, i=2 at y=-100.
            cf.transform.localPosition = new Vector3(0, 120 - 110 * i, 0);
            cf.Friendinfo(myfri[i]);
            // Blessed friends get a disabled button whose label reads the already-blessed text.
            if (myfri[i].blessed)
            {
                cf.blessbtn.transform.Find("Label").GetComponent<UILabel>().text = string.Format(DataSet.text("ui_already_bless"));
                cf.blessbtn.isEnabled = false;
            }
            cfobj.Add(cf.gameObject);
        }
    }
    /// <summary>
    /// Recommended players come through removetheaskedmember, so players already asked do not
    /// appear.
    /// </summary>
    public void OnNewFriends(GameObject go) {
        Destroycfobj();

        state1.SetActive(false);
        state2.SetActive(true);
        state3.SetActive(false);
        father.gameObject.AddMissingComponent<SpringPanel>().target = new Vector3(0, -10, 0);
        father.gameObject.AddMissingComponent<SpringPanel>().enabled = true;
        
        List<GameFriendMgr.Friend> Recommends = removetheaskedmember();
        int maxRecommends = Recommends.Count;
        for (int j = 0; j < maxRecommends; j++) {   
            CallFriend3 cf = NGUITools.AddChild(father.gameObject, son3).GetComponent<CallFriend3>();
            cf.transform.localPosition = new Vector3(0, 120 - 110 * j, 0);
            cf.Friendinfo(Recommends[j]);
            cfobj.Add(cf.gameObject);
        }
    }

    /// <summary>
    /// Opens the requests view on the incoming tab and checks its toggle.
    /// </summary>
    public void OnThree(GameObject go) {
        Destroycfobj();
        state1.SetActive(false);
        state2.SetActive(false);
        state3.SetActive(true);
        
        father.gameObject.AddMissingComponent<SpringPanel>().target = new Vector3(0, -10, 0);
        father.gameObject.AddMissingComponent<SpringPanel>().enabled = true;

        OnAccepts(null);
        acceptsbtn.transform.GetComponent<UIToggle>().value = true;
        acceptsbtn.transform.GetComponent<UIToggle>().startsActive = true;
    }
    /// <summary>
    /// The counter's limit is a fixed 10. The first argument to Friendinfo is 0 here and 1 in
    /// OnAsks, marking the row as incoming or outgoing.
    /// </summary>
    public void OnAccepts(GameObject go) {
        Destroycfobj();
        father.gameObject.AddMissingComponent<SpringPanel>().target = new Vector3(0, -10, 0);
        father.gameObject.AddMissingComponent<SpringPanel>().enabled = true;
        
        List<GameFriendMgr.Friend> accepts = GamePlayer.LocalPlayer.Friend.asks;
        int maxaccepts = accepts.Count;
        newfriendsnum.text = string.Format("{0}/{1}", maxaccepts, 10);
        for (int i = 0; i < maxaccepts; i++) {
            CallFriend2 cf = NGUITools.AddChild(father.gameObject, son2).GetComponent<CallFriend2>();
            cf.transform.localPosition = new Vector3(0, 120 - 110 * i, 0);
            cf.Friendinfo(0,accepts[i]);
            cfobj.Add(cf.gameObject);
        }
    }
    public void OnAsks(GameObject go) {
        Destroycfobj();
        father.gameObject.AddMissingComponent<SpringPanel>().target = new Vector3(0, -10, 0);
        father.gameObject.AddMissingComponent<SpringPanel>().enabled = true;
        // Outgoing requests sent by the local player.
        List<GameFriendMgr.Friend> beasked = GamePlayer.LocalPlayer.Friend.ask_others;
        int maxasks = beasked.Count;
        newfriendsnum.text = string.Format("{0}/{1}", maxasks, 10);
        for (int i = 0; i < maxasks; i++) {
            CallFriend2 cf = NGUITools.AddChild(father.gameObject, son2).GetComponent<CallFriend2>();
            cf.transform.localPosition = new Vector3(0, 120 - 110 * i, 0);
            cf.Friendinfo(1, beasked[i]);
            cfobj.Add(cf.gameObject); 
        }
    }
    
    /// <summary>
    /// Destroys every spawned row, then clears the list so later views start empty.
    /// </summary>
    public void Destroycfobj() {
        int maxobj = cfobj.Count;
        for (int i = 0; i < maxobj; i++) {
            Destroy(cfobj[i]);
        }
        cfobj.Clear();
    }

    //从系统好友列表中移除申请了的成员
    public List<GameFriendMgr.Friend> removetheaskedmember()
    {
        List<GameFriendMgr.Friend> reList = new List<GameFriendMgr.Friend>();
        reList.AddRange(sysfrdlist);//系统好友中移除
        List<GameFriendMgr.Friend> askList = GamePlayer.LocalPlayer.Friend.ask_others;
        int maxask = askList.Count;
        int maxsys = sysfrdlist.Count;
        Debug.Log(maxask);
        Debug.Log(maxsys);
        for (int i = 0; i < maxask; i++)
        {
            for (int j = 0; j < maxsys; j++)
            {
                if (askList[i].player.name == sysfrdlist[j].player.name)
                {
                    reList.Remove(sysfrdlist[j]);
                }
            }
        }
        return reList;
    }

    public void OnSearch(GameObject go) {
        // Empty input shows an error dialog and sends no search.
        if (string.IsNullOrEmpty(input.value)) {
            UIDialog.Open(DataSet.text("ui_error_name_input_again"));
            return;
        }
        Engine.ShowWaitingUI();
        GameWorld.Msg_c2s_SearchFriend msg = new GameWorld.Msg_c2s_SearchFriend();
        msg.name = input.value;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_SearchFriend, msg);
    }

    #region 回复
    /// <summary>
    /// Like the ack handlers below it: hides the waiting UI, rebuilds the matching view when error
    /// is null or empty, and otherwise shows the text from GetErrorString.
    /// </summary>
    public void OnDeleteAck(Msg msg) {
        Engine.HideWaitingUI();
        GameFriendMgr.Msg_s2c_Ack rec = msg.BodyToObject<GameFriendMgr.Msg_s2c_Ack>();
        if (string.IsNullOrEmpty(rec.error)) {
            OnMyFriends(null);
        } else {
            UIDialog.Open(DataSet.GetErrorString(rec.error));
        }
    }
    public void OnBlessAck(Msg msg) {
        Engine.HideWaitingUI();
        GameFriendMgr.Msg_s2c_Ack rec = msg.BodyToObject<GameFriendMgr.Msg_s2c_Ack>();
        if (string.IsNullOrEmpty(rec.error)) {
            OnMyFriends(null);
        } else {
            UIDialog.Open(DataSet.GetErrorString(rec.error));
        }
    }

    public void OnBlessAllAck(Msg msg)
    {
        Engine.HideWaitingUI();
        UIDialog.Open(DataSet.text("ui_bls_ss"));
        blessallbtn.isEnabled = false;
        OnMyFriends(null);
    }

    /// <summary>
    /// After a request is sent, the recommended view is rebuilt so the asked player drops out. The
    /// mark is then updated.
    /// </summary>
    public void OnAskAck(Msg msg) {
        Engine.HideWaitingUI();
        GameFriendMgr.Msg_s2c_Ack rec = msg.BodyToObject<GameFriendMgr.Msg_s2c_Ack>();
        if (string.IsNullOrEmpty(rec.error)) {
            OnNewFriends(null);
            UpdateMark();
        } else {
            UIDialog.Open(DataSet.GetErrorString(rec.error));
        }
    }
    /// <summary>
    /// Rebuilds the incoming list and updates the red mark after a request is accepted.
    /// </summary>
    public void OnAcceptFriAck(Msg msg) {
        Engine.HideWaitingUI();
        GameFriendMgr.Msg_s2c_Ack rec = msg.BodyToObject<GameFriendMgr.Msg_s2c_Ack>();
        if (string.IsNullOrEmpty(rec.error)) {
            OnAccepts(null);
            UpdateMark();
        } else {
            UIDialog.Open(DataSet.GetErrorString(rec.error));
        }
    }
    /// <summary>
    /// Rebuilds the outgoing list after a request is cancelled.
    /// </summary>
    public void OnCancelAskAck(Msg msg) {
        Engine.HideWaitingUI();
        GameFriendMgr.Msg_s2c_Ack rec = msg.BodyToObject<GameFriendMgr.Msg_s2c_Ack>();
        if (string.IsNullOrEmpty(rec.error)) {
            OnAsks(null);
            UpdateMark();
        } else {
            UIDialog.Open(DataSet.GetErrorString(rec.error));
        }
    }
    /// <summary>
    /// Appends the recommended players; the view refreshes only when OnNewFriends next runs.
    /// </summary>
    public void OnSysFriendsAck(Msg msg) {
        Engine.HideWaitingUI();
        var friends = msg.BodyToObject<GameWorld.Msg_s2c_GetRecommendedFriendsAck>();
        sysfrdlist.AddRange(friends.friends);
    }
    /// <summary>
    /// On success, replaces the list with a single CallFriend3 row for the found player at the top,
    /// y=120.
    /// </summary>
    public void OnSearchFriendAck(Msg msg) {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_SearchFriendAck rec = msg.BodyToObject<GameWorld.Msg_s2c_SearchFriendAck>();
        if (string.IsNullOrEmpty(rec.error)) {
            Destroycfobj();
            father.gameObject.AddMissingComponent<SpringPanel>().target = new Vector3(0, -10, 0);
            father.gameObject.AddMissingComponent<SpringPanel>().enabled = true;

            CallFriend3 cf = NGUITools.AddChild(father.gameObject, son3).GetComponent<CallFriend3>();
            cf.transform.localPosition = new Vector3(0,120,0);
            cf.Friendinfo(rec.friend);
            cfobj.Add(cf.gameObject);
        } else {
            UIDialog.Open(DataSet.GetErrorString(rec.error));
        }
    }
    #endregion

    private void OnDestroy() {
        // Clears the static reference so Open creates a new panel next time.
        Instance = null;

    }

    public static UIFriendsPanel Instance;

    /// <summary>
    /// Returns the existing panel if there is one; otherwise creates the UIList[16] prefab under
    /// the UI root.
    /// </summary>
    public static UIFriendsPanel Open()
    {
        if (Instance != null)
        {
            return Instance;
        }

        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[16]).GetComponent<UIFriendsPanel>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }

        UnityEngine.Object.Destroy(Instance.gameObject);
        Instance = null;
        
    }
}
