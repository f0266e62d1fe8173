/*
 * Box actor that reports its class type, runs base start-up and does nothing per frame.
 */
using UnityEngine;

public class GameBox:GameActor
{
	public GameBox()
	{
	}
	
	public override int GetClassType(){return (int)GameActorClassType.ACTORCLASS_UNIT_BOX;}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{}
}
