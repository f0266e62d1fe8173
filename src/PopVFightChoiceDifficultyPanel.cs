/*
 * Picker for four difficulty levels. Buttons whose defense entry (ids 1 to 4) needs a higher level
 * than the player's are disabled and show their requirement. A pick stores the level in
 * UIVFighting.batl, closes MainTable and this panel, and opens UIVFighting. Start pushes a
 * UIMainPanelMove position, and OnDestroy pops it when UIMainPanelMove still exists.
 */
using UnityEngine;

public class PopVFightChoiceDifficultyPanel : MonoBehaviour
{
    public UIImageButton[] dif;
    public UIImageButton closebtn;
    public UILabel[] lvlimit;

    public static PopVFightChoiceDifficultyPanel Instance;
	// Use this for initialization
	void Start ()
    {
        for (int i = 0; i < 4;i++ )
        {
            UIEventListener.Get(dif[i].gameObject).onClick = OnChoiceDif;
        }
        for (int i = 0; i < 4; i++)
        {
            lvlimit[i].text = string.Format(DataSet.text("ui_open_lv_color_1"), DataSet.GetDefense(i+1).level);
            // All requirement labels start hidden; only locked buttons show theirs.
            lvlimit[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < 4; i++)
        {
            Debug.Log (DataSet.GetDefense(i+1).level);
            if (DataSet.GetDefense(i + 1).level > GamePlayer.LocalPlayer.level)
            {
                dif[i].isEnabled = false;
                lvlimit[i].gameObject.SetActive(true);
            }
        }
        UIEventListener.Get(closebtn.gameObject).onClick = this.OnClose;
        UIMainPanelMove.Instance.PushPosition();

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    
    public void OnChoiceDif(GameObject go)
    {
        for (int i = 0; i < 4;i++ )
        {
            if (go == dif[i].gameObject)
            {
                // Button index 0 to 3 maps to batl 1 to 4, matching the defense ids used in Start.
                UIVFighting.batl = i + 1;
                Debug.Log(UIVFighting.batl);
                MainTable.Close();
                Close();
                UIVFighting.Open();
          
                break;
            }
        }
    }

    public void OnClose(GameObject go)
    {
        Close();
    }
    void OnDestroy()
    {
        if (UIMainPanelMove.Instance != null)
        {
            UIMainPanelMove.Instance.PopPosition();
        }
        // Open may already have installed a replacement before this deferred destroy runs, so the
        // panel clears the reference only if it still points to itself.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public static PopVFightChoiceDifficultyPanel Open()
    {
        if (Instance != null)
        {
            Close();
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[24]).GetComponent<PopVFightChoiceDifficultyPanel>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
            return;

        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
