/*
 * Runs the game's main menu screen. There is at most one instance: Open creates it, Close destroys
 * it, and most button handlers call Close before opening another panel. On Start, a player whose
 * score[0] is zero is sent straight into level 1 and the screen is left unwired; OnEnterLevelAck
 * then loads the map. Otherwise Start fills the player header, locks or unlocks feature buttons
 * through LevelLimitOpen, asks the server for new-info flags and may launch a tutorial guide.
 * OnCheckNewInfoAck stores the server's flags in fields that Updatemark turns into badges and
 * button visibility, while Update refreshes header figures once per second and runs the
 * battle-hint and chat-preview timers. Static sof survives across instances, while Close resets
 * static swit to 1.
 */
using UnityEngine;

using System.Collections.Generic;

public class MainTable : MonoBehaviour
{
    #region 主界面美化

    /// <summary>
    /// Shown only when the local player's arena membership has started, and its click toggles the
    /// group panel through sof.
    /// </summary>
    public UIButton realtimefightbtn;
    /// <summary>
    /// Toggle state for OnRealTimeFight: 1 means the next click shows the group panel, 2 means it
    /// hides it. Being static, it keeps its value across Close and Open, and Close does not reset
    /// it.
    /// </summary>
    public static int sof = 1;
    /// <summary>
    /// Toggle state for OnSwitch, flipping between 1 and 0 on each click; Close sets it back to 1,
    /// so a newly opened instance starts from 1.
    /// </summary>
    private static int swit = 1;
    #endregion

    public BitmapFont showlevel;

    public UISprite vip;

    public UILabel playername;

    public UITexture playerpic;
    public UISprite expline;
    public UILabel exp;
    public UISprite powerline;
    public UILabel power;
    public UILabel gold;
    public UILabel diamond;

    /// <summary>
    /// Start wires the first 14 entries to OnBtns, so the array needs at least 14 elements.
    /// LevelLimitOpen and OnBtns tie fixed indices to features, so reordering entries changes which
    /// feature each button opens or locks.
    /// </summary>
    public UIImageButton[] btns;

    public UIButton set;
    public UIImageButton friendsbtn;
    public UIImageButton pilotsbtn;
    public UIButton addgold;
    public UIButton adddiamond;
    public UISprite emailmark;
    public UISprite factorymark;
    public UISprite storagemark;
    public UISprite taskmark;
    public UISprite labmark;

    public UISprite topupmark;
    public UISprite daysignmark;
    public UISprite actmark;
    public UISprite firsttopupmark;
    public UISprite viprewardmark;

    public GameObject jjcmark;
    public GameObject trademark;
    public UIButton addpowerbtn;
    public UIImageButton vipreward;
    public UIImageButton topupbtn;
    public UIImageButton signupbtn;
    public UIImageButton actbtn;
    public UIImageButton worldbossbtn;
    public UIImageButton firsttopupbtn;
    public UIImageButton vipshopbtn;
    public UIImageButton handbookbtn;

    public UIImageButton supermirrorbtn;
    public UIImageButton ChouJiang;
    public UIImageButton topupcost;
    public UIImageButton diambtn;

    /// <summary>
    /// These flags are written only by OnCheckNewInfoAck and turned into visibility by Updatemark;
    /// Update reads haverobotreward each second to drive firsttopupmark.
    /// </summary>
    bool notreadmail;
    public bool haverobotreward;
    bool finishtaskstate;
    bool newsign;
    bool firsttopup;
    bool newact;
    bool worldbossopen;
    bool choujiangopen;
    bool topupcostopen;

    /// <summary>
    /// Chat panel used both for the small new-message preview in Update and for switching to the
    /// personal channel in personalopenstate.
    /// </summary>
    public PopCommunicationPanel com;

    public GameObject btnShare;

    public UIGrid topLeftGrid;
    public UIGrid topRightGrid;
    public UIImageButton relicsbtn;
    public UIImageButton switchbtn;
    public GameObject animationobj;

    /// <summary>
    /// Switches the chat panel to the personal channel, forces its toggle on both now and as the
    /// start state, and prefills the input with the static chat player name followed by a colon,
    /// ready for a message to that player.
    /// </summary>
    public void personalopenstate() {
        com.OnSwitch(null);
        com.OnPersonalChannel(null);
        com.personalchannel.GetComponent<UIToggle>().value = true;
        com.personalchannel.GetComponent<UIToggle>().startsChecked = true;
        com.input.value = string.Format("{0}:",PopCommunicationPanel.playername);
    }

    /// <summary>
    /// Accumulates the pay_reward codes from each OnCheckNewInfoAck reply; any 0 or 1 sets
    /// firsttopup, a 1 sets haverobotreward, and the whole list is handed to the first top-up
    /// panel.
    /// </summary>
    public List<int> difrobotstate = new List<int>();

