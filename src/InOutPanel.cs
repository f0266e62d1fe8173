/*
 * Drags a panel sideways with NGUI touch events and then slides it between two docked positions.
 * OnPress ties a drag to one touch ID and builds a camera-facing plane. OnDrag moves the transform
 * by the touch's movement on that plane and builds up momentum. After release, LateUpdate keeps
 * applying that momentum until local x passes 0 or -width. Out and In start the same slide from
 * code.
 */
using UnityEngine;


public class InOutPanel : MonoBehaviour {

    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }

    Plane mPlane;
    Vector3 mLastPos;
    bool mPressed = false;
    Vector3 mMomentum = Vector3.zero;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public float momentumAmount = 35f;

    [SerializeField]
    protected Vector3 scale = new Vector3(1f, 1f, 0f);
    public Vector3 dragMovement { get { return scale; } set { scale = value; } }
    int mTouchID =0 ;
    bool mStarted = false;

    /// <summary>
    /// Distance between the shown position (local x = 0) and the hidden one (local x = -width).
    /// </summary>
    public float width = 700;


    void OnPress(bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            if (pressed)
            {
                if (!mPressed)
                {
                    mTouchID = UICamera.currentTouchID;
                    mPressed = true;
                    mStarted = false;
                    CancelMovement();
                    CancelSpring();

                    Transform trans = UICamera.currentCamera.transform;
                    // The plane faces the camera and passes through the first hit point, so each
                    // touch ray in OnDrag meets it at the same depth.
                    mPlane = new Plane(trans.rotation * Vector3.back, UICamera.lastHit.point);
                        
                }
                UIPanelGroup.moving = true;
            }
            else if (mPressed && mTouchID == UICamera.currentTouchID)
            {
                mPressed = false;
                UIPanelGroup.moving = false;
            }
        }
    }
    void OnDrag(Vector2 delta)
    {
        Transform myTrans = transform;
        if (mPressed && mTouchID == UICamera.currentTouchID && enabled && NGUITools.GetActive(gameObject) && myTrans != null)
        {
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            float dist = 0f;

            if (mPlane.Raycast(ray, out dist))
            {
                Vector3 currentPos = ray.GetPoint(dist);
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                if (!mStarted)
                {
                    mStarted = true;
                    // mLastPos still holds the end of an earlier drag, so the first offset of a
                    // new drag is dropped to avoid a jump.
                    offset = Vector3.zero;
                }

                if (offset.x != 0f || offset.y != 0f)
                {
                    offset = myTrans.InverseTransformDirection(offset);
                    // With the default scale (1, 1, 0), the local z part of the offset is removed.
                    offset.Scale(scale);
                    offset = myTrans.TransformDirection(offset);
                }

                // Adjust the momentum
                if (dragEffect != DragEffect.None)
                    mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

                // Move the target
                Vector3 before = myTrans.localPosition;
                // The momentum step above adds 0.67 × 0.01 × momentumAmount of each offset. With
                // 35, a 10-unit offset adds about 2.35.
                Move(offset);
            }
        }
    }
    void Move(Vector3 worldDelta)
    {
        transform.position += worldDelta;
    }
    public void CancelMovement()
    {
        mMomentum = Vector3.zero;
    }

    public void CancelSpring()
    {
        SpringPosition sp = transform.GetComponent<SpringPosition>();
        if (sp != null)
            sp.enabled = false;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void LateUpdate() {
        Transform myTrans = transform;

        if (myTrans == null)
        {
            return;
        }
        float delta = RealTime.deltaTime;
        if (!mPressed)
        {
            // Momentum does not decay here: the same vector moves the panel every frame until a
            // bound is reached.
            if (mMomentum.magnitude < 0.0001f) return;
            Move(mMomentum);
            // Rightward motion stops once local x passes 0, leftward motion stops at or beyond
            // -width, and momentum with no x part is cleared at once.
            if (mMomentum.x > 0) {
                if (transform.localPosition.x > 0)
                {
                    transform.localPosition = Vector3.zero;
                    mMomentum = Vector3.zero;
                }
            }
            else if (mMomentum.x < 0) {
                if (transform.localPosition.x <= -width)
                {
                    transform.localPosition = new Vector3(-width, 0, 0);
                    mMomentum = Vector3.zero;
                }
            }
            else {
                mMomentum = Vector3.zero;
            }
        }
    }
    public void Out() {
        // This is one world unit per frame. While a drag is held, LateUpdate does not move the
        // panel.
        mMomentum = new Vector3(1,0,0);
    }
    public void In() {
        mMomentum = new Vector3(-1, 0, 0);
    }
}
