/*
 * Shows the detail page for one card config. Open records the card id in c_id and instantiates the
 * panel prefab under the UI root. Start then reads c_id, binds the back button and six skill
 * bubbles, and fills every label through DetailInfo. Pressing a skill bubble builds a tooltip from
 * that skill's config at the bubble's position, and releasing closes it. Instance is the single
 * live panel; Close and OnDestroy both clear it, so the next Open creates a fresh one.
 */
using UnityEngine;

/// <summary>
/// 图鉴人物界面
/// </summary>
public class HandBookDetailPanel : MonoBehaviour {
    public UIImageButton backbtn;
    public UISprite robottype;
    public UILabel xibiename;
    public UILabel robotname;
    public UISprite robotquality;
    public GameObject model;
    /// <summary>
    /// Star markers; SetAllStarHide expects at least ten entries.
    /// </summary>
    public GameObject[] stars;
    public UILabel hp;
    public UILabel en;
    public UILabel atk;
    public UILabel dex;
    public UILabel sp;
    public UILabel step;
    public UILabel def1;
    public UILabel def2;
    public UILabel eva;
    public UILabel spirit;
    public UILabel politname;
    public UITexture politicon;
    /// <summary>
    /// Pilot skill icons and names; DetailInfo fills entries 0 and 1.
    /// </summary>
    public UITexture[] sskillicon;
    public UILabel[] sskillname;
    public UITexture pieceimage;
    /// <summary>
    /// Card skill icons and names; DetailInfo fills entries 1 and 2.
    /// </summary>
    public UITexture[] wskillicon;
    public UILabel[] wskillname;
    /// <summary>
    /// Six press targets: 0 to 2 for the pilot's skills and 3 to 5 for the card's attack skill and
    /// two skills; each also anchors its tooltip.
    /// </summary>
    public GameObject[] bubbleshow;
    /// <summary>
    /// Card id to display; static so Open can set it before Start runs on a new instance.
    /// </summary>
    public static int c_id = 0;
    public static HandBookDetailPanel Instance;
    void Start () {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(bubbleshow[0]).onPress =Onsskill1;
        UIEventListener.Get(bubbleshow[1]).onPress = Onsskill2;
        UIEventListener.Get(bubbleshow[2]).onPress = Onsskill3;
        UIEventListener.Get(bubbleshow[3]).onPress = Onwskill1;
        UIEventListener.Get(bubbleshow[4]).onPress = Onwskill2;
        UIEventListener.Get(bubbleshow[5]).onPress = Onwskill3;
        // The card is looked up only here, so the page shows the c_id current at the first Start.
        config_card card = DataSet.GetCard(c_id);
        DetailInfo(card);
    }

