/*
 * Shows an item's icon, owned count and description, plus up to three levels it drops in, each
 * with a quick-sweep button. PropsInfo fills the parallel chapter, dify and gateid arrays from the
 * item's level1 to level3. JumpBtnState enables the buttons for levels the player has scored on.
 * Each jump button opens a sweep dialog whose choice goes to ItemSweepSingle together with that
 * slot's level. Open sets id after creating the panel, and Start then draws it.
 */
using static GamePlayer;
using UnityEngine;

public class PopDropGuidePanel : MonoBehaviour
{
  public UIImageButton backbtn;
  public UITexture propsimage;
  public UILabel propsname;
  public UILabel propsnum;
  public GameObject intrpanel;
  public UILabel propsdescription;
  public UILabel[] dropposition;
  public UIImageButton[] btnjump;
  public GameObject[] jumpline;
  /// <summary>
  /// Chapter, difficulty and level id for each slot, indexed 0 to 2. A slot whose level is 0 keeps
  /// its old values, which start at 0.
  /// </summary>
  private int[] chapter = new int[3];
  private int[] dify = new int[3];
  private int[] gateid = new int[3];
  public static PopDropGuidePanel Instance;
  /// <summary>
  /// Item shown by the panel, set by Open.
  /// </summary>
  private int id;

  private void Start()
  {
    UIEventListener.Get(this.backbtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnBack);
    UIEventListener.Get(this.btnjump[0].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnJump1);
    UIEventListener.Get(this.btnjump[1].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnJump2);
    UIEventListener.Get(this.btnjump[2].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnJump3);
    this.PropsInfo();
  }

  private void Update()
  {
  }

  public void OnBack(GameObject go)
  {
    PopDropGuidePanel.Close();
  }

  private void OnLoadFinish0()
  {
    UIFighting.Open(this.chapter[0], this.dify[0], this.gateid[0]);
  }

  /// <summary>
  /// Stops at the first slot with no level, so later buttons keep their current state. A level
  /// counts as cleared when score[gateid - 1] is non-zero; level 12, for example, reads score[11].
  /// </summary>
  public void JumpBtnState()
  {
    for (int index = 0; index < 3; ++index)
    {
      if (this.gateid[index] == 0)
        break;
      if (LocalPlayer.score[this.gateid[index] - 1] != 0)
        this.btnjump[index].isEnabled = true;
      else
        this.btnjump[index].isEnabled = false;
    }
  }

  /// <summary>
  /// Passes the chosen button name and a context of chapter|level|difficulty, such as 3|12|0.
  /// </summary>
  private void OnSweep1(string name)
  {
    string context = this.chapter[0].ToString() + "|" + this.gateid[0] + "|" + this.dify[0];
    ItemSweepSingle.Instance.OnSweep(name, context);
  }

  private void OnSweep2(string name)
  {
    string context = this.chapter[1].ToString() + "|" + this.gateid[1] + "|" + this.dify[1];
    ItemSweepSingle.Instance.OnSweep(name, context);
  }

  private void OnSweep3(string name)
  {
    string context = this.chapter[2].ToString() + "|" + this.gateid[2] + "|" + this.dify[2];
    ItemSweepSingle.Instance.OnSweep(name, context);
  }

  /// <summary>
  /// Difficulty 0 offers a ten-sweep choice and difficulty 1 a three-sweep choice; any other
  /// difficulty opens no dialog. OnJump2 and OnJump3 do the same for slots 1 and 2.
  /// </summary>
  public void OnJump1(GameObject go)
  {
    if (this.dify[0] == 0)
    {
      UIDialog.Open("快捷扫荡", new string[2]
      {
        DataSet.text("ui_按钮_扫荡"),
        DataSet.text("ui_ten_sweep")
      }, new UIDialog.BtnClick(this.OnSweep1));
    }
    else
    {
      if (this.dify[0] != 1)
        return;
      UIDialog.Open("快捷扫荡", new string[2]
      {
        DataSet.text("ui_按钮_扫荡"),
        DataSet.text("ui_three_sweep")
      }, new UIDialog.BtnClick(this.OnSweep1));
    }
  }

  public void OnJump2(GameObject go)
  {
    if (this.dify[1] == 0)
    {
      UIDialog.Open("快捷扫荡", new string[2]
      {
        DataSet.text("ui_按钮_扫荡"),
        DataSet.text("ui_ten_sweep")
      }, new UIDialog.BtnClick(this.OnSweep2));
    }
    else
    {
      if (this.dify[1] != 1)
        return;
      UIDialog.Open("快捷扫荡", new string[2]
      {
        DataSet.text("ui_按钮_扫荡"),
        DataSet.text("ui_three_sweep")
      }, new UIDialog.BtnClick(this.OnSweep2));
    }
  }

