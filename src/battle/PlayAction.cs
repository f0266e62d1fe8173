/*
 * Base class for battle playback steps. It keeps the map and the action, Update calls Start once
 * on its first call, and a true return from Update means the step is done.
 */
namespace battle
{
    public abstract class PlayAction
    {
        private bool _start = false;
        protected GameMap _manager;
        protected Action _action;

        public PlayAction(GameMap mgr, Action ac)
        {
            _manager = mgr;
            _action = ac;
        }

        public virtual void Start()
        {

        }

        public virtual bool Update()
        {
            if (!_start)
            {
                this.Start();
                _start = true;
            }
            return true;
        }
    }
}
