/*
 * Shows a row of activity cards built from DataSet.activity and marks the ones the server reports
 * as open. Open creates one panel and records the type in need_toshow; Start runs after that, so
 * CarbonInfo sees the type. Type 0 lists every activity, while 1 or 2 lists only activities whose
 * in_it matches and sets a matching title. Start then asks the server for open activity levels,
 * and OnGetActStateAck compares the returned ids with the cards. cbobj and actids are filled
 * together, so one index names both a card and its activity id.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICarbon : MonoBehaviour {

    public GameObject father;
    public GameObject son;

    public UILabel title;
    public UILabel gold;
    public UILabel diamond;
    public UIButton addgold;
    public UIButton adddiamond;
    public UIImageButton btnback;
    public PopChoiceDifficultyPanel popdifpanel;
	
	public static UICarbon Instance;

    private List<CallCarbon> cbobj= new List<CallCarbon>();
    private List<int> actids = new List<int>();
    /// <summary>
    /// Read by CarbonInfo; any value other than 0, 1 or 2 builds no cards.
    /// </summary>
    public static int need_toshow = 0;

    private void Start()
	{
		// Gold above one million is shown in units of ten thousand through a localized format,
		// e.g. 2500000 passes 250; otherwise the raw number is shown.
		string goldstr = GamePlayer.LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) : GamePlayer.LocalPlayer.gold.ToString();

        gold.text = goldstr;
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();

        UIEventListener.Get(addgold.gameObject).onClick = OnAddGold;
        UIEventListener.Get(adddiamond.gameObject).onClick = OnAddDiamond;
        UIEventListener.Get(btnback.gameObject).onClick = OnBack;

        CarbonInfo();
        // The request has no body and is sent after CarbonInfo, so actids is filled when the reply
        // arrives; OnGetActStateAck hides the waiting UI on both success and error.
        Engine.ShowWaitingUI();
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_CheckActivityLevel, null);

    }

    private void Update()
    {
    }

    public void UpdateMoney()
    {
        string goldstr = GamePlayer.LocalPlayer.gold > 1000000 ? string.Format(DataSet.text("ui_money_w_1"), GamePlayer.LocalPlayer.gold / 10000) : GamePlayer.LocalPlayer.gold.ToString();

        // A label is shaken only when its text changes, compared before the new text is written.
        if (gold.text != goldstr)
        {
            iTween.ShakeScale(gold.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        }
        if (diamond.text != GamePlayer.LocalPlayer.diamond.ToString())
        {
            iTween.ShakeScale(diamond.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
        }
        gold.text = goldstr;
        diamond.text = GamePlayer.LocalPlayer.diamond.ToString();
    }

    public void CarbonInfo()
    {
        int acttotal = DataSet.activity.Count;
        if (need_toshow == 0)
        {
            actids.Clear();
            // Cards are placed 240 units apart starting at x = -300, so the third card (i = 2)
            // sits at x = 180.
            for (int i = 0; i < acttotal; i++)
            {
                CallCarbon calc = NGUITools.AddChild(father, son).GetComponent<CallCarbon>();
                calc.transform.localPosition = new Vector3(-300 + i * 240, 0, 0);

                calc.name.text = string.Format("{0}", DataSet.activity[i].name);
                calc.time.text = string.Format("{0}", DataSet.activity[i].time_desc);
                calc.description.text = DataSet.activity[i].reward_desc;
                string texturePath = "Textures/" + DataSet.activity[i].picture;
                Texture texture = Resources.Load(texturePath) as Texture;
                calc.image.mainTexture = texture;
                calc.image.MakePixelPerfect();
                calc.actid = DataSet.activity[i].id;
                cbobj.Add(calc);
                actids.Add(DataSet.activity[i].id);
            }
        }
        else if (need_toshow == 1)
        {
            actids.Clear();
            title.text = DataSet.text("ui_title1");
            // h counts only matching activities, so filtered cards pack from the left with no
            // gaps; e.g. the second match sits at x = -60 whatever its index in DataSet.activity.
            int h = 0;
            for (int i = 0; i < acttotal; i++)
            {
                if (DataSet.activity[i].in_it == need_toshow)
                {
                    CallCarbon calc = NGUITools.AddChild(father, son).GetComponent<CallCarbon>();
                    calc.transform.localPosition = new Vector3(-300 + h * 240, 0, 0);
                    calc.name.text = string.Format("{0}", DataSet.activity[i].name);
                    calc.time.text = string.Format("{0}", DataSet.activity[i].time_desc);
                    calc.description.text = DataSet.activity[i].reward_desc;
                    string texturePath = "Textures/" + DataSet.activity[i].picture;
                    Texture texture = Resources.Load(texturePath) as Texture;
                    calc.image.mainTexture = texture;
                    calc.image.MakePixelPerfect();
                    calc.actid = DataSet.activity[i].id;
                    cbobj.Add(calc);
                    actids.Add(DataSet.activity[i].id);
                    h++;
                }
            }
        }
        else if (need_toshow == 2)
        {
            actids.Clear();
            title.text = DataSet.text("ui_title2");
            int h = 0;
            for (int i = 0; i < acttotal; i++)
            {
                if (DataSet.activity[i].in_it == need_toshow)
                {
                    CallCarbon calc = NGUITools.AddChild(father, son).GetComponent<CallCarbon>();
                    calc.transform.localPosition = new Vector3(-300 + h * 240, 0, 0);

                    calc.name.text = string.Format("{0}", DataSet.activity[i].name);
                    calc.time.text = string.Format("{0}", DataSet.activity[i].time_desc);
                    calc.description.text = DataSet.activity[i].reward_desc;
                    string texturePath = "Textures/" + DataSet.activity[i].picture;
                    Texture texture = Resources.Load(texturePath) as Texture;
                    calc.image.mainTexture = texture;
                    calc.image.MakePixelPerfect();
                    calc.actid = DataSet.activity[i].id;
                    cbobj.Add(calc);
                    actids.Add(DataSet.activity[i].id);
                    h++;
                }
            }
        }
    }

    public void OnAddGold(GameObject go)
    {
    }


    public void OnAddDiamond(GameObject go)
    {
    }


    public void OnBack(GameObject go)
    {
        // Destroys this panel before returning to the main table.
        Close();
        MainTable.Open();
    }

    public void OnGetActStateAck(Msg msg)
    {

        Debug.Log("活动副本状态消息返回");
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_CheckActivityLevelAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_CheckActivityLevelAck>();
        if (string.IsNullOrEmpty(ack.error))
        {
            // Each card whose id appears in openActivityLevelIds is set to white; unlisted cards
            // keep the prefab's color. Every pair of ids is compared, so the cost grows with cards
            // times returned ids.
            for (int i = 0; i < actids.Count;i++)
            {
                for (int j = 0; j < ack.openActivityLevelIds.Length; j++)
                {
                    if (actids[i] == ack.openActivityLevelIds[j])
                    {
                        Debug.Log("执行");
                        cbobj[i].image.color = new Color(1, 1, 1);
                    }
                }
            }
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error), null, null);
        }
    }

    private void OnDestroy()
    {
        // Clearing Instance here lets Open build a new panel even when the object is destroyed
        // without Close.
        Instance = null;
    }
    #region Open/Close

    public static UICarbon Open(int type)
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, (GameObject)Resources.Load("UICarbonPanel")).GetComponent<UICarbon>();
        // Set after AddChild but before Start runs, so CarbonInfo builds with this type; when a
        // panel already exists, the type is left unchanged.
        need_toshow = type;
        return Instance;
    }

    public static void Close()
    {
        // Audio on the object named UIManager is enabled even when no panel exists.
        GameObject.Find("UIManager").audio.enabled = true;
        if (Instance == null)
        {
            return;
        }
        DestroyObject(Instance.gameObject);
        Instance = null;
    }
    #endregion

}
