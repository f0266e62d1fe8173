/*
 * Arena matchmaking panel. Start fills in the local player's arena stats and shows either the
 * start view or the searching view, depending on ArenaMember.start. A search starts from the
 * search button, or from a device shake after the shake button is pressed. Server replies arrive
 * through the static Event_ handlers, which forward to the live Instance or, with no panel, show a
 * dialog or act directly. A successful ready reply that carries a scene stores it in the static
 * body and loads the arena map.
 */
using UnityEngine;

public class UIPanelGroup : MonoBehaviour
{

    public static UIPanelGroup Instance;

    public UIImageButton btnSetGroup;
    public UIImageButton btnLog;
    public UIImageButton btnRule;
    public UIImageButton btnShop;

    public GameObject logObject;
    public GameObject shopObject;

    public PopRolePanel panelArena2Rule;

    public GameObject btnSearch;
    public GameObject btnShake;
    public GameObject btnClose;
    public GameObject btnLeave;

    public UIGroupMember member;

    public UIImageButton btnReadyStart;
    public UIImageButton btnReadyCancel;

    public BitmapFont winCount;
    public BitmapFont score;
    public BitmapFont rank;

    public BitmapFont fc;

    public UILabel labelAvWaitTime;
    public UILabel labelCD;
    public UILabel labelCount;

    public UILabel labelWaitTime;
    public UILabel labelReadyTime;

    private float readyTime = 20;

    public GameObject start;
    public GameObject searchNo;
    public GameObject searchOk;
    public GameObject searchAnim;

    private Animation anim;
    private float shake_timer;
    InOutPanel animRoot;

    public static bool moving;
    /// <summary>
    /// Static so that OnLoadFinished, which has no instance, can read the scene after the level
    /// loads, even if the panel no longer exists.
    /// </summary>
    static GameArenaMember.Msg_s2c_ReadyAck body;

    void Start()
    {
        UIEventListener.Get(btnSetGroup.gameObject).onClick = OnBtnSetGroup;
        UIEventListener.Get(btnLog.gameObject).onClick = OnBtnShowLog;
        UIEventListener.Get(btnRule.gameObject).onClick = OnBtnShowRule;
        UIEventListener.Get(btnShop.gameObject).onClick = OnBtnShowShop;

        UIEventListener.Get(btnSearch).onClick = OnSearch;
        UIEventListener.Get(btnShake).onClick = OnShake;
        UIEventListener.Get(btnClose).onClick = OnClose;

        UIEventListener.Get(btnLeave).onClick = OnLeave;

        UIEventListener.Get(btnReadyStart.gameObject).onClick = OnReadyStart;
        UIEventListener.Get(btnReadyCancel.gameObject).onClick = OnReadyCancel;



        animRoot = GetComponentInChildren<InOutPanel>();
        // These values are read once in Start and are not refreshed while the panel stays open.
        score.number = GamePlayer.LocalPlayer.ArenaMember.score;
        rank.number = GamePlayer.LocalPlayer.ArenaMember.rank;
        fc.number = GamePlayer.LocalPlayer.ArenaMember.fc();
        winCount.number = GamePlayer.LocalPlayer.ArenaMember.winCount;
        labelCD.text = string.Format(DataSet.text("ui_cd_time_1"), GamePlayer.LocalPlayer.ArenaMember.arenaBattleCD);
        // Shows remaining and maximum daily fights. With a maximum of 10 and 3 fights used today,
        // it formats 7 and 10.
        labelCount.text = string.Format(DataSet.text("ui_fight_count_day_2"), DataSet.world.arena_max_battle_count - GamePlayer.LocalPlayer.ArenaMember.arenaBattleCountToday, DataSet.world.arena_max_battle_count);
        // start is true while a search is running, so the searching view replaces the start
        // button.
        if (GamePlayer.LocalPlayer.ArenaMember.start)
        {
            searchNo.SetActive(true);
        }
        else
        {
            start.SetActive(true);
        }

        anim = searchAnim.GetComponent<Animation>();
    }

    void OnBtnSetGroup(GameObject go)
    {
        PopSetGroupPanel.Open(0);
    }

    void OnBtnShowLog(GameObject go)
    {
        logObject.SetActive(true);
        logObject.GetComponent<PopFightRecordPanel>().CreateRecordList();
    }

