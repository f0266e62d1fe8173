/*
 * Action popup for a chat sender's name, offering a private chat or a friend request and closing
 * on a click on the backdrop object go. Open stores the name and player id on a new instance
 * before its Start builds the label. If a popup is already open it is returned unchanged, keeping
 * the earlier name and id.
 */
using UnityEngine;

public class PopNameClickBtns : MonoBehaviour
{
    public UIImageButton personaltalk;
    public UIImageButton addfriend;
    public GameObject go;
    public UILabel playername;
    private string name = string.Empty;
    private long playerid;
    public static PopNameClickBtns Instance;
	// Use this for initialization
	void Start ()
    {
        UIEventListener.Get(personaltalk.gameObject).onClick = this.OnPersonalTalk;
        UIEventListener.Get(addfriend.gameObject).onClick = this.OnAddFriend;
        UIEventListener.Get(go.gameObject).onClick = this.OnScreenClick;
        // Runs after Open has set name, so the label shows the clicked player.
        playername.text = string.Format(DataSet.text("ui_player_1"), name);
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    private void OnPersonalTalk(GameObject go)
    {
        Close();
        PopCommunicationPanel.state = 0;
        PopCommunicationPanel.playername = name;
        MainTable.Instance.personalopenstate();
    }
    private void OnAddFriend(GameObject go)
    {
        // Close only schedules destruction and playerid is read from this object, so the request
        // still carries the clicked player.
        Close();

        Engine.ShowWaitingUI();
        GameFriendMgr.Msg_c2s_Request req = new GameFriendMgr.Msg_c2s_Request();
        req.player_id = this.playerid;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.Friend.GetID(), (int)GameFriendMgr.MsgType.eMT_c2s_Ask, req); 
    }

    private void OnScreenClick(GameObject go)
    {
        Close();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public static PopNameClickBtns Open(string name,long playerid)
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject,
            (GameObject)Resources.Load("PopNameClickBtns")).GetComponent<PopNameClickBtns>();
        Instance.name = name;
        Instance.playerid = playerid;
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
            return;

        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
