/*
 * Shows a card's star, its star item against the amount the next star needs, its suit parts and
 * the gold of the next step, and it sends the evolve request. OnEvolove snapshots the card's stats
 * into _old, then sends an advance or an add-star message and shows the waiting UI. On an empty
 * result, OnEvolveAck or OnAddStarAck hides it and calls Refresh. Refresh reports hp and atk
 * gained against _old, redraws UIFactory and this panel, and opens RobotComparison. Because _old
 * is only set by OnEvolove, an ack is expected to follow a click on this panel.
 */
using UnityEngine;

public class RobotEvolvePanel : MonoBehaviour
{
	public GameCard card ;

	public GameObject[] stars ;
	public UITexture ssimage ;
	public UILabel ssnum ;
	public UITexture[] partimage ;
	public UILabel[] partnum ;
	public UILabel costgold ;
	public UILabel notice ;
	public UIImageButton btnevolve ;

	public UIImageButton closebtn ;
	public GameObject bkclick ;

	/// <summary>
	/// Card stats taken just before the last request. Refresh subtracts them from the card's
	/// current values.
	/// </summary>
	CardValues _old ;

	void Start ()
	{
		UIEventListener.Get(closebtn.gameObject).onClick = OnBKclick ;
		UIEventListener.Get(bkclick.gameObject).onClick = OnBKclick ;
		UIEventListener.Get(btnevolve.gameObject).onClick = OnEvolove ;
	}

	void OnBKclick( GameObject go )
	{
		SetAct( false ) ;
		UIFactory.Instance.btn0.GetComponent<UIToggle>().value = true ;
		UIFactory.Instance.btn0.GetComponent<UIToggle>().startsChecked = true ;
	}

	public void SetAct( bool b )
	{
		gameObject.SetActive( b ) ;
		if( b )
		{
			CardInfo( UIFactory.Instance.card ) ;
		}
	}

	bool MaxStar()
	{
		// True at or above the card's maximum star, including any excess.
		return card.star() >= card.GetCardMaxStar() ;
	}

	/// <summary>
	/// Stars as in UIFactory (one object per star count), the star item held against the next star's
	/// need, the suit parts an advance takes, and the gold of the step the button will do.
	/// </summary>
	public void CardInfo( GameCard card )
	{
		if( card == null ) return ;
		this.card = card ;

		for( int i = 0 ; i < stars.Length ; i++ )
		{
			// Exactly one star object is active, at index star-1: star 3 turns on stars[2], and
			// star 0 turns on none.
			stars[i].SetActive( i == card.star() - 1 ) ;
		}

		int ss = card.GetCardSS() ;
		ssimage.mainTexture = ss == 0 ? null : ResourceManager.LoadIcon( DataSet.GetItem(ss).icon ) ;
		// Shows held over needed, such as "4/10", until the maximum star, where the max text
		// replaces it.
		ssnum.text = MaxStar() ? DataSet.text("ui_max_already") : string.Format( "{0}/{1}" , GamePlayer.LocalPlayer.Package.ItemNumber(ss) , card.GetAddStarItemCount() ) ;

		config_suit suit = DataSet.GetSuit( card.BaseData().suitId ) ;
		// Without a suit the part list is empty, so every part image is hidden. With a suit, each
		// of the four parts shows held over 1.
		int[] parts = suit == null ? new int[0] : new int[]{ suit.part1 , suit.part2 , suit.part3 , suit.part4 } ;
		for( int i = 0 ; i < partimage.Length ; i++ )
		{
			// Part widgets beyond the four suit parts get id 0 and are hidden.
			int id = i < parts.Length ? parts[i] : 0 ;
			partimage[i].gameObject.SetActive( id != 0 ) ;
			partnum[i].text = id == 0 ? string.Empty : string.Format( "{0}/1" , GamePlayer.LocalPlayer.Package.ItemNumber(id) ) ;
			if( id != 0 )
			{
				partimage[i].mainTexture = ResourceManager.LoadIcon( DataSet.GetItem(id).icon ) ;
			}
		}

		// Cases are checked in the same order as OnEvolove: a card that can advance shows the
		// advance target and its gold even at maximum star.
		if( card.CanAdvance() )
		{
			notice.text = string.Format( DataSet.text("ui_advance_to_1") , DataSet.GetCard( card.BaseData().advanceTo ).name ) ;
			costgold.text = string.Format( DataSet.text("ui_cost_jb_1") , card.advance_gold ) ;
		}
		else if( MaxStar() )
		{
			notice.text = DataSet.text("ui_max_already") ;
			costgold.text = string.Empty ;
		}
		else
		{
			notice.text = string.Format( DataSet.text("ui_star_1") , card.star() + 1 ) ;
			costgold.text = string.Format( DataSet.text("ui_cost_jb_1") , card.add_star_gold ) ;
		}
	}

