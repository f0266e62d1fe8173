/*
 * Drives a purchase panel whose mode comes from the static type, where 0 buys gold and 1 buys
 * power. Start fills the labels through InfoInit and wires the buttons. A buy click sends a
 * request to the server, and the matching ack handler refreshes the labels and the money shown on
 * other open panels. For gold, each result in the ack becomes a log row and a queued multiplier
 * that Update pops up one at a time. Open and Close keep at most one panel in the static Instance.
 */
using static GamePlayer;
using System.Collections.Generic;
using UnityEngine;

public class BuyAttentionPanel : MonoBehaviour
{
  public GameObject father;
  public GameObject son;
  public GameObject logsbackset;
  public GameObject tips_show;
  public UIImageButton okbtn;
  public UIImageButton cancelbtn;
  public UILabel tips;
  public UILabel buycount;
  public UILabel buymaxtimes;
  public UILabel buycost;
  public UIImageButton backbtn;
  public UIImageButton buybtn;
  public UIImageButton buytenbtn;
  public UITexture tex;
  public GameObject son2;
  /// <summary>
  /// Seconds between two multiplier popups. Update resets its timer whenever it reaches this value,
  /// whether or not anything is queued, and it dequeues the multipliers from hit_t in arrival
  /// order.
  /// </summary>
  private float show_delay = 0.5f;
  private Queue<int> hit_t = new Queue<int>();
  /// <summary>
  /// The mode is read by InfoInit and OnBuy. Set it before the panel's Start runs, because Start
  /// calls InfoInit before the buttons are wired.
  /// </summary>
  public static int type = 0;
  private float time;
  /// <summary>
  /// Count of log rows created so far, used as the index of the next row, so rows keep stacking
  /// across several acks.
  /// </summary>
  private int logshave;
  private bool buygold_is;
  public static BuyAttentionPanel Instance;

  private void Start()
  {
    this.InfoInit();
    UIEventListener.Get(this.backbtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnBack);
    UIEventListener.Get(this.buybtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnBuy);
    UIEventListener.Get(this.buytenbtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnTenBuy);
    UIEventListener.Get(this.okbtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnOk);
    UIEventListener.Get(this.cancelbtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnCancl);
    if (UIMainPanelMove.Instance != null)
      UIMainPanelMove.Instance.PushPosition();
  }

  private void Update()
  {
    this.time += Time.deltaTime;
    if ((double) this.time < (double) this.show_delay)
      return;
    this.time = 0.0f;
    if (this.hit_t.Count <= 0)
      return;
    int num = this.hit_t.Dequeue();
    // Each popup is a new child that rises from y 40 to y 90 in 0.2 s and removes itself after 0.2
    // s. An ack with three results shows its popups about 0.5 s apart.
    Call_hit_times component = NGUITools.AddChild(this.gameObject, this.son2).GetComponent<Call_hit_times>();
    component.GetComponent<UILabel>().text = this.colorshow(num);
    TweenPosition tweenPosition = component.gameObject.AddComponent<TweenPosition>();
    tweenPosition.from = new Vector3(0.0f, 40f, 0.0f);
    tweenPosition.to = new Vector3(0.0f, 90f, 0.0f);
    tweenPosition.duration = 0.2f;
    tweenPosition.PlayForward();
    component.gameObject.AddComponent<DestroyThisTimed>().time = 0.2f;
  }

  /// <summary>
  /// Confirm handler of the batch tip, which OnTenBuy can also call directly. It sends one request
  /// with a fixed count of 10.
  /// </summary>
  public void OnOk(GameObject go)
  {
    Msg_c2s_BuyGold msgC2SBuyGold = new Msg_c2s_BuyGold();
    msgC2SBuyGold.count = 10;
    Client.Instance.SendMessage(GamePlayer.LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyGold, msgC2SBuyGold);
  }

  /// <summary>
  /// Clears and hides the batch tip. OnBuyGoldAck also calls it, so the tip closes after a
  /// successful buy.
  /// </summary>
  public void OnCancl(GameObject go)
  {
    this.buycount.text = string.Empty;
    this.tips.text = string.Empty;
    this.tips_show.SetActive(false);
  }

