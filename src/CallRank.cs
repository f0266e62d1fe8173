/*
 * Draws one row of the arena ranking, where index is the 1-based rank. Ranknum picks a medal
 * sprite for ranks 1 to 3 and a bitmap number from rank 4 up. The group view button looks up the
 * row's member in UIJJC.Instance.rank by that same rank.
 */
using UnityEngine;

public class CallRank : MonoBehaviour {
    public UISprite rank123;
    public BitmapFont rankup4;
    public UITexture playerimage;
    public UILabel playername;
    public BitmapFont playerlevel;
    public UILabel playerunion;
    public UIImageButton groupviewbtn;
    public int index;
	// Use this for initialization
	void Start () {
	UIEventListener.Get(groupviewbtn.gameObject).onClick=OnGroupView; 
	}
	
	// Update is called once per frame
	void Update () {
	
	}
   public void OnGroupView(GameObject go)
   {
       UIJJC.Instance.poprankpanel.bubbleshow.SetActive(true);
       // The list is 0-based, so rank 1 reads element 0. index must be set before the button is
       // clicked.
       ArenaMemberInfo gm=UIJJC.Instance.rank[index - 1];
       UIJJC.Instance.poprankpanel.ShowRankDetail(gm);
   }
    public void RankInfo(ArenaMemberInfo gam)
    {
        Ranknum();
        playerimage.mainTexture = ResourceManager.LoadIcon(gam.icon);
        playername.text = gam.name;
        playerlevel.number = gam.level;
        // The union label is always cleared, and nothing from gam is used for it.
        playerunion.text = string.Empty;
    }
    public void Ranknum()
    {
        int rank = index;
        if (rank < 4)
        {
            rank123.gameObject.SetActive(true);
            rankup4.gameObject.SetActive(false);
            if (rank == 1) { rank123.spriteName = "16竞技场_第一名"; }
            if (rank == 2) { rank123.spriteName = "16竞技场_第二名"; }
            if (rank == 3) { rank123.spriteName = "16竞技场_第三名"; }
        }
        else
        {
            rank123.gameObject.SetActive(false);
            rankup4.gameObject.SetActive(true);
            rankup4.number = index;
        }        
    }
}
