/*
 * GM panel that shows the local player's name, a growing message log and two buttons that reveal
 * send-mail and send-message sub-panels. Open builds it once from a Resources prefab. Closing it
 * destroys the panel and returns to MainTable.
 */
using UnityEngine;

public class UIPanelGM : MonoBehaviour
{

    public static UIPanelGM Instance;

    public UIImageButton btnClose;
    public UILabel labelName;
    public UIImageButton btnSendMail;
    public UIImageButton btnSendMsg;

    public UILabel labelMsg;
        
    public GameObject gbSendMail;
    public GameObject gbSendMsg;

    void Start()
    {
        UIEventListener.Get(btnSendMail.gameObject).onClick = OnBtnSendMail;
        UIEventListener.Get(btnSendMsg.gameObject).onClick = OnBtnSendMsg;

        UIEventListener.Get(btnClose.gameObject).onClick = OnClose;

        labelName.text = GamePlayer.LocalPlayer.name;
    }

    /// <summary>
    /// Each message is added on a new line; earlier messages stay in the label for as long as the
    /// panel exists.
    /// </summary>
    public void AddCmdMsg(string msg)
    {
        labelMsg.text += "\n" + msg;
    }

    void OnClose(GameObject go)
    {
        Close();
        // Close runs first, so MainTable opens after the GM panel and its Instance are cleared.
        MainTable.Open ();
    }

    void OnBtnSendMail(GameObject go)
    {
        gbSendMail.SetActive(true);
    }

    void OnBtnSendMsg(GameObject go)
    {
        gbSendMsg.SetActive(true);
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        Instance = null;
    }

    public static UIPanelGM Open()
    {
        if (Instance != null)
            return Instance;
        // The prefab is loaded from Resources by name rather than taken from UIManager.UIList.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load<GameObject>("UIPanelGM")).GetComponent<UIPanelGM>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
            return;
        Destroy(Instance.gameObject);
        Instance = null;
    }
}