    void Update () {
    }
    public void SetAllStarHide()
    {
        for(int i=0;i<10;i++)
        {
            stars[i].SetActive(false);
        }
    }
    public void DetailInfo(config_card card)
    {
        QualityMark(card);
        robotname.text = string.Format("{0}", card.name);
        QtyMark(card);
        UIActorModle.Instance.ShowCardModel(card.id);

        SetAllStarHide();
        // Only the first star is shown, whatever the card.
        stars[0].gameObject.SetActive(true);

        // The [00ff00] tag makes NGUI draw the bracketed HP value in green, e.g. "HP 1200(1500)".
        hp.text = string.Format("HP {0}[00ff00]({1})",card.maxHp1,card.maxHp2);
        en.text = string.Format("EN {0}", card.en1);
        // Stat lines use localized format strings with the card's values as arguments.
        atk.text = string.Format(DataSet.text("ui_hand_atk_2"), card.atk1, card.atk2);
        dex.text = string.Format(DataSet.text("ui_hand_mz_1"),card.hit);
        sp.text = string.Format(DataSet.text("ui_hand_bj_1"), card.critical);
        step.text = string.Format(DataSet.text("ui_hand_ydl_1"),card.movement);
        def1.text = string.Format(DataSet.text("ui_hand_wk_1"), card.pdef);
        def2.text = string.Format(DataSet.text("ui_hand_jk_1"), card.mdef);
        eva.text = string.Format(DataSet.text("ui_hand_sb_1"),card.eva);
        spirit.text = string.Format(DataSet.text("ui_hand_js_1"),card.sp);
        // Pilot name, portrait and skills come from the driver config referenced by
        // card.driver_id.
        politname.text = string.Format("{0}", DataSet.GetDriver(card.driver_id).name);
        politicon.mainTexture = ResourceManager.LoadIcon(DataSet.GetDriver(card.driver_id).icon);
        sskillicon[0].mainTexture = ResourceManager.LoadIcon(DataSet.GetSkill(DataSet.GetDriver(card.driver_id).skill1).icon);
        sskillicon[1].mainTexture = ResourceManager.LoadIcon(DataSet.GetSkill(DataSet.GetDriver(card.driver_id).skill2).icon);
        sskillname[0].text = string.Format("{0}", DataSet.GetSkill(DataSet.GetDriver(card.driver_id).skill1).name); 
        sskillname[1].text = string.Format("{0}", DataSet.GetSkill(DataSet.GetDriver(card.driver_id).skill2).name); 
        // The piece image uses the icon of the item whose id is card.ssId.
        pieceimage.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(card.ssId).icon);
        wskillicon[1].mainTexture = ResourceManager.LoadIcon(DataSet.GetSkill(card.skill1).icon);
        wskillicon[2].mainTexture = ResourceManager.LoadIcon(DataSet.GetSkill(card.skill2).icon);
        wskillname[1].text = string.Format("{0}", DataSet.GetSkill(card.skill1).name);
        wskillname[2].text = string.Format("{0}", DataSet.GetSkill(card.skill2).name);
    }
    public void QualityMark(config_card card)
    {
        if(card == null)
        {
            return;
        }
        // classType 0, 1 and 2 each pick a type sprite and localized label; any other value leaves
        // both unchanged.
        switch(card.classType)
        {
            case 0:
                robottype.spriteName = "07机甲能力——超级系";
                xibiename.text = DataSet.text("ui_cjx");
              break;
            case 1:
                robottype.spriteName = "07机甲能力——真实系";
                xibiename.text = DataSet.text("ui_zsx");
                break;
            case 2:
                robottype.spriteName = "07机甲能力——综合系";
                xibiename.text = DataSet.text("ui_zhx");
                break;
            default:
                break;
        }
        // MakePixelPerfect resizes the sprite to its native size after the sprite name changes.
        robottype.MakePixelPerfect();
    }
    public void QtyMark(config_card card)
    {
        if (card == null)
        {
            return;
        }
        // quality 0 to 7 map in order to the grade sprites C, B, A, S, SS, SSS, 4S and 5S; other
        // values keep the current sprite.
        switch (card.quality)
        {
            case 0:
                robotquality.spriteName = "09说明界面_阶位C";
                
                break;
            case 1:
                robotquality.spriteName = "09说明界面_阶位B";
                break;
            case 2:
                robotquality.spriteName = "09说明界面_阶位A";
                break;
            case 3:
                robotquality.spriteName = "09说明界面_阶位S";
                break;
            case 4:
                robotquality.spriteName = "09说明界面_阶位SS";
                break;
            case 5:
                robotquality.spriteName = "09说明界面_阶位SSS";
                break;
            case 6:
                robotquality.spriteName = "09说明界面_阶位4S";
                break;
             case 7:
                robotquality.spriteName = "09说明界面_阶位5S";
                break;
            default:
                break;
        }
        robotquality.MakePixelPerfect();
    }
    public void OnBack(GameObject go)
    {
        Close();
    }
    /// <summary>
    /// Each press handler re-reads the card through c_id and passes its bubble index and skill id
    /// on; b is true on press and false on release.
    /// </summary>
    public void Onsskill1(GameObject go, bool b)
    {
        Showbubble(0, b, DataSet.GetDriver(DataSet.GetCard(c_id).driver_id).skill1);
    }
    public void Onsskill2(GameObject go, bool b)
    {
        Showbubble(1, b, DataSet.GetDriver(DataSet.GetCard(c_id).driver_id).skill2);
    }
    public void Onsskill3(GameObject go, bool b)
    {
        Showbubble(2, b, DataSet.GetDriver(DataSet.GetCard(c_id).driver_id).skill3);
    }
    public void Onwskill1(GameObject go, bool b)
    {
        Showbubble(3, b, DataSet.GetCard(c_id).attackSkill);
    }
    public void Onwskill2(GameObject go, bool b)
    {
        Showbubble(4, b, DataSet.GetCard(c_id).skill1);
    }
    public void Onwskill3(GameObject go, bool b)
    {
        Showbubble(5, b, DataSet.GetCard(c_id).skill2);
    }
    /// <summary>
    /// Builds the tooltip text from DataSet.GetSkill(skillid) in this order: name, green
    /// description, costs, target, range, flags, damage, bonuses and added states.
    /// </summary>
    public void Showbubble(int i, bool b, int skillid)
    {
        
        // Only a press opens the tip; a release closes it in the else branch.
        if (b)
        {
            // The name is followed by a blank line before the description.
            string _tips = DataSet.GetSkill(skillid).name + "\n";
            UIPanelTip.Open();
            int x = i > 1 ? 160 - 100 * i : 160 - 100 * i - 20 * (i - 1);
            _tips += "\n[00ff00]" + DataSet.GetSkill(skillid).description + "\n\n";


            // Costs use one label for positive and another for negative values, each followed by
            // the absolute value; e.g. costEn -20 gives the skill_7 label and 20, and zero adds
            // nothing.
            if (DataSet.GetSkill(skillid).costEn > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_6") + Mathf.Abs(DataSet.GetSkill(skillid).costEn) + "\n";
            }
            else if (DataSet.GetSkill(skillid).costEn < 0)
            {
                _tips += DataSet.text("client_gamecard_skill_7") + Mathf.Abs(DataSet.GetSkill(skillid).costEn) + "\n";
            }
            if (DataSet.GetSkill(skillid).costSp > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_8") + Mathf.Abs(DataSet.GetSkill(skillid).costSp) + "\n";
            }
            else if (DataSet.GetSkill(skillid).costSp < 0)
            {
                _tips += DataSet.text("client_gamecard_skill_9") + Mathf.Abs(DataSet.GetSkill(skillid).costSp) + "\n";
            }
            if (DataSet.GetSkill(skillid).costRage > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_10") + Mathf.Abs(DataSet.GetSkill(skillid).costRage) + "\n";
            }
            else if (DataSet.GetSkill(skillid).costRage < 0)
            {
                _tips += DataSet.text("client_gamecard_skill_11") + Mathf.Abs(DataSet.GetSkill(skillid).costRage) + "\n";
            }


            // Target values outside the five listed enum members add no target line.
            switch ((config_skill.TargetType)DataSet.GetSkill(skillid).target)
            {
                case config_skill.TargetType.AllEnemy:
                    _tips += DataSet.text("client_gamecard_skill_12") + "\n";
                    break;
                case config_skill.TargetType.AllParty:
                    _tips += DataSet.text("client_gamecard_skill_13") + "\n";
                    break;
                case config_skill.TargetType.Enemy:
                    _tips += DataSet.text("client_gamecard_skill_14") + "\n";
                    break;
                case config_skill.TargetType.Party:
                    _tips += DataSet.text("client_gamecard_skill_15") + "\n";
                    break;
                case config_skill.TargetType.Self:
                    _tips += DataSet.text("client_gamecard_skill_16") + "\n";
                    break;
                default:

                    break;
            }

            // Range is written as min-max, e.g. 1 and 3 give "1-3".
            _tips += DataSet.text("client_gamecard_skill_17") + DataSet.GetSkill(skillid).distance_min + "-" + DataSet.GetSkill(skillid).distance_max + "\n";

            // These flags add a line for any value above zero.
            if (DataSet.GetSkill(skillid).cant_use_after_move > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_18") + "\n";
            }
            if (DataSet.GetSkill(skillid).cant_counterattack > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_19") + "\n";
            }

            // Damage to EN, rage and SP follows the same sign rule as the costs; zero is skipped.
            if (DataSet.GetSkill(skillid).en_damage != 0)
            {
                if (DataSet.GetSkill(skillid).en_damage > 0)
                {
                    _tips += DataSet.text("client_gamecard_skill_20") + Mathf.Abs(DataSet.GetSkill(skillid).en_damage) + "\n";
                }
                else
                {
                    _tips += DataSet.text("client_gamecard_skill_21") + Mathf.Abs(DataSet.GetSkill(skillid).en_damage) + "\n";
                }
            }
            if (DataSet.GetSkill(skillid).rage_damage != 0)
            {
                if (DataSet.GetSkill(skillid).rage_damage > 0)
                {
                    _tips += DataSet.text("client_gamecard_skill_22") + Mathf.Abs(DataSet.GetSkill(skillid).rage_damage) + "\n";
                }
                else
                {
                    _tips += DataSet.text("client_gamecard_skill_23") + Mathf.Abs(DataSet.GetSkill(skillid).rage_damage) + "\n";
                }
            }
            if (DataSet.GetSkill(skillid).sp_damage != 0)
            {
                if (DataSet.GetSkill(skillid).sp_damage > 0)
                {
                    _tips += DataSet.text("client_gamecard_skill_24") + Mathf.Abs(DataSet.GetSkill(skillid).sp_damage) + "\n";
                }
                else
                {

                    _tips += DataSet.text("client_gamecard_skill_25") + Mathf.Abs(DataSet.GetSkill(skillid).sp_damage) + "\n";
                }
            }
            // Multipliers are shown as percentages truncated by the int cast, e.g. atkF 1.25 gives
            // 125%.
            if (DataSet.GetSkill(skillid).atkF > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_26") + (int)(DataSet.GetSkill(skillid).atkF * 100) + "%\n";
            }
            // Flat bonuses are listed only when positive; zero or negative values add nothing.
            if (DataSet.GetSkill(skillid).pdefPlus > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_27") + DataSet.GetSkill(skillid).pdefPlus + "\n";
            }
            if (DataSet.GetSkill(skillid).mdefPlus > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_28") + DataSet.GetSkill(skillid).mdefPlus + "\n";
            }
            if (DataSet.GetSkill(skillid).evaPlus > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_29") + DataSet.GetSkill(skillid).evaPlus + "\n";
            }
            if (DataSet.GetSkill(skillid).hitPlus > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_30") + DataSet.GetSkill(skillid).hitPlus + "\n";
            }
            if (DataSet.GetSkill(skillid).criticalPlus > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_31") + DataSet.GetSkill(skillid).criticalPlus + "\n";
            }
            if (DataSet.GetSkill(skillid).maxhpF > 0)
            {
                _tips += DataSet.text("client_gamecard_skill_32") + (int)(DataSet.GetSkill(skillid).maxhpF * 100) + "%\n";
            }

            // Each nonzero state id adds its probability as a truncated percentage, e.g. prob1 0.3
            // gives 30, then the state's name and description.
            if (DataSet.GetSkill(skillid).statePlus1 != 0)
            {
                _tips += string.Format(DataSet.text("client_gamecard_skill_33"), (int)(DataSet.GetSkill(skillid).prob1 * 100)) + DataSet.GetState(DataSet.GetSkill(skillid).statePlus1).name + ":" + DataSet.GetState(DataSet.GetSkill(skillid).statePlus1).description + "\n";
            }
            if (DataSet.GetSkill(skillid).statePlus2 != 0)
            {
                _tips += string.Format(DataSet.text("client_gamecard_skill_34"), (int)(DataSet.GetSkill(skillid).prob2 * 100)) + DataSet.GetState(DataSet.GetSkill(skillid).statePlus2).name + ":" + DataSet.GetState(DataSet.GetSkill(skillid).statePlus2).description + "\n";
            }

            // Transforming the local origin gives the bubble's world position, where the tip is
            // placed.
            Vector3 bubbleposition = bubbleshow[i].transform.TransformPoint(new Vector3(0, 0, 0));
            UIPanelTip.Instance.SetTip(false, bubbleposition, _tips);
        }
        else
        {
            UIPanelTip.Close();
        }

    }
    void OnDestroy()
    {
        // Clears the static reference so a later Open builds a new panel instead of returning a
        // destroyed one.
        Instance = null;
    }
    public static HandBookDetailPanel Open(int id)
    {
        c_id = id;
        // An existing panel is returned as is and its labels are not refilled here; only c_id
        // changes, and the press handlers read it.
        if (Instance != null) return Instance;
        // The prefab is loaded from Resources by name and attached under the UI root.
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, Resources.Load("HandBookDetailPanel") as GameObject).GetComponent<HandBookDetailPanel>();
        return Instance;
    }
    public static void Close()
    {
        // Does nothing when no panel is open.
        if (Instance == null) return;
        Destroy(Instance.gameObject);
        // Nulled at once because Destroy takes effect later, so Open can create a new panel even
        // in the same frame.
        Instance = null;
    }
}