    void Start()
    {
        // Hides the UI list entry at index 37 every time the main table starts, whichever branch
        // follows.
        UIManager.Instance.UIList[37].gameObject.SetActive(false);

        {
            // Registers the local player with the analytics account using their unique id, name
            // and level, and labels the game server with the selected login server's id.
            TDGAAccount _account = TDGAAccount.SetAccount(SDK.GetUserUnicodeID(GamePlayer.LocalPlayer));
            _account.SetAccountName(GamePlayer.LocalPlayer.name);
            _account.SetLevel(GamePlayer.LocalPlayer.level);
            _account.SetGameServer(string.Format("{0}区", Login.selected.id));
        }


        // A zero score[0] sends the player directly into level 1. In this branch no buttons are
        // wired and no header is filled, because the main table is closed once the level is
        // entered.
        if (GamePlayer.LocalPlayer.score[0] == 0)
        {
            GameWorld.Msg_c2s_EnterLevel param = new GameWorld.Msg_c2s_EnterLevel();
            param.levelId = 1;  // 第一关
            param.group = GamePlayer.LocalPlayer.Group;
            param.group[0] = GamePlayer.LocalPlayer.Package.cards[0].GetID();   // 编组里添加一张卡
            // The waiting UI shown next is hidden again in OnEnterLevelAck when the server answers
            // this request.
            Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_EnterLevel, param);
            Engine.ShowWaitingUI();
        }
        else
        {
            // Normal path for a player who has already played: reset chat state, prepare the arena
            // panel, then set up the whole screen.
            PopCommunicationPanel.state = 0;
            if (GamePlayer.LocalPlayer.ArenaMember.start)
            {
                this.realtimefightbtn.gameObject.SetActive(true);

                // Creates the group panel hidden only if none exists yet, so OnRealTimeFight
                // always has a UIPanelGroup.Instance to toggle while its button is visible.
                if (UIPanelGroup.Instance == null)
                {
                    UIPanelGroup.Open().gameObject.SetActive(false);
                }
            }
            else
            {
                this.realtimefightbtn.gameObject.SetActive(false);
            }

            // These marks start hidden; firsttopupmark is set again by Update once per second from
            // haverobotreward, and topupmark and actmark are not shown anywhere in this class.
            this.topupmark.gameObject.SetActive(false);
            this.firsttopupmark.gameObject.SetActive(false);
            this.actmark.gameObject.SetActive(false);
            //可以切换背景音乐
            (GameObject.Find("UIManager").audio).enabled = true;
            Resources.UnloadUnusedAssets();
            // Reorders the player's card list in place, highest fc first, before other panels read
            // it.
            SortTheCards(GamePlayer.LocalPlayer.Package.cards);

            // Must run before jjcrecordlogwatched and tradeidelorrecord further down, because both
            // read the isEnabled state of btns[2] and btns[12] that this call sets.
            LevelLimitOpen();

            // Sends the new-info request with no body; the reply arrives in OnCheckNewInfoAck,
            // which sets the flags and calls Updatemark.
            Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_CheckNewInfo, null);
            this.RefreshEmail();

            // Wires indices 0 to 13 to the shared OnBtns handler, which decides the action by
            // comparing the clicked object with each entry.
            for (int i = 0; i < 14; i++)
            {
                UIEventListener.Get(this.btns[i].gameObject).onClick = this.OnBtns;
            }
            UIEventListener.Get(this.set.gameObject).onClick = OnSys;
            UIEventListener.Get(this.addgold.gameObject).onClick = Onaddgold;
            UIEventListener.Get(this.adddiamond.gameObject).onClick = Onadddiamond;
            UIEventListener.Get(this.addpowerbtn.gameObject).onClick = Onaddpower;
            UIEventListener.Get(this.vipreward.gameObject).onClick = OnViprwward;
            UIEventListener.Get(this.topupbtn.gameObject).onClick = OnTopUp;
            UIEventListener.Get(this.signupbtn.gameObject).onClick = OnSignUp;
            UIEventListener.Get(this.actbtn.gameObject).onClick = OnAct;
            UIEventListener.Get(this.worldbossbtn.gameObject).onClick = OnWorldBoss;
            UIEventListener.Get(this.firsttopupbtn.gameObject).onClick = OnFirstTopUp;
            UIEventListener.Get(this.vipshopbtn.gameObject).onClick = OnVipShop;
            UIEventListener.Get(this.handbookbtn.gameObject).onClick = OnHandBook;
            UIEventListener.Get(this.supermirrorbtn.gameObject).onClick = OnSuperMirror;
            UIEventListener.Get(this.ChouJiang.gameObject).onClick = OnChouJiang;
            UIEventListener.Get(this.topupcost.gameObject).onClick = OnTopUpCost;
            UIEventListener.Get(this.friendsbtn.gameObject).onClick = OnFriends;
            UIEventListener.Get(this.pilotsbtn.gameObject).onClick = OnPilots;

            UIEventListener.Get(this.realtimefightbtn.gameObject).onClick = OnRealTimeFight;

            UIEventListener.Get(this.btnShare).onClick = OnShare;

            UIEventListener.Get(this.relicsbtn.gameObject).onClick = OnRelics;
            UIEventListener.Get(this.diambtn.gameObject).onClick = OnDiamSystem;
            UIEventListener.Get(this.switchbtn.gameObject).onClick = OnSwitch;



