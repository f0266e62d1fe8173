/*
 * Client-side inventory that holds item counts in an array indexed by item id minus one, plus a
 * list of owned cards. Loading restores the owner and cards from link ids. After that, server
 * messages change item counts and add or remove cards, setting each card's Owner to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePackage : NetObject
{
	public int [] items;
	public List<GameCard> cards;
	public GamePlayer Owner	= null;
	
	public override int GetClassType() { return 5; }
	
	/// <summary>
	/// Item ids are 1-based: id 3 reads items[2]. An id of zero or less, or one past the array,
	/// returns 0.
	/// </summary>
	public int ItemNumber(int id)
	{
		if (id > 0 && id <= items.Length)
			return items[id-1];
		return 0;
	}
	
	/// <summary>
	/// Compares config ssId values rather than card ids, so any card sharing the ssId matches. The
	/// first match in list order is returned, or null.
	/// </summary>
	public GameCard FindSameCard(int cardId)
	{
		for (int i=0; i<cards.Count; i++)
		{
			if (DataSet.GetCard(cards[i].baseId).ssId == DataSet.GetCard(cardId).ssId)
			{
				return cards[i];
			}
		}
		return null;
	}
	
	public GameCard FindCardByBaseId(int cardId)
	{
		for (int i=0; i<cards.Count; i++)
		{
			GameCard card = cards[i];
			if (card.BaseData().id == cardId)
			{
				return card;
			}
		}
		return null;
	}
	
	public override void OnSerialize(bool load, Serialize owner, Document.SNode s)
	{
		if (load)
		{
			Owner	= (GamePlayer)owner.ResolveLinkID(s.get("owner",0L));
			items	= s.get ("items", items);
			cards	= new List<GameCard>();
			long [] cardArray = s.get ("cards",new long[]{});
			for (int i=0; i<cardArray.Length; i++)
			{
				cards.Add ((GameCard)owner.ResolveLinkID(cardArray[i]));
			}
		}
	}
	
	#region Messages
	class Msg_s2c_ChangeItem
	{
		public int id;
		public int count;
	}
	
	class Msg_s2c_UpdateCard
	{
		public long card;
	}
	
	/// <summary>
	/// Positions are the wire type numbers 0, 1 and 2, so reordering changes the protocol.
	/// </summary>
	private enum MsgType
	{
		eMT_s2c_ChangeItem,
		eMT_s2c_AddCard,
		eMT_s2c_RemoveCard,
	}
	#endregion
	
	public override void ProcessNetMessage (Msg msg)
	{
		base.ProcessNetMessage (msg);
		
		if (msg.Type == (int)MsgType.eMT_s2c_ChangeItem)
		{
			Msg_s2c_ChangeItem item = msg.BodyToObject<Msg_s2c_ChangeItem>();
			items[item.id-1] += item.count;
			// fix count if has limit
			if(DataSet.GetItem(item.id).max_count > 0)
			{
				// When the item has a positive max_count, the new count is clamped to the range
				// 0..max. For example, max 99, count 95, change +10 gives 105, clamped to 99.
				items[item.id-1] = Mathf.Max(0, Mathf.Min(items[item.id-1], DataSet.GetItem(item.id).max_count));
			}
			// Only gains are shown in the get-item panel, and only while that panel exists.
			if(item.count > 0 && UIPanelGetItem.Instance != null)
			{
				UIPanelGetItem.Instance.AddItem(item.id, item.count);
			}
		}
		if (msg.Type == (int)MsgType.eMT_s2c_AddCard)
		{
			Msg_s2c_UpdateCard i = msg.BodyToObject<Msg_s2c_UpdateCard>();
			// The card must already be registered in ObjectManager under this id.
			GameCard c = ObjectManager.Find<GameCard>(i.card);
			cards.Add(c);
			c.Owner = Owner;
		}
		if (msg.Type == (int)MsgType.eMT_s2c_RemoveCard)
		{
			Msg_s2c_UpdateCard i = msg.BodyToObject<Msg_s2c_UpdateCard>();
			GameCard c = ObjectManager.Find<GameCard>(i.card);
			cards.Remove(c);
			c.Owner = null;
		}
	}
}
