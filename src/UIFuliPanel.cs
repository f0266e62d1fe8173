/*
 * Drives a two-tab task screen backed by server messages. Show type 10 is the top-up tab and show
 * type 11 is the cost tab. Start asks for both lists, so both tab red dots can be set. The tab
 * buttons change ty and ask again for one list. OnTaskListAck stores each reply in tasklist[0] or
 * tasklist[1], and rebuilds the scrolling rows only when the reply matches ty. Claiming a reward
 * (OnGetRewardAck) asks again for the current tab and refreshes money and red dots. A single live
 * instance is kept in the static Instance through Open and Close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIFuliPanel : MonoBehaviour
{
    public GameObject father;
    public GameObject son;
    public UIImageButton backbtn;
    public UIButton topup;
    public UIButton cost;
    public UILabel gold;
    public UILabel diamond;
    public UILabel acttimeshow;
    public UIButton adddiamond;
    /// <summary>
    /// Slot 0 holds the latest show_type 10 list and slot 1 the latest show_type 11 list. A slot
    /// stays null until its first reply arrives.
    /// </summary>
    public List<GamePlayer.TaskData>[] tasklist = new List<GamePlayer.TaskData>[2];
    /// <summary>
    /// Indexed in step with tasklist, so canbemark[0] marks the type 10 tab and canbemark[1] the
    /// type 11 tab.
    /// </summary>
    public GameObject[] canbemark;//【福利】【充值】按钮上是否有提示
    public UILabel description;


    /// <summary>
    /// Rows created by CreateTaskList, kept so DeleteObj can destroy them before the next rebuild.
    /// </summary>
    private List<CallTask> TaskObj = new List<CallTask>();
    /// <summary>
    /// The show type of the tab on screen. A reply is drawn only when its show_type equals this
    /// value. It starts at 10, matching the description text that Start sets.
    /// </summary>
    private int ty = 10;

    /// <summary>
    /// Scratch list refilled on each ack with that reply's tasks before it is passed to
    /// CreateTaskList.
    /// </summary>
    private List<GamePlayer.TaskData> lstack = new List<GamePlayer.TaskData>();

    public static UIFuliPanel Instance;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(topup.gameObject).onClick = OnTopup;
        UIEventListener.Get(cost.gameObject).onClick = OnCost;

        // Money labels are filled at once from local player data; the task lists arrive later
        // through OnTaskListAck.
        FuliInfo();
        Engine.ShowWaitingUI();
        // Both requests go out together. Only the type 10 reply matches the initial ty and is
        // drawn, but both replies set their red dot.
        GamePlayer.Msg_c2s_GetTaskList getmsg = new GamePlayer.Msg_c2s_GetTaskList();
        getmsg = new GamePlayer.Msg_c2s_GetTaskList();
        getmsg.show_type = 10;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, getmsg);

        getmsg = new GamePlayer.Msg_c2s_GetTaskList();
        getmsg.show_type = 11;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, getmsg);

        description.text = DataSet.text("ui_topuptips");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnBack(GameObject go)
    {
        Close();
        MainTable.Open();
    }


    //充值
    public void OnTopup(GameObject go)
    {
        description.text = DataSet.text("ui_topuptips");
        ty = 10;
        Engine.ShowWaitingUI();
        GamePlayer.Msg_c2s_GetTaskList getmsg = new GamePlayer.Msg_c2s_GetTaskList();
        getmsg.show_type = 10;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, getmsg);
    }

    //消费
    public void OnCost(GameObject go)
    {
        description.text = DataSet.text("ui_costtips");
        ty = 11;
        Engine.ShowWaitingUI();
        GamePlayer.Msg_c2s_GetTaskList getmsg = new GamePlayer.Msg_c2s_GetTaskList();
        getmsg.show_type = 11;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, getmsg);
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, and the list is cleared at once so no
    /// destroyed row is reused.
    /// </summary>
    public void DeleteObj()
    {
        if (TaskObj.Count != 0)
        {
            for (int i = 0; i < TaskObj.Count; i++)
            {
                CallTask pkh = TaskObj[i];
                Destroy(pkh.gameObject);
            }
            TaskObj.Clear();
        }
    }


    /// <summary>
    /// Builds one row per task, top to bottom, 120 units apart starting at y = 50 (the third row,
    /// Hang = 2, sits at y = -190). Each row gets the task's name and progress, a button state and
    /// a reward list.
    /// </summary>
    public void CreateTaskList(List<GamePlayer.TaskData> lst)
    {
        DeleteObj();
        int Hang = 0;
        // These four lists are parallel: entry k gives the type, amount, icon name and id of one
        // reward. They are cleared at the top of each iteration, so each row's TaskInfo call sees
        // only its own task's rewards.
        ArrayList type1 = new ArrayList();
        ArrayList reward1 = new ArrayList();
        ArrayList icon1 = new ArrayList();
        ArrayList itemid1 = new ArrayList();

        // Puts the scroll container back at (100, -20) whenever the list is rebuilt.
        NGUITools.AddMissingComponent<SpringPanel>(father).target = new Vector3(100, -20, 0);
        NGUITools.AddMissingComponent<SpringPanel>(father).enabled = true;
        int leng = lst.Count;

        Debug.Log(leng);
        for (int i = 0; i < leng; i++)
        {
            type1.Clear();
            reward1.Clear();
            icon1.Clear();
            itemid1.Clear();
            CallTask scc = NGUITools.AddChild(father, son).GetComponent<CallTask>();
            scc.transform.localPosition = new Vector3(0, 50 - 120 * Hang, 0);
            scc.rewardname.text = DataSet.GetTask(lst[i].id).name;
            scc.progress.text = lst[i].progress;
            scc.taskData = lst[i];
            // State 0 shows the not-finished flag and a go-to button. If the task has no Goto
            // entry, the button is disabled and relabelled instead. Other state values leave the
            // prefab's defaults.
            if (lst[i].state == 0)
            {
                scc.finishflag.gameObject.SetActive(false);
                scc.notfinishflag.gameObject.SetActive(true);
                scc.GetAwardBtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_goto");
                if (string.IsNullOrEmpty(DataSet.GetTask(lst[i].id).Goto))
                {
                    scc.GetAwardBtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_no_finish");
                    scc.GetAwardBtn.isEnabled = false;
                }
            }
            if (lst[i].state == 1)
            {
                scc.finishflag.gameObject.SetActive(true);
                scc.notfinishflag.gameObject.SetActive(false);
                scc.GetAwardBtn.isEnabled = true;
                scc.GetAwardBtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_get");
            }
            TaskObj.Add(scc);

            int exp = DataSet.GetTask(lst[i].id).exp;
            // An item slot whose id is 0 takes the icon name "null"; the same rule applies to the
            // card below.
            string icon1_str = DataSet.GetTask(lst[i].id).item1 == 0 ? "null" : DataSet.GetItem(DataSet.GetTask(lst[i].id).item1).icon;
            string icon2_str = DataSet.GetTask(lst[i].id).item2 == 0 ? "null" : DataSet.GetItem(DataSet.GetTask(lst[i].id).item2).icon;
            string icon3_str = DataSet.GetTask(lst[i].id).item3 == 0 ? "null" : DataSet.GetItem(DataSet.GetTask(lst[i].id).item3).icon;
            string icon4_str = DataSet.GetTask(lst[i].id).item4 == 0 ? "null" : DataSet.GetItem(DataSet.GetTask(lst[i].id).item4).icon;
            int num1 = DataSet.GetTask(lst[i].id).num1;
            int num2 = DataSet.GetTask(lst[i].id).num2;
            int num3 = DataSet.GetTask(lst[i].id).num3;
            int num4 = DataSet.GetTask(lst[i].id).num4;
            int cardid = DataSet.GetTask(lst[i].id).cardId;
            string cardicon = cardid == 0 ? "null" : DataSet.GetCard(cardid).icon1;
            int cardStar = DataSet.GetTask(lst[i].id).cardStar;
            // Rewards are appended in a fixed order: exp (type 0), then items 1 to 4 (type 2),
            // then the card (type 1). Any entry with a zero amount or id is skipped. For a task
            // with exp 50, num2 3 and cardId 7 at star 4, this gives types [0,2,1], amounts
            // [50,3,4] and ids [0,0,7].
            if (exp != 0)
            {
                type1.Add(0);
                reward1.Add(exp);
                icon1.Add("null");
                itemid1.Add(0);
            }
            if (num1 != 0)
            {
                type1.Add(2);
                reward1.Add(num1);
                icon1.Add(icon1_str);
                itemid1.Add(0);
            }
            if (num2 != 0)
            {
                type1.Add(2);
                reward1.Add(num2);
                icon1.Add(icon2_str);
                itemid1.Add(0);
            }
            if (num3 != 0)
            {
                type1.Add(2);
                reward1.Add(num3);
                icon1.Add(icon3_str);
                itemid1.Add(0);
            }
            if (num4 != 0)
            {
                type1.Add(2);
                reward1.Add(num4);
                icon1.Add(icon4_str);
                itemid1.Add(0);
            }
            if (cardid != 0)
            {
                type1.Add(1);
                // For a card, the amount slot carries the star count and the id slot carries the
                // card id.
                reward1.Add(cardStar);
                icon1.Add(cardicon);
                itemid1.Add(cardid);
            }

            scc.TaskInfo(type1, reward1, icon1, itemid1);
            Hang++;
        }
    }
    /// <summary>
    /// 福利信息刷新
    /// </summary>
    public void FuliInfo()
    {
        // Gold above 1,000,000 is divided by 10000 into a localized format string. For example,
        // 2,500,000 passes 250 to ui_money_w_1. Smaller values are shown as plain digits.
        string goldstr = GamePlayer.LocalPlayer.gold > 1000000 ? (string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000)) : GamePlayer.LocalPlayer.gold.ToString();
        gold.text = goldstr;
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
    }
    /// <summary>
    /// Each reply is saved in its tasklist slot even when it is for the other tab, so markact can
    /// still set that tab's red dot. Only a reply matching ty replaces the rows and the time label.
    /// </summary>
    public void OnTaskListAck(Msg msg)
    {
        Engine.HideWaitingUI();
        lstack.Clear();
        GamePlayer.Msg_s2c_GetTaskListAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_GetTaskListAck>();
        if (ack.show_type == 10)
        {
            tasklist[0] = new List<GamePlayer.TaskData>(ack.task);
            lstack.AddRange(tasklist[0]);
        }
        if (ack.show_type == 11)
        {
            tasklist[1] = new List<GamePlayer.TaskData>(ack.task);
            lstack.AddRange(tasklist[1]);
        }
        if (ack.show_type == ty)
        {
            CreateTaskList(lstack);
            acttimeshow.text = string.Format("[00ff00]{0}", ack.time);
        }

        markact();
    }

    //福利界面两个按钮红点显示
    public void markact()
    {
        // A tab's dot is lit when any of its tasks has state 1. If a slot is still null, the
        // method returns at that point, after turning that slot's dot off and before later slots
        // are checked.
        for (int i = 0; i < tasklist.Length; i++)
        {
            canbemark[i].SetActive(false);
            var TskLst = tasklist[i];
            if (TskLst == null)
                return;
            for (int j = 0; j < TskLst.Count; j++)
            {
                if (TskLst[j].state == 1)
                    canbemark[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Acts only when result is 1. It asks again for the current tab's list, updates money, and
    /// shows the new-robot popup if TaskPanel flagged one.
    /// </summary>
    public void OnGetRewardAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_GetTaskRewardAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_GetTaskRewardAck>();
        if (ack.result == 1)
        {
            GamePlayer.Msg_c2s_GetTaskList getmsg = new GamePlayer.Msg_c2s_GetTaskList();
            getmsg.show_type = ty;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, getmsg);

            FuliInfo();

            if (TaskPanel.newrobot)
            {
                PopGetRobotPanel2.Open();
                if (ack.get_soul_stone_count != 0)
                {
                    PopGetRobotPanel2.Instance.ishave = true;
                    PopGetRobotPanel2.Instance.state2num = ack.get_soul_stone_count;
                }
                PopGetRobotPanel2.Instance.NewRobotInfo(TaskPanel.robotid, TaskPanel.star);
                // The TaskPanel statics are reset after use, so a later reward does not show the
                // same robot again.
                TaskPanel.newrobot = false;
                TaskPanel.robotid = 0;
                TaskPanel.star = 0;
            }

            markact();
        }
    }
    /// <summary>
    /// Comparison for List.Sort that puts higher states first, so state-1 tasks come before state-0
    /// ones.
    /// </summary>
    public int StateSort(GamePlayer.TaskData a, GamePlayer.TaskData b)
    {
        if (a.state < b.state)
        {
            return 1;
        }
        else if (a.state > b.state)
        {
            return -1;
        }
        else if (a.state == b.state)
        {
            return 0;
        }
        return 0;
    }

    void OnDestroy()
    {
        // Clears the static reference when the object goes away, so Open builds a fresh panel and
        // does not return a dead one.
        Instance = null;
    }

    public static UIFuliPanel Open()
    {
        if (Instance != null)
        {
            return Instance;
        }
        // The prefab is loaded from Resources by name and added under the UI root.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, (GameObject)Resources.Load("UIFuliPanel")).GetComponent<UIFuliPanel>();
        return Instance;
    }
    public static void Close()
    {
        if (Instance == null)
        {
            return;
        }
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
