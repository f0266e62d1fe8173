/*
 * Plain data holder for a player's id, name, icon, levels and union.
 */
using System;
using UnityEngine;

public class PlayerInfo
{
	public long id;
	
	public string name;
	public string icon;
	public int vipLevel;
	public int level;
	
	public String union;
}
