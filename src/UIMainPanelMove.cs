/*
 * Scrolls three parallax layers horizontally with a one-finger drag. SetXPos places the front
 * layer and scales the center and back layers by their own overhang. After release, the leftover
 * drag momentum decays in LateUpdate. The static front position is saved in OnDestroy and restored
 * in Start, so a recreated panel reopens where the last one stopped.
 */
using UnityEngine;

public class UIMainPanelMove : MonoBehaviour
{
    public Transform front;
    public float front_width;

    public Transform center;
    public float center_width;

    public Transform back;
    public float back_width;
    
    Plane mPlane;
    Vector3 mLastPos;
    bool mPressed = false;
    public float momentumAmount = 35f;
    Vector3 mMomentum = Vector3.zero;
    /// <summary>
    /// This is static so the front x outlives the component; PushPosition writes it and PopPosition
    /// reads it back.
    /// </summary>
    static float pos = 0;

    /// <summary>
    /// PushPosition sets this and PopPosition clears it; while it is set, Update ignores touches.
    /// </summary>
    private bool _disabledInput ;

    public static UIMainPanelMove Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        PopPosition ();
    }

    public void PushPosition ()
    {
        pos = front.transform.localPosition.x;
        _disabledInput = true;
    }

    public void PopPosition ()
    {
        SetXPos (pos);
        _disabledInput = false;
    }

    /// <summary>
    /// Maps a fraction to a front x; with front_width 1200 and a panel width of 800 the half
    /// overhang is 200, so xPercent 0.5 gives -100, and anything beyond ±1 clamps to ±200.
    /// </summary>
    public void Jump(float xPercent) 
    {
        float panel_width = GetComponent<UIPanel>().width;
        float front_left_x = (front_width - panel_width)/2;
        float front_target_x = -xPercent*Mathf.Abs(front_left_x);
        front_target_x = Mathf.Clamp(front_target_x, -front_left_x, front_left_x);
        SetXPos(front_target_x);
    }

    public void SetXPos(float xPos) 
    {
        float panel_width = GetComponent<UIPanel>().width;
        float front_left_x = (front_width - panel_width)/2;
        float center_left_x = (center_width - panel_width)/2;
        float back_left_x = (back_width - panel_width)/2;
        
        front.transform.localPosition = new Vector3(xPos, front.transform.localPosition.y, front.transform.localPosition.z);
        // Each layer moves in proportion to its overhang, so all layer edges meet the panel edge
        // together; with a front overhang of 200, a center overhang of 100 and xPos -100, center
        // goes to -50. The ratio needs front_width to differ from the panel width.
        center.transform.localPosition = new Vector3(center_left_x/front_left_x*xPos, center.transform.localPosition.y, center.transform.localPosition.z);
        back.transform.localPosition = new Vector3(back_left_x/front_left_x*xPos, back.transform.localPosition.y, back.transform.localPosition.z);
    }

    void BeginPress(Vector3 screenPos)
    {
        // The drag plane faces along the panel's back axis through the world origin; touch rays
        // are intersected with it to get world-space drag points.
        mPlane = new Plane(transform.rotation * Vector3.back, Vector3.zero);

        // Create the plane to drag along
        Ray ray = UICamera.currentCamera.ScreenPointToRay(screenPos);
        float dist;

        if (mPlane.Raycast(ray, out dist))
        {
            Vector3 pos = ray.GetPoint(dist);
            mLastPos = pos;
        }
        // Zeroing momentum on a new touch stops any glide left over from the previous release.
        mMomentum = Vector3.zero;
        mPressed = true;
    }

    void EndPress()
    {
        mPressed = false;
    }

    void UpdatePress(Vector3 screenPos )
    {
        // While UIPanelGroup.moving is set, drags are ignored and momentum is dropped, so the
        // layers neither follow the finger nor glide.
        if (UIPanelGroup.moving) 
        {
            mMomentum = Vector3.zero;
            return;
        }

        Ray ray = UICamera.currentCamera.ScreenPointToRay(screenPos);
        float dist;

        if (mPlane.Raycast(ray, out dist))
        {
            Vector3 currentPos = ray.GetPoint(dist);
            Vector3 offset = currentPos - mLastPos;
            mLastPos = currentPos;

            if (offset.x != 0f)
            {
                // Only the horizontal component in panel space is kept, so vertical finger motion
                // never shifts the layers.
                offset = transform.InverseTransformPoint(offset);
                offset.y = 0f;
                offset.z = 0f;
                
                MoveRelative(offset);
                // The offset is scaled by momentumAmount/100 and blended in at 0.67; with 35 and
                // an offset of 10, the target is old+3.5 and momentum grows by about 2.35.
                mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
            }
        }
    }
    
    void MoveRelative (Vector3 relative)
    {
        float front_left_x = front.transform.localPosition.x + relative.x;
        float panel_width = GetComponent<UIPanel>().width;

        float front_left_boundary = (front_width - panel_width)/2;

        // The clamp keeps the front layer within its overhang on both sides.
        front_left_x = Mathf.Clamp(front_left_x, -front_left_boundary, front_left_boundary);
        SetXPos(front_left_x);
    }

    void MoveAbsolute(Vector3 absolute)
    {
        // Subtracting the transformed origin cancels translation, leaving only the displacement in
        // panel space.
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    void Update()
    {
        if( _disabledInput)
            return ;

        // Only the first touch drives dragging.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
                BeginPress(Input.GetTouch(0).position);
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                UpdatePress(Input.GetTouch(0).position);
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                EndPress();
        }
    }

    void LateUpdate ()
    {
        float delta = RealTime.deltaTime;

        // After release, each frame moves by the dampened momentum step until the magnitude falls
        // to 0.0001 or below, then momentum is zeroed.
        if (!mPressed) 
        {
            if (mMomentum.magnitude > 0.0001f)
            {
                Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, 5f, delta);
                MoveRelative(offset);
                return;
            }
            else mMomentum = Vector3.zero;
        }
        // This is reached while pressed or once momentum is zero; the dampened step is discarded,
        // so only the finger moves the layers.
        NGUIMath.SpringDampen(ref mMomentum, 5f, delta);
    }
    
    void OnDestroy ()
    {
        PushPosition ();
        Instance = null;
    }
}
