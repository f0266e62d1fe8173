/*
 * Shows a monthly sign-in reward grid built from the server's task list. Start shows the waiting
 * UI and requests all tasks. OnTaskListAck stores the reply in tasklist and calls DaySignInfo,
 * which clears the previous cells and adds one CallSignReward per configured task of show type 5,
 * marking each from its server state. OnGetRewardAck reacts to a claimed reward by requesting the
 * list again, so the grid rebuilds when that reply arrives. Open and Close keep at most one
 * instance through the static Instance field.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class UIDaySignPanel : MonoBehaviour
{
    public static UIDaySignPanel Instance;
    /// <summary>
    /// Holds every cell created by DaySignInfo, so Destroycsrobj can remove them before a rebuild.
    /// </summary>
    public System.Collections.ArrayList csrobj = new System.Collections.ArrayList();
    public GameObject father;
    public GameObject son;
    public UILabel signmonths;
    public UILabel signtimes;
    public UIImageButton closebtn;
    public UIImageButton vipbtn;
    public GamePlayer.TaskData[] tasklist;
    int signt;
    //next new robot
    public static bool newrobot = false;
    /// <summary>
    /// newrobot, robotid and star are static so they can be set before a reward request.
    /// OnGetRewardAck reads them once and resets them to false and zero.
    /// </summary>
    public static int robotid;
    public static int star;
    // Use this for initialization
    void Start()
    {
        Engine.ShowWaitingUI();
        GamePlayer.Msg_c2s_GetTaskList msg = new GamePlayer.Msg_c2s_GetTaskList();
        msg.show_type = (int)TaskShowType.ONLY_1;
        msg.all = true;
        // The grid is built only when the reply reaches OnTaskListAck, not here.
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msg);

        UIEventListener.Get(closebtn.gameObject).onClick = this.OnCloseBtn;
        UIEventListener.Get(vipbtn.gameObject).onClick = this.OnVipBtn;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnCloseBtn(GameObject go)
    {
        Close();
        MainTable.Open();
    }
    public void OnVipBtn(GameObject go)
    {
        Close();
        TopUpPanel.pl = 1;
        TopUpPanel.Open();
    }
    public void Destroycsrobj()
    {
        int count = csrobj.Count;
        for (int i = 0; i < count; i++)
        {
            CallSignReward cll = csrobj[i] as CallSignReward;
            GameObject.Destroy(cll.gameObject);
        }
        csrobj.Clear();
    }
    public void DaySignInfo()
    {
        Destroycsrobj();
        List<GamePlayer.TaskData> tklist = new List<GamePlayer.TaskData>();
        tklist = ToList();
        int taskcount = tklist.Count;

        // Only tasks whose configured showType is 5 belong to the grid, in the order DataSet.task
        // lists them.
        List<int> daysiginlist = ListTypeTaskID(5);
        int count = daysiginlist.Count;
        signt = 0;
        
        for (int i = 0; i < count; i++)
        {
            CallSignReward callsgnrd = NGUITools.AddChild(father, son).GetComponent<CallSignReward>();
            // Cells run five per row, 120 units apart, starting at (-240, 140). The cell at i = 7
            // sits at column 2, row 1, giving (0, 20).
            callsgnrd.transform.localPosition = new Vector3(-240 + 120 * (i % 5), 140 - i / 5 * 120, 0);
            callsgnrd.name = GetDaySignName(daysiginlist[i]);
            callsgnrd.rewardimage.mainTexture = ResourceManager.LoadIcon(GetDaySignImage(daysiginlist[i]));
            if (GetDaySignNum(daysiginlist[i]) != 0)
            {
                callsgnrd.rewardnum.text = GetDaySignNum(daysiginlist[i]).ToString();
            }
            else
            {
                callsgnrd.rewardnum.text = string.Empty;
            }
            callsgnrd.taskid = daysiginlist[i];
            if (DataSet.GetTask(daysiginlist[i]).cardId != 0)
            {
                callsgnrd.cardid = DataSet.GetTask(daysiginlist[i]).cardId;
                callsgnrd.cardstar = DataSet.GetTask(daysiginlist[i]).cardStar;
            }
            else
            {
                callsgnrd.cardid = 0;
                callsgnrd.cardstar = 0;
            }
            // Each cell is matched against the server list by task id. A task missing from that
            // list keeps the prefab's default marks.
            for (int j = 0; j < taskcount; j++)
            {
                if (tklist[j].id == daysiginlist[i])
                {
                    if (tklist[j].state == (int)task_state.TASK_STATE_UNavailabel)
                    {
                        callsgnrd.istoday = false;
                    }
                    if (tklist[j].state == (int)task_state.TASK_STATE_READY)
                    {
                        callsgnrd.canmark.SetActive(true);
                        callsgnrd.istoday = true;
                    }
                    if (tklist[j].state == (int)task_state.TASK_STATE_DONE)
                    {
                        callsgnrd.canmark.SetActive(true);
                        callsgnrd.canmark.SetActive(true);
                        callsgnrd.signedmark.SetActive(true);
                        // signt counts only tasks in the DONE state and feeds the total shown in
                        // signtimes.
                        signt++;
                    }
                }
            }
            csrobj.Add(callsgnrd);
        }

        // The month comes from the device clock, not from the server reply.
        signmonths.text = string.Format(DataSet.text("ui_month_sign_reward_1"), DateTime.Now.Month);
        signtimes.text = string.Format(DataSet.text("ui_month_all_signs"), signt);
    }
    /// <summary>
    /// The reward checks run in order: card, then item1 to item4. Each later non-zero entry
    /// overwrites the earlier one, so a task with a card and item2 shows item2's icon.
    /// </summary>
    public string GetDaySignImage(int tkid) {
        string imagestr = string.Empty;
        if (DataSet.GetTask(tkid).cardId != 0)
        {
            imagestr = DataSet.GetCard(DataSet.GetTask(tkid).cardId).icon1;
        }
        if (DataSet.GetTask(tkid).item1 != 0)
        {
            imagestr = DataSet.GetItem(DataSet.GetTask(tkid).item1).icon;
        }
        if (DataSet.GetTask(tkid).item2 != 0)
        {
            imagestr = DataSet.GetItem(DataSet.GetTask(tkid).item2).icon;
        }
        if (DataSet.GetTask(tkid).item3 != 0)
        {
            imagestr = DataSet.GetItem(DataSet.GetTask(tkid).item3).icon;
        }
        if (DataSet.GetTask(tkid).item4 != 0)
        {
            imagestr = DataSet.GetItem(DataSet.GetTask(tkid).item4).icon;
        }
        return imagestr;
    }
    /// <summary>
    /// Uses the same precedence as GetDaySignImage. A card alone yields 0, which DaySignInfo shows
    /// as an empty count; otherwise the count of the last non-zero item slot is returned.
    /// </summary>
    public int GetDaySignNum(int tkid) {
        int num = 0;
        if (DataSet.GetTask(tkid).cardId != 0)
        {
            num = 0;
        }
        if (DataSet.GetTask(tkid).item1 != 0)
        {
            num = DataSet.GetTask(tkid).num1;
        }
        if (DataSet.GetTask(tkid).item2 != 0)
        {
            num = DataSet.GetTask(tkid).num2;
        }
        if (DataSet.GetTask(tkid).item3 != 0)
        {
            num = DataSet.GetTask(tkid).num3;
        }
        if (DataSet.GetTask(tkid).item4 != 0)
        {
            num = DataSet.GetTask(tkid).num4;
        }
        return num;
    }
    /// <summary>
    /// A card name is formatted with its star level through a localized pattern, but any non-zero
    /// item slot replaces it with that item's plain name.
    /// </summary>
    public string GetDaySignName(int tkid) {
        string namestr = string.Empty;
        if (DataSet.GetTask(tkid).cardId != 0)
        {
            string cardname =DataSet.GetCard(DataSet.GetTask(tkid).cardId).name;
            int star = DataSet.GetTask(tkid).cardStar;
            namestr = string.Format(DataSet.text("ui_c_name_star_2"),cardname,star);
        }
        if (DataSet.GetTask(tkid).item1 != 0) 
        {
            namestr = namestr = DataSet.GetItem(DataSet.GetTask(tkid).item1).name;
        }
        if (DataSet.GetTask(tkid).item2 != 0)
        {
            namestr = namestr = DataSet.GetItem(DataSet.GetTask(tkid).item2).name;
        }
        if (DataSet.GetTask(tkid).item3 != 0)
        {
            namestr = namestr = DataSet.GetItem(DataSet.GetTask(tkid).item3).name;
        }
        if (DataSet.GetTask(tkid).item4 != 0)
        {
            namestr = DataSet.GetItem(DataSet.GetTask(tkid).item4).name;
        }
        return namestr;
    }
    public void OnTaskListAck(Msg msg) {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_GetTaskListAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_GetTaskListAck>();
        tasklist = ack.task;
        markact();
        DaySignInfo();
    }
    public void markact() {
        
    }
    /// <summary>
    /// Returns ids in DataSet.task order. An empty list yields no cells and a sign count of zero.
    /// </summary>
    public List<int> ListTypeTaskID(int type){
        List<int> taskidlist = new List<int>();
        taskidlist.Clear();
        int count = DataSet.task.Count;
        for (int i = 0; i < count; i++)
        {
            if (DataSet.GetTask(DataSet.task[i].id).showType == type) {
                taskidlist.Add(DataSet.task[i].id);
            }
        }
        return taskidlist;
    }
    /// <summary>
    /// DaySignInfo uses this copy for its state lookup, scanning it once per grid cell.
    /// </summary>
    public List<GamePlayer.TaskData> ToList() {
        List<GamePlayer.TaskData> tasklst = new List<GamePlayer.TaskData>();
        tasklst.Clear();
        int count = tasklist.Length;
        for (int i = 0; i < count; i++)
        {
            tasklst.Add(tasklist[i]);
        }
        return tasklst;
    }
    public void OnGetRewardAck(Msg msg){
        GamePlayer.Msg_s2c_GetTaskRewardAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_GetTaskRewardAck>();
        Engine.HideWaitingUI();
        // Any other result leaves the grid unchanged.
        if (ack.result == 1) {
            // Requesting the list again makes OnTaskListAck rebuild the grid with the newly
            // claimed state.
            GamePlayer.Msg_c2s_GetTaskList msg1 = new GamePlayer.Msg_c2s_GetTaskList();
            msg1.show_type = (int)TaskShowType.ONLY_1;
            msg1.all = true;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskList, msg1);

            if (newrobot)
            {
                PopGetRobotPanel2.Open();
                // A non-zero soul stone count is handed over before NewRobotInfo runs, so the
                // popup can show it with the new robot.
                if (ack.get_soul_stone_count != 0) {
                    PopGetRobotPanel2.Instance.ishave = true;
                    PopGetRobotPanel2.Instance.state2num = ack.get_soul_stone_count;
                }
                PopGetRobotPanel2.Instance.NewRobotInfo(robotid,star);
                newrobot = false;
                robotid = 0;
                star = 0;
            }
            else
            {
                UIDialog.Open(DataSet.text("ui_get_success"), null, null);
            }
            
            markact();
            //更新货币信息
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_CheckNewInfo, null);
        }
    }	
    void OnDestroy()
    {
        Instance = null;
    }
    /// <summary>
    /// Open reuses the live instance. Otherwise it instantiates the DaySign prefab from UIManager's
    /// list under the UI root.
    /// </summary>
    public static UIDaySignPanel Open()
    {
        if (Instance != null) return Instance;
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[(int)UiStatck.DaySign]).GetComponent<UIDaySignPanel>();
        return Instance;
    }
    public static void Close()
    {
        if (Instance == null) return;
        // Instance is cleared here and again in OnDestroy, so a panel destroyed by other means
        // also frees the slot for Open.
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
