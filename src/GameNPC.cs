/*
 * Actor that only reports the NPC class type.
 */
using UnityEngine;

public class GameNPC:GameActor
{
	public GameNPC()
	{
	}
	
	public override int GetClassType(){return (int)GameActorClassType.ACTORCLASS_UNIT_NPC;}
}
