/*
 * Base for a battler's decision logic. Bind links controller and battler in both directions, and
 * OnSelect and OnDeselect update the level's selection and the battler UI panel. Subclasses
 * override OnUpdate to act.
 */
using UnityEngine;
//玩家和AI的行动逻辑
public class Controller
{
    protected GameBattler _battler;


    public Controller()
    {
    }

    public virtual void Bind(GameBattler battler)
    {
        _battler = battler;
        battler.controller = this;
    }

    public virtual void OnSelect()
    {
        Level.Instance.SelectTarget(_battler);

        UIPanelBattler.Instance.Init(_battler);

        if (DataSet.world.client_camera_lock_select)
        {
            CameraControl.Instance.targetActor = _battler;
        }
    }

    public virtual void OnDeselect()
    {
        Level.Instance.SelectTarget(null);
    }

    /// <summary>
    /// 根据情况做决策
    /// </summary>
    public virtual void OnUpdate()
    {
    }

    protected int distance(int x1, int y1, int x2, int y2)
    {
        // Manhattan distance, e.g. (1,1) to (3,4) gives 2 + 3 = 5.
        return System.Math.Abs(x2 - x1) + System.Math.Abs(y2 - y1);
    }

    public virtual Skill GetUsefulCounterAttackSkill(GameBattler target)
    {
        return _battler.GetUsefullSkill(target);
    }
}
