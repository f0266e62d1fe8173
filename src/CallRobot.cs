/*
 * A card tile used in several robot-list panels. RobotInfo (or Frush) fills the tile from a
 * GameCard and stores it in card. That stored card then drives both the marks shown on the tile
 * and what OnClick does. Behaviour depends on which panel singletons are non-null, so the same
 * tile acts differently in the factory, diamond, trade, sortie, formation, union and V-battle
 * screens. Start reads card.GetID through Signal and the V-battle check, so card has to be set
 * before Start runs.
 */
using UnityEngine;

public class CallRobot : MonoBehaviour
{
		public UILabel name;
		public UISprite kuang;
		public UITexture image;
		public UILabel hp;
		public UILabel en;
		public UILabel atk;
		public UILabel dex;
		/// <summary>
		/// One object per star count; RobotInfo turns on only stars[star-1], and SetAllStarHide
		/// walks ten entries, so the array needs at least ten.
		/// </summary>
		public GameObject[] stars;
		public UISprite quality;
		/// <summary>
		/// Position of this tile in the list; OnClick copies it to UIFactory's currentcardindex and
		/// uses it to decide whether the left and right arrows show.
		/// </summary>
		public int index;
		public BitmapFont showlevel;
		public UISprite firstmark;
		public UISprite newequipmark;
		public UISprite groupsign;
		public GameCard card;
		private bool same;
		/// <summary>
		/// newevolvetips and newequiptips only ever set this to true, so a caller clears it first,
		/// as RobotInfo does.
		/// </summary>
		public bool havenewtips = false;
		/// <summary>
		/// Scratch flag for OnClick: true when the clicked card already sits in the open panel's
		/// slots, and reset to false in the branch that found it.
		/// </summary>
		public bool isset = false;

		void Start ()
		{
				///贸易队伍卡片显示
				if(TradePanel.Instance!=null&&!gameObject.GetComponent<UIButton>().enabled){
						groupsign.gameObject.SetActive(true);
						groupsign.spriteName="20联盟_卡片贸易中标志";
					}
				///工厂标记
				if (UIFactory.Instance != null) {
						// Signal decides visibility from the player's group, and the sprite is
						// then swapped to the factory's selected-card mark.
						Signal ();
						groupsign.spriteName="10制作工厂卡牌升级_已选卡标记";
				}
				//机甲出击界面标记
				if (PopFightPanel.Instance != null) {
						Signal ();
						// If any of the six slots holds an id, the panel refreshes its group
						// display and Start returns, skipping the V-battle checks below.
						for(int i=0;i<6;i++){
								if(PopFightPanel.Instance.rtid[i]!=0){

										PopFightPanel.Instance.RefreshGroup();
										return;
								}
						}
				}
				//V战队伍编辑界面标志
				if(PopVFightingSetGroup6.Instance!=null){
						// A card whose battler entry has hp 0 gets the sprite that OnClick later
						// checks to refuse placement.
						if(MapInfo.Info.BattlerMap.ContainsKey(card.GetID())){
								BattlerInfo b=null;
								MapInfo.Info.BattlerMap.TryGetValue(card.GetID(),out b);
								if(b.hp==0){
										groupsign.gameObject.SetActive(true);
										groupsign.spriteName="21V作战_已阵亡标志";
								}
						}
						for(int i=0;i<6;i++){
								if(PopVFightingSetGroup6.Instance.rtid[i]!=0){
										
										PopVFightingSetGroup6.Instance.RefreshGroup();
										return;
								}
						}
				}
		}

