/*
 * Shows one handbook entry. HandInfo stores the card id, tints the frame by the card's quality and
 * loads its icon. It then lights the gained mark if any card in the local player's package has the
 * same ssId as the entry. Clicking the entry opens the handbook detail panel for the stored id.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;

/*
 * 图鉴
 * 
 * */
public class CallHandBook : MonoBehaviour {

    public UISprite kuang;
    public UITexture image;
    public int c_id;//为点击事件传递卡方id
    public UISprite gained_mark;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

    public void HandInfo(int id)
    {
        // The mark is reset first so a reused entry does not keep the previous card's state.
        gained_mark.gameObject.SetActive(false);

        c_id = id;
        kuang.color = Util.quality_color(DataSet.GetCard(id).quality);
        image.mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(id).icon1);

        int ssid = DataSet.GetCard(c_id).ssId;

        //玩家卡组中卡牌的ssid与图鉴的ssid逐个校对，如果发现有一样的，那么图鉴中获得的标志点亮。

        for (int i = 0; i < GamePlayer.LocalPlayer.Package.cards.Count; i++)
        {

            GameCard tcard = GamePlayer.LocalPlayer.Package.cards[i];


            if (DataSet.GetCard(tcard.baseId).ssId == ssid)
            {
                gained_mark.gameObject.SetActive(true);
                    
            }

           
        }

       
    }


    private void OnClick()
    {

        HandBookDetailPanel.Open(c_id);

    }
}
