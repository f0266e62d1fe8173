/*
 * One chat line. It shows a message, opens name actions when the sender's name is clicked, and
 * sends a link click to the game world for the attached message.
 */
using UnityEngine;

//聊天条目
public class CallCommunity : MonoBehaviour
{
    public UILabel name;
    public BitmapFont vip;
    public UILabel content1;
    public UILabel content2;
    public UIButton videobtn;
    public UILabel linkname;
    public UILabel underline;
    public UILabel time;
    public UISprite bg;
    public long playerid;
    public GameObject vipobj;

    /// <summary>
    /// Source message whose link_type and arg1..arg3 are echoed back by OnShowvideo, so it must be
    /// set before the link is clicked.
    /// </summary>
    public GameWorld.Msg_s2c_Chat msg;

    public string na = string.Empty;

	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(videobtn.gameObject).onClick = this.OnShowvideo;
        UIEventListener.Get(name.gameObject).onClick = this.OnNameClick;
        if (content1.text.Length > 30)
        {
            // Rows longer than 30 characters stretch the background vertically, e.g. 90 characters
            // gives a y scale of 1 + 90/60 = 2.5.
            bg.transform.localScale = new Vector3(1,1 + content1.text.Length / 60f, 0);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    private void OnNameClick(GameObject go)
    {
        // System senders and the local player's own name open no popup.
        if (na == "System" || na == "系统" || na == GamePlayer.LocalPlayer.name)
        {
            return;
        }
        PopNameClickBtns.Open(na,playerid);
    }

    public void OnShowvideo(GameObject go)
    {
        GameWorld.Msg_c2s_ClickLink req = new GameWorld.Msg_c2s_ClickLink();
        req.link_type = msg.link_type;
        req.arg1 = msg.arg1;
        req.arg2 = msg.arg2;
        req.arg3 = msg.arg3;

        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ClickLink, req);
    }
}
