/*
 * Keeps the last 200 log lines in a static list and, while toggled on, draws them in a full-screen
 * scroll view. A four-finger touch toggles the view, at most once per second.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutLog : MonoBehaviour 
{
    public GUISkin mySkin;  
    bool showLog;
    static List<string> logList = new List<string>();
    static Vector2 scrollPosition = Vector2.zero;


    void Start() 
	{
	}

	// Update is called once per frame
	float lastTime = 0;
	void Update() 
	{
        // lastTime only resets on a toggle. After one toggle, the next needs at least one more
        // second before a four-finger touch counts again.
        lastTime += Time.deltaTime;
        if (lastTime < 1.0f)
        {
            return;
        }

        if (Input.touchCount == 4)
        {
            lastTime = 0;
            showLog = !showLog;
        }
    }

    void OnGUI()
    {
        if (showLog)
        {
            if (mySkin != null) GUI.skin = mySkin;
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width - 5), GUILayout.Height(Screen.height));
            GUI.color = Color.white;

            int a = 0;
            int count = logList.Count;
            for (; a < count; a++)
            {
                GUILayout.Label(logList[a]);
            }

            GUILayout.EndScrollView();
        }

    }

    public static void Log(params object[] args)
    {
        string log = string.Empty;
        
        foreach(object tmp in args)
        {
            if (tmp != null)
            {
                // Null arguments are skipped and every other one gets a trailing underscore, e.g.
                // Log("hp", null, 5) stores "hp_5_".
                log += tmp.ToString() + "_";
            }
        }
        logList.Add(log);
        // Caps the list at 200 lines by dropping the oldest.
        if (logList.Count > 200)
        {
            logList.RemoveAt(0);
        }
        // A large y offset scrolls the view down so the newest line shows.
        scrollPosition[1] = 9999;
        Debug.Log("Log " + TimerUtils.GetNowTimer() +" "+ log);
    }
}
