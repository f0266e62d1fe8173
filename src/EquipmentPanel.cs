using UnityEngine;

public class EquipmentPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Both branches make the same call; this is the same as SetActive(b).
	/// </summary>
	public void SetAct(bool b){
		if(b)
		gameObject.SetActive(b);
		else
		gameObject.SetActive(b);
	}
	
}
