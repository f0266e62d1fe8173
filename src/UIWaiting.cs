/*
 * Shows a waiting overlay that is created once from a prefab and then reused. Show resets the
 * countdown. Update reveals AnimRoot after one second and calls onTimeOver one time when the
 * countdown reaches zero. Hide only deactivates the overlay.
 */
using UnityEngine;


public class UIWaiting : MonoBehaviour
{
    private float DefaultWaitTime = 10.0f;
    private float timer;
    private float showAnimTimer;
    public GameObject AnimRoot;

    public delegate void eventWaitTimeOver();
    public eventWaitTimeOver onTimeOver;
    private bool notifyRelogin = false;

    void Start()
    {
    }

    void Update()
    {
        timer -= RealTime.deltaTime;
        showAnimTimer += RealTime.deltaTime;
        if (!this.AnimRoot.activeSelf && this.showAnimTimer > 1f)
        {
            this.AnimRoot.SetActive(true);
        }
        // notifyRelogin keeps the callback to a single call per Show; Init clears it again.
        if (timer <= 0 && !notifyRelogin)
        {
            if (onTimeOver != null)
                onTimeOver();
            notifyRelogin = true;
        }
            
    }

    private void Init(float wait_time)
    {         
        this.gameObject.SetActive(true);        
        timer = wait_time;
        showAnimTimer = 0f;
        this.AnimRoot.SetActive(false);
        notifyRelogin = false;
    }

    void OnDestroy()
    {
        Instance = null;
    }
    public static void Show()
    {        
        if (Instance == null)
        {
            UIWaiting.Open();
        }
        // With the default of 10 seconds, the animation appears after 1 second and onTimeOver
        // fires after 10 seconds.
        Instance.Init(Instance.DefaultWaitTime);
    }

    public static void Show(float wait_time)
    {
        if (Instance == null)
        {
            UIWaiting.Open();
        }
        Instance.Init(wait_time);
    }

    public static void Hide()
    {
        if (Instance != null)
        {
            Instance.gameObject.SetActive(false);
        }
    }

    public static UIWaiting Instance;
    public static UIWaiting Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = (UnityEngine.GameObject.Instantiate(Resources.Load("UIWaiting")) as GameObject).GetComponent<UIWaiting>();
        return Instance;
    }    

}
