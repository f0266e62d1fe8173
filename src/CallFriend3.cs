/*
 * Fills one row of player search results. The add button sends a friend request for the player
 * last passed to Friendinfo, and pressing the row shows the shared detail bubble while held.
 */
using UnityEngine;

public class CallFriend3 : MonoBehaviour {
    public UITexture image;
    public UILabel name;
    public BitmapFont vip;
    public UIImageButton addbtn;
    GameFriendMgr.Friend frd = new GameFriendMgr.Friend();

    void Start()
    {
        UIEventListener.Get(addbtn.gameObject).onClick = OnAdd;
    }

    void Update()
    {

    }
    /// <summary>
    /// The request carries only the stored player's id and is addressed to the local player's
    /// friend manager id.
    /// </summary>
    public void OnAdd(GameObject go)
    {
        Engine.ShowWaitingUI();
        GameFriendMgr.Msg_c2s_Request check = new GameFriendMgr.Msg_c2s_Request();
        check.player_id = frd.player.id;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.Friend.GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_Ask, check);
    }
    /// <summary>
    /// Unlike the friend list row, no power figure is drawn here.
    /// </summary>
    public void Friendinfo(GameFriendMgr.Friend fri)
    {
        frd = fri;
        image.mainTexture = ResourceManager.LoadIcon(fri.player.icon);
        name.text = fri.player.name;
        vip.number = fri.player.vipLevel;
    }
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
