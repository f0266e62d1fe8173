/*
 * Lets a player reset the password of an account through its bound security question. Init stores
 * the account. The Start coroutine then asks the master server for the question and closes the
 * panel if none comes back. OnOK checks the inputs and runs ChangePassword, which sends account,
 * new password and answer and shows the server's reply in a dialog. Open and Close manage the
 * single instance, and closing reopens the create-account panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIPanelChangePassword : MonoBehaviour {
	
	public UILabel labelQuestion;

	public UIInput inputAnswer;

	public UIInput inputNewpassword;

	public UIImageButton btnOK;

	public UIImageButton btnClose;
	
	public static UIPanelChangePassword Instance;

	/// <summary>
	/// Must be set through Init before Start runs; a null value is sent as an empty name.
	/// </summary>
	private string account;

	public void Init(string account){
		this.account = account;
	}
	
	private IEnumerator Start () {
		UIEventListener.Get(btnOK.gameObject).onClick = this.OnOK;
		UIEventListener.Get(btnClose.gameObject).onClick = this.OnClose;

        Engine.ShowWaitingUI();
		string url = Engine.Instance.masterAddress + "/GetBindQuestion?name=" + WWW.EscapeURL(account ?? "");
		using (WWW www = new WWW(url)) {
			yield return www;
            // On a transport error the coroutine ends here, so the empty-question check below is
            // skipped and the panel stays open.
            if (! string.IsNullOrEmpty(www.error))
            {
				Debug.LogWarning("GetBindQuestion Failed " + www.error);
				Engine.HideWaitingUI();
				yield break;
			}
			GetBindQuestionResult rst = Util.ToObject<GetBindQuestionResult>(www.text);
            if (string.IsNullOrEmpty(rst.error))
            {
				this.labelQuestion.text = rst.question;
            }
		    else
            {
				UIDialog.Open(DataSet.GetErrorString(rst.error));
            }
		}
        Engine.HideWaitingUI();
		// An empty question, whether from a server error or because none is bound, closes this
		// panel and returns to create-account.
		if (this.labelQuestion.text.Length == 0)
        {
			UIDialog.Open(DataSet.text("ui_no_bound"), null, null);
			OnClose(null);
		}
	}

	private IEnumerator ChangePassword () {
        Engine.ShowWaitingUI();
		string url = Engine.Instance.masterAddress + "/ChangePassword?name=" + WWW.EscapeURL(account ?? "") + "&password=" + WWW.EscapeURL(inputNewpassword.value ?? "") + "&answer=" + WWW.EscapeURL(inputAnswer.value ?? "");
		using (WWW www = new WWW(url)) {
			yield return www;
            if (! string.IsNullOrEmpty(www.error))
            {
				Debug.LogWarning("ChangePassword Failed " + www.error);
				Engine.HideWaitingUI();
				yield break;
			}
			ChangePasswordResult rst = Util.ToObject<ChangePasswordResult>(www.text);
            if ( ! string.IsNullOrEmpty(rst.error))
            {
				UIDialog.Open(DataSet.GetErrorString(rst.error));
			}
		    else
            {
				UIDialog.Open(DataSet.text("ui_change_success"));
			}
		}
        Engine.HideWaitingUI();
	}

	private void OnOK(GameObject go)
    {
		if (this.inputAnswer.value.Length == 0){
			UIDialog.Open(DataSet.text("ui_input_answer"), null, null);
			return;
		}
		// The new password must have at least six characters.
		if (this.inputNewpassword.value.Length < 6){
			UIDialog.Open(DataSet.text("ui_input_least_six_psw"), null, null);
			return;
		}
		StartCoroutine(this.ChangePassword());
	}

	public class GetBindQuestionResult{
		public string error;
		public string question;
	}
	
	public class ChangePasswordResult{
		public string error;
	}
	
	private void OnClose(GameObject go)
    {
        Close();
        UIPanelCreateAccount.Open();
	}
	
	private void Update()
    {
		
	}

	public static UIPanelChangePassword Open()
    {
        // Returns the existing panel if there is one; otherwise creates one from the UIManager
        // list under the UI root.
        if (Instance != null)
        {
            return Instance;
        }
		GameObject panel = UIManager.Instance.UIList[36];
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, panel).GetComponent<UIPanelChangePassword>();
        return Instance;
	}
	
	public static void Close()
    {
        if (Instance != null)
        {
            UnityEngine.Object.Destroy(Instance.gameObject);
        }
        // Instance is cleared, so the next Open creates a fresh panel.
        Instance = null;
	}
}
