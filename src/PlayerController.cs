/*
 * A player-side controller that only forwards binding and selection to Controller; it adds no
 * decision logic, so OnUpdate stays the base no-op.
 */
using UnityEngine;

public class PlayerController : Controller
{
    GameMapHand map;
    public PlayerController()
    {
    }

    public override void Bind(GameBattler battler)
    {
        base.Bind(battler);
    }
    public override void OnSelect()
    {
        base.OnSelect();
    }
    public override void OnDeselect()
    {
        base.OnDeselect();
    }

    GameBattler target
    {
        get { return _battler; }
    }
    Vector2 touchStartPosition;
}
