/*
 * Panel for feeding exp items 42, 43 and 44 to a card. Pressing a use button eats one item at
 * once, and Update keeps eating while the button is held. Each eat lowers the local package count,
 * adds exp to the card and bumps _selected_item_count. On release, or when an eat fails, EatEnd
 * restores the local count and sends one UpgradeCard message for the total. OnUpLevelAck handles
 * the reply, and card level-ups come back through OnCardLevelUp.
 */
using UnityEngine;

public class RobotUpLvPanel : MonoBehaviour
{
	public GameCard card ;

	public UISprite expbar ;

	public UILabel expaddval ;
	
	public BitmapFont level ;

	public UITexture[] pillimage ;
	public UILabel[] pillnum ;
	public UILabel[] pilldecription ;
	public UIImageButton[] btnuse ;

	public UIImageButton closebtn ;

	int _selected_item_id ;
	/// <summary>
	/// Package count minus the items eaten during the current hold.
	/// </summary>
	int selected_item_left_count()
	{
		return GamePlayer.LocalPlayer.Package.ItemNumber(_selected_item_id) - _selected_item_count ;
	}
	
	int _selected_item_count ;
	
	public GameObject bkclick ;

	private float time = 0.0f;
	private float toltime = 0.0f;
	private bool press ;

	// Use this for initialization
	void Start ()
	{

		UIEventListener.Get(closebtn.gameObject).onClick = OnBack ;
		
		card.onLevelUp = OnCardLevelUp ;
		
		CardInfo(card) ;

		UIEventListener.Get(btnuse[0].gameObject).onPress = OnUseTinyExp ;
		UIEventListener.Get(btnuse[1].gameObject).onPress = OnUseMidExp ;
		UIEventListener.Get(btnuse[2].gameObject).onPress = OnUseBigExp ;
		UIEventListener.Get(bkclick.gameObject).onClick=OnBKclick;
	
	}

	/// <summary>
	/// Returns false when the card cannot take exp or the item is gone, which makes Update end the
	/// hold. items is indexed by id - 1, so item 42 is items[41].
	/// </summary>
	bool EatExp()
	{
		if( card.CanGetExp() == false ) return false ;
		if(  GamePlayer.LocalPlayer.Package.ItemNumber( _selected_item_id ) <= 0 ) return false ;

		GamePlayer.LocalPlayer.Package.items[_selected_item_id-1] -- ;
		card.AddExp( DataSet.GetItem( _selected_item_id ).arg1 ) ;
		CardInfo(card) ;

		_selected_item_count ++ ;

		return true ;
	}

