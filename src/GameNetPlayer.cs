/*
 * Networked summary of a player, holding a name, an icon, a level and a card list. Cards are saved
 * and loaded as serializer link ids. Destroying this object also destroys every card it holds.
 */
using UnityEngine;

public class GameNetPlayer : NetObject
{
	public string name;
	public string icon;
	public int level;
	public GameCard[] cards;
	
	public override int GetClassType() { return 27; }
	
	public override void OnDestroy()
	{
		for (int i=0; i<cards.Length; i++)
		{
			ObjectManager.DestroyGameObject(cards[i]);
		}
	}
	
	public override void OnSerialize(bool load, Serialize s, Document.SNode node)
	{
		if(load)
		{
			name = node.get("name", string.Empty);
			icon = node.get("icon", string.Empty);
			level = node.get("level", level);
			// A missing key yields an empty array. Each link id is resolved back to an object and
			// cast to GameCard.
			long[] temp = node.get("cards", new long[] { });
			cards = new GameCard[temp.Length];
			for (int i=0; i<temp.Length; i++)
			{
				cards[i] = (GameCard)s.ResolveLinkID(temp[i]);
			}
		}
		else
		{
			node.put("name", name);
			node.put("icon", icon);
			node.put("level", level);
			long[] temp = new long[cards.Length];
			for (int i=0; i<temp.Length; i++)
			{
				temp[i] = s.SaveLinkID(cards[i]);
			}
			node.put("cards", temp);
		}
	}
}
