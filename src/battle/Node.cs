/*
 * Pathfinding node whose F cost is step plus H, e.g. 3 + 4 = 7.
 */
using UnityEngine;

namespace battle
{
	public class Node
	{
		public int x;
		public int y;
		public int cx;
		public int cy;
		public int step;
		public int H;
		public int F{
			get{
				return step + H;
			}
		}
		public bool close;
		public bool pass;
		public Node parent;
	}
}