  /// <summary>
  /// Rows sit 40 units apart, starting at y 80: index 0 lands at 80 and index 3 at -40.
  /// </summary>
  private void CreateBuyGoldLogs(int index, int dia, int gold, int times)
  {
    CallBuyGoldLog component = NGUITools.AddChild(this.father, this.son).GetComponent<CallBuyGoldLog>();
    component.transform.localPosition = new Vector3(-230f, (float) (80 - 40 * index), 0.0f);
    component.dia_cost.text = string.Format("[ffcc66]{0}", dia);
    component.gold_gain.text = string.Format("[00ff00]{0}", gold);
    component.times.text = this.colorshow(times);
    // Once the index passes 4 the parent springs to keep the newest row in view. Index 5 moves it
    // to y -140 and index 6 to y -100.
    if (index <= 4)
      return;
    NGUITools.AddMissingComponent<SpringPanel>(this.father).target = new Vector3(0.0f, (float) (-180 + 40 * (index - 4)), 0.0f);
    NGUITools.AddMissingComponent<SpringPanel>(this.father).enabled = true;
  }

  /// <summary>
  /// Returns localized text for a multiplier. The value 1, and any value other than 2, 4, 6, 8 or
  /// 10, returns an empty string, so the popup or log label shows nothing.
  /// </summary>
  private string colorshow(int t)
  {
    string str = string.Empty;
    switch (t)
    {
      case 1:
        str = string.Empty;
        break;
      case 2:
        str = string.Format(DataSet.text("ui_bjX2"), t);
        break;
      case 4:
        str = string.Format(DataSet.text("ui_bjX4"), t);
        break;
      case 6:
        str = string.Format(DataSet.text("ui_bjX6"), t);
        break;
      case 8:
        str = string.Format(DataSet.text("ui_bjX8"), t);
        break;
      case 10:
        str = string.Format(DataSet.text("ui_bjX10"), t);
        break;
    }
    return str;
  }

  public void OnBack(GameObject go)
  {
    BuyAttentionPanel.Close();
  }

