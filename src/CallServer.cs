using UnityEngine;
public class CallServer : MonoBehaviour {

	public UILabel servername;
	public int index;
	// Use this for initialization
	void Start () {



	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void ServerShow(string s)
	{
		servername.text = s;
	}

	void OnClick()
	{
		// Records the choice on the login screen, then removes the server entries, this one
		// included, and hides the list backdrop.
		Login.Instance.selectedIndex = index;
		Login.Instance.servername.text = string.Format(DataSet.text("ui_change_server_1"), servername.text);
		Login.Instance.Destroyserobj();
		Login.Instance.spritebk.SetActive(false);
	}
}
