/*
 * Fills one row of pending friend requests and sends the answer for it. Friendinfo stores the
 * friend and switches between the two state objects. Accept and refuse send the same accept
 * message type and differ only in the accept flag. Cancel withdraws a request with a separate
 * message.
 */
using UnityEngine;

public class CallFriend2 : MonoBehaviour {
    public UITexture image;
    public UILabel name;
    public GameObject[] acceptstate;
    public UIImageButton acceptbtn;
    public UIImageButton refusebtn;
    public UIImageButton cancelbtn;
    GameFriendMgr.Friend frd = new GameFriendMgr.Friend();

    void Start()
    {
        UIEventListener.Get(acceptbtn.gameObject).onClick = OnAccept;
        UIEventListener.Get(refusebtn.gameObject).onClick = OnRefuse;
        UIEventListener.Get(cancelbtn.gameObject).onClick = OnCancel;
    }

    void Update()
    {

    }

    public void OnAccept(GameObject go)
    {
        Engine.ShowWaitingUI();
        GameFriendMgr.Msg_c2s_AcceptPlayer ac = new GameFriendMgr.Msg_c2s_AcceptPlayer();
        ac.player_id = frd.player.id;
        ac.accept = true;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.Friend.GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_Accept, ac);
    }
    public void OnRefuse(GameObject go)
    {
        Engine.ShowWaitingUI();
        GameFriendMgr.Msg_c2s_AcceptPlayer rf = new GameFriendMgr.Msg_c2s_AcceptPlayer();
        rf.player_id = frd.player.id;
        rf.accept = false;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.Friend.GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_Accept, rf);
    }
    /// <summary>
    /// Unlike accept and refuse, this send shows no waiting UI.
    /// </summary>
    public void OnCancel(GameObject go)
    {
        GameFriendMgr.Msg_c2s_Request cc = new GameFriendMgr.Msg_c2s_Request();
        cc.player_id = frd.player.id;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.Friend.GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_CancelAsk, cc);
    }
    /// <summary>
    /// stat 0 shows acceptstate[0] and stat 1 shows acceptstate[1]; any other value leaves both
    /// objects as they were. The array needs at least two entries.
    /// </summary>
    public void Friendinfo(int stat, GameFriendMgr.Friend fri)
    {

        if (stat == 0)
        {
            acceptstate[0].SetActive(true);
            acceptstate[1].SetActive(false);
        }
        if (stat == 1)
        {
            acceptstate[0].SetActive(false);
            acceptstate[1].SetActive(true);
        }
        frd = fri;
        image.mainTexture = ResourceManager.LoadIcon(fri.player.icon);
        name.text = fri.player.name;
    }
    /// <summary>
    /// While the row is held, the shared bubble shows this friend. It is hidden on release, the
    /// same as in the other friend rows.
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
