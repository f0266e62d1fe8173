using UnityEngine;

public class UIMailAppendix : MonoBehaviour {
	
	public UITexture icon;
	public UILabel labelCount;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Shows the item's icon and the count as "x" followed by the number, for example "x3".
	/// </summary>
	public void Init(int item, int count){
		
		icon.mainTexture = ResourceManager.LoadIcon( DataSet.GetItem(item).icon );
		labelCount.text = "x" + count.ToString();
	}
}
