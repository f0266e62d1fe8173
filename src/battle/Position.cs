/*
 * Serializable pair of integer grid coordinates.
 */
using UnityEngine;
using System;

namespace battle
{
	[Serializable]
	public class Position
	{
		public int x;
		public int y;
	}
}
