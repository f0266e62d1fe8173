/*
 * Networked enemy whose empty Update replaces the base one, so its transform never follows x, y, z
 * or d.
 */
using UnityEngine;

public class GameNetEnemy : GameNetBattler
{
    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_NET_ENEMY;
    }

    // Use this for initialization
    void Start()
    {

    }


    public override void Update()
    {
    }
}
