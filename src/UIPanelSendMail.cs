/*
 * A form that sends mail by building a text command and posting it as a chat message. OnSend reads
 * the sender and receiver popups by selected index and joins "/target:AddMail", keep time, sender
 * name, title, content and items with spaces. It sends the result on chat channel 3 and hides the
 * panel.
 */
using UnityEngine;

public class UIPanelSendMail : MonoBehaviour {

    public UIImageButton btnClose;
    public UIImageButton btnSend;
    /// <summary>
    /// The enum order must match the popup item order, because the selected index is compared
    /// against these values.
    /// </summary>
    enum Sender
    {
        System,
        GM,
    }
    public UIPopupList popupListSender;
    
    enum Reciver
    {
        All,
        One,
        Vip1,
        Vip8,
    }
    public UIPopupList popListReceiver;

    public UIInput inputReceiverName;
    public UIInput inputTitle;
    public UIInput inputContent;
    public UIInput inputItems;
    public UIInput inputKeepTime;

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
        int sender = popupListSender.items.IndexOf(popupListSender.value);
        int reciver = popListReceiver.items.IndexOf(popListReceiver.value);
        // Index 0 uses the localized system name; any other index uses the local player's name.
        string senderName = sender == (int)Sender.System ? DataSet.text("ui_sys") : GamePlayer.LocalPlayer.name;
        string targets = "/";
        // For receiver One, the typed name follows the slash; an index outside the enum leaves the
        // target as just "/".
        switch ((Reciver)reciver)
        {
            case Reciver.All:
                targets += "all";
                break;
            case Reciver.One:
                targets += inputReceiverName.value;
                break;
            case Reciver.Vip1:
                targets += "vip1";
                break;
            case Reciver.Vip8:
                targets += "vip8";
                break;
        }

        // For example, receiver All with keep time 7 produces content beginning "/all:AddMail 7 ",
        // followed by the sender name and the other fields.
        targets += ":AddMail " + inputKeepTime.value + " " + senderName
            + " " + inputTitle.value + " " + inputContent.value + " " + inputItems.value;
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
