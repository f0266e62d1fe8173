/*
 * Lists the first-top-up reward tasks as selectable cards. One button becomes top up, claim or
 * already claimed according to a per-card state list. TopupInfo must supply that list before Start
 * runs, because Start calls CreatRewardCard, which reads one state per card and then selects card
 * 0 through DifRobotInfo. OnTopUp picks its action by comparing the button label with the
 * localized texts DifRobotInfo wrote.
 */
using UnityEngine;

using System.Collections.Generic;

public class UIFirstTopUpPanel : MonoBehaviour {
    public static UIFirstTopUpPanel Instance;
    public GameObject father;
    public GameObject son;
    public UIImageButton closebtn;
    public UIImageButton topupbtn;
    public GameObject[] robotvalues;
    public UILabel description;
    
    /// <summary>
    /// Indexed like id_task_pay_first. TopupInfo replaces this reference with the caller's list
    /// rather than copying it.
    /// </summary>
    List<int> difrobotstate = new List<int>();
    // 0 can't  1 can do 2 have

    public int selectrobot; 

    // Use this for initialization
    void Start () {
        UIEventListener.Get(closebtn.gameObject).onClick = this.OnCls;
        UIEventListener.Get(topupbtn.gameObject).onClick = this.OnTopUp;
        CreatRewardCard();
    }
	
    // Update is called once per frame
	void Update () {
	
	}
    public void CreatRewardCard()
    {
        int num = DataSet.world.id_task_pay_first.Length;
        for (int i = 0; i < num; i++)
        {
            CallFirstTopUpCard calltopupcrd = NGUITools.AddChild(father, son).GetComponent<CallFirstTopUpCard>();
            // Cards stack in one column from y = 190 downward, 100 units apart, so the third card
            // (i = 2) sits at y = 90.
            calltopupcrd.transform.localPosition = new Vector3(0, 190 - i * 100, 0);
            bool isget = ( difrobotstate[i] == 2 ) ?  true : false;
            calltopupcrd.CardInfo(DataSet.world.id_task_pay_first[i],isget);
            calltopupcrd.index = i;
            if (i == 0) {
                // Only the first card starts checked, matching the DifRobotInfo(0) call after the
                // loop.
                calltopupcrd.GetComponent<UIToggle>().value = true;
                calltopupcrd.GetComponent<UIToggle>().startsChecked = true;
            } 
        }
        DifRobotInfo(0);
        UIActorModle.Instance.ShowCardModel(DataSet.GetTask(DataSet.world.id_task_pay_first[0]).cardId);
    }
    public void TopupInfo(List<int> difrobotstate)
    {
        this.difrobotstate = difrobotstate;
    }
    /// <summary>
    /// i must be a valid index into robotvalues, _pay_reward_description, id_task_pay_first and
    /// difrobotstate. A state outside 0 to 2 leaves the previous label text.
    /// </summary>
    public void DifRobotInfo(int i) {
        for (int j = 0; j < robotvalues.Length; j++)
        {
            robotvalues[j].gameObject.SetActive(false);
        }
        robotvalues[i].gameObject.SetActive(true);
        description.text = DataSet.text(DataSet.world._pay_reward_description[i]);
        UIActorModle.Instance.ShowCardModel(DataSet.GetTask(DataSet.world.id_task_pay_first[i]).cardId);
        if (difrobotstate[i] == 0)
        {
            topupbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_cz_little");
        }
        if (difrobotstate[i] == 1)
        {
            topupbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_get_reward");
        }
        if (difrobotstate[i] == 2)
        {
            topupbtn.transform.Find("Label").GetComponent<UILabel>().text = DataSet.text("ui_have_get");
        }
    }
    public void OnCls(GameObject go)
    {
        UIFirstTopUpPanel.Close();
        MainTable.Open();
    }
    public void OnTopUp(GameObject go) {
        // The label written by DifRobotInfo decides the action: state 0 opens the top-up panel,
        // state 1 claims, and state 2 does nothing.
        if (topupbtn.transform.Find("Label").GetComponent<UILabel>().text == DataSet.text("ui_cz_little"))
        {
            TopUpPanel.Open();
            Close();
        }
        else if(topupbtn.transform.Find("Label").GetComponent<UILabel>().text == DataSet.text("ui_get_reward"))
        {
            // Close only schedules destruction, so the rest of this branch still runs. TaskPanel's
            // static fields are set from the selected card before the reward request is sent.
            Close();
            TaskPanel.Open();
            TaskPanel.newrobot = true;
            TaskPanel.robotid = DataSet.GetTask(DataSet.world.id_task_pay_first[selectrobot]).cardId;
            TaskPanel.star = DataSet.GetTask(DataSet.world.id_task_pay_first[selectrobot]).cardStar;
            Engine.ShowWaitingUI();
            GamePlayer.Msg_c2s_GetTaskReward ack = new GamePlayer.Msg_c2s_GetTaskReward();
            ack.taskId = DataSet.world.id_task_pay_first[selectrobot];
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, ack);
        }
        else if (topupbtn.transform.Find("Label").GetComponent<UILabel>().text == DataSet.text("ui_have_get"))
        { 
        
        }
    }
    void OnDestroy()
    {
        Instance = null;
    }
    public static UIFirstTopUpPanel Open() {
        if (Instance != null) return Instance;
        // Loads the prefab from Resources by name rather than from UIManager's list.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("UIFirstTopupPanel") as GameObject).GetComponent<UIFirstTopUpPanel>();
        return Instance;
    }
    public static void Close()
    {
        if (Instance == null) return;
        GameObject.Destroy(Instance.gameObject);
        Instance = null;
    }
}