	/// <summary>
	/// Restores the locally subtracted items, because the server applies the whole batch. Four eats
	/// restore 4 and send number 4. The press guard makes this send once per hold.
	/// </summary>
	void EatEnd()
	{
		if (press) {
			// send use
			GamePlayer.Msg_c2s_UpgradeCard msg=new GamePlayer.Msg_c2s_UpgradeCard();
			msg.card=card.GetID();
			msg.item=_selected_item_id;
			msg.number=_selected_item_count;
			GamePlayer.LocalPlayer.Package.items[_selected_item_id-1]+=_selected_item_count;
			Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),(int)GamePlayer.MsgType.eMT_c2s_UpgradeCard,msg);
			Engine.ShowWaitingUI() ;
			press = false ;
			time = 0.0f ;
			toltime = 0.0f ;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// time runs from the press. The first repeat fires once time passes 0.5 s, and each repeat
		// adds 0.2 to toltime, so later repeats fire at 0.7 s, 0.9 s and so on, at most one per
		// frame. When EatEnd runs here, toltime is re-incremented to 0.2 after its reset.
		if (press) {
			
			time += Time.deltaTime ;
			if(time > toltime + 0.5f) {
				if(EatExp() == false) {
					EatEnd() ;
				}
				toltime += 0.2f ;
			}
		}		
	}
	
	/// <summary>
	/// Same effect as OnBack: hides the panel and checks btn0's toggle.
	/// </summary>
	void OnBKclick(GameObject go)
	{
		SetAct (false);
		UIFactory.Instance.btn0.GetComponent<UIToggle>().value=true;
		UIFactory.Instance.btn0.GetComponent<UIToggle>().startsChecked=true;
	}
	public void OnBack ( GameObject go )
	{
		SetAct (false);
		UIFactory.Instance.btn0.GetComponent<UIToggle>().value=true;
		UIFactory.Instance.btn0.GetComponent<UIToggle>().startsChecked=true;
	}
	
	/// <summary>
	/// Button states are refreshed from the package counts even when card is null. A count of 0
	/// disables the button and greys its Background sprite.
	/// </summary>
	public void CardInfo(GameCard card ) 
	{
						btnuse [0].isEnabled = (GamePlayer.LocalPlayer.Package.ItemNumber (42) == 0) ? false : true;
				btnuse [0].transform.Find ("Background").GetComponent<UISprite> ().color = GamePlayer.LocalPlayer.Package.ItemNumber (42) == 0 ? Color.gray : Color.white;
						btnuse [1].isEnabled = (GamePlayer.LocalPlayer.Package.ItemNumber (43) == 0) ? false : true;
						btnuse [1].transform.Find ("Background").GetComponent<UISprite> ().color = GamePlayer.LocalPlayer.Package.ItemNumber (43) == 0 ? Color.gray : Color.white;
						btnuse [2].isEnabled = (GamePlayer.LocalPlayer.Package.ItemNumber (44) == 0) ? false : true;
						btnuse [2].transform.Find ("Background").GetComponent<UISprite> ().color = GamePlayer.LocalPlayer.Package.ItemNumber (44) == 0 ? Color.gray : Color.white;
		if(card == null) return ;
		this.card = card ;
		card.onLevelUp = OnCardLevelUp ;
		// Fill fraction of the current level: 30 exp of 120 needed gives 0.25.
		expbar.fillAmount = (float)card.exp / (float)card.GetLevelUpExp() ; 
		expaddval.text = string.Empty ;
		level.number = card.level() ;
		
		pillimage[0].mainTexture = ResourceManager.LoadIcon( DataSet.GetItem(42).icon ) ;
		pillimage[1].mainTexture = ResourceManager.LoadIcon( DataSet.GetItem(43).icon ) ;
		pillimage[2].mainTexture = ResourceManager.LoadIcon( DataSet.GetItem(44).icon ) ;
		
		pillnum[0].text = GamePlayer.LocalPlayer.Package.ItemNumber(42).ToString() ;
		pillnum[1].text = GamePlayer.LocalPlayer.Package.ItemNumber(43).ToString() ;
		pillnum[2].text = GamePlayer.LocalPlayer.Package.ItemNumber(44).ToString() ;
		
		pilldecription[0].text = string.Format( "{0}" , DataSet.GetItem(42).description ) ;
		pilldecription[1].text = string.Format( "{0}" , DataSet.GetItem(43).description ) ;
		pilldecription[2].text = string.Format( "{0}" , DataSet.GetItem(44).description ) ;
	}

	/// <summary>
	/// Sends a single item 42 directly, without the local deduction or hold logic.
	/// </summary>
	public void GuideUseExp()
	{
			Engine.ShowWaitingUI() ;
			GamePlayer.Msg_c2s_UpgradeCard msg=new GamePlayer.Msg_c2s_UpgradeCard();
			msg.card=card.GetID();
			msg.item=42;
			msg.number=1;
			Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),(int)GamePlayer.MsgType.eMT_c2s_UpgradeCard,msg);
	}
	
	/// <summary>
	/// b is true on press and false on release. At max level a dialog opens and no hold starts.
	/// Release sends only if a hold is active.
	/// </summary>
	public void OnUseTinyExp( GameObject go , bool b )
	{

		if(b)
		{

			if( card.CanGetExp() == false ) 
			{
				UIDialog.Open(DataSet.text("ui_max_lv"));
				return ;
			}
			press = true ;
			_selected_item_count = 0 ;
			_selected_item_id = 42 ;
			EatExp();

		}
		else
		{
			if(press == false) return ;
			EatEnd();
		}
	}
	
	public void OnUseMidExp( GameObject go , bool b )
	{
		if(b)
		{

			if( card.CanGetExp() == false ) 
			{
				UIDialog.Open(DataSet.text("ui_max_lv"));
				return ;
			}
			press = true ;
			_selected_item_count = 0 ;
			_selected_item_id = 43 ;
			EatExp();

		}
		else
		{
			if(press == false) return ;
			EatEnd();
		}
	}
	
	public void OnUseBigExp( GameObject go , bool b )
	{
		if(b)
		{

			if( card.CanGetExp() == false ) 
			{
				UIDialog.Open(DataSet.text("ui_max_lv"));
				return ;
			}
			press = true ;
			_selected_item_count = 0 ;
			_selected_item_id = 44 ;
			EatExp() ;

		}
		else
		{
			if(press == false) return ;
			EatEnd();
		}
	}
	
	/// <summary>
	/// Showing the panel reloads it with UIFactory's current card.
	/// </summary>
	public void SetAct(bool b)
	{
		gameObject.SetActive(b);
		
		if(b)
		{
			CardInfo(UIFactory.Instance.card);
		}
		else
		{
			return;
		}
	}

	public void OnUpLevelAck( Msg msg )
	{
		Engine.HideWaitingUI() ;

		GamePlayer.Msg_s2c_UpgradeCardAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_UpgradeCardAck>() ;

		// An empty result string means success; otherwise the error text for the result is shown.
		if( string.IsNullOrEmpty( ack.result ) )
		{
			// send use ok ;
			UIFactory.Instance.UpdataData() ;
			
			CardInfo( card ) ;

			updatamarks(card);

		}
		else
		{
			UIDialog.Open( DataSet.GetErrorString(ack.result) ) ;
		}
	}
	
	void OnCardLevelUp( GameCard card ) 
	{
		Debug.Log("OnCardLevelUp") ;
		
		// Old stats are read by lowering _level by one and then restoring it. If the new maxhp is
		// 500 and the old one was 450, the text shows +50. Restore must happen before the later
		// stat reads.
		card._level = card.level() - 1 ;
		int oldhp = card.maxhp() ;
		int oldatk = card.atk() ;
		card._level = card._level + 1 ;
		
		UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_hp_add_1") ,card.maxhp() - oldhp ) ) ;
		UIFactory.Instance.AddAttributeChanged(string.Format(DataSet.text("ui_atk_add_1") ,card.atk() - oldatk ) ) ;

		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("FX/FX_LevelUp")) ;
		obj.transform.parent = ((GameMapFactory)GameMap.Instance).attacker.transform ;
		obj.transform.localPosition = Vector3.zero ;
		obj.transform.localScale = Vector3.one ;
		obj.transform.localRotation = Quaternion.identity ;

		UIFactory.Instance.CardInfo(card) ;
		this.CardInfo( card ) ;

		updatamarks(card);
	}

	/// <summary>
	/// Mark 1 is only hidden here. Mark 2 shows when the card can gain a star (under 5 stars with
	/// enough GetCardSS items) or can advance. Mark 3 shows when any equipment listed for a slot is
	/// at or below the card's level and above the equipped level, which counts as 0 for an empty
	/// slot.
	/// </summary>
	public void updatamarks(GameCard c)
	{
				UIFactory.Instance.spritemark [1].SetActive (false);
				UIFactory.Instance.spritemark [2].SetActive (false);
				UIFactory.Instance.spritemark [3].SetActive (false);

				if((c.star() < 5 && GamePlayer.LocalPlayer.Package.ItemNumber(c.GetCardSS())>=c.GetAddStarItemCount()) || c.CanAdvance())
						UIFactory.Instance.spritemark [2].SetActive (true);

				bool bequip=false;

				int el0= (c.GetEquipID(0)==0)?0:DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(0)).arg1).level;
				int el1= (c.GetEquipID(1)==0)?0:DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(1)).arg1).level;
				int el2= (c.GetEquipID(2)==0)?0:DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(2)).arg1).level;
				int el3= (c.GetEquipID(3)==0)?0:DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(3)).arg1).level;
				int[] el={el0,el1,el2,el3};
				for (int i=0; i<4; i++) {
				
						string str = RobotEquipPanel.EquipStr (i);
				
						System.Collections.Generic.List<int> ids = PopPanel.CardPartEquipmentsForTips (c, str);
				
						int count = ids.Count;
				
						for (int j=0; j<count; j++) {
				
								if (DataSet.GetEquip (DataSet.GetItem (ids [j]).arg1).level <= c.level () && DataSet.GetEquip (DataSet.GetItem (ids [j]).arg1).level > el [i])
										bequip = true;
				
							
						}
				
				}

				if(bequip==true)
						UIFactory.Instance.spritemark[3].SetActive(true);
	}

}
