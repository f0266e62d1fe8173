/*
 * Shows one floor entry from a config_wk record. It shows the first same-level friend's icon, or
 * the notip placeholder when UIRelics reports no friend at that level, then the reward item icon
 * and the floor label. Clicking hands the stored record back to UIRelics.
 */
using UnityEngine;

public class CallFloor : MonoBehaviour {
	
	public UITexture firstplayer;
	public UITexture reward;

	public UILabel floornum;

	//第一个出现的位置
	public GameObject notip;
	public GameObject obj1;
	public GameObject obj2;

	config_wk flo;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	public void FloorInfo(config_wk f)
	{
		// Kept so that OnClick can pass the same record back to UIRelics later.
		flo = f;
		if (UIRelics.Instance.SameLevelFriend(f.level).Count!=0)
		{
			firstplayer.gameObject.SetActive(true);
			notip.SetActive(false);
			firstplayer.mainTexture = ResourceManager.LoadIcon(UIRelics.Instance.SameLevelFriend(f.level)[0].player.icon);
		}
		else
		{
			firstplayer.gameObject.SetActive(false);
			notip.SetActive(true);
		}
		reward.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(f.item_id).icon);
		floornum.text =  string.Format(DataSet.text("ui_floor_1"),f.level);
	}

	void OnClick()
	{
		UIRelics.Instance.FloorInfo(flo);
	}

}
