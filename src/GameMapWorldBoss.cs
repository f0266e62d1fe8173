/*
 * World boss battle map that uses the world's boss background setting, adds nothing to the base
 * start, and opens the world boss panel once the Main scene has loaded.
 */
using UnityEngine;

public class GameMapWorldBoss : GameMap
{
    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_MAP_WORLD_BOSS;
    }

    public override string GetBGS()
    {        
        return DataSet.world.world_boss_bgs;
    }

    public override void Start()
    {
        base.Start();
    }
        
    private void OnLoadFinish()
    {
        UIWorldBoss.Open();
    }
    
    public override void OnReturnToMainScene()
    {
        Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
    }

}
