/*
 * Holds two NGUI behaviours: CallVRank, whose methods all have empty bodies, and
 * PopVFightRewardPanel, a reward popup. RewardInfo fills the item icon and the "X{n}" count
 * labels, and the confirm button's click handler clears them and hides the popup.
 */
using UnityEngine;

public class CallVRank : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void VRankInfo()
    {

    }
}

public class PopVFightRewardPanel : MonoBehaviour
{
    public UITexture item;
    public UILabel itemnum;
    public UILabel goldnum;
    public UILabel vcoinnum;

    public GameObject vcoinobj;
    public UIImageButton confirmbtn;
	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    /// <summary>
    /// Clears every field before hiding, so a reused popup shows nothing from the last reward until
    /// RewardInfo runs again.
    /// </summary>
    public void OnConfirm(GameObject go)
    {
        item.mainTexture = null;
        itemnum.text = string.Empty;
        goldnum.text = string.Empty;
        vcoinnum.text = string.Empty;
        gameObject.SetActive(false);
        
    }


    public void RewardInfo(string it, int itnum, int gold, int vcoin)
    {
        item.mainTexture = ResourceManager.LoadIcon(it);
        itemnum.text = string.Format("X{0}", itnum);
        goldnum.text = string.Format("X{0}", gold);
        vcoinnum.text = string.Format("X{0}", vcoin);

        // Only the vcoin row depends on its value. For example, RewardInfo(icon, 2, 500, 0) shows
        // X2 and X500 and hides vcoinobj.
        vcoinobj.SetActive(vcoin != 0);



    }
}
