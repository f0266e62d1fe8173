/*
 * Shows a five-slot team, giving each slot a framed icon, a quality-coloured frame, a level number
 * and one active star object. GroupInfo takes either card object ids resolved through
 * ObjectManager or CardInfo records. It hides every star first, then turns on the star matching
 * each card's level and hands each slot to RobotSetShow.
 */
using UnityEngine;
using static GameWorld;

public class TeamGroup : MonoBehaviour
{

	//卡牌头像孔
	public UISprite[] kuang;
	//星级						//五排数字（与头像对应）
	public GameObject[] stars1;
	/// <summary>
	/// Each starsN array belongs to slot N and is indexed by star level minus one, so a 3-star card
	/// lights element 2. SetAllStarHide needs at least ten entries in each array.
	/// </summary>
	public GameObject[] stars2;
	public GameObject[] stars3;
	public GameObject[] stars4;
	public GameObject[] stars5;
	//图片
	public UITexture[] image;
	//等级
	public UISprite[] lv;
    //等级值
    public BitmapFont[] showlevel;
    //队伍长短
	public int count;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	//GameCard  AI机器人卡牌
	public void GroupInfo(long[] lo,CardInfo[] p)
	{
		SetAllStarHide();
		// The id array wins when both arrays are given, and it must hold at least five entries. An
		// id of 0, or one that is not found, leaves that slot's stars hidden.
		if(lo!=null)
		{
			count=lo.Length;
			if(lo[0]!=0)
			{
				GameCard eff = ObjectManager.Find<GameCard>(lo[0]);
				if(eff!=null)
					stars1[eff.star()-1].SetActive(true);
			}
			if(lo[1]!=0)
			{
				GameCard eff = ObjectManager.Find<GameCard>(lo[1]);
				if(eff!=null)
					stars2[eff.star()-1].SetActive(true);
			}
			if(lo[2]!=0)
			{
				GameCard eff = ObjectManager.Find<GameCard>(lo[2]);
				if(eff!=null)
					stars3[eff.star()-1].SetActive(true);
			}
			if(lo[3]!=0)
			{
				GameCard eff = ObjectManager.Find<GameCard>(lo[3]);
				if(eff!=null)
					stars4[eff.star()-1].SetActive(true);
			}
			if(lo[4]!=0)
			{
				GameCard eff = ObjectManager.Find<GameCard>(lo[4]);
				if(eff!=null)
					stars5[eff.star()-1].SetActive(true);
			}

			
			RobotSetShow(0,lo[0],null);
			RobotSetShow(1,lo[1],null);
			RobotSetShow(2,lo[2],null);
			RobotSetShow(3,lo[3],null);
			RobotSetShow(4,lo[4],null);
			return;
		}
		//CardInfo
		if(p!=null)
		{
			// On the CardInfo path, a null entry leaves its slot empty. Each star value must be 1
			// or more to index the star arrays.
			count=p.Length;
			if(p[0]!=null)
			{
				stars1[p[0].star - 1].SetActive(true);
			}
			if(p[1]!=null)
			{
				stars2[p[1].star - 1].SetActive(true);
			}
			if(p[2]!=null)
			{
				stars3[p[2].star - 1].SetActive(true);
			}
			if(p[3]!=null)
			{
				stars4[p[3].star - 1].SetActive(true);
			}
			if(p[4]!=null)
			{
				stars5[p[4].star - 1].SetActive(true);
			}
			
			RobotSetShow(0,0,p[0]);
			RobotSetShow(1,0,p[1]);
			RobotSetShow(2,0,p[2]);
			RobotSetShow(3,0,p[3]);
			RobotSetShow(4,0,p[4]);
			return;
		}
	}

	//将所有星级隐藏
	public void SetAllStarHide()
	{
		// Hides star levels 1 to 10 in all five slots.
		for(int i=0;i<10;i++)
		{
			stars1[i].SetActive(false);
			stars2[i].SetActive(false);
			stars3[i].SetActive(false);
			stars4[i].SetActive(false);
			stars5[i].SetActive(false);
		}
	}
	
	//机器人各头像信息显示
	public void RobotSetShow(int position,long lon,CardInfo g)
	{
		// A non-zero id that resolves to a GameCard takes priority over g; otherwise g fills the
		// slot. With neither, the frame is hidden, the icon cleared and the level set to 0.
		GameCard eff = lon!=0 ? ObjectManager.Find<GameCard>(lon) : null;
		if(eff!=null)
		{
			kuang[position].gameObject.SetActive(true);
			image[position].mainTexture=ResourceManager.LoadIcon(eff.icon1());
			QualityColor(position,eff,null);
            showlevel[position].number = eff.level();
		}
		else
		{
			if(g!=null)
			{
				kuang[position].gameObject.SetActive(true);
				image[position].mainTexture=ResourceManager.LoadIcon(DataSet.GetCard(g.baseId).icon1);
				QualityColor(position,null,g);
                showlevel[position].number = g.level;
			}
			else
			{
				kuang[position].gameObject.SetActive(false);
				image[position].mainTexture=null;
				QualityColor(position,null,null);
                showlevel[position].number = 0;
			}
		}
	}
	
	//设置卡牌颜色
	public void QualityColor(int pos,GameCard gcd,CardInfo gc)
	{
		// With no card, the frame gets the constant colour below. A CardInfo's quality comes from
		// its base card config, and if both are passed, the CardInfo's quality is the one used.
		if(gcd==null && gc==null)
		{
			kuang[pos].color=new Vector4(255,255,255,1);
			return;
		}
		int i=0;
		if(gcd!=null)
		{
			i=gcd.quality();
		}
		if(gc!=null)
		{
			i=DataSet.GetCard(gc.baseId).quality;
		}
		kuang[pos].color=Util.quality_color (i);
	}
}