	/// <summary>
	/// Advances once the card holds every part of its suit, otherwise adds a star; the server checks
	/// the items and gold and answers with an error code.
	/// </summary>
	public void OnEvolove( GameObject go )
	{
		if( card == null ) return ;
		// The snapshot is taken before sending, so the later Refresh measures the change against
		// the stats from before the request.
		_old = new CardValues { quarity = card.quality() , hp = card.maxhp() , en = card.maxen() , atk = card.atk() , dex = card.hit() , sp = card.critical() ,
			step = card.movement() , def1 = card.pdef() , def2 = card.mdef() , eva = card.eva() , spirit = card.maxsp() } ;

		if( card.CanAdvance() )
		{
			GamePlayer.Msg_c2s_AdvanceCard msg = new GamePlayer.Msg_c2s_AdvanceCard() ;
			msg.card = card.GetID() ;
			Client.Instance.SendMessage( GamePlayer.LocalPlayer.GetID() , (int)GamePlayer.MsgType.eMT_c2s_AdvanceCard , msg ) ;
			Engine.ShowWaitingUI() ;
			// Returning here means one click sends at most one message, and an advance takes
			// priority over a star.
			return ;
		}

		if( MaxStar() )
		{
			// At maximum star with no advance possible, nothing is sent and only a dialog shows.
			UIDialog.Open( DataSet.text("ui_max_already") ) ;
			return ;
		}

		GamePlayer.Msg_c2s_AddStar req = new GamePlayer.Msg_c2s_AddStar() ;
		req.card = card.GetID() ;
		req.item = card.GetCardSS() ;
		Client.Instance.SendMessage( GamePlayer.LocalPlayer.GetID() , (int)GamePlayer.MsgType.eMT_c2s_AddStar , req ) ;
		Engine.ShowWaitingUI() ;
	}

	public void OnEvolveAck( Msg msg )
	{
		Engine.HideWaitingUI() ;
		GamePlayer.Msg_s2c_AdvanceCardAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_AdvanceCardAck>() ;
		// An empty result means success. Otherwise the result is an error key that GetErrorString
		// turns into text.
		if( string.IsNullOrEmpty( ack.result ) )
		{
			if( ack.item_id != 0 )
			{
				// A returned item is listed by name and count, such as "name x2".
				UIFactory.Instance.AddAttributeChanged( string.Format( "{0} x{1}" , DataSet.GetItem(ack.item_id).name , ack.count ) ) ;
			}
			// The card's base changed: drop the cached model so RobotModel builds the new one.
			UIFactory.Instance.lastCard = null ;
			UIFactory.Instance.RobotModel() ;
			Refresh() ;
		}
		else
		{
			UIDialog.Open( DataSet.GetErrorString( ack.result ) ) ;
		}
	}

	public void OnAddStarAck( Msg msg )
	{
		Engine.HideWaitingUI() ;
		GamePlayer.Msg_s2c_AddStarAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_AddStarAck>() ;
		if( string.IsNullOrEmpty( ack.result ) )
		{
			Refresh() ;
		}
		else
		{
			UIDialog.Open( DataSet.GetErrorString( ack.result ) ) ;
		}
	}

	void Refresh()
	{
		// Gains are differences from the snapshot: maxhp 1200 now against 1000 before shows 200.
		UIFactory.Instance.AddAttributeChanged( string.Format( DataSet.text("ui_hp_add_1") , card.maxhp() - _old.hp ) ) ;
		UIFactory.Instance.AddAttributeChanged( string.Format( DataSet.text("ui_atk_add_1") , card.atk() - _old.atk ) ) ;
		UIFactory.Instance.CardInfo( card ) ;
		UIFactory.Instance.FrushRobots() ;
		Commom.updatamarks( card ) ;
		// Redraws this panel so the new star, costs and notice match the card after the change.
		CardInfo( card ) ;
		// The robot before the evolution or star beside the robot it is now.
		RobotComparison.Open().ValuesInfo( _old , card ) ;
	}
}
