/*
 * Shows one land on the union war map: its level name, its owning union, whether the player's
 * union owns it or has declared war on it, and the war bid gold. Clicking the land opens the union
 * fight panel for its level.
 */
using UnityEngine;

public class CallLand : MonoBehaviour
{
  public UILabel landname;
  public GameObject[] landstate;
  public UILabel labelState;
  public UILabel labelGold;
  public GameObject unioninfo;
  public UITexture unionicon;
  public UILabel unionname;
  public int landseestate;
  public GameWorld.LvInfo info;

  private void Start()
  {
    this.LandInfo();
  }

  private void Update()
  {
  }

  public void Init(GameWorld.LvInfo info)
  {
    this.info = info;
    this.LandInfo();
  }

  /// <summary>
  /// landstate 0, 1 and 2 mark a land that is unowned, owned by another union, or owned by the
  /// player's union. These objects and the labels are only switched on, never off.
  /// </summary>
  private void LandInfo()
  {
    config_level level = DataSet.GetLevel(this.info.level_id);
    this.landname.text = level.name;
    if (this.info.owner_union_id != 0L)
    {
      this.unioninfo.SetActive(true);
      this.unionname.text = this.info.owner_union_name;
      this.unionicon.mainTexture = ResourceManager.LoadIcon(this.info.owner_union_icon);
      if (this.info.owner_union_id == GameUnion.Instance.GetID())
      {
        this.landstate[2].gameObject.SetActive(true);
        this.labelState.transform.parent.gameObject.SetActive(true);
        this.labelState.text = DataSet.text("ui_sbz");
      }
      else
        this.landstate[1].gameObject.SetActive(true);
    }
    else
      this.landstate[0].gameObject.SetActive(true);
    if (this.info.declared_war_union_id == 0L)
      return;
    this.labelGold.transform.parent.gameObject.SetActive(true);
    this.labelGold.text = this.info.declare_war_gold.ToString();
    // When the player's union declared the war, its status text replaces the owner text set above.
    if (this.info.declared_war_union_id != GameUnion.Instance.GetID())
      return;
    this.labelState.transform.parent.gameObject.SetActive(true);
    this.labelState.text = DataSet.text("ui_xzz");
  }

  private void OnClick()
  {
    PopUnionFightPanel.Open().Init(this.info.level_id);
  }
}
