/*
 * Plain data holder for a cell position, a type and a set flag.
 */
using UnityEngine;

namespace battle
{
	public class Buff_Infos
	{
		public int x;
		public int y;
		public int type;
		public bool set;
	}
}