		void Update ()
		{
		
		}
		///进化标志
		public void newevolvetips (GameCard c)
		{
				// A tip is flagged when the card is under 5 stars and the package holds at least
				// GetAddStarItemCount of the GetCardSS item, or when CanAdvance is true. Example:
				// 4 stars, 12 owned and 10 needed gives true.
				if ((c.star () < 5 && GamePlayer.LocalPlayer.Package.ItemNumber (c.GetCardSS ()) >= c.GetAddStarItemCount ()) || c.CanAdvance ()) {
						havenewtips = true;
				} 
		}
		///装备标记
		public void newequiptips (GameCard c)
		{
				// Level of the equipment in each of the four slots, with 0 for an empty slot; the
				// item's arg1 is used as the equip id.
				int id1 = c.GetEquipID (0) == 0 ? 0 : DataSet.GetEquip (DataSet.GetItem (c.GetEquipID (0)).arg1).level;
				int id2 = c.GetEquipID (1) == 0 ? 0 : DataSet.GetEquip (DataSet.GetItem (c.GetEquipID (1)).arg1).level;
				int id3 = c.GetEquipID (2) == 0 ? 0 : DataSet.GetEquip (DataSet.GetItem (c.GetEquipID (2)).arg1).level;
				int id4 = c.GetEquipID (3) == 0 ? 0 : DataSet.GetEquip (DataSet.GetItem (c.GetEquipID (3)).arg1).level;
				int[] num = {id1,id2,id3,id4};
				// For each slot p, a candidate counts when its level is no higher than the card's
				// level and higher than the equipped one. Example: card level 30 with equipped 20:
				// candidate 25 sets the tip, 35 does not.
				for (int p=0; p<4; p++) {
						string parest = RobotEquipPanel.EquipStr (p);
						var tips=PopPanel.CardPartEquipmentsForTips (c, parest);
						int count=tips.Count;
						for(int i=0;i<count;i++){
								if(DataSet.GetEquip (DataSet.GetItem (tips[i]).arg1).level <= c.level ()&&DataSet.GetEquip (DataSet.GetItem (tips[i]).arg1).level > num[p]){
										havenewtips=true;
										break;
								}
						}
				
				}
		
		}
		///编队标记
		public void Signal ()
		{
				///编队时机甲不显示标记
				if (PopSetGroupPanel.Instance != null) {
						// While the formation panel is open, the sign is left as it is.
						return;
				}

				// Hidden first, so only cards found in the player's Group end up showing it.
				groupsign.gameObject.SetActive (false);
				var q = GamePlayer.LocalPlayer.Group.Length;
				for (int i=0; i< q; i++) {
						foreach (long _card in GamePlayer.LocalPlayer.Group) {
				
								if (card.GetID () == _card) {

										groupsign.gameObject.SetActive (true);
										// A dead mark already set by Start keeps its sprite; only
										// its visibility is turned on.
										if(groupsign.spriteName!="21V作战_已阵亡标志"){

												groupsign.spriteName = "06战斗出击标头信息底图";
										}
					
								}
				   
						}
				}
		}
		///刷新卡片信息

		public void Frush ()
		{
				// Re-applies the stored card, so RobotInfo must have set card before this is
				// called.
				RobotInfo (card);
		}
		///设置机体信息
		public void RobotInfo (GameCard card)
		{

				// All ten stars are hidden before the one for this card is shown, so a reused tile
				// never keeps an old star.
				SetAllStarHide ();
				this.card = card;
				image.mainTexture = ResourceManager.LoadIcon (card.BaseData ().icon1);
				// star() has to be 1 to 10 here, because it indexes stars after subtracting one.
				stars [card.star () - 1].SetActive (true);
				var t = card.BaseData ().quality;
				kuang.color = Util.quality_color (t);
						// Name, level and stat labels are filled only outside the factory and
						// diamond panels; there, only icon, star and frame colour change.
						if (UIFactory.Instance == null && UIDiamondSystemPanel.Instance == null) {
								QualityColor (card);
								showlevel.number = card.level ();
								name.text = string.Format ("[ff6633]{0}", card.GetName ());
								hp.text = string.Format ("{0}", card.maxhp ());
								en.text = string.Format ("{0}", card.maxen ());
								atk.text = string.Format ("{0}", card.atk ());
								dex.text = string.Format ("{0}", card.mc ());
						}
			
			
				// The new mark shows only in the factory and only for an evolve tip; havenewtips
				// is cleared first because newevolvetips never resets it.
				newequipmark.gameObject.SetActive (false);
				if (UIFactory.Instance != null) {
						havenewtips = false;
						newevolvetips(card);
						if (havenewtips) {
								newequipmark.gameObject.SetActive (true);
						}
				}
		
		}

		public void SetAllStarHide ()
		{
				for (int i = 0; i < 10; i++) {
						stars [i].SetActive (false);
				}
		}

