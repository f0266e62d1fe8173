/*
 * Shows one arena member's details and builds a scrolling ranking list. ShowRankDetail writes the
 * member's header stats and calls GroupInfo to draw five card slots, each with a star row, icon,
 * level and quality-colored frame. CreateRanklist adds one son row under father for each non-null
 * entry of UIJJC.Instance.rank and keeps it in RankObj. OnCls destroys those rows, clears the list
 * and hides the panel.
 */
using UnityEngine;
using System.Collections;

public class PopRankPanel : MonoBehaviour {
    public GameObject father;
    public GameObject son;
    public GameObject bubbleshow;

    public UITexture playerimage;
    public UILabel playername;//玩家名称
    public BitmapFont playerlevel;
    public UILabel playerunion;
    public BitmapFont playerrank;
    public BitmapFont playervictory;
    public BitmapFont playerpower;
    public UISprite[] kuang;//品质
    public GameObject[] stars1;
    public GameObject[] stars2;
    public GameObject[] stars3;
    public GameObject[] stars4;
    public GameObject[] stars5;

    public UITexture[] image;
    public BitmapFont[] showlevel;

    public UIImageButton clsbtng;
    /// <summary>
    /// Holds the CallRank rows made by CreateRanklist so that OnCls can destroy them.
    /// </summary>
    public ArrayList RankObj = new ArrayList();

	void Start () {
		UIEventListener.Get(clsbtng.gameObject).onClick = Ongcs;
    }
	
	void Update () {

	}

     // 根据gm显示成员信息
    public void ShowRankDetail(ArenaMemberInfo gam) {
        playerimage.mainTexture=ResourceManager.LoadIcon(gam.icon);
        playername.text = gam.name;
        playerlevel.number =gam.level;
        // The union label is always cleared here.
        playerunion.text = string.Empty;
        playerrank.number = gam.rank;
        playervictory.number =gam.winCount;
        playerpower.number = gam.fc();
        GroupInfo(gam);
    }

    public void SetAllStarHide(){
        for (int k = 0; k < 5; k++) {
            stars1[k].SetActive(false);
            stars2[k].SetActive(false);
            stars3[k].SetActive(false);
            stars4[k].SetActive(false);
            stars5[k].SetActive(false);
        }      
    }

    public void GroupInfo(ArenaMemberInfo gam) {
        SetAllStarHide();
        // star is 1-based, so a card with star 5 lights index 4 of its slot's star array.
        if(gam.cards[0]!=null)
        stars1[gam.cards[0].star - 1].SetActive(true);
    if(gam.cards[1]!=null)
        stars2[gam.cards[1].star - 1].SetActive(true);
         if( gam.cards[2]!=null)
        stars3[gam.cards[2].star - 1].SetActive(true);
        if(gam.cards[3]!=null)
        stars4[gam.cards[3].star - 1].SetActive(true);
         if(gam.cards[4]!=null)
        stars5[gam.cards[4].star - 1].SetActive(true);
        RobotSetShow(0, gam);
        RobotSetShow(1, gam);
        RobotSetShow(2, gam);
        RobotSetShow(3, gam);
        RobotSetShow(4, gam);

    }

    /// <summary>
    /// The frame is colored in both branches, so an empty slot still gets the fixed empty color.
    /// </summary>
    public void RobotSetShow(int position, ArenaMemberInfo gam) {
        if (gam.cards[position] != null) {
            kuang[position].gameObject.SetActive(true);
            image[position].mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(gam.cards[position].baseId).icon1);
            QualityColor(position, gam);
            showlevel[position].number = gam.cards[position].level;
        }else{
            kuang[position].gameObject.SetActive(false);
            image[position].mainTexture = null;
            QualityColor(position, gam);
            showlevel[position].number = 0;
        }
    }

   public void QualityColor(int pos,ArenaMemberInfo gam){
     if (gam.cards[pos] == null) {
            kuang[pos].color=new Vector4 (255f,255f,255f,1);
    	}else{
            kuang[pos].color=Util.quality_color(DataSet.GetCard(gam.cards[pos].baseId).quality);
    	}	
   }

    /// <summary>
    /// Hides only the bubble, not the panel or its rows.
    /// </summary>
    public void Ongcs(GameObject go)
    {
        bubbleshow.gameObject.SetActive(false);
    }
    public void OnCls()
    {
        // Rows are destroyed before the list is cleared; without OnCls, a second CreateRanklist
        // call would add rows on top of the old ones.
        if (RankObj.Count != 0)
        {
            for (int k = 0; k < RankObj.Count; k++)
            {
                CallRank s = RankObj[k] as CallRank;
                Destroy(s.gameObject);
            }
            RankObj.Clear();
        }
        this.gameObject.SetActive(false);
        
    }

    public void CreateRanklist()
    {
        //底下编辑器的弹性物体用于弹性效果
        father.gameObject.AddMissingComponent<SpringPanel>().target = new Vector3(0f, -25f, 0f);
        // AddMissingComponent returns the existing SpringPanel when one is present, so both lines
        // set up the same spring toward y -25.
        father.gameObject.AddMissingComponent<SpringPanel>().enabled = true;

        int l = UIJJC.Instance.rank.Length;
        Debug.Log(l);
        for (int i = 0; i < l; i++)
        {
            if (UIJJC.Instance.rank[i] != null)
            {
                CallRank go = NGUITools.AddChild(father, son).GetComponent<CallRank>();
                // Rows are spaced 100 units apart from y 150: i = 0 sits at 150 and i = 3 at -150,
                // and a null entry leaves its gap.
                go.transform.localPosition = new Vector3(0, 150 - (100 * i), 0);
                // The shown index is 1-based, and it keeps the array position even when earlier
                // entries were skipped.
                go.index = i + 1;
                ArenaMemberInfo info = UIJJC.Instance.rank[i];
                go.RankInfo(info);
                RankObj.Add(go);
            }
        }
    }
}
