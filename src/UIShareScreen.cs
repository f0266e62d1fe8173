/*
 * Singleton share overlay that shows a title and text over a tappable texture; a tap closes it.
 * Open instantiates the UIShareScreen prefab under the UI root once, and Init fills the labels and
 * stores the timeline flag. Update takes a screenshot to share_screen.png shortly after the
 * overlay appears.
 */
using UnityEngine;

public class UIShareScreen : MonoBehaviour 
{
    public UILabel labelText ;
    public UILabel labelTitle ;
    public UITexture txtScreen ;

    string filename = "share_screen.png";
    /// <summary>
    /// Update decrements this every frame and captures only when it reaches exactly zero, on the
    /// second Update; after that it keeps falling below zero.
    /// </summary>
    int wait_frame_count = 2;

    private bool _timeline ;
    private static UIShareScreen Instance ;

	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get (txtScreen.gameObject).onClick = OnClickScreen;
	}

    void OnClickScreen (GameObject go)
    {
        Close ();
    }

	// Update is called once per frame
	void Update () 
    {	
        wait_frame_count--;
        if (wait_frame_count == 0) 
        {
            Application.CaptureScreenshot (filename);
            Debug.Log(Application.persistentDataPath+"/"+ filename);
        }
    }

    public void Init(string title, string text, bool timeline)
    {
        labelTitle.text = title;
        labelText.text = text;
        _timeline = timeline;
    }

    void OnDestroy()
    {
        Instance = null ;
    }

    public static UIShareScreen Open ()
    {
        // Returns the live instance instead of creating a second copy.
        if( Instance != null )
        {
            return Instance ;
        }

        GameObject go = NGUITools.AddChild (UIManager.Instance.Root.gameObject, Resources.Load ("UIShareScreen") as GameObject);

        Instance = go.GetComponent<UIShareScreen>();
        return Instance ;
    }

    public static void Close ()
    {
        if( Instance == null )
        {
            return ;
        }

        // Instance is also cleared here, because Destroy takes effect only at the end of the frame
        // and an Open call meanwhile would return the dying object.
        GameObject.Destroy (Instance.gameObject);
        Instance = null ;
    }
}
