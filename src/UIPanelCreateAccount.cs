/*
 * Login panel that takes an account and password, or a guest identity, copies them into Login's
 * static fields and calls Login.LoginToServer. Start wires the buttons and restores the saved user
 * name, password and guest name from Engine.Setting. OnDestroy writes those values back, keeping
 * the credentials only when the save toggle is on. Open and Close keep at most one panel alive
 * through the static Instance.
 */
using UnityEngine;
using System;

public class UIPanelCreateAccount : MonoBehaviour
{
	public static UIPanelCreateAccount Instance;

	public static bool log_out;

	public UIInput account;
	public UIInput password;
	public UIImageButton btnOK;
    public UIToggle save;
    public UIImageButton btnVisitor;
    public GameObject goForgetPassword;
    public UIImageButton backbtn;

    /// <summary>
    /// Guest identity sent with every login attempt. It reuses the value from settings so the
    /// device keeps the same guest name; otherwise Start makes a fresh GUID string.
    /// </summary>
    private string visitor_name;
	void Awake()
	{
       
	}

	// Use this for initialization
	void Start()
	{
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(goForgetPassword).onClick = OnForgetPassword;
		UIEventListener.Get(btnOK.gameObject).onClick = OnBtnClick;
		UIEventListener.Get(btnVisitor.gameObject).onClick = OnBtnVisitor;

        if (string.IsNullOrEmpty(Engine.Setting.visitor_name))
        {
            visitor_name = System.Guid.NewGuid().ToString();
        }
        else
        {
            visitor_name = Engine.Setting.visitor_name;
        }

        // The password is restored only when a user name was saved, because OnDestroy always
        // stores or clears the two together.
        if (!string.IsNullOrEmpty(Engine.Setting.user_name)) {
            account.value = Engine.Setting.user_name;
            password.value = Engine.Setting.user_psw;
        }
	}

	// Update is called once per frame
	void Update()
	{

	}

    void OnBack(GameObject go)
    {
        UIPanelCreateAccount.Close();
        Login.Open();
        // Reactivates a fixed UIList entry along with the login panel.
        UIManager.Instance.UIList[37].gameObject.SetActive(true);
    }

    void OnForgetPassword(GameObject go)
    {
        // An empty account stops here with a dialog, because the change-password panel is started
        // with the account text.
        if (account.value.Length == 0)
        {
            UIDialog.Open(DataSet.text("ui_empty_account"), null, null);
            return;
        }
        UIPanelCreateAccount.Close();
        UIPanelChangePassword.Open().Init(account.value);
    }

	void OnBtnClick(GameObject go)
	{
		// Both fields need at least six characters. For example, "abc12" (5 characters) is
		// rejected before anything is sent.
		if (account.value.Length < 6 || password.value.Length < 6) {
		    UIDialog.Open(DataSet.text("ui_input_least_six_acct_psw"), null, null);
			return;
		}
		
		Debug.Log("account " + account.value);

        Login.last_account = account.value;
        Login.last_password = password.value;
        Login.visitor = false;
        Login.visitor_name = visitor_name;
        Login.relogin = false;
        Login.LoginToServer();
	}

	void OnBtnVisitor(GameObject go) {
        // Guest login blanks the credentials, so LoginToServer has only the visitor flag and
        // visitor_name to work with.
        Login.last_account = string.Empty;
        Login.last_password = string.Empty;
        Login.visitor = true;
        Login.visitor_name = visitor_name;
        Login.relogin = false;
        Login.LoginToServer();
	}

	void OnDestroy()
	{
        // visitor_name is saved in both branches, so the guest identity survives even when the
        // credentials are not kept.
        if (save.value)
        {
            Engine.Setting.user_name = account.value;
            Engine.Setting.user_psw = password.value;
            Engine.Setting.visitor_name = visitor_name;
            Engine.SaveUserSetting();
        }
        else {
            Engine.Setting.user_name = string.Empty;
            Engine.Setting.user_psw = string.Empty;
            Engine.Setting.visitor_name = visitor_name;
            Engine.SaveUserSetting();
        }
		// Reset here as well as in Close, because the panel can also be destroyed without going
		// through Close.
		Instance = null;
	}

	public static UIPanelCreateAccount Open()
	{
		if (Instance != null)
			return Instance;

		// The panel prefab is UIList entry 1, added as a child of the UI root.
		Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[1]).GetComponent<UIPanelCreateAccount>();
		return Instance;
	}

	public static void Close()
	{
		if (Instance != null) {
			Destroy(Instance.gameObject);
			Instance = null;
		}
	}
}
