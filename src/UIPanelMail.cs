/*
 * Displays one mail's title, text and attached items, and turns its single button into either
 * Close or Get depending on whether the mail carries anything. Open instantiates the panel under
 * the UI root and calls InitCreate; while a panel already exists, Open returns it without showing
 * the new mail. Both button handlers send a read-mail message for this mail to the local player's
 * mailbox on the server and then close the panel.
 */
using UnityEngine;

public class UIPanelMail : MonoBehaviour {
    public UIButton btnClose;

    public UILabel labelTitle;
    public UILabel labelContent;
    public GameObject ContainerAppendix;
    public UIGrid ContainerItem;

    public UIMailAppendix appendixPrefab;


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// OnClose and OnGetItem send the same read request and differ only in the label the button
    /// shows.
    /// </summary>
    void OnClose(GameObject go)
    {
        GameMailBox.Msg_c2s_ReadMail msg = new GameMailBox.Msg_c2s_ReadMail();
        msg.id = _mail.GetID();
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.MailBox.GetID(), (int)GameMailBox.MsgType.eMT_c2s_ReadMail, msg);
        Close();
    }

    void OnGetItem(GameObject go)
    {
        GameMailBox.Msg_c2s_ReadMail msg = new GameMailBox.Msg_c2s_ReadMail();
        msg.id = _mail.GetID();
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.MailBox.GetID(), (int)GameMailBox.MsgType.eMT_c2s_ReadMail, msg);
        Close();
    }


    GameMail _mail;

    public void InitCreate(GameMail mail)
    {
        _mail = mail;
        // A mail has attachments if any currency amount is non-zero or its item list is non-empty.
        // A mail with only gold therefore gets the Get button even though the item grid stays
        // empty.
        var has_item = mail.union_money != 0 || mail.arena_money != 0 || mail.gold != 0 || mail.diamond != 0 || mail.items.Count > 0;
        labelTitle.text = mail.title;
        labelContent.text = mail.text;
        // The collider is resized after the text is set so that it fits the new content.
        labelContent.GetComponent<UIWidget>().ResizeCollider();

        foreach(GameMail.MailItem mi in mail.items)
        {
            var appendix = NGUITools.AddChild(ContainerItem.gameObject, appendixPrefab.gameObject).GetComponent<UIMailAppendix>();
            appendix.Init(mi.id, mi.count);
            // Each appendix starts at the origin; the Reposition call below arranges them in the
            // grid.
            appendix.transform.localPosition = new Vector3(0, 0, 0);
        }
        ContainerItem.Reposition();

        if(!has_item)
        {
            ContainerAppendix.SetActive(false);
            UIEventListener.Get(btnClose.gameObject).onClick = OnClose;
            btnClose.GetComponentInChildren<UILabel>().text = DataSet.text("ui_close");
        }
        else
        {
            UIEventListener.Get(btnClose.gameObject).onClick = OnGetItem;
            btnClose.GetComponentInChildren<UILabel>().text = DataSet.text("ui_get");
        }
    }


    public static UIPanelMail Instance;


    void OnDestroy()
    {
        Instance = null;
    }

    public static UIPanelMail Open(GameMail mail)
    {
        if (Instance)
            return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[EUIType.PanelMailContext].gameObject).GetComponent<UIPanelMail>();
        Instance.InitCreate(mail);
        return Instance;
    }

    public static void Close()
    {
        if (Instance)
        {
            GameObject.Destroy(Instance.gameObject);
            Instance = null;
        }
    }
}
