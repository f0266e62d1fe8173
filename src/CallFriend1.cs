/*
 * Fills one row of the friends list and turns its buttons into friend requests. Friendinfo stores
 * the friend in frd and draws it, and the delete, talk and bless handlers wired in Start act on
 * that stored friend, so a row must be filled before it is clicked. Delete first opens a
 * confirmation dialog whose answer comes back to OnConfirmDele. Holding the row down shows the
 * shared detail bubble of UIFriendsPanel.
 */
using UnityEngine;

public class CallFriend1 : MonoBehaviour {
    public UITexture image;
    public UILabel name;
    public BitmapFont vip;
    public BitmapFont fc;
    public UIImageButton deletebtn;
    public UIImageButton talkbtn;
    public UIImageButton blessbtn;
    GameFriendMgr.Friend frd = new GameFriendMgr.Friend();

    void Start()
    {
        UIEventListener.Get(deletebtn.gameObject).onClick = OnDelete;
        UIEventListener.Get(talkbtn.gameObject).onClick = OnTalk;
        UIEventListener.Get(blessbtn.gameObject).onClick = OnBless;
    }

    void Update()
    {

    }
    /// <summary>
    /// The dialog passes back the label of the chosen button. Only text equal to the localized ok
    /// label sends the removal; cancel or any other label does nothing.
    /// </summary>
    void OnConfirmDele(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            Engine.ShowWaitingUI();
            GameFriendMgr.Msg_c2s_Request check = new GameFriendMgr.Msg_c2s_Request();
            check.player_id = frd.player.id;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.Friend.GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_Remove, check);
          
        }
        else { return; }
    }
    public void OnDelete(GameObject go)
    {
        UIDialog.Open(DataSet.text("ui_dele_fri_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnConfirmDele);
    }
    public void OnTalk(GameObject go)
    {
        PopCommunicationPanel.playername = frd.player.name;
        UIFriendsPanel.Close();
        MainTable.Open().personalopenstate();
    }
    public void OnBless(GameObject go)
    {
        Engine.ShowWaitingUI();
        GameFriendMgr.Msg_c2s_Request my = new GameFriendMgr.Msg_c2s_Request();
        my.player_id = frd.player.id;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.Friend.GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_Bless, my);
    }
    public void Friendinfo(GameFriendMgr.Friend fri)
    {
        frd = fri;
        image.mainTexture = ResourceManager.LoadIcon(fri.player.icon);
        name.text = fri.player.name;
        vip.number = fri.player.vipLevel;
        fc.number = fri.fc();
    }
    /// <summary>
    /// NGUI press callback: true on press fills the bubble with this friend and no damage info, and
    /// false on release hides it again.
    /// </summary>
    void OnPress(bool b)
    {
        if (b)
        {
            UIFriendsPanel.Instance.setbubble.gameObject.SetActive(true);
            UIFriendsPanel.Instance.setbubble.transform.Find("Bubble").GetComponent<DetailBubble>().BubbleInfo(frd, null);
        }
        else
        {
            UIFriendsPanel.Instance.setbubble.gameObject.SetActive(false);
        }
    }
}
