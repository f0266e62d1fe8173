using UnityEngine;

public class UIManager : MonoBehaviour {
	public static UIManager Instance;
	/// <summary>
	/// Instance is set from both the constructor and Awake; Awake runs on the live scene object.
	/// OnDestroy clears it, so Open calls after that fail.
	/// </summary>
	public UIManager()
	{
		UIManager.Instance = this;
	}
	void Awake()
	{
		UIManager.Instance = this;
	}
	void OnDestroy()
	{
		UIManager.Instance = null;
	}
	public GameObject[] UIList;

	// UIList slots of panels that open by these names.
	public enum UI
	{
		POPFIGHTPANEL = 5,
	}

	public enum Type
	{
		SystemSet = 8,
	}
		
	
	
	/// <summary>
	/// UI的根物体
	/// </summary>
	public UIRoot Root;
	
	// Use this for initialization
	void Start () {
		// The audio source on the UIManager object is switched off at start. UILaboratory.Close
		// switches it back on.
		GameObject _main_cam = GameObject.Find("UIManager");
		_main_cam.audio.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
