using UnityEngine;

public class LoginQQ : MonoBehaviour {
	public UIImageButton loginQQ;
	public UIImageButton loginWX;

	public UIImageButton shareQQZone;
	public UIImageButton shareQQSession;
	public UIImageButton shareWXTimeline;
	public UIImageButton shareWXSession;
	
	public UIImageButton btnPay;
	// Use this for initialization
	void Start () {
		UIEventListener.Get (loginQQ.gameObject).onClick = OnLogin;
	}
	
	void OnLogin(GameObject go){
		SDK.SDKLogin();
	}
	/// <summary>
	/// Quits only when the dialog returns the localized "ok" text.
	/// </summary>
	void OnQuit(string msg){
		if (msg == DataSet.text("ui_ok")) {
			Application.Quit();
		}
	}
	void Update(){
		// GetKeyDown fires once per press, so holding Escape calls Open only once.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			UIDialog.Open (DataSet.text("ui_quit_q"), new string[]{ DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnQuit);
		}
	}
}
