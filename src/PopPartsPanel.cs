/*
 * Shows the detail popup for a robot part: its icon, name, description, compound cost, owned
 * count, and up to three levels where it drops. PartsInfo fills the labels and the per-slot
 * chapter, difficulty and level arrays. JumpBtnState then enables each drop button from the
 * player's score for that level. A drop button opens a sweep dialog whose answer comes back
 * through OnSweepN with a "chapter|level|difficulty" string. OnCompound sends a compound request,
 * and OnCompoundCardAck handles the server reply.
 */
using UnityEngine;
using System.Collections;

public class PopPartsPanel : MonoBehaviour
{
    public UITexture partsimage;
    public UILabel partsname;
    public UILabel partsnum;
    public GameObject intrpanel;
    public UILabel partsdescription;
    public UILabel compoundcost;
    public UILabel[] dropposition;
    public UIImageButton[] btnjump;
    public UIImageButton btncompound;
    public GameObject[] jumpline;

    /// <summary>
    /// Id of the part last shown by PartsInfo; OnCompound sends it, so PartsInfo must run before
    /// the compound button is used.
    /// </summary>
    private int robotpieceid;
    /// <summary>
    /// Slot i of chapter, dify and gateid describes drop level i (0 to 2); PartsInfo writes a slot
    /// only when the item's matching level field is nonzero.
    /// </summary>
    private int[] chapter=new int[3];
    private int[] dify=new int[3];
    private int[] gateid=new int[3];

