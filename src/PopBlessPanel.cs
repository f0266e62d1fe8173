/*
 * Shows a bless-level picker that refreshes itself every frame. Update reads the slider, maps it
 * to a level from 1 to 10, fills the cost, player-count, bonus and drop-rate labels from
 * DataSet.GetMirrorBless, and stores the level in blessgrade. Confirm hides the panel and, when
 * the mirror system exists, shows the waiting UI and sends blessgrade to the server. Back hides
 * the panel and returns the slider to zero.
 */
using UnityEngine;
using static GamePlayer;

public class PopBlessPanel : MonoBehaviour {
    public UIImageButton backbtn;
    public UIImageButton confirmbtn;
    public UISlider bar;
    public UILabel costshow;
    public UILabel blesscount;
    public UILabel blessbuff;
    public UILabel droprate;

    public int blessgrade;

    // Use this for initialization
    void Start () {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
    }
	
	// Update is called once per frame
	void Update () {
        BlessInfo();
	}

    public void OnBack(GameObject go) {
        this.gameObject.SetActive(false);
        Reset();
    }

    public void OnConfirm(GameObject go) {
        this.gameObject.SetActive(false);
        if (LocalPlayer.mirrorSystem != null) {
            Engine.ShowWaitingUI();
            GameMirrorSystem.Msg_c2s_SetBlessLevel msg = new GameMirrorSystem.Msg_c2s_SetBlessLevel();
            msg.level = blessgrade;
            Client.Instance.SendMessage(LocalPlayer.mirrorSystem.GetID(), (int)GameMirrorSystem.MsgType.eMT_c2s_SetBlessLevel, msg);
        }
        else
            UIDialog.Open("GamePlayer.LocalPlayer.mirrorSystem not exist");


    }

    /// <summary>
    /// The two labels get fixed level-1 values here, 10 and 7, rather than table lookups. BlessInfo
    /// replaces them once the panel is active again.
    /// </summary>
    private void Reset() {
        bar.value = 0;
        blesscount.text = string.Format(DataSet.text("ui_can_get_bless_count_1"), (bar.value * 90 / 10 + 1) * 10);
        blessbuff.text = string.Format(DataSet.text("ui_can_get_bless_value_1"), (bar.value * 90 / 10 + 1) * 7);
    }

    public void BlessInfo() {
        // The slider value from 0 to 1 maps to level (int)(value*90)/10+1. For example, 0.5 gives
        // 45, then 4, so level 5 and cost 500; a value of 1.0 gives level 10 and cost 1000.
        costshow.text = string.Format("{0}", 100 * ((int)(bar.value * 90) / 10 + 1));
        blesscount.text = string.Format(DataSet.text("ui_can_get_bless_count_1"), DataSet.GetMirrorBless((int)(bar.value * 90 / 10 + 1)).bless_player_count);
        blessbuff.text = string.Format(DataSet.text("ui_can_get_bless_value_1"), 100 * DataSet.GetMirrorBless((int)(bar.value * 90) / 10 + 1).bonuses);
        droprate.text = string.Format(DataSet.text("ui_drop_rate_1"), 100 * DataSet.GetMirrorBless((int)(bar.value * 90) / 10 + 1).drop_rate);

        if (blessgrade != bar.value * 90 / 10 + 1) {
            blessgrade = (int)(bar.value * 90) / 10 + 1;
        }
    }
}
