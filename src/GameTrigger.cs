/*
 * Actor that only reports the trigger class type.
 */
using UnityEngine;

public class GameTrigger:GameActor
{
	public GameTrigger()
	{
	}
	
	public override int GetClassType(){return (int)GameActorClassType.ACTORCLASS_UNIT_TRIGGER;}
}
