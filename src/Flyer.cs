/*
 * Moves a projectile in a straight line from a start point to a target point at the effect's fly
 * speed, then destroys it and calls the end callback. InitStart must be called to set the path and
 * begin motion; until then Update does nothing.
 */
using UnityEngine;
public class Flyer : MonoBehaviour
{
    public delegate void OnFlyEnd();
	private GameMap _manager;

	private config_effect _fx;

	private UnityEngine.Vector3 _startPos;

	private UnityEngine.Vector3 _targetPos;
	
	private float _flyTime;
	
	void Start()
	{
	}
	
	bool update;
	
	void Update()
	{
		if(update)
		{
			_flyTime += UnityEngine.Time.deltaTime * _fx.flySpeed;
			// MoveTowards steps from the fixed start by the accumulated distance, so the position
			// is the start plus the distance flown, clamped at the target.
			this.transform.localPosition = Vector3.MoveTowards(_startPos, _targetPos, _flyTime);
			if(transform.localPosition == _targetPos)
			{
				update = false;
				Destroy(gameObject);
                if (onFlyEnd != null)
                {
                    onFlyEnd();
                    onFlyEnd = null;
                }
			}
		}
	}
    void OnDestroy()
    {
        // Fires the callback if the object is destroyed before arriving; nulling it keeps the call
        // to one.
        if (onFlyEnd != null)
        {
            onFlyEnd();
            onFlyEnd = null;
        }
    }

    OnFlyEnd onFlyEnd = null;
    public void InitStart(GameMap mgr,Vector3 start,Vector3 target,config_effect fx,OnFlyEnd feEvent)
    {
		update = true;
		_manager = mgr;
		_fx = fx;
		_startPos = start;
		_targetPos = target;
		
		this.transform.rotation = Quaternion.LookRotation(_targetPos - _startPos);
		
		this.transform.localPosition = _startPos;

        onFlyEnd = feEvent;
	}
}
