/*
 * Holds the result of one hit on one target: hp, absorb, energy, sp and rage changes, the hit
 * flag, and a list of state values. OnSerialize either reads each field from the node, using its
 * current value as the default, or writes the same keys.
 */
using System.Collections.Generic;

namespace battle
{
	public class Damage
	{
		public long target;

		public DamageType flag;

		public int hp;

		public int absorb;

		public int en;

		public int sp;

		public int rage;

		public List<int> statePlus;

		public Damage()
		{
			statePlus = new List<int>();
		}

		public void OnSerialize(bool load, Document.SNode node)
		{
			if (load)
			{
				target = node.get("target", target);
				flag = (DamageType)node.get("flag", (int)flag);
				hp = node.get("hp", hp);
				absorb = node.get("absorb", absorb);
				en = node.get("en", en);
				sp = node.get("sp", sp);
				rage = node.get("rage", rage);
				// On load the list is replaced rather than added to, and a missing key leaves it
				// empty.
				statePlus = new List<int>();
				statePlus.AddRange(node.get("statePlus", new int[0]));
			}
			else
			{
				node.put("target", target);
				node.put("flag", (int)flag);
				node.put("hp", hp);
				node.put("absorb", absorb);
				node.put("sp", sp);
				node.put("en", en);
				node.put("rage", rage);
				node.put("statePlus", statePlus.ToArray());
			}
		}
	}
}
