/*
 * Union check map: after the base start it summons every battler, then turns AI control off. It
 * saves and restores a level id, and opens the union UI after returning to the Main scene.
 */
using UnityEngine;

public class GameMapUnionCheck : GameMap
{
    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_MAP_UNION_CHECK;
    }

    private int _levelId;

    public override void OnSerialize(bool load, Serialize owner, Document.SNode node) {
        base.OnSerialize(load, owner, node);

        if (load) {
            this._levelId = node.get("level_id", _levelId);
        }
        else {
            node.put("level_id", _levelId);
        }
    }

    public override void Start() {
        base.Start();
        // Count is re-read on every pass, so actors that OnSummon appends to the list are visited
        // too.
        for (int i = 0; i < this.aStar._actors.Count; ++i) {
            var o = this.aStar._actors[i];
            var e = o as GameBattler;
            if (e != null) {
                e.OnSummon();
            }
        }
        IsAIControl = false;
    }

    private void OnLoadFinish() {
        UIUnion.Open();
    }

    public override void OnReturnToMainScene() {
        Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
    }

}
