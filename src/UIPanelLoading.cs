/*
 * Shows a loading screen with a progress bar and a description label. Open creates it once from
 * the PanelLoading resource and keeps it alive across scene loads, and Close destroys it.
 */
using UnityEngine;

public class UIPanelLoading : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public UILabel LabelProgress;
	public UISlider ProgressBar;

	public static UIPanelLoading Instance;

    public void SetValue(float v, string description)
    {
        // Clamps v into 0..1, so 1.5 gives a full bar and -0.2 an empty one; the description gets
        // an NGUI colour tag prefixed.
        v = Mathf.Max(0, Mathf.Min(1, v));
        LabelProgress.text = "[ffff00]" + description;
        ProgressBar.value = v;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public static UIPanelLoading Open()
    {
        if (Instance != null)
            return Instance;
        Instance = ((GameObject)Instantiate(Resources.Load("PanelLoading"))).GetComponent<UIPanelLoading>();
        DontDestroyOnLoad(Instance.gameObject);
        return Instance;
    }

    public static void Close()
    {
        GameObject go = GameObject.Find("UIManager");
        if (go)
        {
            // The audio on a GameObject named UIManager is disabled whenever that object is found,
            // even if no loading panel is open.
            go.audio.enabled = false;
        }
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }
    }
}
