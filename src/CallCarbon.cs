/*
 * Activity entry button. On click it logs an analytics event with the player's level band and the
 * activity id. It then either reports the activity as closed or passes actid to the shared
 * difficulty panel and shows that panel.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CallCarbon : MonoBehaviour
{
    public UILabel name;
    public UILabel time;
    public UILabel description;
    public UITexture image;
    public GameObject imageclose;

    /// <summary>
    /// Activity id counted from 1; OnClick reads activity_open_state at actid - 1.
    /// </summary>
    public int actid;
    // Use this for initialization
    void Start()
    {
        image.width = 213;
        image.height = 274;
        image.color = new Color ( 0,1,1 );
    }

    void Update()
    {
    }

    private string GetDayOfWeekLocal()
    {
        // DayOfWeek counts Sunday as 0, so remapping it to 7 gives Monday = 1 through Sunday = 7.
        int temp = (int)System.DateTime.Now.DayOfWeek;
        if (temp == 0)
        {
            temp = 7;
        }
        return temp.ToString();
    }

    public void OnClick()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        // Integer division gives the ten-level band, e.g. level 23 gives 20~30 and level 30 gives
        // 30~40.
        string lv = string.Format("{0}~{1}", GamePlayer.LocalPlayer.level / 10 * 10, (GamePlayer.LocalPlayer.level / 10 + 1) * 10);
        dict.Add("等级", lv);

        string _str = actid.ToString();
        dict.Add("活动副本类型", _str);
        TalkingDataGA.OnEvent("活动副本事件", dict);
        config_activity act = DataSet.GetActivity(actid);
        // The event above is sent before this check, so clicks on closed activities are logged
        // too.
        if (GamePlayer.LocalPlayer.activity_open_state[actid - 1] == false)
        {
            UIDialog.Open(DataSet.text("ui_act_not_open"),null,null);
            return;
        }

        // carbontype must be set before activation, because the panel's OnEnable reads it to build
        // the difficulty list.
        UICarbon.Instance.popdifpanel.carbontype = actid;
        UICarbon.Instance.popdifpanel.gameObject.SetActive(true);
    }
}
