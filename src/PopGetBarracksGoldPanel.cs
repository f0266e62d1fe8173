/*
 * Popup showing the union gold paid for helping and for guarding; a click anywhere on it closes
 * it.
 */
using UnityEngine;

/// <summary>
/// 玩家个人在联盟的工资领取
/// </summary>
public class PopGetBarracksGoldPanel : MonoBehaviour 
{
    public UILabel helpgetgold;
    public UILabel guardgetgold;

	void Start() 
	{
        UIEventListener.Get(this.gameObject).onClick = OnClose;
	}

    void Update() 
	{
	
	}

    public void OnClose(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    public void GetGoldInfo(GameUnion.MercenaryInfo m)
    {
        // A null info leaves both labels showing their previous values.
        if (m != null)
        {
            helpgetgold.text = string.Format("{0}", m.attacker_money);
            guardgetgold.text = string.Format("{0}", m.defenser_money);
        }
    }
}
