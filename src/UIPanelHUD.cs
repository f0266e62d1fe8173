/*
 * Drives the in-battle heads-up display. It shows the item count, the turn number, the arena
 * countdown and the name and icon of the camp whose turn it is, and it offers menu, skip,
 * AI-control, camera-angle and playback-speed buttons. Awake publishes the instance. Start wires
 * the buttons, applies the stored speed and runs Init once a GameMap exists, then hides the
 * AI-control and camera toggles for map types, settings, video playback, low player level or guide
 * levels that disallow them. Update polls GameMap every frame and refreshes the camp name and icon
 * only when the playing camp changes.
 */
using UnityEngine;
using System.Collections.Generic;
using battle;
using Debug = UnityEngine.Debug;


public class UIPanelHUD : MonoBehaviour
{
    public UILabel groupName;
    public UITexture groupIcon;
    public UILabel ItemNumber;
    public UILabel Tuns;
    public GameObject btnMenu;
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Hooks the menu button and the camera-angle change event at most once. While GameMap.Instance
    /// is still null it returns without setting bInit, so a later call can still complete the
    /// setup.
    /// </summary>
    void Init()
    {
        if (bInit)
            return;
        if (GameMap.Instance == null)
            return;
        bInit = true;
        UIEventListener.Get(btnMenu).onClick = OnBtnMenu;
        EventDelegate.Add(cameraAngle.onChange, CameraAngleChange);
    }


    private bool bInit = false;
    /// <summary>
    /// Cached copy of GameMap.IsAIControl, so the toggle is written only when the value actually
    /// changes rather than on every frame.
    /// </summary>
    private bool last_control_state = false;
    /// <summary>
    /// Pushes GameMap.IsAIControl into the Control toggle whenever it differs from the cached
    /// value, keeping the button in step with AI changes made elsewhere.
    /// </summary>
    void UpdateControlState()
    {
        if (last_control_state != GameMap.IsAIControl)
        {
            last_control_state = GameMap.IsAIControl;
            Control.GetComponent<UIToggle>().value = GameMap.IsAIControl;
        }
    }
    private GameObject gridRoot;
    public UIGrid GridIcon;
    public UIIcon1 iconPrefab;

    public GameObject Control;
    public GameObject Skip;
    public UILabel labelTime;
    public GameObject btnPlay;
    public UISprite[] btnPlayImage;
    public UILabel btnPlayDescription;
    /// <summary>
    /// Index into both DataSet.world.client_auto_play_rate and btnPlayImage. Being static, the
    /// chosen speed carries over to the next HUD instance and is reapplied in Start.
    /// </summary>
    static int current_play_mode = 0;

    /// <summary>
    /// Names the first three speed indexes; OnPlay compares current_play_mode against Two and Three
    /// to gate those speeds.
    /// </summary>
    enum PlayMode
    {
        One,
        Two,
        Three,
    }

    public UIToggle cameraAngle;
    public GameObject firstguideshow;

