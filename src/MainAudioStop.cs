using UnityEngine;

/// <summary>
/// Silences the UIManager audio source when this object starts.
/// </summary>
public class MainAudioStop : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        GameObject.Find("UIManager").audio.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
