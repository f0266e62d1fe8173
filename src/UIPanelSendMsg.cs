/*
 * Sends a system message to everyone, one named player or a VIP tier by posting
 * "/target:SendSystemMsg content" as a chat message on channel 3, then hides the panel.
 */
using UnityEngine;

public class UIPanelSendMsg : MonoBehaviour {

    public UIImageButton btnClose;
    public UIImageButton btnSend;
    /// <summary>
    /// The enum order must match the receiver popup's item order, since the selected index is cast
    /// to these values.
    /// </summary>
    enum Reciver
    {
        All,
        One,
        Vip1,
        Vip8,
    }
    public UIPopupList popuplistReceiver;
    public UIInput inputReceiver;
    public UIInput inputContent;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(btnClose.gameObject).onClick = OnClose;
        UIEventListener.Get(btnSend.gameObject).onClick = OnSend;
	}
	
    void OnClose(GameObject go)
    {
        gameObject.SetActive(false);
    }

    void OnSend(GameObject go)
    {
        // sender holds the receiver popup's selected index. An index that matches no case leaves
        // the target as just "/".
        int sender = popuplistReceiver.items.IndexOf(popuplistReceiver.value);
        string targets = "/";
        switch ((Reciver)sender)
        {
            case Reciver.All:
                targets += "all";
                break;
            case Reciver.One:
                targets += inputReceiver.value;
                break;
            case Reciver.Vip1:
                targets += "vip1";
                break;
            case Reciver.Vip8:
                targets += "vip8";
                break;
        }

        // For example, choosing vip8 and typing hello produces "/vip8:SendSystemMsg hello".
        targets += ":SendSystemMsg " + inputContent.value;
        GameWorld.Msg_c2s_Chat msg = new GameWorld.Msg_c2s_Chat();
        msg.name = GamePlayer.LocalPlayer.name;
        msg.channel = 3;
        msg.content = targets;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_Chat, msg);
        OnClose(null);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
