/*
 * Fills a player detail bubble with portrait, name, VIP, power, level and a five-slot card group.
 * The data comes from either a friend record or a world damage entry. BubbleInfo picks the source
 * and hands its card array to GroupInfo. GroupInfo first hides every star, then for each slot
 * shows the star object matching the card's star count and fills the card frame through
 * RobotSetShow and QualityColor.
 */
using UnityEngine;

public class DetailBubble : MonoBehaviour {
    public UITexture playerimage;
    public UILabel playername;
    public BitmapFont vip;
    public BitmapFont fc;
    public BitmapFont lv;
    public UISprite[] kuang;
    public GameObject[] stars1;
    public GameObject[] stars2;
    public GameObject[] stars3;
    public GameObject[] stars4;
    public GameObject[] stars5;
    public UITexture[] image;
    public BitmapFont[] showlevel;
    public UIButton closebtn;
	// Use this for initialization
	void Start () {
        // The close button gets a handler only when the world boss or relics screen is open;
        // elsewhere clicking it does nothing from this script.
        if (UIWorldBoss.Instance != null || UIRelics.Instance != null) { 
			UIEventListener.Get(closebtn.gameObject).onClick=OnCls; 
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnCls(GameObject go) { gameObject.SetActive(false); }
    public void BubbleInfo()
    {

    }
    public void BubbleInfo(GameFriendMgr.Friend fri, GameWorld.PlayerDamageInfo pdi)
    {
        // With both sources null, every field is reset and all card slots are emptied. When both
        // are given, the friend is used because its branch returns first.
        if (fri == null && pdi == null)
        {
            playerimage.mainTexture = ResourceManager.LoadIcon(string.Empty);
            playername.text = string.Empty;
            vip.number = 0;
            fc.number = 0;
            lv.number = 0;
            GroupInfo(null);
            return;
        }
        if (fri != null)
        {
            playerimage.mainTexture = ResourceManager.LoadIcon(fri.player.icon);
            playername.text = fri.player.name;
            vip.number = fri.player.vipLevel;
            fc.number = fri.fc();
            lv.number = fri.player.level;
            GroupInfo(fri.cards);
            return;
        }
        if (pdi != null)
        {
            playerimage.mainTexture = ResourceManager.LoadIcon(pdi.player.icon);
            playername.text = pdi.player.name;
            vip.number = pdi.player.vipLevel;
            fc.number = pdi.fc();
            lv.number = pdi.player.level;
            GroupInfo(pdi.cards);
            return;
        }
        
        
       
    }
    /// <summary>
    /// p needs at least five entries. Slot n turns on element star-1 of its own stars array, so a
    /// 3-star card shows index 2. Star counts must lie from 1 to 10, the range SetAllStarHide
    /// resets.
    /// </summary>
    public void GroupInfo(CardInfo[] p)
    {
        SetAllStarHide();
        if (p == null) { return; }
        if (p[0] != null) { stars1[p[0].star - 1].SetActive(true); }
        if (p[1] != null) { stars2[p[1].star - 1].SetActive(true); }
        if (p[2] != null) { stars3[p[2].star - 1].SetActive(true); }
        if (p[3] != null) { stars4[p[3].star - 1].SetActive(true); }
        if (p[4] != null) { stars5[p[4].star - 1].SetActive(true); }
        RobotSetShow(0, p[0]);
        RobotSetShow(1, p[1]);
        RobotSetShow(2, p[2]);
        RobotSetShow(3, p[3]);
        RobotSetShow(4, p[4]);
    }
    public void SetAllStarHide()
    {
        // Each of the five star arrays must hold at least ten entries.
        for (var i = 0; i < 10; i++)
        {
            stars1[i].SetActive(false); stars2[i].SetActive(false); stars3[i].SetActive(false); stars4[i].SetActive(false); stars5[i].SetActive(false);
        }
    }

    /// <summary>
    /// An empty slot hides its frame, clears its picture and shows level 0, so nothing from a
    /// previously shown player is left in that slot.
    /// </summary>
    public void RobotSetShow(int position, CardInfo gc)
    {
        if (gc != null)
        {
            kuang[position].gameObject.SetActive(true);
            image[position].mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(gc.baseId).icon1);
            QualityColor(position, gc);
            showlevel[position].number = gc.level;
        }
        else
        {
            kuang[position].gameObject.SetActive(false);
            image[position].mainTexture = null;
            QualityColor(position, gc);
            showlevel[position].number = 0;
        }
    }
    public void QualityColor(int pos, CardInfo gc)
    {
        if (gc == null)
        {
            kuang[pos].color = new Vector4(255, 255, 255, 1);
            return;
        }
        int quality = DataSet.GetCard(gc.baseId).quality;
        kuang[pos].color = Util.quality_color(quality);
    }
}