    void OnBtnShowRule(GameObject go)
    {
        panelArena2Rule.gameObject.SetActive(true);
        panelArena2Rule.transform.Find("Label").GetComponent<UILabel>().text = DataSet.world.rule_arena2;
    }

    void OnBtnShowShop(GameObject go)
    {
        ShopPanel.shop012 = 2;
        shopObject.SetActive(true);
    }

    void OnSearch(GameObject go)
    {
        GameArenaMember.Msg_c2s_Start body = new GameArenaMember.Msg_c2s_Start();
        body.shake = false;
        // shake=false marks a plain button search; the shake path in Update sends the same message
        // with shake=true. The waiting UI shown next is hidden in OnStartAck.
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.ArenaMember.GetID(), (int)GameArenaMember.MsgType.eMT_c2s_Start, body);
        Engine.ShowWaitingUI();
    }

    public void OnStartAck(Msg msg)
    {
        Engine.HideWaitingUI();
        // searchAnim is active only on the shake path. A plain search switches to the searching
        // view on success. A shake search keeps its animation on success and returns to the start
        // view on error.
        if (!searchAnim.activeSelf)
        {
            GameArenaMember.Msg_s2c_StartAck body = msg.BodyToObject<GameArenaMember.Msg_s2c_StartAck>();
            if (string.IsNullOrEmpty(body.error))
            {
                searchNo.SetActive(true);
                start.SetActive(false);
            }
            else
            {

                UIDialog.Open(DataSet.GetErrorString(body.error), null, null);
            }
        }
        else
        {
            GameArenaMember.Msg_s2c_StartAck body = msg.BodyToObject<GameArenaMember.Msg_s2c_StartAck>();
            if (string.IsNullOrEmpty(body.error))
            {

            }
            else
            {

                UIDialog.Open(DataSet.GetErrorString(body.error), null, null);
                searchAnim.SetActive(false);
                start.SetActive(true);
            }
        }
    }

    void OnReadyStart(GameObject go)
    {
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.ArenaMember.GetID(), (int)GameArenaMember.MsgType.eMT_c2s_Ready, null);
        // Disabled until OnReadyAck or OnNotifyReady enables it again, so the button can't send
        // repeated ready messages.
        btnReadyStart.isEnabled = false;
    }

    void OnReadyCancel(GameObject go)
    {
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.ArenaMember.GetID(), (int)GameArenaMember.MsgType.eMT_c2s_Leave, null);
    }

    void OnGotoReady(string btn)
    {
        // The dialog's button plays the panel's out animation instead of closing the panel.
        this.Out();
    }

    public void OnNotifyReady(Msg msg)
    {
        // OnClose may have hidden the panel during a search, so a match notification shows it
        // again.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        GameArenaMember.Msg_s2c_NotifyReady body = msg.BodyToObject<GameArenaMember.Msg_s2c_NotifyReady>();
        btnReadyStart.isEnabled = true;
        searchOk.SetActive(true);
        searchAnim.SetActive(false);
        searchNo.SetActive(false);
        member.UpdateMember(body.target);
        UIDialog.Open(DataSet.text("ui_match_fight"), new string[] { DataSet.text("ui_ok") }, OnGotoReady);
    }

    /// <summary>
    /// Used only when no panel exists. The pressed button's text is compared with the localized
    /// "ui_start" label, so any other button, including cancel, sends Leave.
    /// </summary>
    static void onReady(string btn)
    {
        if (btn == DataSet.text("ui_start"))
        {
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.ArenaMember.GetID(), (int)GameArenaMember.MsgType.eMT_c2s_Ready, null);
        }
        else
        {
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.ArenaMember.GetID(), (int)GameArenaMember.MsgType.eMT_c2s_Leave, null);
        }
    }

    static public void Event_OnNotifyReady(Msg msg)
    {
        if (Instance != null)
        {
            Instance.OnNotifyReady(msg);
        }
        else
        {
            // With no panel, the player chooses in a dialog whose buttons are handled by onReady.
            UIDialog.Open(DataSet.text("ui_match_fight_q"), new string[] { DataSet.text("ui_start"), DataSet.text("ui_cancel") }, onReady);
        }
    }

    static public void Event_OnLeaveAck(Msg msg)
    {
        // With no panel, a leave reply is ignored.
        if (Instance != null)
        {
            Instance.OnLeaveAck(msg);
        }
        else
        {

        }
    }

    static public void Event_OnNotifyRestart(Msg msg)
    {
        if (Instance != null)
        {
            Instance.OnNotifyRestart(msg);
        }
        else
        {
            // With no panel, only a dialog is shown and ArenaMember.start is left unchanged.
            UIDialog.Open(DataSet.text("ui_cancel_match"), null, null);
        }

    }
    static public void Event_OnStartAck(Msg msg)
    {
        if (Instance != null)
        {
            Instance.OnStartAck(msg);
        }
        else
        {

        }
    }

    static public void Event_OnReadyAck(Msg msg)
    {
        if (Instance != null)
        {
            Instance.OnReadyAck(msg);
        }
        else
        {
            // Same handling as OnReadyAck, except that ArenaMember.start and the ready button are
            // left alone because there is no panel.
            GameArenaMember.Msg_s2c_ReadyAck body = msg.BodyToObject<GameArenaMember.Msg_s2c_ReadyAck>();
            if (string.IsNullOrEmpty(body.error))
            {
                if (!string.IsNullOrEmpty(body.scene))
                {
                    UIPanelGroup.body = body;
                    Engine.Instance.LoadLevelAsync(DataSet.world.arena_static_map, OnLoadFinished);
                }
            }
            else
            {
                UIDialog.Open(DataSet.GetErrorString(body.error), null, null);
            }
        }
    }

    public void OnNotifyRestart(Msg msg)
    {
        // A restart means the search resumes, so the searching view comes back and the match views
        // are hidden.
        GamePlayer.LocalPlayer.ArenaMember.start = true;
        UIDialog.Open(DataSet.text("ui_in_match"), null, null);
        searchOk.SetActive(false);
        searchAnim.SetActive(false);
        searchNo.SetActive(true);
    }

    /// <summary>
    /// Runs once the arena map has loaded, and parses the stored scene JSON into a NetSerialize.
    /// </summary>
    static void OnLoadFinished()
    {
        NetSerialize enter = new NetSerialize();
        enter.fromJSONString(UIPanelGroup.body.scene);


    }

    public void OnReadyAck(Msg msg)
    {
        // Re-enabled first, so the button works again whether the reply succeeds or fails.
        btnReadyStart.isEnabled = true;
        GameArenaMember.Msg_s2c_ReadyAck body = msg.BodyToObject<GameArenaMember.Msg_s2c_ReadyAck>();
        if (string.IsNullOrEmpty(body.error))
        {
            // A successful ready ends the search; a non-empty scene means the battle map can be
            // loaded.
            GamePlayer.LocalPlayer.ArenaMember.start = false;
            if (!string.IsNullOrEmpty(body.scene))
            {
                UIPanelGroup.body = body;
                Engine.Instance.LoadLevelAsync(DataSet.world.arena_static_map, OnLoadFinished);
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(body.error), null, null);
        }
    }

    /// <summary>
    /// Shake-detection state, reset by OnShake and read by Update.
    /// </summary>
    bool ShakeSearchStarted = false;

    bool ShakeUp;
    bool ShakeDown;

    void OnShake(GameObject go)
    {
        // Switches to the shake animation view. The search request itself is sent from Update once
        // a shake is detected.
        searchAnim.SetActive(true);
        start.SetActive(false);
        anim.Stop();
        ShakeUp = false;
        ShakeDown = false;
        ShakeSearchStarted = false;

    }

    void OnLeave(GameObject go)
    {
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.ArenaMember.GetID(), (int)GameArenaMember.MsgType.eMT_c2s_Leave, null);
        Engine.ShowWaitingUI();
    }

    void OnClose(GameObject go)
    {
        // While ready for a match the player can't leave the panel, so a dialog is shown instead.
        if (GamePlayer.LocalPlayer.ArenaMember.ready)
        {
            UIDialog.Open(DataSet.text("ui_leave_match"), null, null);
        }
        else
        {
            MainTable.Open();
            // With a search running, the panel is only hidden and MainTable shows a button to
            // return to it. Otherwise the panel is destroyed.
            if (GamePlayer.LocalPlayer.ArenaMember.start)
            {
                MainTable.sof = 1;
                MainTable.Instance.realtimefightbtn.gameObject.SetActive(true);
                Instance.gameObject.SetActive(false);
            }
            else
            {
                MainTable.Instance.realtimefightbtn.gameObject.SetActive(false);

                Close();
            }

        }
    }

    public void OnLeaveAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameArenaMember.Msg_s2c_LeaveAck body = msg.BodyToObject<GameArenaMember.Msg_s2c_LeaveAck>();
        // On success, every search and match view is reset back to the start button.
        if (string.IsNullOrEmpty(body.error))
        {
            UIDialog.Open(DataSet.text("ui_leave_match_success"), null, null);
            searchNo.SetActive(false);
            start.SetActive(true);
            searchAnim.SetActive(false);
            searchOk.SetActive(false);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(body.error), null, null);
        }
    }

    void Update()
    {
        // Shake detection runs only when no search is in progress and the shake view is visible.
        if (GamePlayer.LocalPlayer != null && !GamePlayer.LocalPlayer.ArenaMember.start && searchAnim.activeSelf)
        {
            if (!ShakeSearchStarted)
            {
                // A shake needs some axis at or above +0.9 g and some axis at or below -0.9 g, in
                // the same frame or different frames. The right mouse button also triggers it.
                if (Input.acceleration.x >= 0.9f || Input.acceleration.y >= 0.9f || Input.acceleration.z >= 0.9f)
                {
                    ShakeUp = true;
                }
                if (Input.acceleration.x <= -0.9f || Input.acceleration.y <= -0.9f || Input.acceleration.z <= -0.9f)
                {
                    ShakeDown = true;
                }
                if (Input.GetMouseButtonDown(1) || (ShakeUp && ShakeDown))
                {
                    // Set before sending, so each OnShake leads to at most one start request.
                    ShakeSearchStarted = true;
                    anim.Play();
                    GameArenaMember.Msg_c2s_Start body = new GameArenaMember.Msg_c2s_Start();
                    body.shake = true;
                    Client.Instance.SendMessage(GamePlayer.LocalPlayer.ArenaMember.GetID(), (int)GameArenaMember.MsgType.eMT_c2s_Start, body);
                    Engine.ShowWaitingUI();
                }
            }
        }

        if (GamePlayer.LocalPlayer != null && GamePlayer.LocalPlayer.ArenaMember.start)
        {
            // Splits whole seconds into hours, minutes and seconds. For example, 3725 gives 1, 2
            // and 5.
            int hour = (int)GamePlayer.LocalPlayer.ArenaMember.waitTimer / 3600;
            int minute = ((int)GamePlayer.LocalPlayer.ArenaMember.waitTimer % 3600) / 60;
            int second = (int)GamePlayer.LocalPlayer.ArenaMember.waitTimer % 60;
            labelWaitTime.text = string.Format(DataSet.text("ui_wait_time_3"), hour, minute, second);

            hour = (int)GamePlayer.LocalPlayer.ArenaMember.av_wait_time / 3600;
            minute = ((int)GamePlayer.LocalPlayer.ArenaMember.av_wait_time % 3600) / 60;
            second = (int)GamePlayer.LocalPlayer.ArenaMember.av_wait_time % 60;
            labelAvWaitTime.text = string.Format(DataSet.text("ui_wait_time_pj_3"), hour, minute, second);
        }

        if (GamePlayer.LocalPlayer != null && GamePlayer.LocalPlayer.ArenaMember.ready)
        {
            // readyTimer is shown as whole seconds, with the fraction dropped.
            labelReadyTime.text = (int)GamePlayer.LocalPlayer.ArenaMember.readyTimer + "s";
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void Out()
    {
        animRoot.Out();
    }

    public void In()
    {
        animRoot.In();
    }

    public static UIPanelGroup Open()
    {
        if (Instance != null)
        {
            // Brings back an instance that OnClose hid during a search, rather than building a
            // second one.
            Instance.gameObject.SetActive(true);
            return Instance;
        }
        // The panel prefab is UIList entry 13, added under the UI root.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[13]).GetComponent<UIPanelGroup>();
        return Instance;
    }

    public static void Close()
    {
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
            Instance = null;
        }
    }
}