  public void OnJump3(GameObject go)
  {
    if (this.dify[2] == 0)
    {
      UIDialog.Open("快捷扫荡", new string[2]
      {
        DataSet.text("ui_按钮_扫荡"),
        DataSet.text("ui_ten_sweep")
      }, new UIDialog.BtnClick(this.OnSweep3));
    }
    else
    {
      if (this.dify[2] != 1)
        return;
      UIDialog.Open("快捷扫荡", new string[2]
      {
        DataSet.text("ui_按钮_扫荡"),
        DataSet.text("ui_three_sweep")
      }, new UIDialog.BtnClick(this.OnSweep3));
    }
  }

  /// <summary>
  /// Fills the item header, then hides all three drop rows and shows one row for each non-zero
  /// level id.
  /// </summary>
  public void PropsInfo()
  {
    this.propsimage.mainTexture = ResourceManager.LoadIcon(DataSet.GetItem(this.id).icon);
    this.propsname.text = DataSet.GetItem(this.id).name;
    this.propsnum.text = string.Format(DataSet.text("ui_c1"), LocalPlayer.Package.ItemNumber(this.id));
    this.propsdescription.text = GamePlayer.GetItemDetailInfo(this.id, (GameCard) null);
    ((Component) this.propsdescription).GetComponent<UIWidget>().ResizeCollider();
    this.jumpline[0].SetActive(false);
    this.jumpline[1].SetActive(false);
    this.jumpline[2].SetActive(false);
    if (DataSet.GetItem(this.id).level1 != 0)
    {
      this.jumpline[0].SetActive(true);
      config_level level = DataSet.GetLevel(DataSet.GetItem(this.id).level1);
      // The row label takes the chapter, the section, and a difficulty word chosen by whether
      // difficulty is non-zero.
      this.dropposition[0].text = string.Format(DataSet.text("ui_z_h_3"), level.chapter, level.section, (level.difficulty != 0 ? DataSet.text("ui_jy") : DataSet.text("ui_pt")));
      this.chapter[0] = DataSet.GetLevel(DataSet.GetItem(this.id).level1).chapter;
      this.dify[0] = DataSet.GetLevel(DataSet.GetItem(this.id).level1).difficulty;
      this.gateid[0] = DataSet.GetItem(this.id).level1;
    }
    if (DataSet.GetItem(this.id).level2 != 0)
    {
      this.jumpline[1].SetActive(true);
      config_level level = DataSet.GetLevel(DataSet.GetItem(this.id).level2);
      this.dropposition[1].text = string.Format(DataSet.text("ui_z_h_3"), level.chapter, level.section, (level.difficulty != 0 ? DataSet.text("ui_jy") : DataSet.text("ui_pt")));
      this.chapter[1] = DataSet.GetLevel(DataSet.GetItem(this.id).level2).chapter;
      this.dify[1] = DataSet.GetLevel(DataSet.GetItem(this.id).level2).difficulty;
      this.gateid[1] = DataSet.GetItem(this.id).level2;
    }
    if (DataSet.GetItem(this.id).level3 != 0)
    {
      this.jumpline[2].SetActive(true);
      config_level level = DataSet.GetLevel(DataSet.GetItem(this.id).level3);
      this.dropposition[2].text = string.Format(DataSet.text("ui_z_h_3"), level.chapter, level.section, (level.difficulty != 0 ? DataSet.text("ui_jy") : DataSet.text("ui_pt")));
      this.chapter[2] = DataSet.GetLevel(DataSet.GetItem(this.id).level3).chapter;
      this.dify[2] = DataSet.GetLevel(DataSet.GetItem(this.id).level3).difficulty;
      this.gateid[2] = DataSet.GetItem(this.id).level3;
    }
    // Runs after all slots are filled, because JumpBtnState reads gateid.
    this.JumpBtnState();
  }

  private void OnDestroy()
  {
    // Clears Instance however the panel gets destroyed.
    PopDropGuidePanel.Instance = (PopDropGuidePanel) null;
  }

  /// <summary>
  /// An open panel is returned as is, and pid is ignored. A new panel goes under the UIFactory
  /// object when that panel exists. id is set after AddChild, and Start runs later, before the
  /// first frame update, so PropsInfo sees the new id.
  /// </summary>
  public static PopDropGuidePanel Open(int pid)
  {
    if (PopDropGuidePanel.Instance != null)
      return PopDropGuidePanel.Instance;
    if (UIFactory.Instance != null)
      PopDropGuidePanel.Instance = NGUITools.AddChild(GameObject.Find("UIFactory"), (GameObject) Resources.Load("PopDropGuidePanel")).GetComponent<PopDropGuidePanel>();
    else
      PopDropGuidePanel.Instance = NGUITools.AddChild(UIManager.Instance.Root.gameObject, (GameObject) Resources.Load("PopDropGuidePanel")).GetComponent<PopDropGuidePanel>();
    PopDropGuidePanel.Instance.id = pid;
    return PopDropGuidePanel.Instance;
  }

  public static void Close()
  {
    if (PopDropGuidePanel.Instance == null)
      return;
    Object.Destroy(PopDropGuidePanel.Instance.gameObject);
    PopDropGuidePanel.Instance = (PopDropGuidePanel) null;
  }
}