            this.playerpic.mainTexture = ResourceManager.LoadIcon(GamePlayer.LocalPlayer.icon);
            this.playername.text = GamePlayer.LocalPlayer.name.ToString();
            this.showlevel.number = GamePlayer.LocalPlayer.level;
            this.vip.spriteName = string.Format("{0}", GamePlayer.LocalPlayer.vipLevel);
            this.exp.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.exp, GamePlayer.LocalPlayer.GetLevelUpExp());
            this.power.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.power, GamePlayer.LocalPlayer.GetMaxPower());
            // The fill ratio uses float division, so exp 50 out of 200 needed gives 0.25; a zero
            // level-up or max value would divide by zero.
            this.expline.fillAmount = (float)GamePlayer.LocalPlayer.exp / (float)GamePlayer.LocalPlayer.GetLevelUpExp();
            this.powerline.fillAmount = (float)GamePlayer.LocalPlayer.power / (float)GamePlayer.LocalPlayer.GetMaxPower();
            // Amounts above 1,000,000 are shown through the localized format with integer division
            // by 10000, so 1,234,567 gold passes 123; exactly 1,000,000 is shown in full.
            string _goldtext = GamePlayer.LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) : GamePlayer.LocalPlayer.gold.ToString();
            this.gold.text = _goldtext;
            this.diamond.text = GamePlayer.LocalPlayer.diamond.ToString();


            // Walks the configured main-panel guide ids in order and shows at most one guide. The
            // three special cases below return from Start and skip the remaining setup, including
            // button visibility, badges and grid layout; the other cases only break out of the
            // loop.
            for (int i = 0; i < DataSet.world.id_guide_main_panel.Length; i++)
            {
                int _idGuideMainPanel = DataSet.world.id_guide_main_panel[i];


           
                // Each of these three cases pairs a finished guide flag with a zero score slot,
                // for example guides[5] with score[2] for guide 7, and re-shows that guide even
                // though its flag is already set.
                if (GamePlayer.LocalPlayer.guides[5] && _idGuideMainPanel == 7 && GamePlayer.LocalPlayer.score[2] == 0)
                {
                    UIPanelGuide.StaticShowGuide(_idGuideMainPanel);
                    return;
                }

                if (GamePlayer.LocalPlayer.guides[9] && _idGuideMainPanel == 11 && GamePlayer.LocalPlayer.score[4] == 0)
                {
                    UIPanelGuide.StaticShowGuide(_idGuideMainPanel);
                    return;
                }

                if (GamePlayer.LocalPlayer.guides[10] && _idGuideMainPanel == 12 && GamePlayer.LocalPlayer.score[6] == 0)
                {
                    UIPanelGuide.StaticShowGuide(_idGuideMainPanel);
                    return;
                }

                // Guide ids are 1-based, so id n is tracked in guides[n - 1]; only guides not yet
                // finished are considered from here on.
                if (!GamePlayer.LocalPlayer.guides[_idGuideMainPanel - 1])
                {
                    if (_idGuideMainPanel == 3)
                    {
                        // Records the guide-3 analytics mission as completed whenever guide 3 is
                        // still pending here; its matching OnBegin is in OnLoadSceneFinish.
                        TDGAMission.OnCompleted("进入副本引导");
                    }

                    // A nonzero trigger level gates the guide on player level; if the level is not
                    // reached, the loop moves on to the next configured id.
                    if (DataSet.world.id_guide_main_panel_trigger_level[i] != 0)
                    {
                        if (GamePlayer.LocalPlayer.level >= DataSet.world.id_guide_main_panel_trigger_level[i])
                        {
                            UIPanelGuide.StaticShowGuide(_idGuideMainPanel);
                            break;
                        }
                    }
                    else
                    {
                        // Guide 10 waits for score[2] to be positive; otherwise the loop continues
                        // to the next id.
                        if (_idGuideMainPanel == 10)
                        {
                            if (GamePlayer.LocalPlayer.score[2] > 0)
                            {
                                UIPanelGuide.StaticShowGuide(10);
                                break;
                            }
                        }
                        else
                        {

                            // Guide 14 is shown once score[8] is positive; until then guide 13 is
                            // shown in its place.
                            if (_idGuideMainPanel == 14)
                            {
                                if (GamePlayer.LocalPlayer.score[8] > 0)
                                {
                                    UIPanelGuide.StaticShowGuide(14);
                                    break;
                                }
                                else
                                {
                                    UIPanelGuide.StaticShowGuide(13);
                                    break;
                                }
                            }

                            else
                            {
                                // Guide 18 is shown once score[1] is positive; until then guide 17
                                // is shown in its place.
                                if (_idGuideMainPanel == 18)
                                {
                                    if (GamePlayer.LocalPlayer.score[1] > 0)
                                    {
                                        UIPanelGuide.StaticShowGuide(18);
                                        break;
                                    }
                                    else
                                    {
                                        UIPanelGuide.StaticShowGuide(17);
                                        break;
                                    }
                                }
                                 
                                else
                                {
                                    // Other guides require the previous configured guide to be
                                    // finished. For example, with ids [3, 4], guide 3 done and
                                    // guide 4 pending, guides[2] is true, so guide 4 is shown;
                                    // with guide 3 also pending, the loop moves past guide 4.
                                    if (i > 0 &&
                                        !GamePlayer.LocalPlayer.guides[DataSet.world.id_guide_main_panel[i - 1] - 1])
                                    {
                                        continue;
                                    }


                                    UIPanelGuide.StaticShowGuide(_idGuideMainPanel);
                                    break;                             
                                }
                            }
                        }
                    }
                }
            }

            // Arena and trade badges depend on the locks set by LevelLimitOpen above, since both
            // return false when their button is disabled.
            jjcmark.SetActive(jjcrecordlogwatched());
            trademark.SetActive(tradeidelorrecord());

            // Feature buttons are shown or hidden from fixed indices of open_states, without the
            // disabled-look treatment that LevelLimitOpen applies.
            this.signupbtn.gameObject.SetActive(GamePlayer.LocalPlayer.open_states[12]);
            this.vipshopbtn.gameObject.SetActive(GamePlayer.LocalPlayer.open_states[19]);
            this.firsttopupbtn.gameObject.SetActive(GamePlayer.LocalPlayer.open_states[11]);

            this.btnShare.gameObject.SetActive(false);

            this.handbookbtn.gameObject.SetActive(GamePlayer.LocalPlayer.open_states[9]);

            this.btns[7].gameObject.SetActive(GamePlayer.LocalPlayer.open_states[14]);

            this.pilotsbtn.gameObject.SetActive(GamePlayer.LocalPlayer.open_states[15]);

            this.friendsbtn.gameObject.SetActive(GamePlayer.LocalPlayer.open_states[17]);

            this.supermirrorbtn.gameObject.SetActive(GamePlayer.LocalPlayer.open_states[20]);

            this.btns[8].gameObject.SetActive(GamePlayer.LocalPlayer.open_states[22]);

            // Visibility changes above alter how many children each grid holds, so both grids are
            // asked to lay out again.
            this.topLeftGrid.repositionNow = true;
            this.topRightGrid.repositionNow = true;

            // The friend badge shows only when there are pending friend requests; with a null
            // Friend object the badge keeps its prefab state.
            if (GamePlayer.LocalPlayer.Friend != null)
            {
                this.new_fri_mark.SetActive((GamePlayer.LocalPlayer.Friend.asks.Count == 0) ? false : true);
            }
        }
    }

    /// <summary>
    /// Callback for the async level load started in OnEnterLevelAck: it turns the stored map bytes
    /// into a JSON string, feeds it to NetSerialize, then drops the bytes.
    /// </summary>
    void OnLoadSceneFinish()
    {
        TDGAMission.OnBegin("进入副本引导");

        NetSerialize netSerialize = new NetSerialize();
        // Reads mapData, which OnEnterLevelAck assigns before starting the load, so this callback
        // has the data.
        string json = Util.bytesToString(mapData);
        netSerialize.fromJSONString(json);
        mapData = null;

        // Preloads battle skill resources only when the loaded scene has created a GameMap
        // instance.
        if (GameMap.Instance != null)
        {
            GameMap.Instance.CacheAllBattleSkillResource();
        }

    }


    /// <summary>
    /// Handles the server's reply to the level-1 entry request sent from Start.
    /// </summary>
    public void OnEnterLevelAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GameWorld.Msg_s2c_EnterLevelAck param = msg.BodyToObject<GameWorld.Msg_s2c_EnterLevelAck>();
        // An empty or null result string means success; any other value is looked up as an error
        // key and shown in a dialog.
        if (string.IsNullOrEmpty(param.result))
        {
            // The main table is destroyed first, and the map bytes are kept on this object for the
            // load callback.
            MainTable.Close();
            mapData = param.map;
            
            Engine.Instance.LoadLevelAsync(param.static_map, OnLoadSceneFinish);
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(param.result));
        }
    }


    /// <summary>
    /// Holds the map bytes between OnEnterLevelAck and OnLoadSceneFinish, which clears it after
    /// parsing.
    /// </summary>
    private byte[] mapData;

    /// <summary>
    /// Closes the main table and opens the share panel; the share button is hidden in Start.
    /// </summary>
    private void OnShare(GameObject go)
    {
        MainTable.Close();

        UISharePanel _uiSharePanel = UISharePanel.Open();
    }
    /// <summary>
    /// Relies on the group panel that Start creates when the arena has started. Because sof is
    /// static, a reopened main table continues from the last toggle state.
    /// </summary>
    public void OnRealTimeFight(GameObject go)
    {
        switch (sof)
        {//开
            case 1:
                UIPanelGroup.Instance.gameObject.SetActive(true);
                sof = 2;
                break;
            case 2:
                UIPanelGroup.Instance.gameObject.SetActive(false);
                sof = 1;
                break;
        }
    }

    /// <summary>
    /// Re-checks the relics unlock (open_states[10]) even though LevelLimitOpen disables the
    /// button, and reports the configured unlock level from the same index.
    /// </summary>
    public void OnRelics(GameObject go)
    {
        if (!GamePlayer.LocalPlayer.open_states[10])
        {
            UIDialog.Open(string.Format(DataSet.text("ui_open_lv_yj_1"), DataSet.world.player_functions_open_level[10]));
            return;
        }

        MainTable.Close();

        UIRelics.Open();
    }

    /// <summary>
    /// Returns true when any arena log has not been checked yet, but always false while the arena
    /// button (btns[2]) is disabled by LevelLimitOpen.
    /// </summary>
    public bool jjcrecordlogwatched()
    {
        int iii = GamePlayer.LocalPlayer.ArenaMember.logs.Count;
        bool needremind = false;
        for (int jjj = 0; jjj < iii; jjj++)
        {
            GameArenaLog log = GamePlayer.LocalPlayer.ArenaMember.logs[jjj];
            if (!log.check) { needremind = true; break; }
        }
        if (!this.btns[2].isEnabled)
        {
            needremind = false;
        }
        return needremind;
    }

    /// <summary>
    /// Returns true when any plane has a flyTime of zero or any plane log is unchecked, and false
    /// whenever the trade button (btns[12]) is disabled.
    /// </summary>
    public bool tradeidelorrecord()
    {
        bool needremind = false;
        int iii = GamePlayer.LocalPlayer.Planes.Count;
        for (int jjj = 0; jjj < iii; jjj++)
        {
            GamePlane plane = GamePlayer.LocalPlayer.Planes[jjj];
            if (plane.flyTime == 0)
            {
                needremind = true;
                break;
            }
        }
       
            // The break below exits only the inner loop, so the remaining planes are still scanned
            // after an unchecked log is found.
            int iiii = GamePlayer.LocalPlayer.Planes.Count;
            for (int i = 0; i< iiii; i++)
            {

                int jjj = GamePlayer.LocalPlayer.Planes[i].logs.Count;
                for (int j = 0; j < jjj; j++)
                {
                    var log = GamePlayer.LocalPlayer.Planes[i].logs[j];
                    if (!log.check) { needremind = true; break; }
                }
            }

        if (!this.btns[12].isEnabled)
        {
            needremind = false;
        }

        return needremind;
    }

    /// <summary>
    /// First locks every gated button: disables it, hides its SpriteK child and clears its Label
    /// text. Then it unlocks each one whose open_states flag is set. Each button must have children
    /// named SpriteK and Label, or the lookup fails.
    /// </summary>
    public void LevelLimitOpen()
    {
        this.btns[2].isEnabled = false;
        this.btns[2].transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.btns[2].transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;


        this.btns[0].isEnabled = false;
        this.btns[0].transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.btns[0].transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;

        this.btns[13].isEnabled = false;
        this.btns[13].transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.btns[13].transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;

        this.btns[12].isEnabled = false;
        this.btns[12].transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.btns[12].transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;

        this.btns[5].isEnabled = false;
        this.btns[5].transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.btns[5].transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;

        this.btns[11].isEnabled = false;
        this.btns[11].transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.btns[11].transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;

        this.btns[9].isEnabled = false;
        this.btns[9].transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.btns[9].transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;

        this.relicsbtn.isEnabled = false;
        this.relicsbtn.transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.relicsbtn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;


        this.diambtn.isEnabled = false;
        this.diambtn.transform.FindChild("SpriteK").gameObject.SetActive(false);
        this.diambtn.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;

        


        #region 功能等级开启
        // Unlock mapping: flag 0 to btns[2], 1 to btns[0], 2 to btns[13], 4 to btns[12], 3 to
        // btns[5], 5 to btns[11], 6 to btns[9], 10 to relics, 21 to the diamond system; each gets
        // its localized label back.
        if (GamePlayer.LocalPlayer.open_states[0])
        {
            this.btns[2].isEnabled = true;
            this.btns[2].transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.btns[2].transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_wddh");
        }

        if (GamePlayer.LocalPlayer.open_states[1])
        {
            this.btns[0].isEnabled = true;
            this.btns[0].transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.btns[0].transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_title1");
        }

        if (GamePlayer.LocalPlayer.open_states[2])
        {
            this.btns[13].isEnabled = true;
            this.btns[13].transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.btns[13].transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_title2");
        }

        if (GamePlayer.LocalPlayer.open_states[4])
        {
            this.btns[12].isEnabled = true;
            this.btns[12].transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.btns[12].transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_xjmy");
        }

        if (GamePlayer.LocalPlayer.open_states[3])
        {
            this.btns[5].isEnabled = true;
            this.btns[5].transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.btns[5].transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_vzz");
        }

        if (GamePlayer.LocalPlayer.open_states[5])
        {
            this.btns[11].isEnabled = true;
            this.btns[11].transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.btns[11].transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_lm");
        }
        if (GamePlayer.LocalPlayer.open_states[6])
        {
            this.btns[9].isEnabled = true;
            this.btns[9].transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.btns[9].transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_ssjj");
        }


        if (GamePlayer.LocalPlayer.open_states[10])
        {
            this.relicsbtn.isEnabled = true;
            this.relicsbtn.transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.relicsbtn.transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_yjts");
        }


        if (GamePlayer.LocalPlayer.open_states[21])
        {
            this.diambtn.isEnabled = true;
            this.diambtn.transform.FindChild("SpriteK").gameObject.SetActive(true);
            this.diambtn.transform.FindChild("Label").GetComponent<UILabel>().text = DataSet.text("ui_主界_改造工厂");
        }

        #endregion




    }

    /// <summary>
    /// Stores the server's new-info flags, derives the top-up flags from pay_reward, may start the
    /// world-boss guide, and then refreshes the marks.
    /// </summary>
    public void OnCheckNewInfoAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_CheckNewInfoAck param = msg.BodyToObject<GamePlayer.Msg_s2c_CheckNewInfoAck>();
        this.finishtaskstate = param.new_task;
        this.newsign = param.new_login;
        // Codes are appended to the existing list, so entries from earlier replies on this
        // instance stay in it.
        foreach (int i in param.pay_reward)
        {
            this.difrobotstate.Add(i);
        }
        // Any code of 0 or 1 makes the first top-up button visible.
        foreach (int i in this.difrobotstate)
        {
            if (i == 0 || i == 1)
            {
                this.firsttopup = true;
                break;
            }
        }
        // Only a code of 1 marks an available reward, which Update shows through firsttopupmark.
        for (int i = 0; i < this.difrobotstate.Count; i++)
        {
            if (this.difrobotstate[i] == 1)
            {
                this.haverobotreward = true;
                break;
            }
        }
        this.worldbossopen = param.boss;

        // Shows guide 23 when the world boss is open, the guide is not yet finished (guides[22],
        // since ids are 1-based) and the feature flag open_states[7] is set.
        if (param.boss && !GamePlayer.LocalPlayer.guides[22] && GamePlayer.LocalPlayer.open_states[7])
        {
            UIPanelGuide.StaticShowGuide(23);
        }

        this.newact = param.holiday;
        this.choujiangopen = param.choujiang;
        this.topupcostopen = param.topupcost;
        this.Updatemark(); //更新标记
    }

    /// <summary>
    /// Applies the stored flags to badges and buttons; the storage badge comes from the
    /// laboratory's own state check instead of a field.
    /// </summary>
    public void Updatemark()
    {
        if (UILaboratory.StateMarks())
        {

            this.storagemark.gameObject.SetActive(true);
        }
        else
        {
            this.storagemark.gameObject.SetActive(false);
        }
        if (finishtaskstate)
        {

            this.taskmark.gameObject.SetActive(true);
        }
        else
        {
            this.taskmark.gameObject.SetActive(false);
        }
        if (newsign)
        {

            this.daysignmark.gameObject.SetActive(true);
        }
        else
        {
            this.daysignmark.gameObject.SetActive(false);
        }
        if (this.firsttopup)
        {
            this.firsttopupbtn.gameObject.SetActive(true);
        }
        else
        {
            this.firsttopupbtn.gameObject.SetActive(false);
        }
        if (worldbossopen)
        {
            this.worldbossbtn.gameObject.SetActive(true);
        }
        else
        {
            this.worldbossbtn.gameObject.SetActive(false);
        }
        if (choujiangopen)
        {
            this.ChouJiang.gameObject.SetActive(true);
        }
        else
        {
            this.ChouJiang.gameObject.SetActive(false);
        }
        if (topupcostopen)
        {
            this.topupcost.gameObject.SetActive(true);
        }
        else
        {
            this.topupcost.gameObject.SetActive(false);
        }
        // Visibility changes shift the grid contents, so both grids lay out again.
        this.topLeftGrid.repositionNow = true;
        this.topRightGrid.repositionNow = true;
    }

    /// <summary>
    /// time gates the once-per-second refresh in Update; time2 measures how long the chat preview
    /// has been shown.
    /// </summary>
    float time;
    float time2;


    #region 游戏事件锁


    /// <summary>
    /// Battle hint overlay that Update shows after Battle_Timer exceeds the configured interval
    /// while the overlay is hidden.
    /// </summary>
    public GameObject Battle_SpriteClickArea;

    /// <summary>
    /// Seconds since the hint was last due, counted in real time so it does not depend on the game
    /// time scale.
    /// </summary>
    public float Battle_Timer = 0;

    /// <summary>
    /// Badge for pending friend requests, set once in Start.
    /// </summary>
    public GameObject new_fri_mark;


    #endregion

    /// <summary>
    /// Runs three independent timers each frame: the battle hint, the one-second header and badge
    /// refresh, and the chat preview.
    /// </summary>
    void Update()
    {
        this.Battle_Timer += RealTime.deltaTime;

        if (Battle_SpriteClickArea.activeSelf == false && Battle_Timer > DataSet.world.client_battle_tip_timer)
        {
            // The timer resets even while a guide suppresses the hint, so the next attempt waits
            // another full interval.
            Battle_Timer = (0);

            //引导中不产生提示
            if (UIPanelGuide.Instance == null)
            {
                Battle_SpriteClickArea.gameObject.SetActive(true);
            }

        }

        // Header figures and badges are recomputed about once per second rather than every frame;
        // time is zeroed only after a refresh.
        time += Time.deltaTime;
        if (time > 1)
        {
            // The VIP reward badge shows only for a VIP player who has not yet claimed today's
            // reward.
            if (!GamePlayer.LocalPlayer.getVipRewardToday && GamePlayer.LocalPlayer.vipLevel != 0)
            {
                this.viprewardmark.gameObject.SetActive(true);
            }
            else
            {
                this.viprewardmark.gameObject.SetActive(false);
            }

            if (this.haverobotreward)
            {
                this.firsttopupmark.gameObject.SetActive(true);
            }
            else
            {
                this.firsttopupmark.gameObject.SetActive(false);
            }

            // The lab badge hides once all free gold draws are used (for example max 5 with 5 used
            // today); otherwise it hides only when both the free gold and free diamond timers are
            // still counting down.
            if (DataSet.world.chouka_max_gold_count - GamePlayer.LocalPlayer.free_gold_chouka_count_today == 0)
            {
                this.labmark.gameObject.SetActive(false);
            }
            else
            {


                if (GamePlayer.LocalPlayer.free_gold_chouka_timer > 0 && GamePlayer.LocalPlayer.free_diamond_chouka_timer > 0)
                {
                    this.labmark.gameObject.SetActive(false);
                }
                else
                {
                    this.labmark.gameObject.SetActive(true);
                }
            }
            // A nonzero last_level opens the level-up popup once, then clears the value so the
            // next refresh does not reopen it.
            if (GamePlayer.LocalPlayer.last_level != 0)
            {
                LevelupControl.Open();
                LevelupControl.Instance.levelupinfo(GamePlayer.LocalPlayer.last_level);
                GamePlayer.LocalPlayer.last_level = 0;
            }

            this.UpdateMoney();
            this.showlevel.number = GamePlayer.LocalPlayer.level;
            this.vip.spriteName = string.Format("{0}", GamePlayer.LocalPlayer.vipLevel);
            this.exp.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.exp, GamePlayer.LocalPlayer.GetLevelUpExp());
            this.power.text = string.Format("{0}/{1}", GamePlayer.LocalPlayer.power, GamePlayer.LocalPlayer.GetMaxPower());
            this.expline.fillAmount = (float)GamePlayer.LocalPlayer.exp / (float)GamePlayer.LocalPlayer.GetLevelUpExp();
            this.powerline.fillAmount = (float)GamePlayer.LocalPlayer.power / (float)GamePlayer.LocalPlayer.GetMaxPower();
            this.playername.text = GamePlayer.LocalPlayer.name;
            this.playerpic.mainTexture = ResourceManager.LoadIcon(GamePlayer.LocalPlayer.icon);
            time = 0;
        }

        // While a new message is flagged, the small preview shows the first world chat entry, and
        // the flag is cleared after the preview has been visible for 9 seconds.
        if (EventHook.havenewmsg)
        {
            this.time2 += Time.deltaTime;
            this.com.smallcommunity.SetActive(true);
            if (PopCommunicationPanel.worldcommunicatelist.Count != 0)
            {
                // Content longer than 20 characters is cut to its first 20 followed by "...", so a
                // 25-character message shows 20 characters plus the dots.
                string _content = PopCommunicationPanel.worldcommunicatelist[0].content.Length > 20 ?
                    string.Format("{0}...", PopCommunicationPanel.worldcommunicatelist[0].content.Substring(0, 20)) :
                    PopCommunicationPanel.worldcommunicatelist[0].content;
                // Uses NGUI color markup: the sender name in cyan, then the content in white.
                this.com.smallshowmsg.text = string.Format("[00ffff]{0}:[ffffff]{1}", PopCommunicationPanel.worldcommunicatelist[0].name, _content);
            }
            if (this.time2 > 9)
            {
                this.com.smallcommunity.SetActive(false);
                EventHook.havenewmsg = false;
                this.time2 = 0;
            }
        }

    }


    /// <summary>
    /// Refreshes the gold and diamond labels and plays a short shake on each one whose displayed
    /// text is about to change.
    /// </summary>
    public void UpdateMoney()
    {
        string _goldtext = GamePlayer.LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) : GamePlayer.LocalPlayer.gold.ToString();
        // The comparison must happen before the labels are assigned below; otherwise the texts
        // would always match and no shake would play.
        if (this.gold.text != _goldtext)
        {
            iTween.ShakeScale(this.gold.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        }
        if (this.diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
        {
            iTween.ShakeScale(this.diamond.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0), "islocal", true, "time", 0.3f, "delay", 0.1f));
        }
        this.gold.text = _goldtext;
        this.diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
    }

    public void OnDiamSystem(GameObject go)
    {
        MainTable.Close();

        UIDiamondSystemPanel.Open();
    }

    /// <summary>
    /// Sets TopUpPanel.pl to 1 before opening, whereas OnTopUp opens the same panel without setting
    /// it.
    /// </summary>
    public void OnViprwward(GameObject go)
    {
        MainTable.Close();
        TopUpPanel.pl = 1;
        TopUpPanel.Open();
    }

    public void OnTopUp(GameObject go)
    {
        MainTable.Close();
        TopUpPanel.Open();
    }

    public void OnSignUp(GameObject go)
    {
        MainTable.Close();
        UIDaySignPanel.Open();
    }
    /// <summary>
    /// Close here is the same static MainTable.Close used by the other handlers.
    /// </summary>
    public void OnAct(GameObject go)
    {
        Close();
        NationalDay.Open();
    }

    public void OnWorldBoss(GameObject go)
    {
        MainTable.Close();
        UIWorldBoss.Open();
    }

    /// <summary>
    /// Hands the accumulated pay_reward codes to the first top-up panel.
    /// </summary>
    public void OnFirstTopUp(GameObject go)
    {
        MainTable.Close();
        UIFirstTopUpPanel _uifTopUpPanel = UIFirstTopUpPanel.Open();
        _uifTopUpPanel.TopupInfo(this.difrobotstate);
    }

    /// <summary>
    /// Non-VIP players get a dialog and the main table stays open.
    /// </summary>
    public void OnVipShop(GameObject go)
    {
        if (GamePlayer.LocalPlayer.vipLevel == 0)
        {
            UIDialog.Open(DataSet.text("ui_vip_shop_open_t"));
            return;
        }
        MainTable.Close();
        UIVipShopPanel.Open();
    }

    public void OnHandBook(GameObject go)
    {
        MainTable.Close();
        UIHandBookPanel.Open();
    }

    public void OnSuperMirror(GameObject go)
    {
        MainTable.Close();
        UISuperMirrorPanel.Open();
    }

    public void OnChouJiang(GameObject go)
    {
        MainTable.Close();
        UILuckyPrizePanel.Open();
    }

    public void OnTopUpCost(GameObject go)
    {
        MainTable.Close();
        UIFuliPanel.Open();
    }

    public void OnFriends(GameObject go)
    {
        MainTable.Close();
        UIFriendsPanel.Open();
    }

    public void OnPilots(GameObject go)
    {
        MainTable.Close();
        UIPilotPanel.Open();

    }

    /// <summary>
    /// Unlike most handlers it leaves the main table open and only shrinks the chat panel; type 1
    /// selects the purchase kind before opening.
    /// </summary>
    public void Onaddpower(GameObject go)
    {
        //体力购买框

        PopCommunicationPanel.Instance.SmallIt();
        BuyAttentionPanel.type = 1;
        BuyAttentionPanel.Open();
    }

    public void OnSys(GameObject go)
    {
        MainTable.Close();

        SystemSetPanel.Open();
    }

    /// <summary>
    /// Hides the mail badge, then shows it as soon as one unread mail is found.
    /// </summary>
    public void RefreshEmail()
    {
        this.emailmark.gameObject.SetActive(false);
        int iii = GamePlayer.LocalPlayer.MailBox.mails.Count;
        for (int jjj = 0; jjj < iii; jjj++)
        {
            if (GamePlayer.LocalPlayer.MailBox.mails[jjj].state == (int)GameMail.SMailState.HaveNotRead)
            {
                this.emailmark.gameObject.SetActive(true);
                return;
            }
        }
    }

    /// <summary>
    /// Each branch compares the clicked object with one fixed index; indices 1, 3, 4, 6, 7, 8 and
    /// 10 are not locked by LevelLimitOpen.
    /// </summary>
    public void OnBtns(GameObject go)
    {
        if (go == this.btns[13].gameObject)
        {
            MainTable.Close();
            UICarbon.Open(2);
        }
        if (go == this.btns[0].gameObject)
        {
            MainTable.Close();
            UICarbon.Open(1);
        }
        if (go == this.btns[1].gameObject)
        {

            MainTable.Close();

             UIFighting.Open(0, 0, 0);
        }

        if (go == this.btns[2].gameObject)
        {
            MainTable.Close();
            UIJJC.Open();
        }

        if (go == this.btns[3].gameObject)
        {
            MainTable.Close();

            
             GainCardPanel.Open();
        }

        if (go == this.btns[4].gameObject)
        {
            MainTable.Close();

            // Sets ShopPanel.shop012 to 0 before opening the shop.
            ShopPanel.shop012 = 0;
            ShopPanel.Open();
        }
        // Keeps the main table open until a destination is known. If a defense id exists for today
        // and no map info is loaded, it loads map info from file. A nonzero saved defense opens
        // that battle directly; otherwise the difficulty picker opens over the main table.
        if (go == this.btns[5].gameObject)
        {
            PopCommunicationPanel.Instance.SmallIt();
            if (GamePlayer.LocalPlayer.def_id_today != 0)
            {
                if (MapInfo.Info == null)
                {
                    MapInfo.LoadFromFile();
                }
            }
            if (MapInfo.Info != null && MapInfo.Info.defense != 0)
            {
                MainTable.Close();

                UIVFighting.batl = MapInfo.Info.defense;
                UIVFighting.Open();
            }
            else
            {
                //选择难度界面
                PopVFightChoiceDifficultyPanel.Open();
            }



        }

        if (go == this.btns[6].gameObject)
        {
            MainTable.Close();

            UIFactory.Open();
        }

        if (go == this.btns[7].gameObject)
        {
            MainTable.Close();

            UILaboratory.Open();
        }

        if (go == this.btns[8].gameObject)
        {
            MainTable.Close();

            TaskPanel.Open();
        }

        if (go == this.btns[9].gameObject)
        {
            MainTable.Close();

            UIPanelGroup.Open();
        }

        // The mail box opens over the main table, which stays alive, with the chat panel shrunk.
        if (go == this.btns[10].gameObject)
        {
            PopCommunicationPanel.Instance.SmallIt();

            UIPanelMailBox.Open();
        }

        if (go == this.btns[11].gameObject)
        {
            MainTable.Close();

            UIUnion.Open();
        }

        if (go == this.btns[12].gameObject)
        {
            MainTable.Close();

            TradePanel.Open();
        }
    }

    /// <summary>
    /// Type 0 selects the gold purchase kind, and the main table stays open.
    /// </summary>
    public void Onaddgold(GameObject go)
    {
        //金币购买框
        PopCommunicationPanel.Instance.SmallIt();
        BuyAttentionPanel.type = 0;
        BuyAttentionPanel.Open();

        string spring = "{'t':1,'r':2,'e':3}";

        LitJson.JsonData _jsonData = LitJson.JsonMapper.ToObject(spring);

        int _t = (int)_jsonData["t"];
        int _r = (int)_jsonData["r"];
        int _e = (int)_jsonData["e"];

        Debug.Log(string.Format("t={0},r={1},e={2}", _t, _r, _e));
        
    }

    /// <summary>
    /// Opens the top-up panel without closing the main table, unlike OnTopUp.
    /// </summary>
    public void Onadddiamond(GameObject go)
    {
        Commom.Debug("充值");

        PopCommunicationPanel.Instance.SmallIt();
        TopUpPanel.Open();
    }

    /// <summary>
    /// Clears the static reference so Open creates a fresh instance after this object is destroyed
    /// by any path.
    /// </summary>
    void OnDestroy()
    {
        MainTable.Instance = null;
    }

    /// <summary>
    /// The single live main table, or null when none exists; set by Open and cleared by Close and
    /// OnDestroy.
    /// </summary>
    public static MainTable Instance;

    //打开主界面
    public static MainTable Open()
    {
        // Returns the existing instance instead of creating a second one; otherwise it
        // instantiates the UI list entry at index 3 under the UI root.
        if (MainTable.Instance != null)
        {
            return MainTable.Instance;
        }
        MainTable.Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[3]).GetComponent<MainTable>();
        return MainTable.Instance;
    }

    public static void Close()
    {
        // swit is reset even when no instance exists, so the next main table starts its switch
        // animation state from 1.
        MainTable.swit = 1;
        if (MainTable.Instance == null)
        {
            return;
        }
        Destroy(MainTable.Instance.gameObject);
        MainTable.Instance = null;
    }

    /// <summary>
    /// Comparison for ordering cards by level, highest first: it returns 1 when a is lower so a
    /// sorts after b, -1 when a is higher, and 0 on a tie.
    /// </summary>
    public int lvSort(GameCard a, GameCard b)
    {
        if (a.level() < b.level())
        { return 1; }
        else if (a.level() > b.level())
        { return -1; }
        else if (a.level() == b.level())
        { return 0; }
        return 0;
    }

    /// <summary>
    /// Sorts in place by fc, highest first, swapping a later card into each position whenever it
    /// beats the current one. For fc values [3, 5, 4]: position 0 gets 5 giving [5, 3, 4], then
    /// position 1 swaps 4 forward giving [5, 4, 3].
    /// </summary>
    public void SortTheCards(List<GameCard> list)
    {
        int iii = list.Count;
        for (int jjj = 0; jjj < iii; jjj++)
        {
            GameCard tempa = list[jjj];
            for (int iiii = jjj + 1; iiii < iii; iiii++)
            {
                if (list[iiii].fc() > tempa.fc())
                {
                    tempa = list[iiii];
                    list[iiii] = list[jjj];
                    list[jjj] = tempa;
                }
            }
        }
    }

    /// <summary>
    /// Flips the button strip between two animation states: from 1 it plays BtnSmoothShow2 and
    /// Rotation2 and stores 0, and from 0 it plays the first pair and stores 1.
    /// </summary>
    public void OnSwitch(GameObject go)
    {
        switch (MainTable.swit)
        {
            case 0:
                {
                    animationobj.animation.Play("BtnSmoothShow1");
                    this.switchbtn.animation.Play("Rotation1");
                    MainTable.swit = 1;
                    break;
                }
            case 1:
                {
                    animationobj.animation.Play("BtnSmoothShow2");
                    this.switchbtn.animation.Play("Rotation2");
                    MainTable.swit = 0;
                    break;
                }
        }
    }
}
