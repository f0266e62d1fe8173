/*
 * Square grid of nodes centred on (x, y) with radius step; GetNode returns null outside it.
 */
using UnityEngine;

namespace battle
{
	public class Path
	{
		public int x;
		public int y;
		public int step;
		public Node[,] nodes;
		
		public Node GetNode(int tx, int ty)
		{
			int xx = tx - x + step;
			int yy = ty - y + step;
			if (xx >= 0 && xx < step * 2 + 1 && yy >= 0 && yy < step * 2 + 1)
				return nodes[xx, yy]; 
			return null as Node;
		}
	}
}
