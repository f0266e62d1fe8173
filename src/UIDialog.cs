/*
 * Shows a single modal dialog with a text, zero to three buttons and an optional countdown,
 * reached through the static Open and Close methods. Open reuses the live Instance or instantiates
 * the Resources prefab "Dialog", then Init swaps out the old buttons and calls CreateButtons,
 * which lays out new ones by count. A button click passes that button's caption to the caller's
 * callback and closes the dialog. Setting the static counterstart from outside makes Update count
 * down from five seconds, unpause the GameMap and close the dialog.
 */
using UnityEngine;

public class UIDialog : MonoBehaviour
{
    public delegate void BtnClick(string name);

    public UIButton btnRedPrefabs;          //红按钮
    public UIButton btnGreenPrefabs;        //绿按钮
    public UIButton btnclose;               //关闭按钮
    public UILabel counter;                 //倒计时器
    public UIWidget btnRoot;                //按钮根对象
    public UILabel labelText;               //文本
    /// <summary>
    /// Set on every Init; OnClickButton calls it with the clicked button's label text.
    /// </summary>
    private BtnClick onBtnClick;            //按钮回调

    public static UIDialog Instance;
    public float offset = 100;
    float time = 5;
    /// <summary>
    /// Static, so it is shared by every dialog; Close clears it.
    /// </summary>
    public static bool counterstart = false;

    void Start()
    {
    }

    void Update()
    {
        if (counterstart)
        {
            // The displayed value is truncated toward zero, so a remaining time of 4.7 shows "4".
            time -= Time.fixedDeltaTime;
            if (time >= 0)
            {
                counter.gameObject.SetActive(true);
                counter.text = ((int)time).ToString();
            }
            else
            {
                // Once the time drops below zero, the countdown is hidden, the map is unpaused and
                // the dialog is destroyed in one step.
                counter.gameObject.SetActive(false);
                counterstart = false;
                GameMap.Instance.pause = false;
                Close();
            }
        }
    }

    public void Init(string text, string[] btn, BtnClick click)
    {
        labelText.text = text;
        onBtnClick = click;

        // Indexing by i still reaches every child because Destroy only takes effect at the end of
        // the frame, so childCount does not shrink during the loop.
        for (int i = 0; i < btnRoot.transform.childCount; i++)
        {
            Destroy(btnRoot.transform.GetChild(i).gameObject);
        }

        CreateButtons(btn);

        // With no button list, the text is centred instead of keeping its prefab pivot.
        if (btn == null)
        {
            labelText.pivot = UIWidget.Pivot.Center;
        }
    }

    void CreateButtons(string[] btnText)
    {
        // The old screen-click handler is cleared first, so a dialog reused with buttons does not
        // also close when its background is clicked.
        UIEventListener.Get(gameObject).onClick = null;
        if (btnText == null || btnText.Length == 0)
        {
            // With no buttons, a click anywhere on the dialog closes it.
            UIEventListener.Get(gameObject).onClick = OnClickScreen;
        }
        else if (btnText.Length == 1)
        {
            UIButton btn = NGUITools.AddChild(btnRoot.gameObject, btnGreenPrefabs.gameObject).GetComponent<UIButton>();
            UILabel label = btn.GetComponentInChildren<UILabel>();
            label.text = btnText[0];

            UIEventListener.Get(btn.gameObject).onClick = OnClickButton;
            btn.transform.localPosition = Vector3.zero;
        }
        else if (btnText.Length == 2)
        {
            for (int i = 0; i < 2; i++)
            {
                UIButton btn = NGUITools.AddChild(btnRoot.gameObject, i == 0 ? btnGreenPrefabs.gameObject : btnRedPrefabs.gameObject).GetComponent<UIButton>();
                UILabel label = btn.GetComponentInChildren<UILabel>();
                label.text = btnText[i];
                UIEventListener.Get(btn.gameObject).onClick = OnClickButton;
                // The green button goes to +offset and the red one to -offset, so the default
                // offset of 100 puts them at x = 100 and x = -100.
                btn.transform.localPosition = new Vector3(offset * (i == 0 ? 1 : -1), 0, 0);
            }
            // The close button is shown only when the first caption equals the localized text for
            // that key; clicking it closes without calling the callback.
            if (btnText[0] == DataSet.text("ui_按钮_扫荡"))
            {
                btnclose.gameObject.SetActive(true);
                UIEventListener.Get(btnclose.gameObject).onClick = OnClickScreen;
            }
            else
            {
                btnclose.gameObject.SetActive(false);
            }
        }
        else if (btnText.Length == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                UIButton btn = NGUITools.AddChild(btnRoot.gameObject, i == 2 ? btnRedPrefabs.gameObject : btnGreenPrefabs.gameObject).GetComponent<UIButton>();
                UILabel label = btn.GetComponentInChildren<UILabel>();
                label.text = btnText[i];
                UIEventListener.Get(btn.gameObject).onClick = OnClickButton;
                // This spaces the three buttons at x = -125, 0 and 125, and the third one is red.
                btn.transform.localPosition = new Vector3(-125 + 125 * i, 0, 0);
            }
        }
        else
        {
            // Any other count leaves the dialog with no buttons and no screen-click handler.
            Debug.LogError("Dialog Open Param error");
        }
    }

    void OnClickButton(GameObject go)
    {
        if (onBtnClick != null)
        {
            // Callers tell buttons apart by their caption text, so two buttons with the same
            // caption cannot be told apart.
            onBtnClick(go.GetComponentInChildren<UILabel>().text);
        }

        Close();
    }
    void OnClickScreen(GameObject go)
    {
        Close();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public static UIDialog Open(string text)
    {
        return Open(text, null, null);
    }

    /// <summary>
    /// A live dialog is reinitialized in place rather than stacked, so only one dialog exists at a
    /// time.
    /// </summary>
    public static UIDialog Open(string text, string[] btn, BtnClick click)
    {
        if (Instance != null)
        {
            Debug.Log("UIDialog的Instance");
            Instance.Init(text, btn, click);
            return Instance;
        }
        GameObject dia = Resources.Load("Dialog") as GameObject;
        GameObject newDia = Instantiate(dia) as GameObject;
        newDia.transform.localPosition = Vector3.zero;
        newDia.transform.localScale = Vector3.one;

        Instance = newDia.GetComponent<UIDialog>();
        Instance.Init(text, btn, click);
        Debug.Log(Instance);

        return Instance;
    }

    public static void Close()
    {
        Debug.Log(Instance);
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }
        // Closing always stops the countdown, even when no dialog was open.
        counterstart = false;
    }
}
