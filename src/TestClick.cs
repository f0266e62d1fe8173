using UnityEngine;

public class TestClick : MonoBehaviour {	
	
	public UIImageButton btn;
	// Use this for initialization
	void Start () {
	
		// Any click on the button opens a plain dialog.
		UIEventListener.Get(btn.gameObject).onClick = OnClickBtn;
	}
	
	void OnClickBtn(GameObject go)
	{
		UIDialog.Open("Clicked");
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
