/*
 * Renders one mercenary entry in a union list. Init copies the card's icon, name, level, star and
 * quality into the widgets and shows the guard and declare-war flags. QualityColor tints the frame
 * and picks a rank sprite.
 */
using UnityEngine;

public class UIMercenary : MonoBehaviour {
	public UILabel name;
	public UISprite kuang;
	public UITexture image;
	public UILabel fromplayer;
	public UILabel needmoney; 
	public GameObject[] stars;
	public UISprite quality;
	public BitmapFont showlevel;
	public UISprite groupsign;
	public UISprite spriteGuard;
	public UISprite spriteDeclareWar;

	public GameObject unionfighthide;
	
	public GameUnion.MercenaryInfo mc;

		public void Init(GameUnion.MercenaryInfo mc)
		{
			this.mc = mc;
	
			// All five stars are hidden, then only the one at index star-1 is shown, so star must
			// be between 1 and 5.
			for(int i = 0; i< 5; ++i)
			{
				stars[i].SetActive(false);
			}
			
			QualityColor(mc.card);
			showlevel.number = mc.card.level;
			image.mainTexture = ResourceManager.LoadIcon( DataSet.GetCard(mc.card.baseId ).icon1);
			name.text = string.Format("[ff6633]{0}",  DataSet.GetCard(mc.card.baseId ).name);
			stars[mc.card.star - 1].SetActive(true);
			
			if(mc.owner != null)
			{
				fromplayer.text = string.Format("{0}", mc.owner.pi.name);
			}
			
			// The price label shows 100000 for every mercenary.
			needmoney.text =  string.Format("{0}", 100000 );
			
			// Hidden while the union fight pop-up exists; nothing here shows it again.
			if(PopUnionFightPanel.Instance != null)
			{
				unionfighthide.SetActive( false);
			}
			
			spriteGuard.gameObject.SetActive( mc.guard );
			spriteDeclareWar.gameObject.SetActive( mc.declare_war );
		}	
		
		public void QualityColor( CardInfo info )
		{		
			int quality_t = DataSet.GetCard(info.baseId).quality ;
			kuang.color = Util.quality_color(quality_t);
			// Qualities 0 to 7 map to rank sprites from C up to 5S; any other value keeps the
			// previous sprite name.
			switch(quality_t)
			{			
				case 0:
					quality.spriteName = "09说明界面_阶位C";
					break;
				
				case 1:
					quality.spriteName = "09说明界面_阶位B";
					break;					
				
				case 2:
					quality.spriteName = "09说明界面_阶位A";	
					break;

				case 3:
					quality.spriteName = "09说明界面_阶位S";	
					break;
				
				case 4:
					quality.spriteName = "09说明界面_阶位SS";
					break;	
				
				case 5:
					quality.spriteName = "09说明界面_阶位SSS";	
					break;
				
				
				case 6:
					quality.spriteName = "09说明界面_阶位4S";	
					break;

				case 7:
					quality.spriteName = "09说明界面_阶位5S";
					break;
			}
		}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
