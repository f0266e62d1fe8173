/*
 * Runs a step-by-step tutorial overlay. A guide id selects the matching rows of
 * DataSet.guide_detail, and each row is shown in turn as a randomly chosen actor, a dialog whose
 * text is typed out, and, when the row names an event, a highlighted click area with an animated
 * hand. For the current step, ProcessStartEvent runs once when the step is shown,
 * ProcessUpdateEvent runs every frame to keep the click area over a live button or map cell, and
 * ProcessClickEvent performs that button's action when the click area is tapped. Clicks and
 * failing event handlers advance through the next_guid countdown. The last step reports the
 * guide's end to the server, and stepping past it destroys the panel through the static Open/Close
 * singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Expected to be created through Open from the UIGuide resource, with the public references below
/// assigned in that prefab.
/// </summary>
public class UIPanelGuide : MonoBehaviour
{
    /// <summary>
    /// Pool of actor figures. ShowRandomActor enables exactly one of them per step; when the array
    /// is empty, none is chosen and _activeActor keeps its previous value.
    /// </summary>
    public UIGuideActor[] uiActors;
    /// <summary>
    /// Moved to the step's text_box_coord each time a step is shown.
    /// </summary>
    public GameObject dialogRoot;
    /// <summary>
    /// Receives the dialog text, either a growing prefix while typing or the whole text afterwards.
    /// </summary>
    public UILabel labelDialog;
    /// <summary>
    /// Full-screen catcher wired to OnClickScreen in Start. It handles taps that miss the click
    /// area.
    /// </summary>
    public GameObject spriteMask;
    /// <summary>
    /// Its active state tells OnClickScreen whether the step waits for a targeted tap. It is sized
    /// from click_area_size, positioned by SetClickArea, and its own taps go to OnClickGuide.
    /// </summary>
    public GameObject clickAreaRoot;
    public GameObject clickArea;

    /// <summary>
    /// Its animation is switched between a left- and right-pointing arrow by SetClickArea.
    /// </summary>
    public GameObject guideHand;

    /// <summary>
    /// Row of the step on screen. It stays null until the first step is shown, and Update skips all
    /// text and event work while it is null.
    /// </summary>
    private config_guide_detail _guideInfo;

    /// <summary>
    /// The actor enabled by the last ShowRandomActor call. Its speak flag is on while text is being
    /// typed.
    /// </summary>
    private UIGuideActor _activeActor;

    /// <summary>
    /// True while the dialog is being revealed character by character. Update clears it when the
    /// text is complete, and a tap clears it to reveal the rest at once.
    /// </summary>
    private bool _updateText = false;

    /// <summary>
    /// Seconds that must accumulate before one more character is revealed. At 0.1, a 20-character
    /// text takes at least two seconds; the tick fires only when the accumulated time strictly
    /// exceeds this value, so the real pace depends on frame time.
    /// </summary>
    public float updateTextSpeed = 0.1f;

    /// <summary>
    /// Time accumulated since the last revealed character. It is reset after every tick.
    /// </summary>
    private float _updateTextTime = 0;

    /// <summary>
    /// Number of characters of _guideInfo.text currently shown. It is used as the Substring length.
    /// </summary>
    private int _updateCount = 0;

    /// <summary>
    /// Steps of the running guide, in the order they appear in DataSet.guide_detail.
    /// </summary>
    private List<config_guide_detail> _guides;

    /// <summary>
    /// Index into _guides of the step on screen. ShowGuide sets it to -1 so the first NextGuide
    /// call lands on 0.
    /// </summary>
    private int _currentGuideIndex = 0;

    /// <summary>
    /// Deferred-advance countdown: -1 means idle and 1 means advance on the coming Update. While it
    /// is positive, per-frame events are not processed and both click handlers ignore taps.
    /// </summary>
    private int next_guid = -1;

    /// <summary>
    /// Id of the guide this instance is running, or 0 before any guide. It is never reset on an
    /// instance, so each panel runs at most one guide; Close and Open give a fresh instance at 0.
    /// </summary>
    private int _guide_id = 0;

    /// <summary>
    /// While nonzero, both click handlers ignore every tap. It is set through StaticShowGuide.
    /// </summary>
    public static int show_guide_id = 0;

    /// <summary>
    /// Slot in PopFightPanel.robotObj that the event_battle_group step points at, or -1 when no
    /// free slot is known.
    /// </summary>
    private int selected_card_index = -1;
    /// <summary>
    /// Click area size parsed from click_area_size. When the field has fewer than two parts, both
    /// fall back to 300.
    /// </summary>
    private int click_width, click_height;

    void Start()
    {
        // Picks a fresh actor, which may differ from the one UpdateDialog placed. The placement
        // below is therefore repeated for the new actor.
        ShowRandomActor();
        UIEventListener.Get(spriteMask).onClick = OnClickScreen;
        UIEventListener.Get(clickAreaRoot).onClick = OnClickGuide;
        if(_activeActor!=null)
        {
            // Reads _guideInfo without a null check, so a step must already be shown before Start
            // runs, typically by calling ShowGuide right after Open in the same frame. actor_coord
            // is "x,y,dir": "120,-40,1" puts the actor at (120,-40), and any dir other than 0
            // mirrors it with x scale -1.
            string[] arr = _guideInfo.actor_coord.Split(',');
            int x = int.Parse(arr[0]);
            int y = int.Parse(arr[1]);
            int dir = int.Parse(arr[2]);
            _activeActor.transform.localRotation = Quaternion.identity;
            _activeActor.transform.localPosition = new Vector3(x, y, 0);
            _activeActor.transform.localScale = new Vector3(dir == 0 ? 1 : -1, 1, 1);
        }
        Debug.LogWarning(_guide_id);
        // Guide 1 keeps the skill list forced visible and makes the first A* actor the map target.
        // The event_2_select_skill click later draws its path from that target. OnDestroy releases
        // force_show again for guide 1.
        if (_guide_id == 1)
        {
            UIPanelSkillList.force_show = true;
            GameMapHand map = GameMap.Instance as GameMapHand;
            map.target = map.aStar.actors[0] as GameBattler;
        }
    }

    public static int wait_frame_count = 2;

    void Update()
    {
        if(_updateText)
        {
            // Typing uses accumulated time instead of a per-frame count, so the reveal speed does
            // not depend on frame rate beyond one frame of granularity.
            _updateTextTime += Time.deltaTime;

            if(_updateTextTime>updateTextSpeed)
            {
                _updateCount++;
                _updateTextTime = 0;
                // Once the count reaches the text length, typing stops, the actor stops speaking,
                // and the count is clamped so Substring shows the whole text.
                if (_updateCount>=_guideInfo.text.Length)
                {
                    _updateText = false;
                    _activeActor.speak = false;
                    _updateTextTime = 0;
                    _updateCount = _guideInfo.text.Length;
                    
                }else
                {
                    // Skips over bracketed markup in one step so a tag is never shown half-open.
                    // For "Hi [ff0000]there", the count reaches 3 at '[', IndexOf finds ']' at 10,
                    // and the count becomes 11, showing "Hi [ff0000]".
                    if(_guideInfo.text[_updateCount] == '[')
                    {
                        _updateCount = _guideInfo.text.IndexOf(']', _updateCount) + 1;
                    }
                }
                labelDialog.text = _guideInfo.text.Substring(0, _updateCount);
            }
        }else if(_guideInfo!=null)
        {
            // After typing ends or is skipped by a tap, the full text is written every frame.
            labelDialog.text = _guideInfo.text;
        }
        // Re-running the step's event every frame keeps the click area on a target that moves or
        // appears late. An exception, such as one from a panel whose Instance is null, sets
        // next_guid to 1; the countdown below then advances in this same Update, not a frame
        // later.
        if (_guideInfo != null&& next_guid<0)
        {
            try
            {
                ProcessUpdateEvent(_guideInfo.event_name);
            }catch(Exception)
            {
                NextGuideWaitOneFrame();
            }
        }
        // The decrement happens in the frame after a click handler set next_guid to 1, so the next
        // step is shown one Update after the click. NextGuide runs after next_guid is back at -1,
        // so events from the new step work normally.
        if (next_guid>0)
        {
            next_guid--;
            if (next_guid==0)
            {
                next_guid = -1;
                NextGuide();
            }
            return;
        }
    }

    public static void StaticShowGuide(int guide_id)
    {
        // Only sets the static fields. Any open panel then ignores taps for as long as
        // show_guide_id is nonzero.
        show_guide_id = guide_id;
        wait_frame_count = 2;
    }

    void ShowRandomActor()
    {
        // Every actor is hidden first so that exactly one stays visible after the random pick.
        for (int i = 0; i < uiActors.Length; i++)
        {
            uiActors[i].gameObject.SetActive(false);
        }
        if(uiActors.Length>=1)
        {
            // The integer overload of Random.Range excludes the upper bound, so the index always
            // falls in [0, Length-1].
            int rand = UnityEngine.Random.Range(0, uiActors.Length);
            uiActors[rand].gameObject.SetActive(true);
            _activeActor = uiActors[rand];
        }
        
    }

    void UpdateDialog(config_guide_detail guideInfo)
    {
        // Sets up a step in a fixed order: actor, dialog box, click area reset, typing reset, then
        // the start event. The start event must come last because it may re-activate the click
        // area that is hidden here.
        _guideInfo = guideInfo;
        ShowRandomActor();
        string[] arr = guideInfo.actor_coord.Split(',');
        int x = int.Parse(arr[0]);
        int y = int.Parse(arr[1]);
        int dir = int.Parse(arr[2]);
        _activeActor.transform.localRotation = Quaternion.identity;
        _activeActor.transform.localPosition = new Vector3(x, y, 0);
        _activeActor.transform.localScale = new Vector3(dir==0?1:-1, 1, 1);

        // text_box_coord is "x,y"; any parts after the second are ignored.
        arr = guideInfo.text_box_coord.Split(',');
        int tx = int.Parse(arr[0]);
        int ty = int.Parse(arr[1]);
        dialogRoot.transform.localPosition = new Vector3(tx, ty, 0);

        // Hidden by default, so a step whose event_name is empty shows no click area and a screen
        // tap advances it.
        clickAreaRoot.gameObject.SetActive(false);
        // Failures while reading click_area_size, such as a null field or a non-numeric part, are
        // only logged, and the click area keeps its previous size.
        try
        {
            string[] s = _guideInfo.click_area_size.Split(',');
            if (s.Length >= 2)
            {
                click_width = int.Parse(s[0]);
                click_height = int.Parse(s[1]);
                clickAreaRoot.GetComponent<UIWidget>().width = click_width;
                clickAreaRoot.GetComponent<UIWidget>().height = click_height;
                // Resizes the collider to the new widget size so the tappable region matches the
                // visible one.
                NGUITools.UpdateWidgetCollider(clickAreaRoot);
            }
            else
            {
                // This fallback is stored only in the fields; the widget keeps whatever size it
                // had before.
                click_width = 300;
                click_height = 300;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        

        // Restarts typing from an empty label for the new step's text.
        _updateText = true;
        _activeActor.speak = true;
        _updateTextTime = 0;
        _updateCount = 0;
        labelDialog.text = string.Empty;
        // If the start event throws, the error is logged and the step advances one frame later.
        try
        {
            ProcessStartEvent(_guideInfo.event_name);
        }
        catch (Exception ex)
        {
            NextGuideWaitOneFrame();
            Debug.LogError(ex.Message);
        }
    }

    void SetClickArea(Vector3 worldpos,bool left=true)
    {
        
        // Positions in world space, so the target must be a UI-plane world position: either
        // another widget's transform.position or a map cell converted through both cameras.
        clickAreaRoot.gameObject.SetActive(true);
        clickAreaRoot.transform.position = worldpos;
        // The default left arrow is used unless a caller passes false, which several buttons near
        // the right side do.
        if(left)
        {
            guideHand.animation.Play("guide_arrow_left");
        }else
        {
            guideHand.animation.Play("guide_arrow_right");
        }
    }

    public void ShowGuide(List<config_guide_detail> guides)
    {
        // Starting at -1 makes NextGuide show element 0. An empty list goes straight to Close, and
        // a one-element list reports the guide's end as soon as its only step appears.
        this._guides = guides;
        _currentGuideIndex = -1;
        NextGuide();
    }

    public void ShowGuide(int guideId)
    {
        // Runs before the busy check, so a new guide request that arrives while guide 4 is running
        // releases the forced skill list and brings skill icon 1 back, even though the request
        // itself is then refused.
        if (_guide_id == 4)
        {
            Debug.Log("第四步骤");
            UIPanelSkillList.force_show = false;
            UIPanelSkillList.Instance.skillicons[1].GetComponent<UISkillIconMax>().enabled = false;
            UIPanelSkillList.Instance.skillicons[1].gameObject.SetActive(true);
        }
        if (_guide_id != 0) return;//当前在引导中的时候不触发引导
        _guide_id = guideId;
        List<config_guide_detail> list = new List<config_guide_detail>();
        // Keeps the table's order and does no sorting, so step order is the order of rows in
        // DataSet.guide_detail. An id with no rows yields an empty list, which closes the panel.
        for (int i = 0; i < DataSet.guide_detail.Count; i++)
        {
            if(DataSet.guide_detail[i].guide_id == guideId)
            {
                list.Add(DataSet.guide_detail[i]);
            }
        }
        ShowGuide(list);
        
    }

    void NotifyGuideEnd()
    {
        // Reports the guide id to the server and shows the waiting UI. It is called when the last
        // step is shown, not when that step is dismissed.
        GamePlayer.Msg_sync_Guide msg = new GamePlayer.Msg_sync_Guide();
        msg.guide_id = _guide_id;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_NotifyGuideEnd, msg);
        Engine.ShowWaitingUI();
    }

    void NextGuide()
    {
        // With three steps: calls 1 to 3 show indices 0, 1 and 2, and the third call also sends
        // the end notice; the fourth call passes the end and closes the panel.
        _currentGuideIndex++;
        if(_currentGuideIndex<_guides.Count)
        {
            UpdateDialog(_guides[_currentGuideIndex]);
            if(_currentGuideIndex>=_guides.Count-1)
            {
                NotifyGuideEnd();
            }
        }else
        {
            Close();
        }
    }


    void NextGuideWaitOneFrame()
    {
        // Picked up by Update. From a click handler it advances one Update later, but from inside
        // Update's own event processing it advances in the same frame.
        next_guid = 1;
    }

    void OnClickScreen(GameObject go)
    {
        if (show_guide_id != 0) return;//在显示引导的时候不允许操作
        // Ignores taps while an advance is already pending, so a step cannot be skipped twice.
        if (next_guid > 0) return;
        // The first tap during typing only completes the text; a second tap is needed to act.
        if (_updateText)
        {
            _updateText = false;
            return;
        }
        try
        {
            // Without a click area the step is just dialog, so any tap advances immediately, not
            // one frame later. With a click area, taps on the mask are ignored, except for
            // event_7_6, which also acts on a mask tap.
            if (!clickAreaRoot.gameObject.activeSelf)
            {
                NextGuide();
            }
            else if (_guideInfo.event_name == "event_7_6")
            {
                ProcessClickEvent(_guideInfo.event_name);
            }
        }
        catch (Exception ex)
        {
            NextGuideWaitOneFrame();
            Debug.LogError(ex.Message);
        }
    }

    void OnClickGuide(GameObject go)
    {

        // Uses the same guards as OnClickScreen, so taps on the click area follow the same
        // skip-typing-first rule.
        if (show_guide_id != 0) return;//在显示引导的时候不允许操作
        if (next_guid > 0) return;
        if (_updateText)
        {
            _updateText = false;
            return;
        }
        try
        {
            // A failing action is not logged here; the step still advances one frame later.
            ProcessClickEvent(_guideInfo.event_name);
        }
        catch (Exception)
        {
            NextGuideWaitOneFrame();
        }
    }

    void ProcessStartEvent(string evName)
    {
        // Any non-empty event name shows the click area at its current position until
        // ProcessUpdateEvent moves it on the next Update. The three events below place it at once
        // instead.
        if(evName.Length>0)
        {
            clickAreaRoot.gameObject.SetActive(true);
        }
        //启动
        if (evName == "evt_close_dia")
        {
            SetClickArea(UIDiamondSystemPanel.Instance.backbtn.transform.position);
        }
        if (evName == "event_1_start_move")
        {
            SetClickArea(UIPanelSkillList.Instance.btnWait.transform.position);
        }
        if (evName == "event_1_select_card2")
        {
            SetClickArea(UIPanelSkillList.Instance.btnWait.transform.position);
            // Rotates only when the active camera controller is a TouchCamera; otherwise the step
            // just highlights the wait button.
            TouchCamera camera = CameraControl.Instance as TouchCamera;
            if (camera != null)
            {
                camera.Rotate(0.3f);
            }
        }
    }
    //单帧引导
    void ProcessUpdateEvent(string evName)
    {
        // The branches are independent ifs, so every branch whose name matches runs. A name with
        // no matching branch, or with an empty one, leaves the click area where it already is.
        if (evName == "evt_selt_bl")
        {
            // Targets the first factory robot whose card baseId is 196. If none matches, the area
            // stays where it was.
            for (int i = 0; i < UIFactory.Instance.robotObj.Count; i++)
            {
                CallRobot cr = UIFactory.Instance.robotObj[i] as CallRobot;
                if (cr.card.baseId == 196)
                {
                    SetClickArea(cr.transform.position);
                    return;
                }
            }
        }
        if (evName == "evt_click_sj")
        {
            SetClickArea(UIFactory.Instance.btn1.transform.position);
        }
        if (evName == "evt_click_useexp")
        {
            SetClickArea(UIFactory.Instance.uplvpanel.btnuse[0].transform.position);
        }
        if (evName == "evt_close_sj")
        {
            SetClickArea(UIFactory.Instance.uplvpanel.closebtn.transform.position);
        }
        if (evName == "evt_click_gatebtn")
        {
            SetClickArea(UIFighting.Instance.gateObj[2].transform.position);
        }
        if (evName == "evt_click_goto_2")
        {
            // No break, so when several tasks have id 43 the last one wins.
            for (int i = 0; i < TaskPanel.Instance.TaskObj.Count; i++)
            {
                CallTask ct = TaskPanel.Instance.TaskObj[i];
                if (ct.taskData.id == 43)
                {
                    SetClickArea(TaskPanel.Instance.TaskObj[i].GetAwardBtn.transform.position);
                }
            }
        }
        if (evName == "evt_click_gatebtn_2")
        {
            SetClickArea(UIFighting.Instance.gateObj[3].transform.position);
        }
        if (evName == "evt_click_gatebtn_3")
        {
            SetClickArea(UIFighting.Instance.gateObj[4].transform.position);
        }
        if (evName == "evt_click_goto" || evName == "evt_get_42")
        {
            bool hasClick = false;
            for (int i = 0; i < TaskPanel.Instance.TaskObj.Count; i++)
            {
                CallTask ct = TaskPanel.Instance.TaskObj[i];
                if (ct.taskData.id == 42)
                {
                    hasClick = true;
                    SetClickArea(TaskPanel.Instance.TaskObj[i].GetAwardBtn.transform.position);
                }
            }
            // When the task is missing, the click area is hidden, which lets a screen tap advance
            // past the step.
            if (!hasClick)
            {
                clickAreaRoot.gameObject.SetActive(false);
            }
        }
        if (evName == "evt_click_close_btn")
        {
            SetClickArea(TaskPanel.Instance.backbtn.transform.position);
        }
        if (evName == "evt_close_eq")
        {
            SetClickArea(UIFactory.Instance.equippanel.closebtn.transform.position);
        }
        if (evName == "evt_close_jtk")
        {
            SetClickArea(UIFactory.Instance.btnback.transform.position);
        }
        if (evName == "evt_show_help")
        {
            SetClickArea(UIJJC.Instance.rolebtn.transform.position);
        }
        if (evName == "evt_close_show")
        {
            SetClickArea(UIJJC.Instance.poprolepanel.closebtn.transform.position);
        }

        if(evName == "evt_setgroup")
        {
            SetClickArea(UIJJC.Instance.groupsetbtn.transform.position);
        }

        if (evName == "event_5_1" || evName == "event_13_card")
        {
            SetClickArea(MainTable.Instance.btns[6].transform.position);
        }
        if (evName == "event_5_2")
        {
            for (int i = 0; i < UIFactory.Instance.robotObj.Count; i++)
            {
                CallRobot cr = UIFactory.Instance.robotObj[i] as CallRobot;
                if (cr.card.baseId == DataSet.world.id_guide_card_hjms)
                {
                    SetClickArea(cr.transform.position);
                    return;
                }
            }
        }
        if (evName == "event_5_3")
        {
            SetClickArea(UIFactory.Instance.btn3.transform.position);
        }
        if (evName == "event_5_4")
        {
            SetClickArea(UIFactory.Instance.equippanel.equipments[0].transform.position);
        }
        if (evName == "event_5_6")
        {
            SetClickArea(PopPanel.Instance.btnequip.transform.position);
        }

        if (evName == "evt_get_tasks_piece")
        {
            // Targets the first listed task among the three ids, in list order rather than id
            // order.
            for (int i = 0; i < TaskPanel.Instance.TaskObj.Count; i++)
            {
                CallTask ct = TaskPanel.Instance.TaskObj[i];
                if (ct.taskData.id == 42 || ct.taskData.id == 43 || ct.taskData.id == 312)
                {
                    SetClickArea(TaskPanel.Instance.TaskObj[i].GetAwardBtn.transform.position);
                    break;
                }
            }
        }

        if (evName == "evt_open_ck")
        {
            SetClickArea(MainTable.Instance.btns[7].transform.position);
        }

        if (evName == "evt_piece_compound")
        {
            SetClickArea(UILaboratory.Instance.btntab[1].transform.position);
        }

        if (evName == "evt_click_piece")
        {
            // Always the first props entry. The cast result is dereferenced directly, so a
            // non-CallProps entry throws and skips the step.
            CallProps cp = UILaboratory.Instance.PropsObj[0] as CallProps;
            SetClickArea(cp.transform.position);
        }

        if (evName == "evt_compound_btn")
        {
            SetClickArea(UILaboratory.Instance.poppartspanel.btncompound.transform.position);
        }

        if (evName == "event_close_factroy")
        {
            SetClickArea(UIFactory.Instance.btnback.transform.position);
        }
        if (evName == "event_5_7")
        {
        }
        if (evName == "event_30_skill_step1")
        {
            SetClickArea(UIFactory.Instance.btn4.transform.position);
        }
        if (evName == "event_30_skill_step2")
        {
            SetClickArea(UIFactory.Instance.robotskill.uplevel[3].transform.position,false);
        }
        if (evName == "event_5_10")
        {
            SetClickArea(UIFactory.Instance.robotskill.uplevel[3].transform.position, false);
        }


        if (evName == "event_9_task" || evName == "event_9_task_2")
        {
            SetClickArea(MainTable.Instance.btns[8].transform.position);
        }
        if (evName == "event_7_2")
        {
            SetClickArea(TaskPanel.Instance.Gatetaskbtn.transform.position);
        }
        if (evName == "event_7_3")
        {
            SetClickArea(TaskPanel.Instance.TaskObj[0].GetAwardBtn.transform.position);
        }
        if (evName == "event_7_4")
        {
            SetClickArea(TaskPanel.Instance.backbtn.transform.position);
        }
        if (evName == "event_7_6")
        {
            for (int i = 0; i < UIFactory.Instance.robotObj.Count; i++)
            {
                CallRobot cr = UIFactory.Instance.robotObj[i] as CallRobot;
                if (cr.card.baseId == DataSet.world.id_guide_card_hjms)
                {
                    SetClickArea(cr.transform.position,false);
                    return;
                }
            }
        }

        if (evName == "event_31_step1")
        {
            SetClickArea(UIFactory.Instance.btn2.transform.position);
        }

        if (evName == "event_31_step2")
        {
            SetClickArea(UIFactory.Instance.evolovepanel.btnevolve.transform.position);
        }

        if (evName == "event_19_1")
        {
            SetClickArea(MainTable.Instance.pilotsbtn.transform.position);
        }
        if (evName == "event_19_2")
        {
            SetClickArea(UIPilotPanel.Instance.developbtn.transform.position);
        }
        if (evName == "event_19_3")
        {
        }
        if (evName == "event_19_4")
        {
            SetClickArea(UIPilotPanel.Instance.developvaluepanel.developbtn.transform.position);
        }
        if (evName == "event_19_5")
        {
        }
        if (evName == "event_19_6")
        {
            SetClickArea(UIPilotPanel.Instance.developvaluepanel.closebtn.transform.position);
        }
        if (evName == "event_yuyue")
        {
        }

        // The guard keeps this step from throwing before the main table and its buttons exist.
        // Jump is called on every frame that passes the guard.
        if (evName == "event_center" && MainTable.Instance != null && MainTable.Instance.btns.Length > 3 && MainTable.Instance.btns[3] != null)
        {
            SetClickArea(MainTable.Instance.btns[3].transform.position);
            UIMainPanelMove.Instance.Jump(0);
        }
       
        if (evName == "event_gold_chouka")
        {
            SetClickArea(GainCardPanel.Instance.gaincard[0].transform.position);
        }
        if (evName == "event_gold_chouka_ok")
        {
            // Prefers the robot reward popup over the single-item popup. With neither open, the
            // area stays where it was.
            if (PopGetRobotPanel.Instance != null)
            {
                SetClickArea(PopGetRobotPanel.Instance.state1.transform.position,false); 
            }
            else if (PopGetOnePanel.Instance != null)
            {
                SetClickArea(PopGetOnePanel.Instance.confirmbtn.transform.position, false); 
            }
        }
        if (evName == "event_diamond_chouka")
        {
            SetClickArea(GainCardPanel.Instance.gaincard[2].transform.position);
        }
        if (evName == "event_diamond_chouka_ok")
        {
            if (PopGetRobotPanel.Instance != null)
            {
                SetClickArea(PopGetRobotPanel.Instance.state1.transform.position, false);
            }
            else if (PopGetOnePanel.Instance != null)
            {
                SetClickArea(PopGetOnePanel.Instance.confirmbtn.transform.position, false);
            }
        }
        if (evName == "event_center_close")
        {
            SetClickArea(GainCardPanel.Instance.backbtn.transform.position);
        }

        if (evName == "event_battle_start")
        {
            UIMainPanelMove.Instance.Jump(1);
            SetClickArea(MainTable.Instance.btns[1].transform.position);
        }
        if (evName == "event_battle_chapter1_2")
        {
            SetClickArea(UIFighting.Instance.gateObj[1].transform.position,false);
        }
        if (evName == "event_battle_chapter_jy1_1")
        {
            SetClickArea(UIFighting.Instance.gateObj[0].transform.position,false);
        }
        if (evName == "event_battle_chapter1_3")
        {
            SetClickArea(UIFighting.Instance.gateObj[2].transform.position,false);
        }
        if (evName == "event_battle_chapter1_4")
        {
            SetClickArea(UIFighting.Instance.gateObj[3].transform.position,false);
        }
        if (evName == "event_battle_chapter1_5")
        {
            SetClickArea(UIFighting.Instance.gateObj[4].transform.position,false);
        }
        if (evName == "event_battle_chapter1_7")
        {
            SetClickArea(UIFighting.Instance.gateObj[6].transform.position,false);
        }
        if (evName == "event_battle_set")
        {
            SetClickArea(PopFightPanel.Instance.setgroupbtn.transform.position,false);
        }
        if (evName == "event_battle_save")
        {
            SetClickArea(PopFightPanel.Instance.savegrpupbtn.transform.position,false);
        }

        if (evName == "event_battle_ready"&&PopFightPanel.Instance!=null)
        {
            SetClickArea(PopFightPanel.Instance.fighting.transform.position);
        }

        if(evName == "event_1_start_move")
        {
            // Map cells are targeted by projecting the grid cell through the main camera to screen
            // space, then back through the NGUI camera into UI world space. Z is flattened to 0 so
            // the area lies in the UI plane. The same cell is used by the matching
            // ProcessClickEvent branch.
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(5, 4));
            Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
            worldPos.z = 0;
            SetClickArea(worldPos);
        }
        if(evName == "event_1_attack")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(4, 4));
            Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
            worldPos.z = 0;
            SetClickArea(worldPos);
        }

        if(evName == "evt_click_nts")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(6, 3));
            Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
            worldPos.z = 0;
            SetClickArea(worldPos);
        }

        if(evName == "evt_click_f_enemy")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(6, 6));
            Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
            worldPos.z = 0;
            SetClickArea(worldPos);
        }

        if(evName == "event_2_select_skill")
        {
            SetClickArea(UIPanelSkillList.Instance.skillicons[1].transform.position);
        }
        if (evName == "event_2_select_skill_target")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(5, 6));
            Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
            worldPos.z = 0;
            SetClickArea(worldPos);
        }

        if (evName == "event_6_select_battler")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(6, 3));
            Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
            worldPos.z = 0;
            SetClickArea(worldPos);
        }
        if (evName == "event_6_select_target")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(6, 5));
            Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPoint);
            worldPos.z = 0;
            SetClickArea(worldPos);
        }

        if (evName == "event_task_start")
        {
            SetClickArea(MainTable.Instance.btns[8].transform.position);
        }
        if (evName == "event_task_to_fb")
        {
            SetClickArea(TaskPanel.Instance.Gatetaskbtn.transform.position);
        }
        if (evName == "event_task_to_fb_1")
        {
            SetClickArea(TaskPanel.Instance.TaskObj[0].GetAwardBtn.transform.position);
        }
        if (evName == "event_task_to_fb_1_ok")
        {
            // Checks three possible reward popups in a fixed order and targets the first one that
            // exists.
            if (PopGetRobotPanel.Instance != null)
            {
                SetClickArea(PopGetRobotPanel.Instance.state1.transform.position, false);
            }
            else if (PopGetOnePanel.Instance != null)
            {
                SetClickArea(PopGetOnePanel.Instance.confirmbtn.transform.position, false);
            }
            else if (PopGetRobotPanel2.Instance != null)
            {
                SetClickArea(PopGetRobotPanel2.Instance.state1.transform.position, false);
            }
        }
        if (evName == "event_5_5")
        {
            // Targets the first equipment entry whose item id is 302.
            for (int i = 0; i < PopPanel.Instance.eqobj.Count; i++)
            {
                if (DataSet.GetItem(PopPanel.Instance.eqobj[i].index).id == 302)
                {
                    SetClickArea(PopPanel.Instance.eqobj[i].transform.position);
                    break;
                }
            }
        }
        if (evName == "event_battle_jy")
        {
            SetClickArea(UIFighting.Instance.difbtn[1].transform.position);
        }
        if (evName == "event_battle_chapter_2")
        {
            // Only acts when at least two gate objects exist, then points at gate 0.
            if (UIFighting.Instance.gateObj.Count >= 2)
                SetClickArea(UIFighting.Instance.gateObj[0].transform.position,false);
        }
        if (evName == "event_battle_group")
        {
            // The free slot is looked up lazily on the first frame of the step. After that it is
            // only recomputed after a slot is clicked in ProcessClickEvent.
            if(selected_card_index==-1)
            {
                CheckNextFreeCardIndex();
            }
            if (selected_card_index != -1)
            {
                SetClickArea(PopFightPanel.Instance.robotObj[selected_card_index].transform.position, false);
            }else
            {
                // With no free slot, the area is hidden so a screen tap advances past the step.
                clickAreaRoot.gameObject.SetActive(false);
            }
        }

        if(evName == "event_arena")
        {
            SetClickArea(MainTable.Instance.btns[2].transform.position);
            UIMainPanelMove.Instance.Jump(1);
        }
        if (evName == "event_friend")
        {
            SetClickArea(MainTable.Instance.friendsbtn.transform.position);
        }
        if(evName == "event_driver_step1")
        {
            SetClickArea(MainTable.Instance.pilotsbtn.transform.position);
        }
        if (evName == "event_driver_step2")
        {
            if(UIPilotPanel.Instance!=null)
                SetClickArea(UIPilotPanel.Instance.developbtn.transform.position);
        }
        if (evName == "event_driver_step3")
        {
            if (UIPilotPanel.Instance != null)
                SetClickArea(UIPilotPanel.Instance.developvaluepanel.developbtn.transform.position);
        }
        if (evName == "event_laboratory")
        {
            SetClickArea(MainTable.Instance.btns[0].transform.position);
            UIMainPanelMove.Instance.Jump(0);
        }
        if (evName == "event_yiji")
        {
            SetClickArea(MainTable.Instance.relicsbtn.transform.position);
            UIMainPanelMove.Instance.Jump(-1);
        }
        if(evName == "event_11_card_map")
        {
            SetClickArea(MainTable.Instance.handbookbtn.transform.position);
        }
        if(evName == "event_19")
        {
            // Several main-table steps also call Jump on every frame while the step is shown, with
            // indices 0, 1 or -1 depending on the step.
            SetClickArea(MainTable.Instance.btns[13].transform.position);
            UIMainPanelMove.Instance.Jump(1);
        }
        if(evName == "event_20")
        {
            SetClickArea(MainTable.Instance.btns[11].transform.position);
            UIMainPanelMove.Instance.Jump(0);
        }
        if(evName =="event_22")
        {
            SetClickArea(MainTable.Instance.btns[12].transform.position);
            UIMainPanelMove.Instance.Jump(-1);
        }
        if(evName == "event_21")
        {
            SetClickArea(MainTable.Instance.btns[5].transform.position);
            UIMainPanelMove.Instance.Jump(0);
        }
        if(evName == "event_23")
        {
            SetClickArea(MainTable.Instance.worldbossbtn.transform.position);
        }
        if(evName == "event_24")
        {
            SetClickArea(MainTable.Instance.btns[9].transform.position);
            UIMainPanelMove.Instance.Jump(-1);
        }
        if(evName == "event_25")
        {
            SetClickArea(UIHandBookPanel.Instance.btnjinhua.transform.position,false);
        }
        if(evName == "event_26")
        {
            SetClickArea(MainTable.Instance.supermirrorbtn.transform.position,false);
        }
        if(evName == "event_27")
        {
            SetClickArea(MainTable.Instance.diambtn.transform.position);
            UIMainPanelMove.Instance.Jump(1);
        }
        if(evName == "event_28_step1")
        {
            SetClickArea(MainTable.Instance.relicsbtn.transform.position);
            UIMainPanelMove.Instance.Jump(-1);
        }
        if(evName == "event_28_step2")
        {
            SetClickArea(UIRelics.Instance.challengeagainbtn.transform.position,false);
        }
    }

    /// <summary>
    /// 检查下一个空的位置，记录到变量selected_card_index
    /// </summary>
    void CheckNextFreeCardIndex()
    {
        // Slots are counted as occupied when their rtid is nonzero; with five or more, no slot is
        // chosen. Otherwise the first robot whose group sign is hidden is taken. For rtid
        // {10,0,7,0,0}, the count is 2, so the scan runs and returns the first robot without a
        // visible sign.
        selected_card_index = -1;
        int current = 0;
        for(int i=0;i<PopFightPanel.Instance.rtid.Length;i++)
        {
            if(PopFightPanel.Instance.rtid[i]!=0)
            {
                current++;
            }
        }
        if (current >= 5)
        {
            return;
        }
        for(int i=0;i<PopFightPanel.Instance.robotObj.Count;i++)
        {
            if(!PopFightPanel.Instance.robotObj[i].groupsign.gameObject.activeSelf)
            {
                selected_card_index = i;
                return;
            }
        }
    }

    void ProcessClickEvent(string evName)
    {
        // Performs the highlighted action by calling the target's own handler directly, with null
        // or the button's GameObject standing in for the tap. Clicks every robot whose card baseId
        // is 196, since there is no break.
        if(evName == "evt_selt_bl")
        {
            for (int i = 0; i < UIFactory.Instance.robotObj.Count; i++)
            {
                CallRobot cr = UIFactory.Instance.robotObj[i] as CallRobot;
                if (cr.card.baseId == 196)
                {
                    cr.OnClick();
                }
            }
        }
        if (evName == "evt_click_sj")
        {
            UIFactory.Instance.OnBtn2(null);
        }
        if (evName == "evt_click_useexp")
        {
            UIFactory.Instance.uplvpanel.GuideUseExp();
        }
        if (evName == "evt_close_sj")
        {
            UIFactory.Instance.uplvpanel.OnBack(null);
        }
        if (evName == "evt_click_gatebtn")
        {
            UIFighting.Instance.gateObj[2].OnClick();
        }
        if (evName == "evt_click_goto_2")
        {
            for (int i = 0; i < TaskPanel.Instance.TaskObj.Count; i++)
            {
                CallTask ct = TaskPanel.Instance.TaskObj[i];
                if (ct.taskData.id == 43)
                {
                    TaskPanel.Instance.TaskObj[i].OnGetAwardBtn(null);
                }
            }
        }
        if (evName == "evt_click_gatebtn_2")
        {
            UIFighting.Instance.gateObj[3].OnClick();
        }
        if (evName == "evt_click_gatebtn_3")
        {
            UIFighting.Instance.gateObj[4].OnClick();
        }
        // evt_get_42 and evt_click_goto both claim the reward of every task with id 42; they only
        // differ in where they appear in this method.
        if (evName == "evt_get_42")
        {
            for (int i = 0; i < TaskPanel.Instance.TaskObj.Count; i++)
            {
                CallTask ct = TaskPanel.Instance.TaskObj[i];
                if (ct.taskData.id == 42)
                {
                    TaskPanel.Instance.TaskObj[i].OnGetAwardBtn(null);
                }
            }
        }
        if (evName == "evt_close_dia")
        {
            UIDiamondSystemPanel.Instance.OnBack(null);
        }
        if (evName == "event_yuyue")
        {

        }
        if (evName == "event_center")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[3].gameObject);
        }
        
        if (evName == "event_gold_chouka")
        {
            GainCardPanel.Instance.OnGold1(null);
        }
        if (evName == "event_gold_chouka_ok")
        {
            // Unlike the update branch, each popup that exists is confirmed, so both close when
            // both are open.
            if (PopGetRobotPanel.Instance != null)
            {
                PopGetRobotPanel.Instance.OnConfirm(null);
            }
            if (PopGetOnePanel.Instance != null)
            {
                PopGetOnePanel.Instance.OnConfirm(null);
            }
        }
        if (evName == "event_diamond_chouka")
        {
            GainCardPanel.Instance.OnDiamond1(null);
        }
        if (evName == "event_diamond_chouka_ok")
        {
            if (PopGetRobotPanel.Instance != null)
            {
                PopGetRobotPanel.Instance.OnConfirm(null);
            }
            if (PopGetOnePanel.Instance != null)
            {
                PopGetOnePanel.Instance.OnConfirm(null);
            }
        }
        if (evName == "event_center_close")
        {
            GainCardPanel.Instance.OnBack(null);
        }

        if (evName == "event_battle_start")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[1].gameObject);
        }
        if (evName == "event_battle_chapter1_2")
        {
            UIFighting.Instance.gateObj[1].OnClick();
        }
        if (evName == "event_battle_chapter_jy1_1")
        {
            UIFighting.Instance.gateObj[0].OnClick();
        }
        if (evName == "event_battle_chapter1_3")
        {
            UIFighting.Instance.gateObj[2].OnClick();
        }
        if (evName == "event_battle_chapter1_4")
        {
            UIFighting.Instance.gateObj[3].OnClick();
        }
        if (evName == "event_battle_chapter1_5")
        {
            UIFighting.Instance.gateObj[4].OnClick();
        }
        if (evName == "event_battle_chapter1_7")
        {
            UIFighting.Instance.gateObj[6].OnClick();
        }
        if (evName == "event_battle_set")
        {
            PopFightPanel.Instance.OnSetGroup(null);
        }
        if (evName == "event_battle_save")
        {
            PopFightPanel.Instance.OnSaveGroup(null);
        }
        if (evName == "event_battle_group")
        {
            // After placing a robot, the next free slot is found. While one remains, the return
            // skips the advance so the same step repeats and ProcessUpdateEvent moves the area to
            // the new slot. With three free slots, three taps fill them and the third advances.
            if (selected_card_index != -1)
            {
                PopFightPanel.Instance.robotObj[selected_card_index].OnClick();
                CheckNextFreeCardIndex();
                if(selected_card_index!=-1)
                {
                    Debug.Log("Next Guide Index " + selected_card_index);
                    return;
                }
            }
        }
        if (evName == "event_battle_ready")
        {
            PopFightPanel.Instance.OnFight(null);
        }

        if (evName == "event_task_start")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[8].gameObject);
        }
        if (evName == "event_task_to_fb")
        {
            TaskPanel.Instance.OnGate(null);
        }
        if (evName == "event_task_to_fb_1")
        {
            TaskPanel.Instance.TaskObj[0].OnGetAwardBtn(null);
        }
        if (evName == "event_task_to_fb_1_ok")
        {
            if (PopGetRobotPanel.Instance != null)
            {
                PopGetRobotPanel.Instance.OnConfirm(null);
            }
            if (PopGetOnePanel.Instance != null)
            {
                PopGetOnePanel.Instance.OnConfirm(null);
            }
            if (PopGetRobotPanel2.Instance != null)
            {
                PopGetRobotPanel2.Instance.OnConfirm(null);
            }
        }
        if (evName == "event_battle_jy")
        {
            UIFighting.Instance.OnElite(null);
        }
        if (evName == "event_battle_chapter_2")
        {
            UIFighting.Instance.gateObj[0].OnClick();
        }


        //编程型向导
        if (evName == "event_1_start_move")
        {
            // Sends a touch to the hand-controlled map at the screen point of the same grid cell
            // that ProcessUpdateEvent highlighted. Maps that are not a GameMapHand are skipped,
            // and the step still advances.
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(5, 4));
            GameMapHand map = GameMap.Instance as GameMapHand;
            
            if (map != null)
                map.OnTouch(screenPoint);
        }
        if (evName == "event_1_attack")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(4, 4));
            GameMapHand map = GameMap.Instance as GameMapHand;
            if (map != null)
                map.OnTouch(screenPoint);
        }
        if (evName == "evt_click_nts")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(6, 3));
            GameMapHand map = GameMap.Instance as GameMapHand;
            if (map != null)
                map.OnTouch(screenPoint);
        }

        if (evName == "evt_click_f_enemy")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(6, 6));
            GameMapHand map = GameMap.Instance as GameMapHand;
            if (map != null)
                map.OnTouch(screenPoint);
        }



        if (evName == "event_2_select_skill")
        {
            // Sets PlayCamp to 1 before selecting skill icon 1. The path shown comes from
            // map.target, which Start assigns for guide 1.
            GameMap.Instance.PlayCamp = 1;
            UIPanelSkillList.Instance.OnSelectSkill(UIPanelSkillList.Instance.skillicons[1].gameObject);
            GameMapHand map = GameMap.Instance as GameMapHand;
            if (map != null)
                map.ShowPath(map.target);
        }
        if (evName == "event_2_select_skill_target")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(5, 6));
            GameMapHand map = GameMap.Instance as GameMapHand;
            if (map != null)
                map.OnTouch(screenPoint);
        }

        if (evName == "event_6_select_battler")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(6, 3));
            GameMapHand map = GameMap.Instance as GameMapHand;
            if (map != null)
                map.OnTouch(screenPoint);
        }
        if (evName == "event_6_select_target")
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(GameMap.Instance.GetPosition(6, 5));
            GameMapHand map = GameMap.Instance as GameMapHand;
            if (map != null)
                map.OnTouch(screenPoint);
        }

        if (evName == "evt_click_goto")
        {
            for (int i = 0; i < TaskPanel.Instance.TaskObj.Count; i++)
            {
                CallTask ct = TaskPanel.Instance.TaskObj[i];
                if (ct.taskData.id == 42)
                {
                    TaskPanel.Instance.TaskObj[i].OnGetAwardBtn(null);
                }
            }
        }
        if (evName == "evt_click_close_btn")
        {
            TaskPanel.Instance.OnBack(null);
        }
        if (evName == "evt_close_eq")
        {
            UIFactory.Instance.equippanel.OnBKclick(null);
        }
        if (evName == "evt_close_jtk")
        {
            UIFactory.Instance.OnBack(null);
        }
        if (evName == "evt_show_help")
        {
            UIJJC.Instance.OnRole(null);
        }
        if (evName == "evt_close_show")
        {
            UIJJC.Instance.poprolepanel.OnCls(null);
        }
        if (evName == "evt_setgroup")
        {
            UIJJC.Instance.OnGroupSet(null);
        }

        if (evName == "event_5_1" || evName == "event_13_card")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[6].gameObject);
        }
        if (evName == "event_5_2")
        {
            for (int i = 0; i < UIFactory.Instance.robotObj.Count; i++)
            {
                CallRobot cr = UIFactory.Instance.robotObj[i] as CallRobot;
                // Matches on BaseData().id, while the update branch for this event matches on
                // baseId. The robot clicked is the first one that passes this test.
                if (cr.card.BaseData().id == DataSet.world.id_guide_card_hjms)
                {
                    cr.OnClick();
                    // Advances and returns right after the first match, so the final
                    // NextGuideWaitOneFrame is not reached a second time.
                    NextGuideWaitOneFrame();
                    return;
                }
            }
        }
        if (evName == "event_5_3")
        {
            UIFactory.Instance.OnBtn4(null);
        }
        if (evName == "event_5_4")
        {
            UIFactory.Instance.equippanel.OnEquip1(null);
        }
        if (evName == "event_5_5")
        {
            for (int i = 0; i < PopPanel.Instance.eqobj.Count; i++)
            {
                if (DataSet.GetItem(PopPanel.Instance.eqobj[i].index).id == 302)
                {
                    PopPanel.Instance.eqobj[i].OnClick();
                    NextGuideWaitOneFrame();
                    return;
                }
            }
        }

        if (evName == "evt_get_tasks_piece")
        {
            // Shows the waiting UI, then sends reward requests for tasks 42, 43 and 312, in that
            // order.
            Engine.ShowWaitingUI();
            GamePlayer.Msg_c2s_GetTaskReward award = new GamePlayer.Msg_c2s_GetTaskReward();
            award.taskId = 42;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, award);
            award.taskId = 43;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, award);
            award.taskId = 312;
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, award);
        }

        if (evName == "evt_open_ck")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[7].gameObject);
        }

        if (evName == "evt_piece_compound")
        {
            // Sets both the toggle's value and its startsChecked flag so tab 1 shows as selected,
            // then opens the compound view directly.
            UILaboratory.Instance.btntab[1].GetComponent<UIToggle>().value = true;
            UILaboratory.Instance.btntab[1].GetComponent<UIToggle>().startsChecked = true;
            UILaboratory.Instance.OnCompoundParts(null);
        }

        if (evName == "evt_click_piece")
        {
            CallProps cp = UILaboratory.Instance.PropsObj[0] as CallProps;
            cp.OnClick();
        }

        if (evName == "evt_compound_btn")
        {
            UILaboratory.Instance.poppartspanel.OnCompound(null);
        }

        if (evName == "event_close_factroy")
        {
            UIFactory.Instance.OnBack(null);
        }
        if (evName == "event_5_6")
        {
            PopPanel.Instance.OnEquip(null);
        }
        if (evName == "event_5_7")
        {
        }
        if (evName == "event_30_skill_step1")
        {
            UIFactory.Instance.OnBtn5(null);
        }
        if (evName == "event_30_skill_step2")
        {
            UIFactory.Instance.robotskill.OnUplevel4(null);
        }
        if (evName == "event_5_10")
        {
            UIFactory.Instance.robotskill.OnUplevel4(null);
        }

        if (evName == "event_9_task" || evName == "event_9_task_2")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[8].gameObject);
        }
        if (evName == "event_7_2")
        {
            TaskPanel.Instance.OnGate(null);
        }
        if (evName == "event_7_3")
        {

            CallTask ct = TaskPanel.Instance.TaskObj[0];
            for (int i=0;i<TaskPanel.Instance.tasklist.Length;i++)
            {
                if (ct.taskData.state == 1)
                {
                    ct.OnGetAwardBtn(null);
                    break;
                }
            }

        }
        if (evName == "event_7_4")
        {
            TaskPanel.Instance.OnBack(null);
        }
        if (evName == "event_7_6")
        {
            for (int i = 0; i < UIFactory.Instance.robotObj.Count; i++)
            {
                CallRobot cr = UIFactory.Instance.robotObj[i] as CallRobot;
                if (cr.card.baseId == DataSet.world.id_guide_card_hjms)
                {
                    // Same first-match-then-advance pattern as event_5_2, but matched on baseId.
                    cr.OnClick();
                    NextGuideWaitOneFrame();
                    return;
                }
            }
        }

        if (evName == "event_31_step1")
        {
            UIFactory.Instance.OnBtn3(null);
        }
        if (evName == "event_31_step2")
        {
            UIFactory.Instance.evolovepanel.OnEvolove(null);
        }
        if(evName == "event_arena")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[2].gameObject);
        }
        if (evName == "event_friend")
        {
            MainTable.Instance.OnFriends(null);
        }
        if(evName == "event_driver_step1")
        {
            MainTable.Instance.OnPilots(null);
        }
        if(evName == "event_driver_step2")
        {
            UIPilotPanel.Instance.OnDevelop(null);
        }
        if(evName == "event_driver_step3")
        {
            UIPilotPanel.Instance.developvaluepanel.OnDevelop(null);
        }
        if(evName == "event_laboratory")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[0].gameObject);
        }
        if(evName == "event_yiji")
        {
            MainTable.Instance.OnRelics(null);
        }
        if(evName == "event_11_card_map")
        {
            MainTable.Instance.OnHandBook(null);
        }
        if(evName == "event_19")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[13].gameObject);
        }
        if(evName == "event_22")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[12].gameObject);
        }
        if(evName == "event_21")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[5].gameObject);
        }
        if(evName == "event_20")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[11].gameObject);
        }
        if(evName == "event_23")
        {
            MainTable.Instance.OnWorldBoss(null);
        }
        if(evName == "event_24")
        {
            MainTable.Instance.OnBtns(MainTable.Instance.btns[9].gameObject);
        }
        if(evName == "event_25")
        {
            UIHandBookPanel.Instance.OnJinhua(null);
        }
        if(evName == "event_26")
        {
            MainTable.Instance.OnSuperMirror(null);
        }
        if(evName == "event_27")
        {
            MainTable.Instance.OnDiamSystem(null);
        }
        if(evName == "event_28_step1")
        {
            MainTable.Instance.OnRelics(null);
        }
        if(evName == "event_28_step2")
        {
            UIRelics.Instance.OnChallengeAgain(null);
        }

        if(evName == "event_19_1")
        {
            MainTable.Instance.OnPilots(null);
        }
        if (evName == "event_19_2")
        {
            UIPilotPanel.Instance.OnDevelop(UIPilotPanel.Instance.developbtn.gameObject);
        }
        if (evName == "event_19_3")
        {
        }
        if (evName == "event_19_4")
        {
            UIPilotPanel.Instance.developvaluepanel.OnDevelop(null);
        }
        if (evName == "event_19_5")
        {
        }
        if (evName == "event_19_6")
        {
            UIPilotPanel.Instance.developvaluepanel.OnClosebtn(null);
        }
        if (evName == "event_1_select_card2")
        {
            UIPanelSkillList.Instance.OnWait(null);
        }

        // Every branch that did not return advances here, including names with no branch at all,
        // so an unknown event still moves the guide on one frame later.
        NextGuideWaitOneFrame();
    }

    void OnDestroy()
    {
        // Releases the forced skill list that Start set for guide 1, so it does not stay forced
        // after the panel is gone.
        if (_guide_id == 1)
        {
            UIPanelSkillList.force_show = false;
        }
        // Clearing the singleton lets the next Open create a fresh panel, whose _guide_id starts
        // at 0.
        Instance = null;
    }

    public static UIPanelGuide Instance;
    public static UIPanelGuide Open()
    {
        // Returns the live panel unchanged, so a running guide keeps its state. A new panel shows
        // nothing until ShowGuide is called on it.
        if(Instance!=null)
        {
            return Instance;
        }
        GameObject prefab = Resources.Load<GameObject>("UIGuide");

        // The loaded prefab is replaced by its instance, and the panel component is taken from
        // that instance.
        prefab = (GameObject)GameObject.Instantiate(prefab);
        Instance = prefab.GetComponent<UIPanelGuide>();
        return Instance;
    }

    private static List<config_guide_detail> guides;
    public static void Close()
    {
        Debug.Log("Close");
        // Instance is cleared right away even though Unity destroys the object only at the end of
        // the frame. The current call still finishes, and an Open later in the same frame creates
        // a new panel.
        if (Instance!=null)
        {
            GameObject.Destroy(Instance.gameObject);
            Instance = null;
        }
    }

    public static void RunTest()
    {
    }
}