  /// <summary>
  /// Type 0 checks today's count against the length of the gold price table only; the VIP daily
  /// limit is not checked here.
  /// </summary>
  public void OnBuy(GameObject go)
  {
    if (BuyAttentionPanel.type == 0)
    {
      if (LocalPlayer.buy_gold_count_today >= DataSet.buygold.Count)
      {
        UIDialog.Open(DataSet.text("ui_full_buy_count"), (string[]) null, (UIDialog.BtnClick) null);
      }
      else
      {
        Msg_c2s_BuyGold msgC2SBuyGold = new Msg_c2s_BuyGold();
        msgC2SBuyGold.count = 1;
        Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyGold, msgC2SBuyGold);
      }
    }
    if (BuyAttentionPanel.type != 1)
      return;
    Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_BuyPower, null);
  }

  /// <summary>
  /// If today's count has reached the VIP daily limit but is below the price table length, the
  /// batch request is sent at once. At or past the table length a full-count dialog opens.
  /// Otherwise the batch tip shows a count and a total price.
  /// </summary>
  public void OnTenBuy(GameObject go)
  {
    if (LocalPlayer.buy_gold_count_today >= DataSet.GetVip(LocalPlayer.vipLevel).buy_gold_count_everyday && LocalPlayer.buy_gold_count_today < DataSet.buygold.Count)
    {
      this.OnOk((GameObject) null);
    }
    else
    {
      if (LocalPlayer.buy_gold_count_today >= DataSet.buygold.Count)
      {
        UIDialog.Open(DataSet.text("ui_full_buy_count"), (string[]) null, (UIDialog.BtnClick) null);
      }
      else
      {
        this.tips_show.SetActive(true);
        int samePriceCount = 0;
        int currentCost = DataSet.GetBuyGold(LocalPlayer.buy_gold_count_today).cost;
        // Counts the tiers from today's onward that cost the same as today's tier and lie below
        // the VIP limit. Matching tiers after a price change also count. Example: prices
        // 10,10,20,20,20,40, today 2, limit 5 counts tiers 2, 3 and 4, giving 3 and a total of
        // 20×3 = 60.
        for (int buyGoldCountToday = LocalPlayer.buy_gold_count_today; buyGoldCountToday < DataSet.buygold.Count; ++buyGoldCountToday)
        {
          if (DataSet.GetBuyGold(buyGoldCountToday).cost == currentCost && buyGoldCountToday < DataSet.GetVip(LocalPlayer.vipLevel).buy_gold_count_everyday)
            ++samePriceCount;
        }
        this.buycount.text = string.Format(DataSet.text("ui_buy_count_1"), samePriceCount);
        int totalCost = DataSet.GetBuyGold(LocalPlayer.buy_gold_count_today).cost * samePriceCount;
        this.tips.text = string.Format("{0}", totalCost);
      }
    }
  }

  /// <summary>
  /// Called from Start and again after each gold ack.
  /// </summary>
  public void InfoInit()
  {
    string path = string.Empty;
    if (BuyAttentionPanel.type == 0)
    {
      int buyGoldEveryday = DataSet.GetVip(LocalPlayer.vipLevel).buy_gold_count_everyday;
      // Past the end of the price table the price shows Max. The remaining count is the VIP limit
      // minus today's count.
      if (LocalPlayer.buy_gold_count_today < DataSet.buygold.Count)
        this.buycost.text = string.Format("{0}", DataSet.GetBuyGold(LocalPlayer.buy_gold_count_today).cost);
      else
        this.buycost.text = string.Format("Max");
      this.buymaxtimes.text = string.Format(DataSet.text("ui_bct_2"), buyGoldEveryday - LocalPlayer.buy_gold_count_today, buyGoldEveryday);
      path = "15活动空间站_购买金币";
    }
    if (BuyAttentionPanel.type == 1)
    {
      // Power mode has no batch buy, so the ten-buy button is hidden and the single buy button
      // slides to local (0, -33) over 0.1 s.
      this.buytenbtn.gameObject.SetActive(false);
      iTween.MoveTo(this.buybtn.gameObject, iTween.Hash("position", new Vector3(0.0f, -33f, 0.0f), "islocal", true, "time", 0.1f, "delay", 0.0f));
      // The power price comes from a world array indexed by today's power count, and shows Max
      // past the array's end.
      string str = LocalPlayer.buy_power_count_today >= DataSet.world.player_buy_power_cost.Length ? "Max" : DataSet.world.player_buy_power_cost[LocalPlayer.buy_power_count_today].ToString();
      this.buycost.text = string.Format("{0}", str);
      int powerEveryday = DataSet.GetVip(LocalPlayer.vipLevel).buy_power_count_everyday;
      this.buymaxtimes.text = string.Format(DataSet.text("ui_bct_2"), powerEveryday - LocalPlayer.buy_power_count_today, powerEveryday);
      path = "15活动空间站_购买体力";
    }
    Texture texture = (Resources.Load("Textures/" + path) as Texture);
    this.tex.mainTexture = texture;
  }

  /// <summary>
  /// An empty error string means success; any other error is shown in a dialog.
  /// </summary>
  public void OnBuyGoldAck(Msg msg)
  {
    Msg_s2c_BuyGoldAck bodyToObject = msg.BodyToObject<Msg_s2c_BuyGoldAck>();
    if (string.IsNullOrEmpty(bodyToObject.error))
    {
      TDGAItem.OnPurchase("购买金币", 1, bodyToObject.dia_cost);
      int buyGoldEveryday = DataSet.GetVip(LocalPlayer.vipLevel).buy_gold_count_everyday;
      this.buymaxtimes.text = string.Format(DataSet.text("ui_bct_2"), buyGoldEveryday - LocalPlayer.buy_gold_count_today, buyGoldEveryday);
      this.buygold_is = true;
      this.logsbackset.SetActive(true);
      // goldnum and boom are read in step, so boom needs at least as many entries as goldnum.
      // Every row gets the price of tier buy_gold_count_today - 1.
      int length = bodyToObject.goldnum.Length;
      for (int index = 0; index < length; ++index)
      {
        this.hit_t.Enqueue(bodyToObject.boom[index]);
        this.CreateBuyGoldLogs(this.logshave, DataSet.GetBuyGold(LocalPlayer.buy_gold_count_today - 1).cost, bodyToObject.goldnum[index], bodyToObject.boom[index]);
        ++this.logshave;
      }
      // Refreshes this panel's labels, closes the batch tip, then updates money on whichever other
      // panels are open.
      this.InfoInit();
      this.OnCancl((GameObject) null);
      if (MainTable.Instance != null)
        MainTable.Instance.UpdateMoney();
      if (GainCardPanel.Instance != null)
        GainCardPanel.Instance.UpdateMoney();
      if (!(ShopPanel.Instance != null))
        return;
      ShopPanel.Instance.Refreshgd();
    }
    else
      UIDialog.Open(DataSet.GetErrorString(bodyToObject.error), (string[]) null, (UIDialog.BtnClick) null);
  }

  public void OnBuyPowerAck(Msg msg)
  {
    Msg_s2c_BuyPowerAck bodyToObject = msg.BodyToObject<Msg_s2c_BuyPowerAck>();
    if (string.IsNullOrEmpty(bodyToObject.error))
    {
      TDGAItem.OnPurchase("购买体力", 1, DataSet.world.player_buy_power_cost[LocalPlayer.buy_power_count_today]);
      int powerEveryday = DataSet.GetVip(LocalPlayer.vipLevel).buy_power_count_everyday;
      this.buymaxtimes.text = string.Format(DataSet.text("ui_bct_2"), powerEveryday - LocalPlayer.buy_power_count_today, powerEveryday);
      UIDialog.Open(DataSet.text("ui_bss"), (string[]) null, (UIDialog.BtnClick) null);
      // Close destroys this panel's object. The steps after it only touch other panels.
      BuyAttentionPanel.Close();
      if (MainTable.Instance != null)
      {
        MainTable.Instance.power.text = string.Format("{0}/{1}", LocalPlayer.power, LocalPlayer.GetMaxPower());
        iTween.ShakeScale(MainTable.Instance.power.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "islocal", true, "time", 0.3f, "delay", 0.1f));
      }
      if (UIFactory.Instance != null)
        UIFactory.Instance.UpdateMoney();
      if (!(UILaboratory.Instance != null))
        return;
      UILaboratory.Instance.UpdateMoney();
    }
    else
      UIDialog.Open(DataSet.GetErrorString(bodyToObject.error), (string[]) null, (UIDialog.BtnClick) null);
  }

  /// <summary>
  /// Restores the main panel position that Start pushed.
  /// </summary>
  private void OnDestroy()
  {
    if (!(UIMainPanelMove.Instance != null))
      return;
    UIMainPanelMove.Instance.PopPosition();
  }

  /// <summary>
  /// Returns the live panel if there is one; Unity's null check also treats a destroyed panel as
  /// absent. A new panel goes under the RootFind root when that exists, otherwise under the
  /// UIManager root.
  /// </summary>
  public static BuyAttentionPanel Open()
  {
    if (BuyAttentionPanel.Instance != null)
      return BuyAttentionPanel.Instance;
    if (RootFind.Instance != null)
    {
      BuyAttentionPanel.Instance = NGUITools.AddChild(RootFind.Instance.root.gameObject, (GameObject) Resources.Load("BuyAttentionPanel")).GetComponent<BuyAttentionPanel>();
      return BuyAttentionPanel.Instance;
    }
    BuyAttentionPanel.Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, (GameObject) Resources.Load("BuyAttentionPanel")).GetComponent<BuyAttentionPanel>();
    return BuyAttentionPanel.Instance;
  }

  public static void Close()
  {
    if (BuyAttentionPanel.Instance == null)
      return;
    UnityEngine.Object.Destroy(BuyAttentionPanel.Instance.gameObject);
    BuyAttentionPanel.Instance = (BuyAttentionPanel) null;
  }
}
