/*
 * Confirms a sale of items 45, 46 and 47 in the counts kept in the static s1, s2 and s3. Open
 * stores the counts, then either creates the panel or redraws the one already open. SellpanelInfo
 * shows the total price and one slot for each item with a non-zero count. The confirm button sends
 * one sell message per item.
 */
using static GamePlayer;
using UnityEngine;

public class CallSellPanel : MonoBehaviour
{
  public UITexture[] image;
  public UILabel[] name;
  public UILabel[] num;
  public UIImageButton closebtn;
  public UIImageButton confirmbtn;
  public UILabel sellprice;
  /// <summary>
  /// Counts set by Open and read by SellpanelInfo and OnConfirm.
  /// </summary>
  public static int s1;
  public static int s2;
  public static int s3;
  public static CallSellPanel Instance;

  private void Start()
  {
    this.SellpanelInfo();
    UIEventListener.Get(this.closebtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnCls);
    UIEventListener.Get(this.confirmbtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnConfirm);
  }

  private void Update()
  {
  }

  public void OnCls(GameObject go)
  {
    CallSellPanel.Close();
  }

  /// <summary>
  /// Shows the waiting indicator, then sends all three messages every time, even for a count of 0.
  /// </summary>
  public void OnConfirm(GameObject go)
  {
    Engine.ShowWaitingUI();
    Msg_c2s_SellItem msgC2SSellItem1 = new Msg_c2s_SellItem();
    msgC2SSellItem1.itemId = 45;
    msgC2SSellItem1.count = CallSellPanel.s1;
    Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_SellItem, msgC2SSellItem1);
    Msg_c2s_SellItem msgC2SSellItem2 = new Msg_c2s_SellItem();
    msgC2SSellItem2.itemId = 46;
    msgC2SSellItem2.count = CallSellPanel.s2;
    Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_SellItem, msgC2SSellItem2);
    Msg_c2s_SellItem msgC2SSellItem3 = new Msg_c2s_SellItem();
    msgC2SSellItem3.itemId = 47;
    msgC2SSellItem3.count = CallSellPanel.s3;
    Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_SellItem, msgC2SSellItem3);
  }

  public void SellpanelInfo()
  {
    Debug.Log(CallSellPanel.s1);
    Debug.Log(CallSellPanel.s2);
    Debug.Log(CallSellPanel.s3);
    this.image[0].gameObject.SetActive(false);
    this.image[1].gameObject.SetActive(false);
    this.image[2].gameObject.SetActive(false);
    // The total is the sum of count × item price. Counts 2, 0, 1 with prices 5, 7, 9 give 10 + 0 +
    // 9 = 19.
    int totalPrice = 0 + CallSellPanel.s1 * DataSet.GetItem(45).price + CallSellPanel.s2 * DataSet.GetItem(46).price + CallSellPanel.s3 * DataSet.GetItem(47).price;
    this.sellprice.text = string.Format(DataSet.text("ui_sale_q1"), totalPrice);
    // Slots fill in order without gaps. With counts 2, 0, 5, item 45 takes slot 0, item 47 takes
    // slot 1, and slot 2 stays hidden.
    int index = 0;
    if (CallSellPanel.s1 != 0)
    {
      this.image[index].gameObject.SetActive(true);
      this.image[index].mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(45).icon);
      this.name[index].text = DataSet.GetItem(45).name;
      this.num[index].text = string.Format("{0}", CallSellPanel.s1);
      ++index;
    }
    if (CallSellPanel.s2 != 0)
    {
      this.image[index].gameObject.SetActive(true);
      this.image[index].mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(46).icon);
      this.name[index].text = DataSet.GetItem(46).name;
      this.num[index].text = string.Format("{0}", CallSellPanel.s2);
      ++index;
    }
    if (CallSellPanel.s3 == 0)
      return;
    this.image[index].gameObject.SetActive(true);
    this.image[index].mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(47).icon);
    this.name[index].text = DataSet.GetItem(47).name;
    this.num[index].text = string.Format("{0}", CallSellPanel.s3);
  }

  /// <summary>
  /// The counts are stored before the Instance check. When the panel already exists, it is
  /// redrawn so the display matches what OnConfirm will send.
  /// </summary>
  public static CallSellPanel Open(int n1, int n2, int n3)
  {
    CallSellPanel.s1 = n1;
    CallSellPanel.s2 = n2;
    CallSellPanel.s3 = n3;
    if (CallSellPanel.Instance != null)
    {
      CallSellPanel.Instance.SellpanelInfo();
      return CallSellPanel.Instance;
    }
    // A new panel is drawn by its own Start, which calls SellpanelInfo with the counts already
    // stored.
    CallSellPanel.Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[14]).GetComponent<CallSellPanel>();
    return CallSellPanel.Instance;
  }

  /// <summary>
  /// Destroys the panel and clears Instance, so the next Open creates a fresh panel.
  /// </summary>
  public static void Close()
  {
    if (CallSellPanel.Instance == null)
      return;
    UnityEngine.Object.Destroy(CallSellPanel.Instance.gameObject);
    CallSellPanel.Instance = (CallSellPanel) null;
  }
}
