/*
 * Moves a singleton camera toward a followed actor or a fixed point, and runs a short shake. The
 * targetActor setter and StartMoveTarget choose the follow mode, and each call to UpdateFollow,
 * which subclasses can reach, runs one step of that mode. Each step slides the camera's look-at
 * point on the ground toward the goal while keeping its view direction and distance.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	public static CameraControl Instance;

    private enum MoveState
    {
        Normal,
        TargetActor,
        TargetPos,
    }
    private enum ScaleState
    {
        ScaleMax,
        SacleMin,
        ScaleAttack,
    }
    public bool disableInput
    {
        get { return _disabledInput; }
        set { _disabledInput = value; }
    }

    public GameActor targetActor
    {
        get { return _targetActor; }
        // Setting null returns to Normal mode but leaves lastTargetActor on the previous actor.
        set {
            this._targetActor = value;
            lastTargetActor = value == null ? lastTargetActor : value;
            if (_targetActor != null)
            {
                mMoveState = MoveState.TargetActor;
            }
            else
            {
                mMoveState = MoveState.Normal;
            }
        }
    }

    public void StartMoveTarget(Vector3 target)
    {
        mMoveState = MoveState.TargetPos;
        _targetPos = target;
    }

    protected Camera mainCamera;
    private Vector3 mTargetPos;
    
    private GameMap map;

    #region  Camera Position Vars...

    protected GameActor _targetActor;
    private Vector3 _targetPos;

    protected GameActor lastTargetActor;

    #endregion

    #region  Camera Scale Vars...
    private MoveState mMoveState;
    private bool _disabledInput;
    private ScaleState LastScaleState;
    #endregion

    #region Camera Shaking Vars.
    protected bool isShaking;
    private float shakeTimer;
    #endregion

	public virtual void Awake() {
		Instance = this;
	}

	public virtual void Start()
	{
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		map = GameMap.Instance;
		// The first look-at point is the map position at the centre of the pathfinding grid, using
		// integer halves of its width and height.
		mTargetPos = map.GetPosition(map.aStar.width /2, map.aStar.height /2);
	}

    private void OnEnable() {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

	/// <summary>
	/// Intersects the screen ray with the y = 0 plane and returns Vector3.zero if the ray does not
	/// hit it.
	/// </summary>
	private Vector3 ScreenToWorldPosition(Vector2 position) {
		//  find point on plane
		Ray ray = mainCamera.ScreenPointToRay(position);
		Plane gplane = new Plane(Vector3.up, Vector3.zero);
		float d = 0.0f;
		if (gplane.Raycast(ray, out d))
		{
			return ray.GetPoint(d);
		}
		return Vector3.zero;
	}

	protected void WrapCameraPos()
	{
        transform.position = GameMap.Instance.Wrap(transform.position);
        // Keeps the height between 1.5 and 20, so a wrapped y of 25 becomes 20.
        float y = Mathf.Clamp(transform.position.y, 1.5f, 20);
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}

    /// <summary>
    /// Finds where the camera's forward ray meets a horizontal plane at the goal's height, lerps
    /// that point toward the goal, and places the camera the same ray distance back along forward.
    /// With deltaTime 0.02 and a speed of 5, each call covers 10% of the gap. If the ray misses the
    /// plane, the previous look-at point is kept.
    /// </summary>
    protected void UpdateTarget(Vector3 pos)
    {
        float inTime = Time.deltaTime;
        var normalVect = mainCamera.transform.TransformDirection(Vector3.forward);
        var camRay = new Ray(mainCamera.transform.position, normalVect);
        var groundPlane = new Plane(Vector3.up, pos);
        var distance = 5.0f;

        if (groundPlane.Raycast(camRay, out distance))
        {
            mTargetPos = camRay.GetPoint(distance);
        }

        mTargetPos = Vector3.Lerp(mTargetPos, pos, inTime * DataSet.world.client_camera_lerp_speed);

        var camPosition = mTargetPos - normalVect * distance;

        mainCamera.transform.position = camPosition;
    }

    private void UpdateTargetActor()
    {
        // If the actor reference turns null, the mode falls back to Normal.
        if (this._targetActor != null)
            UpdateTarget(_targetActor.transform.position);
        else
            mMoveState = MoveState.Normal;
    }

    private void UpdateTargetPos()
    {
        UpdateTarget(_targetPos);
    }

    /// <summary>
    /// Only counts the flag down; iTween, started in Shake, does the actual motion.
    /// </summary>
    protected void UpdateShaking()
    {
        if (isShaking)
        {
            shakeTimer -= Time.deltaTime;
            if (shakeTimer <= 0)
                isShaking = false;
            return;
        }
    }

    protected void UpdateFollow()
    {
        switch (mMoveState)
        {
            case MoveState.Normal:
            break;
            case MoveState.TargetActor:
            UpdateTargetActor();
            break;
            case MoveState.TargetPos:
            UpdateTargetPos();
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Shakes 0.3 units on x for one second and sets the timer to the same length, so isShaking
    /// clears after about one second of updates.
    /// </summary>
    public void Shake()
    {
        iTween.ShakePosition(mainCamera.gameObject, iTween.Hash("x", 0.3f, "time", 1f));
        isShaking = true;
        shakeTimer = 1f;
    }
}
