/*
 * Shows one reward card on the first top-up panel: CardInfo resolves a task id to its card for the
 * icon and quality colour, and OnClick makes this slot's index the panel's selection.
 */
using UnityEngine;
public class CallFirstTopUpCard : MonoBehaviour {
	public GameObject getmark;
	public UITexture image;
	public UISprite quarity;
	public int index;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void CardInfo(int id,bool got)
	{
		
		getmark.SetActive(got);

		image.mainTexture=ResourceManager.LoadIcon(DataSet.GetCard(DataSet.GetTask(id).cardId).icon1);
		quarity.color=Util.quality_color(DataSet.GetCard(DataSet.GetTask(id).cardId).quality);
		
	}
	public void OnClick()
	{
		UIFirstTopUpPanel.Instance.selectrobot=index;
		UIFirstTopUpPanel.Instance.DifRobotInfo(index);
	}
}
