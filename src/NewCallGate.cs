/*
 * One gate (level) slot in a chapter's gate list. GateInfo uses index to fetch its level row for
 * the chapter and difficulty selected in UIFighting, then fills the labels and stores lvid and
 * lvchapter. It then calls GateState, which picks the state sprite and may scroll UIFighting's
 * Gateslist, and GainStar, which lights stars from the player's score. OnClick reads lvid and
 * lvchapter, so GateInfo must run before the gate can be clicked.
 */
using UnityEngine;

public class NewCallGate : MonoBehaviour
{
    public UISprite[] state;
    public UILabel gatename;
    public UILabel chapter;
    public UILabel powerneed;
    public UISprite[] star;
    public GameObject staract;

    /// <summary>
    /// 1-based position within the chapter's gate list; every lookup uses index - 1.
    /// </summary>
    public int index;
    public int lvid;
    public int lvchapter;
    public GameObject seobj;


    public UILabel fighttimes;

    public GameObject way1;
    public GameObject way2;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void GateInfo()
    {

        Debug.Log(UIFighting.Instance.Selectchapter);
        Debug.Log(UIFighting.Instance.Selectdifficulty);
        config_level level = DataSet.GetDifGatesList(UIFighting.Instance.Selectchapter, UIFighting.Instance.Selectdifficulty)[index - 1] as config_level;
        Debug.Log("章节信息显示");
        Debug.Log(level.chapter);
        Debug.Log(level.section);
        chapter.text = string.Format( DataSet.text("ui_z_h_2") ,level.chapter , level.section);
        gatename.text = level.name;
        powerneed.text = string.Format( DataSet.text("ui_tl_1") ,level.power);
        lvid = level.id;
        lvchapter = level.chapter;
        GateState(lvid);
        GainStar(lvid);
        fighttimes.gameObject.SetActive(false);
        // Only even level ids show a remaining-fights label, computed as the max count minus
        // count[lvid - 1]. With a max of 3 and 1 used, it shows 2.
        if (lvid % 2 == 0)
        {
            fighttimes.gameObject.SetActive(true);
            fighttimes.text = string.Format( DataSet.text("ui_left_count_1") , (DataSet.world.instance_elite_max_battle_count - GamePlayer.LocalPlayer.count[lvid - 1]));
        }

        // The marker appears only on the jumpgate level, and only while hidearrow is false.
        if (UIFighting.Instance.jumpgate == lvid && !UIFighting.hidearrow)
        {
            seobj.SetActive(true);
        }
        else
        {
            seobj.SetActive(false);
        }
    }
    /// <summary>
    /// score[id - 1] is the player's result for level id, and 0 means no score yet. Later checks
    /// overwrite earlier ones, so order matters: any positive score ends with state[1] shown,
    /// whatever came before.
    /// </summary>
    private void GateState(int id)
    {
        state[0].gameObject.SetActive(false);
        state[1].gameObject.SetActive(false);
        // Level 1 with no score is shown as state[0] and returns early, so no scrolling is done
        // for it.
        if (id == 1 && GamePlayer.LocalPlayer.score[id - 1] == 0)
        {
            state[0].gameObject.SetActive(true);
            state[1].gameObject.SetActive(false);
            return;
        }
        if (GamePlayer.LocalPlayer.score[id - 1] == 0)
        {
            state[0].gameObject.SetActive(false); 
            state[1].gameObject.SetActive(false);


        }
        // If this gate is either id returned by GetNewLevelID, it shows state[0] and the list is
        // scrolled to it.
        if (GamePlayer.LocalPlayer.GetNewLevelID(0) == id || GamePlayer.LocalPlayer.GetNewLevelID(1) == id)
        {
            state[0].gameObject.SetActive(true);
            state[1].gameObject.SetActive(false);

            // Scroll targets: index 1–3 goes to x = 0, and index 4–7 goes to -240*(index-3), so
            // index 5 gives -480. Any index above 7 is replaced by a fixed -1440.
            if (index < 4)
            {
                NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).target = new Vector3(0, -20, 0);
                NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).enabled = true;
            }
            if (index >= 4)
            {
                NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).target = new Vector3(-240 * ((index - 3)), -20, 0);
                NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).enabled = true;
                if (index > 7)
                {
                    NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).target = new Vector3(-1440, -20, 0);
                    NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).enabled = true;
                }
            }
            
        }
        // For the GetNewLevelID(1) gate, score[id - 2] is the preceding level, so this gate stays
        // hidden until that level has a positive score.
        if (id == GamePlayer.LocalPlayer.GetNewLevelID(1) && GamePlayer.LocalPlayer.score[lvid - 2] <= 0)
        {
            state[0].gameObject.SetActive(false);
            state[1].gameObject.SetActive(false);
        }
        if (id == GamePlayer.LocalPlayer.GetNewLevelID(1) && GamePlayer.LocalPlayer.score[id - 2] > 0)
        {
            state[0].gameObject.SetActive(true);
            state[1].gameObject.SetActive(false);
        }
        if (GamePlayer.LocalPlayer.score[id - 1] > 0)
        {
            state[0].gameObject.SetActive(false);
            state[1].gameObject.SetActive(true);
        }
        // A jump target is scrolled into view with the same targets; index below 4 leaves the list
        // unscrolled.
        if (UIFighting.Instance.jumpgate == id)
        {
            if(index >= 4)
            {
            NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).target = new Vector3(-240 * (index-3), -20, 0);
            NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).enabled = true;
                if (index > 7)
                {
                    NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).target = new Vector3(-1440, -20, 0);
                    NGUITools.AddMissingComponent<SpringPanel>(UIFighting.Instance.Gateslist.gameObject).enabled = true;
                }
            }
        }

    }
    /// <summary>
    /// The score is the star count. For example, score 2 shows staract, star[0] and star[1]; score
    /// 0 leaves every star hidden.
    /// </summary>
    private void GainStar(int id)
    {
        staract.SetActive(false);
        star[0].gameObject.SetActive(false);
        star[1].gameObject.SetActive(false);
        star[2].gameObject.SetActive(false);
        if (GamePlayer.LocalPlayer.score[id - 1] != 0)
        {
            staract.SetActive(true);
            int count = GamePlayer.LocalPlayer.score[id - 1];
            for (int i = 0; i < count; i++)
            {
                star[i].gameObject.SetActive(true);
            }
        }
    }

	

    /// <summary>
    /// A click proceeds only if three checks pass. The player must meet the chapter's open level.
    /// The gate must be scored or be one of the GetNewLevelID ids. For the GetNewLevelID(1) gate,
    /// the preceding level must be scored. Only then does it store the selection in UIFighting and
    /// open PopFightPanel.
    /// </summary>
    public void OnClick()
    {

        int chaplv = DataSet.world.level_chapter_open_level[lvchapter -1];
        if (GamePlayer.LocalPlayer.level < chaplv)
        {
            UIDialog.Open(DataSet.text("ui_lv_less") );
            return;
        }
        if (lvid != GamePlayer.LocalPlayer.GetNewLevelID(0) && lvid != GamePlayer.LocalPlayer.GetNewLevelID(1) && GamePlayer.LocalPlayer.score[lvid - 1] == 0)
        {
            return;
        }
        if (lvid == GamePlayer.LocalPlayer.GetNewLevelID(1) && GamePlayer.LocalPlayer.score[lvid - 2] <= 0)
        {
            return;
        }
        config_level level = DataSet.GetDifGatesList(UIFighting.Instance.Selectchapter, UIFighting.Instance.Selectdifficulty)[index - 1] as config_level;
        UIFighting.Instance.Selectgateid = level.id;
        UIFighting.Instance.maptype = level.staticMap;
        PopFightPanel.Open();
        // Set after Open, on PopFightPanel.Instance.
        PopFightPanel.Instance.lvpower = level.power;

    }

}