    void Start()
    {
        UIEventListener.Get(btnPlay.gameObject).onClick = OnPlay;
        UIEventListener.Get(Control).onClick = OnControl;
        UIEventListener.Get(Skip).onClick = OnSkip;

        // Reapplies the persisted speed to Time.timeScale and the button images before any other
        // setup.
        UpdatePlayMode();

        if (!bInit)
            Init();
        
        // The countdown label's parent is shown only on GameMapArena2 maps, where Update fills in
        // the remaining operator time.
        var arena = GameMap.Instance as GameMapArena2;
        if (arena != null)
        {
            labelTime.parent.gameObject.SetActive(true);
        }

        // Each check below can only hide the control and camera toggles, never show them again, so
        // any single failing condition leaves both hidden.
        var hand = GameMap.Instance as GameMapHand;
        if(hand == null)
        {
            Control.SetActive(false);
            cameraAngle.gameObject.SetActive(false);
        }

        if (hand is GameMapActivity)
        {
            if(!DataSet.world.battle_activity_auto)
            {
                Control.SetActive(false);
                cameraAngle.gameObject.SetActive(false);
            }
        }

        if(hand is GameMapDefense)
        {
            if (!DataSet.world.battle_vfight_auto)
            {
                Control.SetActive(false);
                cameraAngle.gameObject.SetActive(false);
            }
        }
        if (GameMap.IsPlayVideo)
        {
            Control.SetActive(false);
            cameraAngle.gameObject.SetActive(false);
        }
        if(GamePlayer.LocalPlayer.level < 5)
        {
            Control.SetActive(false);
            cameraAngle.gameObject.SetActive(false);
        }

        var fb = GameMap.Instance as GameMapFB;
        // Uses score[0] as the record for level id 1, matching the level-id-minus-one indexing
        // used for the menu check below.
        if(fb != null && fb.level.id == 1 && GamePlayer.LocalPlayer.score[0] == 0)//第一次去战斗不显示
        {
            Control.SetActive(false);
            cameraAngle.gameObject.SetActive(false);
        }

        if (fb != null)//第一次的引导关卡菜单选项不显示
        {
            // The configured guide level ids are copied into a list so Contains can be used on
            // them.
            List<int> guildeLevels = new List<int>();
            guildeLevels.AddRange(DataSet.world.client_guildes_level);

            // score is indexed by level id minus one, so level 3 reads score[2]. The menu button
            // is hidden only when that level has no score yet and its id is one of the guide
            // levels.
            if (GamePlayer.LocalPlayer.score[fb.level.id - 1] == 0 && guildeLevels.Contains(fb.level.id))
            {
                btnMenu.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Flips AI control through the hand map and resyncs the toggle immediately instead of waiting
    /// for the next Update; on other map types the click does nothing.
    /// </summary>
    public void OnControl(GameObject go)
    {
        var hand = GameMap.Instance as GameMapHand;
        if(hand != null)
        {
            hand.SetAIControl(!GameMap.IsAIControl);
            UpdateControlState();
        }
    }

    /// <summary>
    /// Ends the battle by reusing the menu's game-over path, which exits a hand map and returns to
    /// the main scene.
    /// </summary>
    void OnSkip(GameObject go)
    {
        UIPanelMenu.Instance.OnGameOver(null);
    }

    void UpdatePlayMode()
    {
        // Looks up the time scale for the current mode and shows only the button image with the
        // same index. For example, mode 1 sets timeScale to client_auto_play_rate[1] and activates
        // btnPlayImage[1] alone.
        Time.timeScale = DataSet.world.client_auto_play_rate[(int)current_play_mode];
        for (int i = 0; i < btnPlayImage.Length; i++)
            btnPlayImage[i].gameObject.SetActive(current_play_mode == i);
    }

    void OnPlay(GameObject go)
    {
        // Cycles to the next speed and wraps to 0 after the last rate entry; with three rates the
        // order is 0, 1, 2, 0.
        current_play_mode += 1;
        if ((int)current_play_mode >= DataSet.world.client_auto_play_rate.Length)
            current_play_mode = 0;

        //如果通关一次后，没有开启两倍速战，三倍速战描述
        if ((int)current_play_mode == (int)PlayMode.Two && GamePlayer.LocalPlayer.score[18] == 0)
        {
            //没有通过则显示通关一次关卡说明
            btnPlayDescription.text = DataSet.text("ui_pass_level_speed_up2_t");
            btnPlayDescription.alpha = 1;
            // The hint is made fully visible and then faded from 1 to 0 by its TweenAlpha,
            // restarted from the beginning so repeated clicks replay the fade.
            var ta = btnPlayDescription.GetComponent<TweenAlpha>();
            ta.from = 1;
            ta.to = 0;
            ta.ResetToBeginning();
            ta.PlayForward();
            // A locked speed drops straight back to mode 0 rather than moving on to the next
            // speed, so it is never applied.
            current_play_mode = 0;
        }
        else if ((int)current_play_mode == (int)PlayMode.Three && GamePlayer.LocalPlayer.vipLevel == 0)
        {
            //VIP1以上开启三倍速战
            btnPlayDescription.text = DataSet.text("ui_vip1_speed_up3_t");
            btnPlayDescription.alpha = 1;
            var ta = btnPlayDescription.GetComponent<TweenAlpha>();
            ta.from = 1;
            ta.to = 0;
            ta.ResetToBeginning();
            ta.PlayForward();
            current_play_mode = 0;
        }

        UpdatePlayMode();
    }

    /// <summary>
    /// On hand maps, adds one clickable icon for each GameCharactor in the local player's group and
    /// then lays out the grid; gridRoot is assigned whether or not any icons were made.
    /// </summary>
    void InitCharactorIcons()
    {
        var hand = GameMap.Instance as GameMapHand;
        if( hand != null)
        {
            foreach(var a in GameMap.Instance.aStar.actors)
            {
                var c = a as GameCharactor;
                if( c!= null && c.group.id == hand.LocalPlayerGroup.id)
                {
                    UIIcon1 ico = NGUITools.AddChild(GridIcon.gameObject, iconPrefab.gameObject).GetComponent<UIIcon1>();
                    ico.Init(c);
                    charactors.Add(ico);
                    UIEventListener.Get(ico.gameObject).onClick = OnClickIcon;
                }
            }
            GridIcon.Reposition();
        }
        gridRoot = GridIcon.transform.parent.parent.gameObject;
    }

    /// <summary>
    /// Makes the clicked character the hand map's target only during the local player's turn and
    /// only if that character has not finished acting; otherwise the click is ignored.
    /// </summary>
    public void OnClickIcon(GameObject go)
    {
        var hand = GameMap.Instance as GameMapHand;
        if (!hand)
            return;
        var ico = go.GetComponent<UIIcon1>();

        if (GameMap.Instance.PlayCamp == hand.LocalPlayerGroup.id && !ico.battler.actionEnd)
            hand.target = ico.battler;
    }
    public List<UIIcon1> charactors = new List<UIIcon1>();

    /// <summary>
    /// Starts at -1, so the first Update refreshes the camp name and icon for any non-negative
    /// PlayCamp.
    /// </summary>
    private int last_play_camp = -1;
    void Update()
    {
        var hand = GameMap.Instance as GameMapHand;
        if (hand != null)
        {
            ItemNumber.text = hand.items.Count.ToString();
            UpdateControlState();
        }
        bool isHand = hand != null;
        bool isAIControl = GameMap.IsAIControl;
        bool isPlayVideo = GameMap.IsPlayVideo;
        var fb = hand as GameMapFB;
        bool isPlayingScript = fb != null && fb.IsPlayingScript();
        bool isPlayingAction = GameMap.Instance.IsPlayAction();
        // The action panel is forced inactive on every frame.
        UIPanelAction.Instance.gameObject.SetActive(false);
        // The turn counter is shown one-based, so internal turn 0 displays as 1.
        Tuns.text = (GameMap.Instance.Tuns + 1).ToString();

        var arena2 = GameMap.Instance as GameMapArena2;
        if (arena2 != null)
        {
            // Truncates the remaining time to whole seconds, so 12.8 shows as "12S".
            labelTime.text = ((int)arena2.operator_time).ToString() + "S";
        }

        if (last_play_camp != GameMap.Instance.PlayCamp)
        {
            last_play_camp = GameMap.Instance.PlayCamp;
            battle.Group g = GameMap.Instance.GetGroup(GameMap.Instance.PlayCamp);
            // Fills the localized header format with the group's localized name.
            groupName.text = string.Format(DataSet.text("ui_active_1"), DataSet.text(g.name));
            groupIcon.mainTexture = ResourceManager.LoadIcon(g.icon);
        }
    }

    void OnBtnMenu(GameObject go)
    {
        UIPanelMenu.Open();
    }

    /// <summary>
    /// A checked toggle posts the 90-degree camera angle and an unchecked one posts 45 degrees,
    /// broadcast through MessageCenter.
    /// </summary>
    void CameraAngleChange()
    {
        if(cameraAngle.value)
        {
            MessageCenter.PostMessage(EMessage.Battle_Angle_Change, TouchCamera.Angle.angle90);
        }
        else
        {
            MessageCenter.PostMessage(EMessage.Battle_Angle_Change, TouchCamera.Angle.angle45);
        }
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy so that other code can reach the live HUD.
    /// </summary>
    public static UIPanelHUD Instance;

    void OnDestroy()
    {
        Instance = null;
    }
}
