/*
 * A tile for a union-member robot. UnionRobotInfo fills it from a CardInfo and an owner name,
 * looking up base data through DataSet.GetCard. OnClick passes the stored CardInfo to an open
 * sortie or V-battle group panel as its sixth-slot robot.
 */
using UnityEngine;

public class CallUnionrobot : MonoBehaviour
{
		public UILabel name;
		public UISprite kuang;
		public UITexture image;
		public UILabel fromplayer;
		public UILabel needmoney;
		public UISprite quality;
		public GameObject[] stars;
		public BitmapFont showlevel;
		public UISprite groupsign;
		public GameObject unionfighthide;
		/// <summary>
		/// Cost shown on the tile; set it before UnionRobotInfo, which copies it into needmoney.
		/// </summary>
		public int guyonggold;
		public CardInfo cinfo;
		private bool same;

		void Start ()
		{
		}
		void Update ()
		{
		
		}
		///设置机体信息
		public void UnionRobotInfo (CardInfo info,string s)
		{
				SetAllStarHide ();
				cinfo = info;
				QualityColor (info);
				showlevel.number=info.level;
				image.mainTexture = ResourceManager.LoadIcon (DataSet.GetCard (info.baseId).icon1);
				name.text = string.Format ("[ff6633]{0}", DataSet.GetCard (info.baseId).name);
				// Only five star objects are hidden first, so this tile expects star values 1 to
				// 5.
				stars [info.star - 1].SetActive (true);
				fromplayer.text=string.Format("{0}",s);
				needmoney.text=string.Format ("{0}", guyonggold);
				///隐藏破食攻击标记
				if(PopUnionFightPanel.Instance!=null){
						unionfighthide.SetActive(false);
				}
		}

		public void SetAllStarHide ()
		{
				for (int i = 0; i < 5; i++) {
						stars [i].SetActive (false);
				}
		}

		public void QualityColor (CardInfo info)
		{
				var t = DataSet.GetCard (info.baseId).quality;
				kuang.color = Util.quality_color (t);
				// Quality 0 to 7 map to rank sprites as in CallRobot; other values leave the
				// sprite unchanged.
				switch (t) {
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

		private void OnClick ()
		{
				///攻击处队伍编辑按钮
				if (PopFightPanel.Instance != null && !same) {
						PopFightPanel.Instance.barracksrobotinfo = cinfo;
						PopFightPanel.Instance.OnSet6 (null);
						
				}
				if (PopVFightingSetGroup6.Instance != null && !same) {
						PopVFightingSetGroup6.Instance.barracksrobotinfo = cinfo;
						PopVFightingSetGroup6.Instance.OnSet6 (null);
						
				}
		}
}
