/*
 * Shows what a card wears in each of its four equipment slots and opens a picker for one slot.
 * SetAct(true) loads UIFactory.Instance.card through CardInfo. A slot click stores the slot in
 * solt and hands PopPanel the owned pieces for that slot from EquipStr, plus the piece worn there.
 * UpdataMark lights a slot's marker from the same candidate string. card is read by UpdataMark and
 * OpenSlot, so CardInfo has to run first. Closing hides the panel and switches UIFactory's btn0
 * toggle back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotEquipPanel : MonoBehaviour
{
	public GameCard card ;

	// Slot of the last slot button clicked; PopPanel and PopReplacePanel equip into it.
	public int solt ;

	/// <summary>
	/// Indexed by slot. Start wires four entries. CardInfo loops over equipments.Length and reads
	/// equipimage and equipname at the same index, so those two arrays need at least as many
	/// entries.
	/// </summary>
	public UIImageButton[] equipments ;
	public UITexture[] equipimage ;
	public UILabel[] equipname ;
	/// <summary>
	/// One marker per slot. UpdataMark loops over marks.Length and reads the card's slot of the
	/// same index.
	/// </summary>
	public GameObject[] marks ;

	public UIImageButton closebtn ;
	public GameObject bkclick ;

	void Start ()
	{
		UIEventListener.Get(closebtn.gameObject).onClick = OnBKclick ;
		UIEventListener.Get(bkclick.gameObject).onClick = OnBKclick ;
		UIEventListener.Get(equipments[0].gameObject).onClick = OnEquip1 ;
		UIEventListener.Get(equipments[1].gameObject).onClick = OnEquip2 ;
		UIEventListener.Get(equipments[2].gameObject).onClick = OnEquip3 ;
		UIEventListener.Get(equipments[3].gameObject).onClick = OnEquip4 ;
	}

	/// <summary>
	/// Item ids of the owned equipment made for slot, joined with '|' as PopPanel parses them.
	/// </summary>
	public static string EquipStr( int slot )
	{
		int[] items = GamePlayer.LocalPlayer.Package.items ;
		System.Text.StringBuilder str = new System.Text.StringBuilder() ;
		// Item ids start at 1 and the package array at 0, so items[id-1] is the count held of item
		// id. For example, items {0,2,1} makes ids 2 and 3 candidates.
		for( int id = 1 ; id <= items.Length ; id++ )
		{
			if( items[id-1] <= 0 ) continue ;
			config_item item = DataSet.GetItem(id) ;
			if( item == null || item.type != (int)enumItemType.Equip ) continue ;
			config_equip equip = DataSet.GetEquip(item.arg1) ;
			if( equip == null || equip.slot != slot ) continue ;
			// The separator goes only between ids, so a slot with nothing owned yields an empty
			// string, and ids 2 and 3 give "2|3".
			if( str.Length > 0 ) str.Append('|') ;
			str.Append(id) ;
		}
		return str.ToString() ;
	}

	public void CardInfo( GameCard card )
	{
		if( card == null ) return ;
		this.card = card ;
		for( int i = 0 ; i < equipments.Length ; i++ )
		{
			int id = card.GetEquipID(i) ;
			// Equip id 0 marks an empty slot, which clears both the icon and the name.
			equipimage[i].mainTexture = id == 0 ? null : ResourceManager.LoadIcon( DataSet.GetItem(id).icon ) ;
			equipname[i].text = id == 0 ? string.Empty : DataSet.GetItem(id).name ;
		}
	}

	/// <summary>
	/// A slot is marked when an owned piece for it is within the card's level and above the worn one.
	/// </summary>
	public void UpdataMark()
	{
		if( card == null ) return ;
		for( int i = 0 ; i < marks.Length ; i++ )
		{
			// An empty slot counts as level 0, so any owned piece with a level above 0 that the
			// card's level allows marks it.
			int worn = card.GetEquipID(i) == 0 ? 0 : DataSet.GetEquip( DataSet.GetItem( card.GetEquipID(i) ).arg1 ).level ;
			bool better = false ;
			List<int> ids = PopPanel.CardPartEquipmentsForTips( card , EquipStr(i) ) ;
			for( int j = 0 ; j < ids.Count ; j++ )
			{
				int lv = DataSet.GetEquip( DataSet.GetItem( ids[j] ).arg1 ).level ;
				// Example: card level 20 wearing a level-10 piece. An owned level-15 piece marks
				// the slot; a level-25 piece does not, because it is above the card's level.
				if( lv <= card.level() && lv > worn ) better = true ;
			}
			marks[i].SetActive( better ) ;
		}
	}

	public void SetAct( bool b )
	{
		gameObject.SetActive( b ) ;
		if( b )
		{
			CardInfo( UIFactory.Instance.card ) ;
		}
	}

	public void OnBKclick( GameObject go )
	{
		SetAct( false ) ;
		UIFactory.Instance.btn0.GetComponent<UIToggle>().value = true ;
		UIFactory.Instance.btn0.GetComponent<UIToggle>().startsChecked = true ;
	}

	public void OnEquip1( GameObject go ) { OpenSlot(0) ; }
	public void OnEquip2( GameObject go ) { OpenSlot(1) ; }
	public void OnEquip3( GameObject go ) { OpenSlot(2) ; }
	public void OnEquip4( GameObject go ) { OpenSlot(3) ; }

	void OpenSlot( int slot )
	{
		solt = slot ;
		// solt is set before PopPanel opens, so whatever PopPanel equips lands in this slot.
		PopPanel.Open( slot ).CardPartEquipments( card , EquipStr(slot) , card.GetEquipID(slot) ) ;
	}
}