		public void QualityColor (GameCard card)
		{
				var t = card.BaseData ().quality;
				kuang.color = Util.quality_color (t);
				// Quality 0 to 7 each pick a rank sprite; any other value leaves the previous
				// sprite in place.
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

		public void OnClick ()
		{
				// Clicking the card already shown in the factory does nothing.
				if (UIFactory.Instance != null && UIFactory.Instance.lastCard == card) {
						return;
				}
				// The diamond panel is updated without returning, so the later panel branches
				// still run.
				if(UIDiamondSystemPanel.Instance!=null){
						UIDiamondSystemPanel.Instance.card=card;
						UIDiamondSystemPanel.Instance.DiamondSystemInfo();
						UIDiamondSystemPanel.Instance.OnseltEquipOneShow();
			}
			
				if(TradePanel.Instance!=null&&!gameObject.GetComponent<UIButton>().enabled){
						return;
					}
				// A card carrying the dead mark from Start opens a message and is not placed.
				if(groupsign.spriteName=="21V作战_已阵亡标志"){
						UIDialog.Open(DataSet.text("ui_this_c_no_fight"));
						return;
					}
				if (UIFactory.Instance != null) {
						//改变前一个编队状态
						var obj = UIFactory.Instance.robotObj [0] as CallRobot;
						obj.firstmark.gameObject.SetActive (false);

						//改变当前卡片信息
						UIFactory.Instance.card = card;
						UIFactory.Instance.currentcardindex = index;

						// Left arrow hides on the first card. Right arrow hides only on the last
						// card of the package, unless that card is also index 0 (e.g. a one-card
						// package keeps it shown).
						if (index == 0) {
								UIFactory.Instance.leftbtn.gameObject.SetActive (false);
						} else {
								UIFactory.Instance.leftbtn.gameObject.SetActive (true);
						}
						if (index == 0 || index != GamePlayer.LocalPlayer.Package.cards.Count - 1) {
								UIFactory.Instance.rightbtn.gameObject.SetActive (true);
						} else {
								UIFactory.Instance.rightbtn.gameObject.SetActive (false);
						}
						Commom.updatamarks (card);
						UIFactory.Instance.RobotModel ();
						UIFactory.Instance.CardInfo (card);

				}
				//出击界面破食机体列表
				if (PopFightPanel.Instance != null && !same) {
						
						// All six slots are checked, so a card in slot 6 is treated as placed.
						for (int p=0; p<6; p++) {
								var c = ObjectManager.Find<GameCard> (PopFightPanel.Instance.rtid [p]);
								if (c == card)
										isset = true;
						}
						Debug.Log (isset);
						// A card not yet in a slot is handed to the panel and placed through the
						// OnSet handler of the first empty slot among the first five; with all
						// five full, nothing is placed.
						if (!isset) {
								PopFightPanel.Instance.card = card;
								for (int i = 0; i < 5; i++) {
				
										if (PopFightPanel.Instance.rtid [i] == 0) {
												
												if (i == 0)
														PopFightPanel.Instance.OnSet1 (null);
												if (i == 1)
														PopFightPanel.Instance.OnSet2 (null);
												if (i == 2)
														PopFightPanel.Instance.OnSet3 (null);
												if (i == 3)
														PopFightPanel.Instance.OnSet4 (null);
												if (i == 4)
														PopFightPanel.Instance.OnSet5 (null);
												break;
										}
								}
						} else {
								isset = false;
						}
						// The panel's card field carries the card only during the OnSet call and
						// is cleared afterwards.
						if (PopFightPanel.Instance.card != null) {
								PopFightPanel.Instance.card = null;
						}
				}
				///编队界面
				if (PopSetGroupPanel.Instance != null ) {
						// Same placement as the sortie list, but only five slots are checked and
						// there is no same test.
						for (int p=0; p<5; p++) {
								var c = ObjectManager.Find<GameCard> (PopSetGroupPanel.Instance.rtid [p]);
								if (c == card)
										isset = true;
						}
						if (!isset) {
								PopSetGroupPanel.Instance.card = card;
								for (int i = 0; i < 5; i++) {
				
										if (PopSetGroupPanel.Instance.rtid [i] == 0) {
												
												if (i == 0)
														PopSetGroupPanel.Instance.OnSet1 (null);
												if (i == 1)
														PopSetGroupPanel.Instance.OnSet2 (null);
												if (i == 2)
														PopSetGroupPanel.Instance.OnSet3 (null);
												if (i == 3)
														PopSetGroupPanel.Instance.OnSet4 (null);
												if (i == 4)
														PopSetGroupPanel.Instance.OnSet5 (null);
												break;
										}
								}
						} else {
								isset = false;
						}
						if (PopSetGroupPanel.Instance.card != null) {
								PopSetGroupPanel.Instance.card = null;
						}
				}
				//联盟战斗界面
				if (UIUnion.Instance != null) {
						// In the union screen, the card is only passed to the barracks sub-panel.
						UIUnion.Instance.partbarrackspanel.card = card;
				}
				//V战设置
				if (PopVFightingSetGroup6.Instance != null && !same) {
						// V-battle placement follows the sortie pattern, checking five slots.
						for (int i=0; i<5; i++) {
								var c = ObjectManager.Find<GameCard> (PopVFightingSetGroup6.Instance.rtid [i]);
								if (c == card)
										isset = true;
						}
						if (!isset) {
								PopVFightingSetGroup6.Instance.card = card;
								for (int i = 0; i < 5; i++) {
										
										if (PopVFightingSetGroup6.Instance.rtid [i] == 0) {
												if (i == 0)
														PopVFightingSetGroup6.Instance.OnSet1 (null);
												if (i == 1)
														PopVFightingSetGroup6.Instance.OnSet2 (null);
												if (i == 2)
														PopVFightingSetGroup6.Instance.OnSet3 (null);
												if (i == 3)
														PopVFightingSetGroup6.Instance.OnSet4 (null);
												if (i == 4)
														PopVFightingSetGroup6.Instance.OnSet5 (null);
												break;
										}
								}
						} else {
								isset = false;
						}
						if (PopVFightingSetGroup6.Instance.card != null) {
								PopVFightingSetGroup6.Instance.card = null;
						}
				
				}
		}
}
