/*
 * Draws the six-slot lineup summary: stars, frame, icon, quality tint, level and hp/en bars for
 * each slot. GroupInfo is the entry point and takes either an array of card ids, looked up through
 * ObjectManager, or an array of CardInfo; the ids win when both are given. Each call first resets
 * every slot's bars and stars and then draws all six slots, so whichever array is used needs at
 * least six elements.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;

/*
 * UIVFighting小组展示的类
 **/
public class TeamGroup6 : MonoBehaviour {

    /// <summary>
    /// All per-slot arrays are indexed by slot, 0 to 5. Each stars array is indexed by star count
    /// minus one.
    /// </summary>
    public UISprite[] kuang = null;
    public GameObject[] stars1 = null;
    public GameObject[] stars2 = null;
    public GameObject[] stars3 = null;
    public GameObject[] stars4 = null;
    public GameObject[] stars5 = null;
    public GameObject[] stars6 = null;


    public UITexture[] image=null;

    public UISprite[] lv=null;

    public BitmapFont[] showlevel = null;

    public UISprite[] hp = null;
    public UISprite[] en = null;


    /// <summary>
    /// Length of the array that GroupInfo last drew from. It is left unchanged when both arguments
    /// are null.
    /// </summary>
    public int count;



    private void Start()
    {
       

    }

    private void Update()
    {
        
    }

    /// <summary>
    /// A battler entry gives current over maximum, so 450 of 900 en gives 0.5. A null entry or no
    /// entry gives full bars, and no card gives empty bars.
    /// </summary>
    public void HpEn(int i,GameCard cd)
    {

        if (cd != null)
        {

            //判断地图中玩家信息索引中是否含有该卡牌数据
            if (MapInfo.Info.BattlerMap.ContainsKey(cd.GetID()))
            {

                BattlerInfo batinfo = null;
                MapInfo.Info.BattlerMap.TryGetValue(cd.GetID(), out batinfo);

                // In the null case the maximum is divided by itself, which gives a full bar.
                hp[i].fillAmount = (float)(batinfo==null? cd.maxhp():batinfo.hp)/ (float)cd.maxhp();
                en[i].fillAmount = (float)(batinfo == null ? cd.maxen() : batinfo.en) / (float)cd.maxen();
            }
            else
            {

                hp[i].fillAmount = 1;
                en[i].fillAmount = 1;


            }

        }
        else
        {
            hp[i].fillAmount = 0;
            en[i].fillAmount = 0;
        }

    }
    public void GroupInfo(long []lo,CardInfo []p)
    {
        if (lo != null)
        {
            Debug.Log(lo[0]);
            Debug.Log(lo[1]);
            Debug.Log(lo[2]);
            Debug.Log(lo[3]);
            Debug.Log(lo[4]);
        }

     
        // The CardInfo path never sets the bars, so its slots keep these zeros.
        for (int i = 0; i < 6; i++)
        {
            hp[i].fillAmount = 0;
            en[i].fillAmount = 0;
        }



        // Hides star objects 0 to 4 in every slot before the chosen stars are lit.
        SetAllStarHide();




      


        if (lo!=null)
        {
            count = lo.Length;

            // Id 0 marks an empty slot. An id whose card Find does not return is also skipped.
            if (lo[0] != 0)
            {
                GameCard card = ObjectManager.Find<GameCard>(lo[0]);

                if (card != null)
                {
                    Debug.Log(card.GetName());

                    stars1[card.star() - 1].SetActive(true);
                }
                

            }

            if (lo[1] != 0)
            {
                GameCard card = ObjectManager.Find<GameCard>(lo[1]);
                if (card != null)
                {
                    stars2[card.star() - 1].SetActive(true);
                }
               

            }

            if (lo[2] != 0)
            {
                GameCard card = ObjectManager.Find<GameCard>(lo[2]);

                if (card != null)
                {
                    stars3[card.star() - 1].SetActive(true);
                }
                

            }



            if (lo[3] != 0)
            {
                GameCard card = ObjectManager.Find<GameCard>(lo[3]);

                if (card != null)
                {
                    stars4[card.star() - 1].SetActive(true);
                }
                

            }


            if (lo[4] != 0)
            {
                GameCard card = ObjectManager.Find<GameCard>(lo[4]);
                if (card != null)
                {
                    stars5[card.star() - 1].SetActive(true);
                }
               

            }

            if (lo[5] != 0)
            {
                GameCard card = ObjectManager.Find<GameCard>(lo[5]);
                if (card != null)
                {
                    stars6[card.star() - 1].SetActive(true);
                }


            }





            // RobotSetShow looks up each id again; the CardInfo argument is null on this path.
            RobotSetShow(0, lo[0], null);
            RobotSetShow(1, lo[1], null);
            RobotSetShow(2, lo[2], null);
            RobotSetShow(3, lo[3], null);
            RobotSetShow(4, lo[4], null);
            RobotSetShow(5, lo[5], null);



            GameCard card1 = ObjectManager.Find<GameCard>(lo[0]);
            HpEn(0, card1);

            GameCard card2 = ObjectManager.Find<GameCard>(lo[1]);
            HpEn(1, card2);


            GameCard card3 = ObjectManager.Find<GameCard>(lo[2]);
            HpEn(2, card3);

            GameCard card4 = ObjectManager.Find<GameCard>(lo[3]);
            HpEn(3, card4);

            GameCard card5 = ObjectManager.Find<GameCard>(lo[4]);
            HpEn(4, card5);

            GameCard card6 = ObjectManager.Find<GameCard>(lo[5]);
            HpEn(5, card6);
            // Returning here keeps the CardInfo array from being drawn over the ids.
            return;
        }
        

        if (p != null)
        {
            count = p.Length;

            // A null entry lights no star for its slot.
            if (p[0]!=null)
                stars1[p[0].star - 1].SetActive(true);
            if (p[1] != null)
                stars2[p[1].star - 1].SetActive(true);
            if (p[2] != null)
                stars3[p[2].star - 1].SetActive(true);
            if (p[3] != null)
                stars4[p[3].star - 1].SetActive(true);
            if (p[4] != null)
                stars5[p[4].star - 1].SetActive(true);
            if (p[5] != null)
                stars6[p[5].star - 1].SetActive(true);

            // Id 0 sends RobotSetShow to the CardInfo branch, or to the empty branch when the
            // entry is null.
            RobotSetShow(0,0, p[0]);
            RobotSetShow(1,0, p[1]);
            RobotSetShow(2,0, p[2]);
            RobotSetShow(3,0, p[3]);
            RobotSetShow(4,0, p[4]);
            RobotSetShow(5,0, p[5]);

            return;
        }
        
    }


