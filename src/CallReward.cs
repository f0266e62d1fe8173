/*
 * Fills one reward entry by showing the slot for its reward type, and returns the entry's width so
 * the caller can place the next one.
 */
using UnityEngine;

public class CallReward : MonoBehaviour {

    public GameObject[] award;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// awardtype picks one of the three slots cleared first. Types 1 and 2 load icon, and type 1
    /// replaces the count label with the ui_star_1 text. The result is the slot's sprite width plus
    /// its label width.
    /// </summary>
    public float AwardInfo(int awardtype,int num,string icon)
    {
        award[0].SetActive(false);
        award[1].SetActive(false);
        award[2].SetActive(false);

        award[awardtype].SetActive(true);

        if (awardtype == 2)
        {
            award[awardtype].GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(icon);
        }

        award[awardtype].transform.Find("Label").GetComponent<UILabel>().text = string.Format("X{0}", num);

        if (awardtype == 1)
        {
            award[awardtype].GetComponent<UITexture>().mainTexture = ResourceManager.LoadIcon(icon);
            award[awardtype].transform.Find("Label").GetComponent<UILabel>().text = string.Format(DataSet.text("ui_star_1"), num);
        }

        float imagex=award[awardtype].GetComponent<UISprite>().localSize.x;
        float labelx= award[awardtype].transform.Find("Label").GetComponent<UILabel>().localSize.x;

        return imagex + labelx;
    }
}
