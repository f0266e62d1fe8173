/*
 * Drives the chapter and stage selection screen. Open or OpenFromFB create a single instance and
 * set its chapter, difficulty and target gate before Start runs. Start wires the buttons, builds
 * ten reusable gate slots, chooses a chapter and limits it to the highest chapter reachable at the
 * player's level, fills the gates and builds the chapter tabs. The arrow buttons move currentcp
 * between chapters and refresh the gate slots through Frush2. The difficulty toggles rebuild the
 * slots through updatedata. Start mutes the UIManager audio source and the static Close turns it
 * back on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIFighting : MonoBehaviour {
	public GameObject Grid;
	public GameObject Chapter;
	public GameObject Gateslist;
	public GameObject Gate;
    
    public UIImageButton back;
    public UIImageButton[] direction;
    public UIButton[] difbtn;
    public UISprite[] difbk;
    /// <summary>
    /// One-based chapter number; 0 tells Start to derive it from the player's newest level.
    /// </summary>
    public int Selectchapter=0;
    /// <summary>
    /// 0 and 1 are the two values the handlers set, normal and elite.
    /// </summary>
    public int Selectdifficulty=0;
    public string maptype = string.Empty;//地图类型
    
    public int Selectgateid=0;
    /// <summary>
    /// Level id of the gate that gets the arrow marker in Frush2.
    /// </summary>
    public int jumpgate=0;
    /// <summary>
    /// Chapter currently browsed with the arrows; Frush2 copies it into Selectchapter.
    /// </summary>
    public int currentcp;
    [HideInInspector]public List<CallChapter> chapterObj = new List<CallChapter>();
    [HideInInspector]public List<NewCallGate> gateObj = new List<NewCallGate>();
    
    public int robotid;
    public int star;
    
    
    public UISprite warmap;
    
    /// <summary>
    /// Static, so it outlives the panel; OpenFromFB uses it to restore the arrow state from the
    /// last Open call.
    /// </summary>
    static bool last_show_arrow = false;
	void Start () {
        GameObject.Find("UIManager").audio.enabled = false;

        UIEventListener.Get(back.gameObject).onClick = OnBack;
        UIEventListener.Get(direction[0].gameObject).onClick = OnLeft;
        UIEventListener.Get(direction[1].gameObject).onClick = OnRight;
        UIEventListener.Get(difbtn[0].gameObject).onClick = OnNormal;
        UIEventListener.Get(difbtn[1].gameObject).onClick = OnElite;
        // Must run before updatedata and Frush2, which index gateObj directly.
        UpdateGateList();
        
		// GetNewLevelID(0) returning -1 falls back to the last level index, Count - 1.
		int curLevelID = GamePlayer.LocalPlayer.GetNewLevelID(0) == -1 ? DataSet.level.Count - 1 : GamePlayer.LocalPlayer.GetNewLevelID(0);
        if (Selectchapter == 0)
        {
			Selectchapter = DataSet.GetLevel(curLevelID).chapter;
        }
        
        //动态显示章数
        int maxC = 1;
        // Chapters are counted as level.Count / 20. With open levels [1, 10, 20, 30, 40], 100
        // levels and player level 15, the first branch fails, i=3 has key 20 > 15, so maxC = 3.
        for (int i = 1; i <= DataSet.level.Count/20; i++)
        {
            if (GamePlayer.LocalPlayer.level >= DataSet.world.level_chapter_open_level[DataSet.level.Count / 20 - 1])
            {
                maxC = DataSet.level.Count/20;
                break;
            }
            else
            {
                int key = DataSet.world.level_chapter_open_level[i - 1];
                if (GamePlayer.LocalPlayer.level < key)
                {
                    maxC = i;
                    Debug.Log(maxC);
                    break;
                }
            }
        }

        // Limits a passed or derived chapter to maxC, e.g. 5 becomes 3 in the example above.
        Selectchapter = Selectchapter <= maxC ? Selectchapter : maxC;
        currentcp = Selectchapter;

		updatedata ();
        
        Frush();
        
		//生成机器人
		if (GamePlayer.LocalPlayer.score [18] > 0 && GamePlayer.LocalPlayer.score [20] == 0)
				{
						robotid = 12;
						star = 1;
		

						Engine.ShowWaitingUI();
                        GamePlayer.Msg_c2s_GetTaskReward msg = new GamePlayer.Msg_c2s_GetTaskReward();
        				msg.taskId = 44;
        				Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, msg);
				}
	}

    /// <summary>
    /// Hides the waiting UI first. Only result == 1 opens the robot panel, adding the soul stone
    /// count when it is non-zero; any other result does nothing more.
    /// </summary>
    public void OnGetRewardAck(Msg msg)
    {
        Engine.HideWaitingUI();
		GamePlayer.Msg_s2c_GetTaskRewardAck Msg_s2c_GetTaskRewardAck =msg.BodyToObject<GamePlayer.Msg_s2c_GetTaskRewardAck>();
		if (Msg_s2c_GetTaskRewardAck.result == 1)
				{
                PopGetRobotPanel2.Open();
                if (Msg_s2c_GetTaskRewardAck.get_soul_stone_count != 0)
                {
                    PopGetRobotPanel2.Instance.ishave = true;
                    PopGetRobotPanel2.Instance.state2num = Msg_s2c_GetTaskRewardAck.get_soul_stone_count;    
                }
                PopGetRobotPanel2.Instance.NewRobotInfo(robotid, star);
		} else
		{
			return;
		}
    }

    void Update() {
        
    }

    /// <summary>
    /// Tabs go left to right at x = -360 + 175*i, so i=0 sits at -360 and i=2 at -10.
    /// </summary>
    public void Frush()
    {
        chapterObj.Clear();

        int maxChapters = DataSet.GetMaxChapters();
        for (int i = 0; i < maxChapters; i++)
        {

            bool open = (GamePlayer.LocalPlayer.level >= DataSet.world.level_chapter_open_level[i]);

            CallChapter callChapter = NGUITools.AddChild(Grid, Chapter).GetComponent<CallChapter>();
            callChapter.transform.localPosition = new Vector3(-360 + 175 * i, 0, 0);
            callChapter.ShowChapterName(i + 1, open);
            chapterObj.Add(callChapter);
            
            // The selected chapter's tab starts active and sets the war map sprite name from the
            // chapter number.
            if (i == Selectchapter - 1)
            {
                callChapter.GetComponent<UIToggle>().startsActive = true;
                warmap.spriteName = string.Format("第{0}章",Selectchapter);
            }
            // Stops after the first locked chapter, so the tabs cover every open chapter plus one
            // locked one. OnRight relies on chapterObj.Count for this.
            if (!open)
            {
                break;
            }
        }
    }
    
    /// <summary>
    /// Refreshes the first N gate slots for currentcp, where N is the gate count of that chapter
    /// and difficulty. N must not exceed the ten slots. Slots beyond N are not touched.
    /// </summary>
    public void Frush2() {
        int maxGate = DataSet.GetDifGatesList(currentcp, Selectdifficulty).Count;
        for (int i = 0; i < maxGate; i++) {
            NewCallGate newcallgate = gateObj[i];
            // Selectchapter is set to currentcp before each GateInfo call.
            Selectchapter = currentcp;
            newcallgate.GateInfo();
            // The arrow shows only on the gate whose lvid equals jumpgate, and only while
            // hidearrow is false.
            if (jumpgate == newcallgate.lvid && !hidearrow) {
                newcallgate.seobj.SetActive(true);
            } else {
                newcallgate.seobj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys any previous slots, then builds ten. For example, i=3 goes to (320, 50) with way2
    /// active. The y position alternates between 0 and 50.
    /// </summary>
    public void UpdateGateList() {
        if (gateObj.Count != 0) {
            for (int i = 0; i < gateObj.Count; i++) {
                NewCallGate obj = gateObj[i];
                Destroy(obj.gameObject);
            }
            gateObj.Clear();
        }
        for (int i = 0; i < 10; i++) {
            NewCallGate newcallgate = NGUITools.AddChild(Gateslist, Gate).GetComponent<NewCallGate>();
            newcallgate.transform.localPosition = new Vector3(-400 + 240 * i, (i % 2) * 50, 0);
            newcallgate.index = i + 1;
            newcallgate.way1.SetActive((i % 2) == 0);
            newcallgate.way2.SetActive((i % 2) == 1);
            // The last slot has no path to a following gate, so both paths are hidden.
            if (i == 9) {
                newcallgate.way1.SetActive(false);
                newcallgate.way2.SetActive(false);
            }
            gateObj.Add(newcallgate);
        }
    }
    
    public void OnBack(GameObject go)
    {
        Close();
        MainTable.Open();
    }
    
    /// <summary>
    /// Uses Selectchapter, not currentcp. Difficulty values other than 0 or 1 leave the toggles and
    /// backgrounds unchanged.
    /// </summary>
    public void updatedata()
    {
        int maxGate = DataSet.GetDifGatesList(Selectchapter, Selectdifficulty).Count;
        if (Selectdifficulty == 0) {
            difbk[0].gameObject.SetActive(true);
            difbk[1].gameObject.SetActive(false);
            difbtn[0].GetComponent<UIToggle>().value = true;
            difbtn[0].GetComponent<UIToggle>().startsActive = true;
        }
        if (Selectdifficulty == 1) {
            difbk[0].gameObject.SetActive(false);
            difbk[1].gameObject.SetActive(true);
            difbtn[1].GetComponent<UIToggle>().value = true;
            difbtn[1].GetComponent<UIToggle>().startsActive = true;

        }
        for (int i = 0; i < maxGate; i++) {
             NewCallGate newcallgate = gateObj[i];
             newcallgate.GateInfo();
        }
    }
    
    /// <summary>
    /// Does nothing at chapter 1. Otherwise it steps back, refreshes the gates and checks the
    /// matching tab.
    /// </summary>
    public void OnLeft(GameObject go) {

        if (currentcp == 1) {
            return;
        } 
            if (currentcp > 1) {
                currentcp--;
                Frush2();
                chapterObj[currentcp - 1].transform.GetComponent<UIToggle>().value = true;
                chapterObj[currentcp - 1].transform.GetComponent<UIToggle>().startsChecked = true;
            }
        warmap.spriteName = string.Format("第{0}章",currentcp);
    }
    public void OnRight(GameObject go) {
        // Stops at the last chapter. It also cannot move past the built tabs, because
        // chapterObj[currentcp - 1] has to exist.
        if (currentcp == DataSet.level.Count / 20) {
            return;
        }  
		if (currentcp < DataSet.level.Count/20 && currentcp < chapterObj.Count) {
			currentcp++;
			Frush2();
			chapterObj[currentcp - 1].transform.GetComponent<UIToggle>().value = true;
			chapterObj[currentcp - 1].transform.GetComponent<UIToggle>().startsChecked = true;
		}
        warmap.spriteName = string.Format("第{0}章",currentcp);
    }
    /// <summary>
    /// updatedata reads Selectchapter, then currentcp is reset to it and that tab is checked.
    /// </summary>
    public void OnNormal(GameObject go) {
        Selectdifficulty = 0;
        updatedata();
        difbk[0].gameObject.SetActive(true);
        difbk[1].gameObject.SetActive(false);
        Debug.Log("关卡信息");
        Debug.Log(GamePlayer.LocalPlayer.GetNewLevelID(0));
        Debug.Log(Selectchapter);

        currentcp = Selectchapter;
        chapterObj[currentcp - 1].transform.GetComponent<UIToggle>().value = true;
        chapterObj[currentcp - 1].transform.GetComponent<UIToggle>().startsChecked = true;
    }
    public void OnElite(GameObject go) {
        
        Selectdifficulty = 1;

        updatedata();
        Debug.Log("关卡信息");
        Debug.Log(GamePlayer.LocalPlayer.GetNewLevelID(1));
        Debug.Log(Selectchapter);
        difbk[0].gameObject.SetActive(false);
        difbk[1].gameObject.SetActive(true);
        currentcp = Selectchapter;
        chapterObj[currentcp - 1].transform.GetComponent<UIToggle>().value = true;
        chapterObj[currentcp - 1].transform.GetComponent<UIToggle>().startsChecked = true;

    }







    private void OnDestroy() {
        // Clears the static reference so the next Open builds a new panel.
        Instance = null;

    }

	public static UIFighting Instance;

    /// <summary>
    /// An existing panel is returned unchanged and the arguments are ignored. Otherwise the
    /// UIList[4] prefab is created under the UI root.
    /// </summary>
    public static UIFighting Open(int chapter, int dify, int gateid)
    {
        if (Instance != null)
        {
			return Instance;
        }
		
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[4]).GetComponent<UIFighting>();
        Instance.Selectchapter = chapter;
        Instance.currentcp = chapter;
        Instance.Selectdifficulty = dify;
        Instance.jumpgate = gateid;

        // A gateid of 0 hides the arrow. The choice is remembered in last_show_arrow.
        hidearrow = gateid == 0;
        last_show_arrow = (gateid != 0);

		return Instance;
    }

    /// <summary>
    /// Reuses or creates the panel and always applies the arguments. The arrow state comes from the
    /// last Open call.
    /// </summary>
    public static UIFighting OpenFromFB(int chapter, int dify, int gateid)
    {
        if (Instance == null)
        {
            Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[4]).GetComponent<UIFighting>();
        }
        Instance.Selectchapter = chapter;
        Instance.currentcp = chapter;
        Instance.Selectdifficulty = dify;
        Instance.jumpgate = gateid;

        hidearrow = !last_show_arrow;
        
		return Instance;
    }

    public static void Close()
    {
        // Turns the audio back on even when no panel exists, undoing the mute done in Start.
        GameObject.Find("UIManager").audio.enabled = true;
        if (Instance == null)
        {
            return;
        }

        UnityEngine.Object.Destroy(Instance.gameObject);
        Instance = null;

    }

    /// <summary>
    /// Static and shared by all instances; Open and OpenFromFB set it before Frush2 reads it.
    /// </summary>
    public static bool hidearrow = false;
}
