/*
 * Drives one row of the task list: it builds the row's reward icons and handles its button. The
 * button either takes the player to where the task is done or claims a finished task's reward.
 * TaskInfo lays out the rewards and remembers any robot among them. OnGetAwardBtn hands that robot
 * to TaskPanel before sending the claim request. GoToTaskPlace maps a task's Goto string to the
 * panels to open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CallTask : MonoBehaviour {

	public GameObject father;
	public GameObject son;
	public UIImageButton GetAwardBtn;
	public UILabel progress;
	public UILabel rewardname;

	public UISprite finishflag;
	public UISprite notfinishflag;
    /// <summary>
    /// The task shown by this row. State 0 makes the button navigate; any other state makes it
    /// claim the reward.
    /// </summary>
    public GamePlayer.TaskData taskData;

    /// <summary>
    /// TaskInfo sets this when a reward carries a robot id. robotid and star hold that robot until
    /// the claim hands them to TaskPanel.
    /// </summary>
    public bool newrobotget = false;
    public int robotid;
    public int star;

    private static Dictionary<string, int> cb = new Dictionary<string, int>()
    {
		{ "GotoBuyGold" ,6},
        {"GotoBuyDiamond",7},
		{ "GotoChouka",1}, 
		{ "GotoLevelNormal" ,2}, 
		{ "GotoLevelDifficulty",3}, 
		{ "GotoSkillLvUp",4}, 
		{ "GotoSuperEvolution",5}, 
		{ "GotoJJC",6}, 
		{ "GotoFriend",7},
        { "GotoUnion", 8},
        { "GotoActivity",9},
        { "GotoRealTimeJJC",0},
        { "GotoWorldBoss",10},
        { "GotoDriver",11},
        { "GotoVFight",11}
	};

    // Use this for initialization
	void Start () {
        UIEventListener.Get (GetAwardBtn.gameObject).onClick = OnGetAwardBtn;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// s is the task's Goto value. For features behind an open_states flag, a locked feature shows
    /// the ui_lv_less dialog and leaves the task panel open. Otherwise the task panel closes and
    /// the target opens. Unknown values only log.
    /// </summary>
    public void GoToTaskPlace(string s)
    {
        Commom.Debug(s);

        switch (s) {
            case "GotoBuyGold":
                TaskPanel.Close();
                MainTable.Open();
                BuyAttentionPanel.type = 0;
                BuyAttentionPanel.Open();

                break;
            case "GotoBuyDiamond":
                TaskPanel.Close();
                UIFuliPanel.Close();
                MainTable.Open();
                TopUpPanel.Open();

                break;
            case "GotoJJC":
                // open_states is indexed by the Functions value, one flag per unlockable feature.
                if (!GamePlayer.LocalPlayer.open_states[(int)GamePlayer.Functions.Arena])
                {
                    UIDialog.Open(DataSet.text("ui_lv_less"), null, null);
                }
                else
                {
                    TaskPanel.Close();
                    UIJJC.Open();
                }

                break;
            case "GotoUnion":

                if (!GamePlayer.LocalPlayer.open_states[(int)GamePlayer.Functions.Union])
                {
                    UIDialog.Open(DataSet.text("ui_lv_less"), null, null);
                }
                else
                {
                    TaskPanel.Close();
                    UIUnion.Open();
                }

                break;
            case "GotoRealTimeJJC":

                if (!GamePlayer.LocalPlayer.open_states[(int)GamePlayer.Functions.RealTimeArena])
                {
                    UIDialog.Open(DataSet.text("ui_lv_less"), null, null);
                }
                else
                {
                    TaskPanel.Close();
                    MainTable.Open();
                    UIPanelGroup.Open();
                }

                break;

            case "GotoActivity":

                if (!GamePlayer.LocalPlayer.open_states[(int)GamePlayer.Functions.Activity])
                {
                    UIDialog.Open(DataSet.text("ui_lv_less"), null, null);
                }
                else
                {
                    TaskPanel.Close();
                    UICarbon.Open(1);
                }
                
                break;

            case "GotoChouka":
                TaskPanel.Close();
                GainCardPanel.Open();
			    break;
		    case "GotoLevelNormal":
                TaskPanel.Close();
                // The arguments differ from the difficult-level case below only in the second
                // value, 0 here and 1 there.
                UIFighting.Open(0, 0, 0);
			    break;
		    case "GotoLevelDifficulty":
                TaskPanel.Close();
                UIFighting.Open(0, 1, 0);
			    break;
		    case "GotoSkillLvUp":
                TaskPanel.Close();
                UIFactory.Open();
			    break;
		    case "GotoSuperEvolution":
            
                if (!GamePlayer.LocalPlayer.open_states[(int)GamePlayer.Functions.SuperEvolution])
                {
                    UIDialog.Open(DataSet.text("ui_lv_less"), null, null);
                }
                else
                {
                    TaskPanel.Close();
                    UIPanelSuperEvolution.Open();
                }

			    break;
		    case "GotoFriend":
                TaskPanel.Close();
                UIFriendsPanel.Open();

			    break;
            case "GotoWorldBoss":
                TaskPanel.Close();
                UIWorldBoss.Open();

                break;
            case "GotoDriver":
                TaskPanel.Close();
                UIPilotPanel.Open();
                break;
            case "GotoVFight":
                if (!GamePlayer.LocalPlayer.open_states[(int)GamePlayer.Functions.VFight])
                {
                    UIDialog.Open(DataSet.text("ui_lv_less"), null, null);
                }
                else
                {
                    TaskPanel.Close();
                    // Opens the main table, then acts as if its sixth button had been clicked.
                    MainTable.Open().OnBtns(MainTable.Instance.btns[5].gameObject);
                }
                break;
            default:
                Debug.Log("无向导");
                break;
        }
    }

    public void OnGetAwardBtn(GameObject go)
    {
        if (taskData.state == 0)
        {
            GoToTaskPlace(DataSet.GetTask(taskData.id).Goto);
        }
        else
        {
            // The robot details are copied into TaskPanel's static fields and then cleared here,
            // so they go out with one claim only.
            if (newrobotget)
            {
                TaskPanel.newrobot = true;
                TaskPanel.robotid = robotid;
                TaskPanel.star = star;
                newrobotget = false;
                robotid = 0;
                star = 0;
            }

            Engine.ShowWaitingUI();
            GamePlayer.Msg_c2s_GetTaskReward msg = new GamePlayer.Msg_c2s_GetTaskReward();
            msg.taskId = taskData.id;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, msg);
        }
    }

    /// <summary>
    /// 任务数据初始化
    /// </summary>
    public void TaskInfo(ArrayList ls1,ArrayList ls2,ArrayList ls3,ArrayList ls4) {

        // Running x offset. Rewards start at -180, and each one shifts right by the previous
        // entry's width plus a 30 gap. For example, a first entry 80 wide puts the second at -180
        // + 110 = -70.
        float x = 0;

        // The four lists are parallel and read at the same index: reward type, amount, icon name
        // and robot id. ls1 sets the count, so the others need at least as many entries.
        int count = ls1.Count;

        for (int i = 0; i < count; i++)
        {
            CallReward cr = NGUITools.AddChild(father, son).GetComponent<CallReward>();
            cr.transform.localPosition = new Vector3(-180 + x, 0, 0);

            // A nonzero robot id marks a robot reward, and its amount in ls2 is kept as the star.
            // If several appear, the last one wins.
            if ((int)ls4[i] != 0)
            {
                newrobotget = true;
                robotid = (int)ls4[i];
                star = (int)ls2[i];
                Debug.Log(robotid);
                Debug.Log(star);
            }

            x+=cr.AwardInfo((int)ls1[i], (int)ls2[i],(string)ls3[i]) + 30;
        }
    }
}
