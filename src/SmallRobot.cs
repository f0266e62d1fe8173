/*
 * Fills one small robot slot with a quality-coloured frame, an icon, one star and a level number.
 * The data can come from a monster config id, a live card object id or CardInfo, a card config id,
 * or raw icon, star, quality and level values. Each fill path first hides all stars and then turns
 * on at most one. Clicking a filled slot asks the server to remove the mercenary at index from the
 * level stored in PopUnionFightPanel.info, unless clicks are blocked.
 */
using UnityEngine;

public class SmallRobot : MonoBehaviour
{
    public UISprite kuang;//品质框   
    public GameObject[] stars1;
    public UITexture image;//头像
    public UISprite lv;//斜的等级
    public BitmapFont showlevel;//等于数
    public GameObject mark;

    /// <summary>
    /// Slot position, sent as pos_index when the slot is clicked.
    /// </summary>
    public int index = 0;//索引

    /// <summary>
    /// Stored by the long/CardInfo overload, so OnClick can tell an empty slot (0 and null) from a
    /// filled one.
    /// </summary>
    long thisid;
    CardInfo thisinfo;

    /// <summary>
    /// Static, so setting it to 1 blocks clicks on every SmallRobot at once.
    /// </summary>
    public static int style = 0;//无法点击的样式


    void Start()
    {

	}
	
	void Update() 
	{
	}

    public void SmallRobotInfo(int id)
    {
        config_monster configdata = DataSet.GetMonster(id);
        SetAllStarHide();
        // Clears the frame, icon and level first, so a missing config leaves an empty slot.
        RobotSetShow(0, null);
        if (configdata != null)
        {
            stars1[configdata.star - 1].SetActive(true);//星级
            kuang.gameObject.SetActive(true);
            image.mainTexture = ResourceManager.LoadIcon(configdata.icon1);
            kuang.color = Util.quality_color(configdata.quality);
            showlevel.number = configdata.level;
        }
    }
    
    public void SmallRobotInfo(long lo,CardInfo p)
    {
        thisid = lo;
        thisinfo = p;

        SetAllStarHide();
        RobotSetShow(lo, p);
        // A nonzero object id takes precedence, and p is used only when lo is 0. With both empty,
        // only the cleared look from RobotSetShow remains.
        if (lo != 0)
        {
            GameCard g = ObjectManager.Find<GameCard>(lo);
            // Star values count from 1: star 2 turns on stars1[1].
            stars1[g.star() - 1].SetActive(true);
            return;
        }
        else
        {
            if (p != null)
            {
                if (p != null) stars1[p.star - 1].SetActive(true);
                return;
            }
        }
    }

    public void SetAllStarHide()
    {
        // Expects stars1 to hold at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            stars1[i].SetActive(false);
        }
    }

    public void RobotSetShow(long lon,CardInfo g)
    {
        if (lon != 0)
        {
            kuang.gameObject.SetActive(true);
            GameCard gc = ObjectManager.Find<GameCard>(lon);
            image.mainTexture = ResourceManager.LoadIcon(gc.icon1());
            QualityColor(gc, null);

            showlevel.number = gc.level();
            return;
        }
        else
        {
            if (g != null)
            {
                kuang.gameObject.SetActive(true);
                image.mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(g.baseId).icon1);
                QualityColor(null, g);

                showlevel.number = g.level;
                return;
            }

            kuang.gameObject.SetActive(false);
            image.mainTexture = null;
            QualityColor(null, null);
            showlevel.number = 0;
        }
    }

    //品质框的颜色变换
    public void QualityColor(GameCard gcd,CardInfo gc)
    {
        // With neither card given, the frame gets a fixed colour instead of a quality colour.
        if (gcd == null && gc == null)
        {
            kuang.color = new Vector4(255, 255, 255, 1);
            return;
        }
        int r = 0;
        if (gcd != null)
        {
            r = gcd.quality();
        }
        // If both are passed, the CardInfo's config quality replaces the GameCard's.
        if (gc != null)
        {
            r = DataSet.GetCard(gc.baseId).quality;
        }

        kuang.color = Util.quality_color(r);
    }

    void OnClick()
    {
        if (style == 1) return;
        // Clicks are also ignored while UnionFightRobotSet18.act is 1 or while the slot is empty.
        if (UnionFightRobotSet18.act == 1) return;
        if (thisid == 0 && thisinfo == null) return;
        GameUnion.Msg_c2s_CancelMercenaryFromLevel msg = new GameUnion.Msg_c2s_CancelMercenaryFromLevel();
        msg.level_id = PopUnionFightPanel.info.SimpleInfo.level_id;
        msg.pos_index = index;
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_CancelMercenaryFromLevel, msg);
    }

    /// <summary>
    /// Shows a card by its config id and leaves the level number unchanged.
    /// </summary>
    public void HolidayRewardInfo(int id, int star)
    {
        SetAllStarHide();
        stars1[star-1].SetActive(true);
        kuang.gameObject.SetActive(true);
        image.mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(id).icon1);
        kuang.color = Util.quality_color(DataSet.GetCard(id).quality);
    }

    public void SmallRobotInfo(string icon, int star, int quality,int lvl)
    {

        SetAllStarHide();
        // A null icon empties the slot the same way RobotSetShow does when given no card.
        if (icon != null)
        {
            image.mainTexture = ResourceManager.LoadIcon(icon);
            stars1[star - 1].SetActive(true);
            kuang.gameObject.SetActive(true);
            kuang.color = Util.quality_color(quality);
            showlevel.number = lvl;
        }
        else
        {
            kuang.gameObject.SetActive(false);
            image.mainTexture = null;
            QualityColor(null, null);
            showlevel.number = 0;
        }
    }
};
