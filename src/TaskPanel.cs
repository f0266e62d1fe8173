/*
 * Shows the player's tasks in five tab categories, indexed 0 to 4 by show_type. Start requests all
 * five lists. Each reply reaches OnTaskListAck, which stores it in tasklist, refreshes the badges,
 * sorts some categories and draws rows when the reply matches the selected tab ty. Update consumes
 * regettask to redraw the selected tab and show any pending level-up popup. After a successful
 * claim, OnGetRewardAck re-requests the selected category and refreshes money. Open and Close keep
 * at most one panel through the static Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GamePlayer;

public class TaskPanel : MonoBehaviour {
    public GameObject father;
    public GameObject son;
    public UIButton dailytaskbtn;
    public UIButton leveltaskbtn;
    public UIButton Gatetaskbtn;
    public UIButton topuptaskbtn;
    public UIButton viptaskbtn;
    public UIImageButton backbtn;
    public UILabel gold;
    public UILabel diamond;
    public UIButton addgold;
    public UIButton adddiamond;

    /// <summary>
    /// Selected tab, 0 to 4, matching show_type. It picks which reply is drawn and which category
    /// is re-requested after a claim. It starts at 0, so the daily list is drawn first.
    /// </summary>
    private int ty;
    /// <summary>
    /// OnTaskListAck sets this flag and Update clears it, so each reply causes one redraw of
    /// tasklist[ty] and one level-up check on the next frame.
    /// </summary>
    public bool regettask;
    /// <summary>
    /// One slot per show_type. A slot stays null until its first reply arrives, and a show_type
    /// outside 0 to 4 would throw when stored.
    /// </summary>
    public List<TaskData>[] tasklist = new List<TaskData>[5];
    public List<CallTask> TaskObj = new List<CallTask>();

    /// <summary>
    /// Badge objects indexed like tasklist; markact touches index i for every category, so this
    /// array needs at least five entries.
    /// </summary>
    public GameObject[] canbemark;
    private List<TaskData> lstack = new List<TaskData>();

    /// <summary>
    /// Static pending-robot state that OnGetRewardAck reads after a successful claim. It is reset
    /// to false and zeros once the popup opens.
    /// </summary>
    public static bool newrobot=false;
    public static int robotid;
    public static int star;

    /// <summary>
    /// Asks for all five categories at once so every badge can be set. One waiting UI is shown
    /// here, and each reply calls HideWaitingUI.
    /// </summary>
    void Start() {
        Engine.ShowWaitingUI();
        Msg_c2s_GetTaskList msgs;
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 0;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 1;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 2;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 3;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 4;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);

        UIEventListener.Get(dailytaskbtn.gameObject).onClick = OnDaily;
        UIEventListener.Get(leveltaskbtn.gameObject).onClick = OnLevel;
        UIEventListener.Get(Gatetaskbtn.gameObject).onClick = OnGate;
        UIEventListener.Get(topuptaskbtn.gameObject).onClick = OnTopup;
        UIEventListener.Get(viptaskbtn.gameObject).onClick = OnVip;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;

        UIEventListener.Get(addgold.gameObject).onClick = Onaddgold;
        UIEventListener.Get(adddiamond.gameObject).onClick = Onadddiamond;

        // Gold above 1,000,000 is divided by 10000 and shown through the ui_money_w_1 format, so
        // 2,500,000 becomes 250. Exactly 1,000,000 is shown in full because the test is strict.
        string goldcount = LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), LocalPlayer.gold / 10000) : LocalPlayer.gold.ToString();
        gold.text = goldcount;
        diamond.text = LocalPlayer.diamond.ToString();
    }

    void Update() {
        if (regettask == true) {
            regettask = false;
            if (tasklist[ty] != null)
                CreatList(tasklist[ty]);

            // A nonzero last_level is a level-up waiting to be shown. Zeroing it after opening
            // LevelupControl keeps the popup from reopening on the next redraw.
            if (LocalPlayer.last_level != 0) {
                LevelupControl.Open();
                LevelupControl.Instance.levelupinfo(LocalPlayer.last_level);
                LocalPlayer.last_level = 0;
            }
        }
    }

    public void OnBack(GameObject go) {
        Close();
        MainTable.Open();
    }

    public void UpdateMoney() {
        string goldcount = LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), LocalPlayer.gold / 10000) : LocalPlayer.gold.ToString();
        // Each label shakes only when its text is about to change, so these comparisons must run
        // before the assignments below.
        if (gold.text != goldcount)
            iTween.ShakeScale(gold.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        if (diamond.text != LocalPlayer.diamond.ToString())
            iTween.ShakeScale(diamond.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));

        gold.text = goldcount;
        diamond.text = LocalPlayer.diamond.ToString();
    }

    public void Onaddgold(GameObject go) {
    }

    public void Onadddiamond(GameObject go) {
    }

    /// <summary>
    /// Turns a category's badge on when any of its tasks has state 1. The loop returns at the first
    /// category whose list has not arrived, so later badges keep their earlier state until a later
    /// call.
    /// </summary>
    public void markact() {
        for (int i = 0; i < tasklist.Length; i++) {
            canbemark[i].SetActive(false);
            List<TaskData> lst = tasklist[i];
            if (lst == null) return;
            for (int j = 0; j < lst.Count; j++) {
                if (lst[j].state == 1) {
                    canbemark[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Tab handlers only record ty and request that category. The rows are drawn when OnTaskListAck
    /// receives the matching show_type.
    /// </summary>
    public void OnDaily(GameObject go) {
        ty = 0;
        Engine.ShowWaitingUI();
        Msg_c2s_GetTaskList msgs;
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 0;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
    }

    public void OnLevel(GameObject go) {
        ty = 1;
        Engine.ShowWaitingUI();
        Msg_c2s_GetTaskList msgs;
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 1;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
    }

    public void OnGate(GameObject go) {
        ty = 2;
        Engine.ShowWaitingUI();
        Msg_c2s_GetTaskList msgs;
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 2;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
    }

    public void OnTopup(GameObject go) {
        ty = 3;
        Engine.ShowWaitingUI();
        Msg_c2s_GetTaskList msgs;
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 3;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
    }

    public void OnVip(GameObject go) {
        ty = 4;
        Engine.ShowWaitingUI();
        Msg_c2s_GetTaskList msgs;
        msgs = new Msg_c2s_GetTaskList();
        msgs.show_type = 4;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msgs);
    }

    /// <summary>
    /// Orders tasks by descending state, so claimable tasks (state 1) come before unfinished ones:
    /// [0,1,0] sorts to [1,0,0].
    /// </summary>
    public int StateSort(TaskData a, TaskData b) {
        if (a.state < b.state)
            return 1;
        else if (a.state > b.state)
            return -1;
        else if (a.state == b.state)
            return 0;
        return 0;
    }

    /// <summary>
    /// Replaces all rows. It destroys the CallTask objects from the last call, springs the scroll
    /// panel back to (100,-20,0), and adds one row per task at y = 170 - 120*i, so the third task
    /// sits at -70.
    /// </summary>
    public void CreatList(List<TaskData> lst) {

        if (TaskObj.Count != 0) {
            for (int i = 0; i < TaskObj.Count; i++) {//Destroy
                var v = TaskObj[i];
                Destroy(v.gameObject);
            }
            TaskObj.Clear();
        }

        // Parallel lists with one entry per reward of the current task: kind (0 exp, 2 item, 1
        // card), amount, icon name and card id. They are cleared at the top of each iteration
        // before TaskInfo receives them.
        ArrayList temptype = new ArrayList();
        ArrayList templist = new ArrayList();
        ArrayList temptexture = new ArrayList();
        ArrayList tempiconid = new ArrayList();

        NGUITools.AddMissingComponent<SpringPanel>(father).target = new Vector3(100, -20, 0);
        NGUITools.AddMissingComponent<SpringPanel>(father).enabled = true;

        int Count = lst.Count;

        Debug.Log(Count);
        
        for (int i = 0; i < Count; i++) {
            temptype.Clear();
            templist.Clear();
            temptexture.Clear();
            tempiconid.Clear();
            CallTask task = NGUITools.AddChild(father, son).GetComponent<CallTask>();
            task.transform.localPosition = new Vector3(0, 170 - 1 * 120 * i, 0);
            task.rewardname.text = DataSet.GetTask(lst[i].id).name;
            task.progress.text = lst[i].progress;
            task.taskData = lst[i];
            // State 0 shows a go-to button; it is disabled and labelled not finished when the task
            // has no Goto. State 1 enables the claim button. Any other state keeps the prefab's
            // button unchanged.
            if (lst[i].state == 0) {
                task.finishflag.gameObject.SetActive(false);
                task.notfinishflag.gameObject.SetActive(true);
                task.GetAwardBtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_goto");
                if (string.IsNullOrEmpty(DataSet.GetTask(lst[i].id).Goto)) {
                    task.GetAwardBtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_no_finish");
                    task.GetAwardBtn.isEnabled = false;
                }
            }
            if (lst[i].state == 1) {
                task.finishflag.gameObject.SetActive(true);
                task.notfinishflag.gameObject.SetActive(false);
                task.GetAwardBtn.isEnabled = true;
                task.GetAwardBtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_get");
            }
            TaskObj.Add(task);
            int exp = DataSet.GetTask(lst[i].id).exp;
            // An item or card id of 0 gives the icon name string "null" instead of a table lookup.
            string item1 = DataSet.GetTask(lst[i].id).item1 == 0 ? "null" : DataSet.GetItem(DataSet.GetTask(lst[i].id).item1).icon;
            string item2 = DataSet.GetTask(lst[i].id).item2 == 0 ? "null" : DataSet.GetItem(DataSet.GetTask(lst[i].id).item2).icon;
            string item3 = DataSet.GetTask(lst[i].id).item3 == 0 ? "null" : DataSet.GetItem(DataSet.GetTask(lst[i].id).item3).icon;
            string item4 = DataSet.GetTask(lst[i].id).item4 == 0 ? "null" : DataSet.GetItem(DataSet.GetTask(lst[i].id).item4).icon;
            int num1 = DataSet.GetTask(lst[i].id).num1;
            int num2 = DataSet.GetTask(lst[i].id).num2;
            int num3 = DataSet.GetTask(lst[i].id).num3;
            int num4 = DataSet.GetTask(lst[i].id).num4;
            int cardid = DataSet.GetTask(lst[i].id).cardId;
            string cardicon = cardid == 0 ? "null" : DataSet.GetCard(cardid).icon1;
            int cardstar = DataSet.GetTask(lst[i].id).cardStar;
            // Rewards are added as exp, then items 1 to 4, then the card. A zero amount or card id
            // leaves that entry out, and a card entry carries its star count as the amount.
            if (exp != 0) {
                temptype.Add(0);//0 explabel
                templist.Add(exp);
                temptexture.Add("null");
                tempiconid.Add(0);
            }
            if (num1 != 0) {
                temptype.Add(2);//2 item
                templist.Add(num1);
                temptexture.Add(item1);
                tempiconid.Add(0);
            }
            if (num2 != 0) {
                temptype.Add(2);
                templist.Add(num2);
                temptexture.Add(item2);
                tempiconid.Add(0);
            }
            if (num3 != 0) {
                temptype.Add(2);
                templist.Add(num3);
                temptexture.Add(item3);
                tempiconid.Add(0);
            }
            if (num4 != 0) {
                temptype.Add(2);
                templist.Add(num4);
                temptexture.Add(item4);
                tempiconid.Add(0);
            }
            if (cardid != 0) {
                temptype.Add(1);//card
                templist.Add(cardstar);
                temptexture.Add(cardicon);
                tempiconid.Add(cardid);
            }
            task.TaskInfo(temptype,templist,temptexture,tempiconid);
        }
    }

    /// <summary>
    /// A result of 1 counts as success. The selected category is requested again, so the claimed
    /// task is redrawn through OnTaskListAck, and the money labels are refreshed.
    /// </summary>
    public void OnGetRewardAck(Msg msg) {
        Engine.HideWaitingUI();
        Msg_s2c_GetTaskRewardAck msgs = msg.BodyToObject<Msg_s2c_GetTaskRewardAck>();
        if (msgs.result == 1) {
            Msg_c2s_GetTaskList ms;
            ms = new Msg_c2s_GetTaskList();
            ms.show_type = ty;
            Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, ms);
            UpdateMoney();

            if (newrobot == true) {
                PopGetRobotPanel2.Open();
                // A nonzero soul stone count is set on the popup before NewRobotInfo is called.
                if (msgs.get_soul_stone_count != 0) {
                    PopGetRobotPanel2.Instance.ishave = true;
                    PopGetRobotPanel2.Instance.state2num = msgs.get_soul_stone_count;
                }
                PopGetRobotPanel2.Instance.NewRobotInfo(robotid, star);
                newrobot = false;
                robotid = 0;
                star = 0;
            }
        }
    }

    public void OnTaskListAck(Msg msg) {
        Engine.HideWaitingUI();
        Msg_s2c_GetTaskListAck msgs = msg.BodyToObject<Msg_s2c_GetTaskListAck>();
        tasklist[msgs.show_type] = new List<TaskData>(msgs.task);
        regettask = true;
        markact();

        // Only categories 0, 2 and 4 are sorted by StateSort; categories 1 and 3 keep the order
        // the server sent.
        if (msgs.show_type == 0 || msgs.show_type == 2 || msgs.show_type == 4 ) {
            tasklist[msgs.show_type].Sort(StateSort);
        }

        // A reply for the selected tab is drawn at once. Because regettask was set above, Update
        // draws tasklist[ty] again on the next frame.
        if (ty == msgs.show_type) {
            lstack.Clear();
            lstack.AddRange(tasklist[msgs.show_type]);
            CreatList(lstack);
        }
    }

    void OnDestroy() {
        Instance = null;
    }

    public static TaskPanel Instance;

    /// <summary>
    /// Returns the live panel if one exists; otherwise it instantiates UIList[29] under the UI
    /// root.
    /// </summary>
    public static TaskPanel Open() {
        if (Instance != null)
            return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[29]).GetComponent<TaskPanel>();
        return Instance;
    }

    public static void Close() {
        if (Instance == null)
            return;
        Destroy(Instance.gameObject);
        Instance = null;
    }
}