    public void SetAllStarHide()
    {
        for (int i = 0; i < 5; i++)
        {
            stars1[i].SetActive(false);

            stars2[i].SetActive(false);

            stars3[i].SetActive(false);

            stars4[i].SetActive(false);

            stars5[i].SetActive(false);

            stars6[i].SetActive(false);

        }

    }


    /// <summary>
    /// 机器人展示
    /// </summary>
    /// <param name="position"></param>
    /// <param name="lon"></param>
    /// <param name="g"></param>
    public void RobotSetShow(int position,long lon,CardInfo g)
    {
        // A nonzero id takes precedence over the CardInfo. If the id's card is not found, the
        // frame is shown but the icon, tint and level keep their earlier values.
        if (lon!= 0)
        {
            kuang[position].gameObject.SetActive(true);
            GameCard cdb= ObjectManager.Find<GameCard>(lon);

            if (cdb != null)
            {
                image[position].mainTexture = ResourceManager.LoadIcon(cdb.icon1());
                QualityColor(position, cdb, null);
                showlevel[position].number = cdb.level();
            }
            
        }
        else if (g != null)
        {

            kuang[position].gameObject.SetActive(true);
            image[position].mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(g.baseId).icon1);
            QualityColor(position, null, g);
            showlevel[position].number = g.level;
        }

        else
        {
            kuang[position].gameObject.SetActive(false);
            image[position].mainTexture = null;
            QualityColor(position, null, null);
            showlevel[position].number = 0;
        }


    }



    /// <summary>
    /// When both are given, the CardInfo's quality is applied last and wins. With neither, the
    /// frame gets the fixed fallback color.
    /// </summary>
    public void QualityColor(int pos,GameCard gcd,CardInfo gc)
    {
        if (gcd == null && gc == null)
        {

            kuang[pos].color = new Vector4(255, 255, 255, 1);
            return;
        }

        int ids = 0;


        if(gcd!=null)
        {
            ids = gcd.quality();
        }
        

        if (gc != null)
        {
            ids = DataSet.GetCard(gc.baseId).quality;
        }


        kuang[pos].color = Util.quality_color(ids);
    }



}
