/*
 * Applies its wait action on the first Update, then reports finished in that same call.
 */
namespace battle
{
    public class PlayAction_Wait : PlayAction
    {
        public PlayAction_Wait(GameMap mgr, WaitAction ac)
            : base(mgr, ac)
        {
        }

        public override void Start()
        {
            base.Start();
            _action.Apply();
        }
    }
}
