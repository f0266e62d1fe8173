/*
 * Holds one arena battle record and copies it to or from a document node by key. The record covers
 * both sides' names, icons and levels, the date, the outcome, the rank change, replay video, scene
 * and check flag.
 */
using UnityEngine;

public class GameArenaLog : NetObject
{
	public override int GetClassType()
	{
		return (int)GameClass.GC_ARENALOG;
	}

	public override void OnDestroy()
	{
	}
	
	public override void OnSerialize(bool load, Serialize s, Document.SNode node)
	{
		if (load)
		{
			attackerName = node.get("attackerName", attackerName);
			attackerIcon = node.get("attackerIcon", attackerIcon);
			attackerLevel = node.get("attackerLevel", attackerLevel);
			targetName = node.get("targetName", targetName);
			targetIcon = node.get("targetIcon", targetIcon);
			targetLevel = node.get("targetLevel", targetLevel);
			// Unlike the other fields, a missing date becomes an empty string instead of keeping
			// the current value, so a reload clears any earlier date.
			date = node.get("date", "");
			victory = node.get("victory", victory);
			rankShift = node.get("rankShift", rankShift);
            video = node.get("video", video);
            scene = node.get("scene", scene);
            check = node.get("check", check);
		}
		else
		{
			// Saving writes the same twelve keys that loading reads, so a saved node loads back
			// into the same values.
			node.put("attackerName", attackerName);
			node.put("attackerIcon", attackerIcon);
			node.put("attackerLevel", attackerLevel);
			node.put("targetName", targetName);
			node.put("targetIcon", targetIcon);
			node.put("targetLevel", targetLevel);
			node.put("date", date);
			node.put("victory", victory);
			node.put("rankShift", rankShift);
            node.put("video", video);
            node.put("scene", scene);
            node.put("check", check);
        }
	}
	
	public string attackerName;
	public string attackerIcon;
	public int attackerLevel;
	
	public string targetName;
	public string targetIcon;
	public int targetLevel;
	public string date;
	
	public int rankShift;
	public bool victory;
    public string scene;
    public string video;
    public bool check;
}