    void Start()
    {
        UIEventListener.Get(btnjump[0].gameObject).onClick = OnJump1;
        UIEventListener.Get(btnjump[1].gameObject).onClick = OnJump2;
        UIEventListener.Get(btnjump[2].gameObject).onClick = OnJump3;
        UIEventListener.Get(btncompound.gameObject).onClick = OnCompound;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Walks the slots in order and stops at the first slot whose level id is 0, so later slots are
    /// left untouched. Level ids are 1-based indexes into score: level 5 reads score[4]. A nonzero
    /// score enables that slot's button.
    /// </summary>
    public void JumpBtnState()
    {
        for (int i = 0; i < 3; i++)
        {
            if (0 == gateid[i])
            {
                return;
            }
            else
            {
                if (0 != GamePlayer.LocalPlayer.score[gateid[i] - 1])
                {
                    btnjump[i].isEnabled = true;
                }
                else
                {
                    btnjump[i].isEnabled = false;
                }
            }
        }
    }

    IEnumerator Wait(float value)
    {
        print(Time.time);
        yield return new WaitForSeconds(value);
    }

    void OnSweep1(string name)
    {
        // Builds the string the sweep handler receives, for example chapter 2, level 15,
        // difficulty 1 gives "2|15|1"; name is the dialog button the player pressed.
        string uistring1 = chapter[0] + "|" + gateid[0] + "|" + dify[0];
        Debug.Log("回调");
        Debug.Log(uistring1);
        ItemSweepSingle.Instance.OnSweep(name, uistring1);
    }

    void OnSweep2(string name)
    {
        string uistring1 = chapter[1] + "|" + gateid[1] + "|" + dify[1];
        Debug.Log("回调");
        Debug.Log(uistring1);
        ItemSweepSingle.Instance.OnSweep(name, uistring1);
    }

    void OnSweep3(string name)
    {
        string uistring1 = chapter[2] + "|" + gateid[2] + "|" + dify[2];
        Debug.Log("回调");
        Debug.Log(uistring1);
        ItemSweepSingle.Instance.OnSweep(name, uistring1);
    }

    /// <summary>
    /// Difficulty 0 offers the ten-sweep option and difficulty 1 offers the three-sweep option; any
    /// other difficulty opens no dialog.
    /// </summary>
    public void OnJump1(GameObject go)
    {
        if (dify[0] == 0)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_ten_sweep") }, OnSweep1);
        }
        else if (dify[0] == 1)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_three_sweep") }, OnSweep1);
        }
    }

    public void OnJump2(GameObject go)
    {
        if (dify[1] == 0)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_ten_sweep") }, OnSweep2);
        }
        else if (dify[1] == 1)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_three_sweep") }, OnSweep2);
        }
    }

    public void OnJump3(GameObject go)
    {
        if (dify[2] == 0)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_ten_sweep") }, OnSweep3);
        }
        else if (dify[2] == 1)
        {
            UIDialog.Open("快捷扫荡", new string[] { DataSet.text("ui_按钮_扫荡"), DataSet.text("ui_three_sweep") }, OnSweep3);
        }
    }

    /// <summary>
    /// Shows the waiting UI before sending message 26; OnCompoundCardAck hides it when the reply
    /// arrives.
    /// </summary>
    public void OnCompound(GameObject go)
    {
        Engine.ShowWaitingUI();
        GamePlayer.Msg_c2s_CompoundCard msg = new GamePlayer.Msg_c2s_CompoundCard();
        msg.id = robotpieceid;
        Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(),
                                    26,
                                    msg);
    }

    public void PartsInfo(int id)
    {
        robotpieceid = id;
        partsimage.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(id).icon);
        partsname.text = DataSet.GetItem(id).name;
        partsdescription.text = GamePlayer.GetItemDetailInfo(id, null);
        partsdescription.GetComponent<UIWidget>().ResizeCollider();
        compoundcost.text = DataSet.GetItem(id).price.ToString();
        // Formats the owned count together with the fixed value 20 through the "ui_c2" text.
        partsnum.text = string.Format(DataSet.text("ui_c2"), GamePlayer.LocalPlayer.Package.ItemNumber(id), 20);
        // All three drop rows are hidden first, so only the levels set on this item are shown
        // again below.
        jumpline[0].SetActive(false);
        jumpline[1].SetActive(false);
        jumpline[2].SetActive(false);
        if (DataSet.GetItem(id).level1 != 0)
        {
            jumpline[0].SetActive(true);
            chapter[0] = DataSet.GetLevel(DataSet.GetItem(id).level1).chapter;
            dify[0]= DataSet.GetLevel(DataSet.GetItem(id).level1).difficulty;
            gateid[0]= DataSet.GetItem(id).level1;
            config_level level1 = DataSet.GetLevel(DataSet.GetItem(id).level1);
            // Difficulty 0 picks the "ui_pt" label and every other difficulty picks "ui_jy".
            dropposition[0].text = string.Format(DataSet.text("ui_z_h_3"), level1.chapter, level1.section, (level1.difficulty == 0) ? DataSet.text("ui_pt") : DataSet.text("ui_jy"));
        }
        if (DataSet.GetItem(id).level2 != 0)
        {
            jumpline[1].SetActive(true);
            chapter[1] = DataSet.GetLevel(DataSet.GetItem(id).level2).chapter;
            dify[1] = DataSet.GetLevel(DataSet.GetItem(id).level2).difficulty;
            gateid[1] = DataSet.GetItem(id).level2;
            config_level level2 = DataSet.GetLevel(DataSet.GetItem(id).level2);
            dropposition[1].text = string.Format(DataSet.text("ui_z_h_3"), level2.chapter, level2.section, (level2.difficulty == 0) ? DataSet.text("ui_pt") : DataSet.text("ui_jy"));
        }
        if (DataSet.GetItem(id).level3 != 0)
        {
            jumpline[2].SetActive(true);
            chapter[2] = DataSet.GetLevel(DataSet.GetItem(id).level3).chapter;
            dify[2] = DataSet.GetLevel(DataSet.GetItem(id).level3).difficulty;
            gateid[2] = DataSet.GetItem(id).level3;
            config_level level3 = DataSet.GetLevel(DataSet.GetItem(id).level3);
            dropposition[2].text = string.Format(DataSet.text("ui_z_h_3"), level3.chapter, level3.section, (level3.difficulty == 0) ? DataSet.text("ui_pt") : DataSet.text("ui_jy"));
        }
            
        // Runs after the slots are filled, because the button state reads gateid.
        JumpBtnState();
    }

    /// <summary>
    /// Result 1 is success, -1 shows the "ui_num_less" dialog, 0 shows the wrong-item dialog, and
    /// other results show nothing beyond hiding the waiting UI.
    /// </summary>
    public void OnCompoundCardAck(Msg msg)
    {
        Engine.HideWaitingUI();
        GamePlayer.Msg_s2c_CompoundCardAck ack = msg.BodyToObject<GamePlayer.Msg_s2c_CompoundCardAck>();
        if (ack.result == 1)
        {
            UIDialog.Open(DataSet.text("ui_get_new_c"), null, null);
            // Refreshes the laboratory's items, money and marks before opening the new-robot panel
            // with the card id and star from the reply.
            UILaboratory.Instance.FrushProps();
            UILaboratory.Instance.UpdateMoney();
            UILaboratory.Instance.UpdateMark();
            UILaboratory.Instance.OnCompoundParts(null);

            PopGetRobotPanel2.Open();
            PopGetRobotPanel2.Instance.NewRobotInfo(ack.cardId, ack.star);
        }
        else if (ack.result == -1)
            UIDialog.Open(DataSet.text("ui_num_less"), null, null);
        else if (ack.result == 0)
            UIDialog.Open("错误的道具", null, null);
    }
}
