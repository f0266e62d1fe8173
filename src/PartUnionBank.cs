/*
 * Sends save and load requests for union gold and shows the union's balance. Both buttons parse
 * the amount typed in labelNumber and send one change-gold request; the two requests differ only
 * in the save flag. The server's answer, routed to OnUnionChangeGold, replaces the union's stored
 * gold with now_gold and redraws the balance label. Instance points at the live panel from Start
 * until OnDestroy.
 */
using UnityEngine;
using LitJson;

public class PartUnionBank : MonoBehaviour
{
    /// <summary>
    /// 关闭事件
    /// </summary>
    public GameObject Close;

    /// <summary>
    /// 加载按钮
    /// </summary>
    public GameObject Load;

    /// <summary>
    /// 存储按钮
    /// </summary>
    public GameObject Save;

    /// <summary>
    /// 金钱变化数值
    /// </summary>
    public UILabel labelNumber;

    /// <summary>
    /// 剩余金钱
    /// </summary>
    public UILabel lableGold;

    /// <summary>
    /// 实例
    /// </summary>
    public static PartUnionBank Instance;

    /// <summary>
    /// 存储事件
    /// </summary>
    /// <param name="go"></param>
    private void OnSave(GameObject go)
    {
        int hadGold = 0;
        int number = 0;
        // Any text that int.TryParse accepts is sent unchanged, including zero and negative
        // values. Text that is not an integer, or that overflows int, shows a dialog and sends
        // nothing.
        if (int.TryParse(labelNumber.text, out number))
        {
            hadGold = int.Parse(labelNumber.text);
        }
        else
        {
            UIDialog.Open(DataSet.text("ui_input_correct_please"));
            return;
        }

        GameUnion.Msg_c2s_ChangeGold msg = new GameUnion.Msg_c2s_ChangeGold();
        // save = true is the only difference from the request OnLoad sends.
        msg.save = true;
        msg.gold = int.Parse(labelNumber.text);
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_ChangeGold, msg);
    }
    /// <summary>
    /// 加载事件
    /// </summary>
    /// <param name="go"></param>
    private void OnLoad(GameObject go)
    {
        int hadGold = 0;
        int number = 0;
        if (int.TryParse(labelNumber.text, out number))
        {
            hadGold = int.Parse(labelNumber.text);
        }
        else
        {
            UIDialog.Open(DataSet.text("ui_input_correct_please"));
            return;
        }

        GameUnion.Msg_c2s_ChangeGold msg = new GameUnion.Msg_c2s_ChangeGold();
        // save = false is the only difference from the request OnSave sends.
        msg.save = false;
        msg.gold = int.Parse(labelNumber.text);
        Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_ChangeGold, msg);
    }
    /// <summary>
    /// 关闭事件
    /// </summary>
    /// <param name="go"></param>
    private void OnClose(GameObject go)
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 初始化事件
    /// </summary>
    void Start()
    {
        UIEventListener.Get(Load).onClick = OnLoad;
        UIEventListener.Get(Save).onClick = OnSave;
        UIEventListener.Get(Close.gameObject).onClick = OnClose;
        Instance = this;
        // UpdateGold reads GameUnion.Instance, so the panel must start while the player is in a
        // union.
        UpdateGold();
    }
    /// <summary>
    /// 服务器联盟金钱改变返回
    /// </summary>
    /// <param name="msg"></param>
    public void OnUnionChangeGold(Msg msg)
    {
        GameUnion.Msg_s2c_ChangeGoldAck ack = msg.BodyToObject<GameUnion.Msg_s2c_ChangeGoldAck>();
        // On error the dialog is shown, and the stored gold and the label are left unchanged.
        if (!string.IsNullOrEmpty(ack.error))
        {
            UIDialog.Open(DataSet.GetErrorString(ack.error));
            return;
        }
        GameUnion.Instance.gold = ack.now_gold;
        UpdateGold();
    }
    /// <summary>
    /// 更新联盟金币
    /// </summary>
    private void UpdateGold()
    {
        lableGold.text = string.Format(DataSet.text("ui_union_money_have_1"), GameUnion.Instance.gold);
    }
    /// <summary>
    /// update
    /// </summary>
    void Update()
    {

    }
    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        // Clearing Instance keeps the static field from pointing at a destroyed panel.
        Instance = null;
    }
}
