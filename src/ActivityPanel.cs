using UnityEngine;

public class ActivityPanel : MonoBehaviour {


	public GameObject father;
	public NationalDay nationalday;
	public GameObject son;

	// Use this for initialization
	void Start () {
		// Spawns the holiday event view under father. The returned component is not kept.
		NationalDay act = NGUITools.AddChild(father,nationalday.gameObject).GetComponent<NationalDay>();		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
