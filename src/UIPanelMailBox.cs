/*
 * Lists the local player's mails as clickable rows and lets the player request all of them at
 * once. Open creates the panel once, and InitCreate builds one row per mail and registers this
 * panel's handlers on the mailbox, so mailbox events update the rows while it is open. Close
 * clears those handlers before destroying the panel. Start pushes the main panel's position, which
 * OnDestroy pops. Clicking a row opens that mail in UIPanelMail.
 */
using UnityEngine;

public class UIPanelMailBox : MonoBehaviour {
    public Transform ItemRoot;
    public  UIMailItem itemPrefab;
    public GameObject btnClose;
    public UIImageButton getall;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(btnClose).onClick = OnClose;
        UIEventListener.Get(getall.gameObject).onClick = OnGetAll;

        // Paired with the PopPosition call in OnDestroy.
        UIMainPanelMove.Instance.PushPosition();

        int count = GamePlayer.LocalPlayer.MailBox.mails.Count;
        if (count == 0)
        {
            getall.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnClose(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Sends one read request per mail in the list, in list order, and then hides the button. With
    /// no mail it shows a dialog instead and sends nothing.
    /// </summary>
    public void OnGetAll(GameObject go)
    {
        int count = GamePlayer.LocalPlayer.MailBox.mails.Count;
        if (count == 0)
        {
            UIDialog.Open(DataSet.text("ui_no_mial"));
            return;
        }
        for(int i = 0; i < count; i++)
        {
            GameMailBox.Msg_c2s_ReadMail msg = new GameMailBox.Msg_c2s_ReadMail();
            msg.id = GamePlayer.LocalPlayer.MailBox.mails[i].GetID();
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.MailBox.GetID(), (int)GameMailBox.MsgType.eMT_c2s_ReadMail, msg);
        }
        getall.gameObject.SetActive(false);
    }

    public void InitCreate()
    {
        for (int i = 0; i < GamePlayer.LocalPlayer.MailBox.mails.Count; ++i)
        {
            var Item = NGUITools.AddChild(ItemRoot.gameObject, itemPrefab.gameObject).GetComponent<UIMailItem>();
            Item.Init(GamePlayer.LocalPlayer.MailBox.mails[i]);
            // Rows are stacked downward 160 units apart, starting at y 270, so the third mail (i =
            // 2) sits at y -50.
            Item.transform.localPosition = new Vector3(0, 270 - i * 160, 0);
            UIEventListener.Get(Item.gameObject).onClick = OnOpenMail;
        }

        // The handlers are assigned rather than added, so they replace any earlier subscribers to
        // these mailbox callbacks.
        GamePlayer.LocalPlayer.MailBox.onAddMail = OnAddMail;
        GamePlayer.LocalPlayer.MailBox.onRemoveMail = OnRemoveMail;
        GamePlayer.LocalPlayer.MailBox.onReadMail = OnReadMail;
    }

    public void OnOpenMail(GameObject go)
    {
        UIMailItem mi = go.GetComponent<UIMailItem>();
        UIPanelMail.Open(mi.gameMail);
    }

    public void OnAddMail(GameMail mail)
    {
    }

    /// <summary>
    /// Destroys every row bound to the removed mail, compared by reference, and asks the grid to
    /// lay itself out again on its next update.
    /// </summary>
    public void OnRemoveMail(GameMail mail)
    {
        UIMailItem[] items = ItemRoot.transform.GetComponentsInChildren<UIMailItem>();
        for (int i = 0; i < items.Length; ++i)
        {
            if (items[i].gameMail == mail)
            {
                Destroy(items[i].gameObject);
            }
        }
        ItemRoot.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Re-runs Init on the matching rows so they redraw from the updated mail.
    /// </summary>
    void OnReadMail(GameMail mail)
    {
        UIMailItem[] items = ItemRoot.transform.GetComponentsInChildren<UIMailItem>();
        for (int i = 0; i < items.Length; ++i)
        {
            if (items[i].gameMail == mail)
            {
                items[i].Init(mail);
            }
        }
    }

    public static UIPanelMailBox Instance;


    void OnDestroy()
    {
        Instance = null;
        if (UIMainPanelMove.Instance != null)
            UIMainPanelMove.Instance.PopPosition();
    }

    public static UIPanelMailBox Open()
    {
        if (Instance)
            return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[EUIType.PanelMailBox].gameObject).GetComponent<UIPanelMailBox>();
        Instance.InitCreate();
        return Instance;
    }

    /// <summary>
    /// Clears the three mailbox callbacks before destroying the panel so that later mailbox events
    /// do not call into it, then has MainTable refresh its email display.
    /// </summary>
    public static void Close()
    {
        if(Instance != null)
        {
            GamePlayer.LocalPlayer.MailBox.onAddMail = null;
            GamePlayer.LocalPlayer.MailBox.onRemoveMail = null;
            GamePlayer.LocalPlayer.MailBox.onReadMail = null;
            Destroy(Instance.gameObject);
            Instance = null;
            if (MainTable.Instance != null)
            {
                MainTable.Instance.RefreshEmail();
            }
        }
    }
}
