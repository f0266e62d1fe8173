/*
 * Level-up popup comparing values at the previous and the current level; it closes itself after
 * three seconds or when the close button is pressed. Open instantiates the UILevelUp prefab. Close
 * destroys the parent of this component's object, so the component must sit on a direct child of
 * the prefab root.
 */
using UnityEngine;

public class LevelupControl : MonoBehaviour
{
    public BitmapFont[] lv;
    public UILabel[] power;
    public UILabel[] powermax;
    public UILabel [] robotlvmax;
    public UILabel opennew;
    public UIImageButton closebtn;
    public GameObject seobj;
    private float time = 3;
    public static LevelupControl Instance;
	// Use this for initialization
	void Start ()
    {
        UIEventListener.Get(closebtn.gameObject).onClick = this.Oncls;
        if (MainTable.Instance != null)
        {
            MainTable.Instance.LevelLimitOpen();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        time -= Time.deltaTime;

        if(time < 0)
        {
            Close();
        }
	}

    /// <summary>
    /// lvf is the previous level; commander rows are indexed by level - 1.
    /// </summary>
    public void levelupinfo(int lvf)
    {
        lv[0].number = lvf;
        lv[1].number = GamePlayer.LocalPlayer.level;
        // Power before the level-up is current power minus the old level's addPower, e.g. 50 - 10
        // shows 40.
        power[0].text = string.Format("{0}", GamePlayer.LocalPlayer.power - DataSet.commander[lvf - 1].addPower);
        power[1].text = GamePlayer.LocalPlayer.power.ToString();
        powermax[0].text = DataSet.commander[lvf - 1].maxPower.ToString();
        powermax[1].text = GamePlayer.LocalPlayer.GetMaxPower().ToString();
        robotlvmax[0].text = DataSet.commander[lvf - 1].maxCard.ToString();
        robotlvmax[1].text = DataSet.commander[GamePlayer.LocalPlayer.level - 1].maxCard.ToString();
        opennew.text = DataSet.text("ui_no");
    }
    
    public void Oncls(GameObject go)
    {
        Close();
    }

    public static LevelupControl Open()
    {
        // A popup that is still open is destroyed and replaced rather than reused.
        if (Instance != null)
        {
            Close();
        }
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("UILevelUp"));
        Instance = obj.GetComponentInChildren<LevelupControl>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance == null)
            return;

        Destroy((Instance.transform.parent).gameObject);
        Instance = null;
    }
}
