/*
 * A networked object whose only behavior is reporting its scene class-type tag.
 */
using LitJson;
using UnityEngine;

public class GameScene : NetObject
{
public override int GetClassType ()
{
return (int)ClassType.eCT_GameScene;
}
}
