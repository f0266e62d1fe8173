/*
 * Edits the union's icon, declaration, join condition and minimum level, and sends them to the
 * server. Start and Reset fill the controls from GameUnion; Confirm reads them back into a
 * SetAskInfo request and shows a waiting UI, which OnSetAskInfoAck hides before showing a success
 * or error dialog. The join condition uses three popups, one per UI language (index 0 simplified
 * Chinese, 1 traditional Chinese, 2 English), and only the one for the current language is shown
 * and read. The icon is changed through the union's change-icon panel, which writes a new texture
 * into unionimage.
 */
using UnityEngine;
using System;

/// <summary>
/// 联盟设置
/// </summary>
public class PartUnionSetPanel : MonoBehaviour 
{
    public UITexture unionimage;    //联盟头像
    public UILabel unionname;       //联盟名字
    public UILabel unionid;         //联盟ID
  
    public UIInput input;           //联盟宣言
    public UIPopupList[] listset;   //选择设置
    public UIImageButton backbtn;
    public UIImageButton changeiconbtn;
    public UIImageButton resetbtn;
    public UIImageButton confirmbtn;

    public UIPopupList[] c_e_select;
    void Start()
    {
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;

        UIEventListener.Get(changeiconbtn.gameObject).onClick = OnChangeIcon;

        UIEventListener.Get(resetbtn.gameObject).onClick = OnReset;

        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;

        // Fills every control from the current union data before the language block below runs.
        OnReset(null);

        // 也可像下面一样，根据条件在编辑器里加隐藏的
        if (Engine.Setting.langulage == UserSetting.Langulage.simplified_chinese)
        {
            c_e_select[0].gameObject.SetActive(true);
            c_e_select[1].gameObject.SetActive(false);
            c_e_select[2].gameObject.SetActive(false);
        }
        if (Engine.Setting.langulage == UserSetting.Langulage.traditional_chinese)
        {
            c_e_select[0].gameObject.SetActive(false);
            c_e_select[1].gameObject.SetActive(true);
            c_e_select[2].gameObject.SetActive(false);
        }
        if (Engine.Setting.langulage == UserSetting.Langulage.english)
        {
            c_e_select[0].gameObject.SetActive(false);
            c_e_select[1].gameObject.SetActive(false);
            c_e_select[2].gameObject.SetActive(true);
        }
    }

    void Update() 
	{
	
	}

    public void OnBack(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    public void OnChangeIcon(GameObject go)
    {
        // The icon panel writes the chosen texture straight into unionimage when this panel is
        // active.
        UIUnion.Instance.popchangeiconpanel.gameObject.SetActive(true);
        UIUnion.Instance.popchangeiconpanel.IconInfo();
    }

    public void OnReset(GameObject go)
    {
        UnionSetInfo();
    }

    public void OnConfirm(GameObject go)
    {
        // Stays 0 when the language matches none of the three popups.
        int condition_index = 0;
        // 也可像下面一样，根据条件在编辑器里加隐藏的
        if (Engine.Setting.langulage == UserSetting.Langulage.simplified_chinese)
        {
            // The condition sent is the position of the shown text in the popup's item list;
            // IndexOf returns -1 when the value is not among the items.
            condition_index = c_e_select[0].items.IndexOf(c_e_select[0].value);
        }
        if (Engine.Setting.langulage == UserSetting.Langulage.traditional_chinese)
        {
            condition_index = c_e_select[1].items.IndexOf(c_e_select[1].value);
        }
        if (Engine.Setting.langulage == UserSetting.Langulage.english)
        {
            condition_index = c_e_select[2].items.IndexOf(c_e_select[2].value);
        }

        GameUnion.Msg_c2s_SetAskInfo req = new GameUnion.Msg_c2s_SetAskInfo();
        // The icon is sent by the texture's name, so the chosen icon must have been loaded under
        // its icon name.
        req.icon = unionimage.mainTexture.name;
        req.declaration = input.value;
        req.condition = condition_index;
        // int.Parse throws if the popup value is not a plain integer, and then no request is sent.
        req.minLevel = int.Parse(listset[1].value);

        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_SetAskInfo, req);
        // Paired with HideWaitingUI at the start of OnSetAskInfoAck.
        Engine.ShowWaitingUI();
    }

    public void OnSetAskInfoAck(Msg msg)
    {
        Engine.HideWaitingUI();

        GameUnion.Msg_s2c_SetAskInfoAck ack = msg.BodyToObject<GameUnion.Msg_s2c_SetAskInfoAck>();

        // An empty error string means the server accepted the settings.
        if (string.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.text("ui_set_success"));
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
        }
    }

    //设置
    public void UnionSetInfo()
    {
        Debug.Log("联盟设置");
        Debug.Log(GameUnion.Instance.condition);

        // 也可像下面一样，根据条件在编辑器里加隐藏的
        if (Engine.Setting.langulage == UserSetting.Langulage.simplified_chinese)
        {
            c_e_select[0].gameObject.SetActive(true);
            c_e_select[1].gameObject.SetActive(false);
            c_e_select[2].gameObject.SetActive(false);
            // GameUnion.condition is used as an index into the popup items, so it must be within
            // the item count or the lookup throws.
            c_e_select[0].value = c_e_select[0].items[GameUnion.Instance.condition];
        }
        if (Engine.Setting.langulage == UserSetting.Langulage.traditional_chinese)
        {
            c_e_select[0].gameObject.SetActive(false);
            c_e_select[1].gameObject.SetActive(true);
            c_e_select[2].gameObject.SetActive(false);
            c_e_select[1].value = c_e_select[1].items[GameUnion.Instance.condition];
        }
        if (Engine.Setting.langulage == UserSetting.Langulage.english)
        {
            c_e_select[0].gameObject.SetActive(false);
            c_e_select[1].gameObject.SetActive(false);
            c_e_select[2].gameObject.SetActive(true);
            c_e_select[2].value = c_e_select[2].items[GameUnion.Instance.condition];
        }

        // Union name and id are shown through localized format strings with a single placeholder.
        unionimage.mainTexture = ResourceManager.LoadIcon(GameUnion.Instance.icon);
        unionname.text = string.Format(DataSet.text("ui_union_name_1"), GameUnion.Instance.name);
        unionid.text = string.Format(DataSet.text("ui_sys_put_id_1"), GameUnion.Instance.guid);
        //联盟宣言
        input.value = GameUnion.Instance.declaration;
        //最低等级
        listset[1].value = GameUnion.Instance.minLevel.ToString();
        unionimage.mainTexture = ResourceManager.LoadIcon(GameUnion.Instance.icon);
    }
}
