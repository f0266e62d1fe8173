/*
 * Fills one card-compound material slot. An id of 0 empties the slot; any other id shows the
 * card's icon, quality-colored frame and name, one lit star, and an owned count of 0/1 or 1/1.
 */
using UnityEngine;

public class CallCompound : MonoBehaviour
{
  public UISprite kuang;
  public GameObject[] stars1;
  public UITexture image;
  public UISprite lv;
  public BitmapFont showlevel;
  public UILabel name;
  public UILabel num;
  public int index;

  private void Start()
  {
  }

  private void Update()
  {
  }

  /// <summary>
  /// The count becomes (1/1) when any package card matches this card's name and quality and has
  /// exactly card_s_advance_min_star stars. With a minimum of 3, only the star at index 2 is lit.
  /// </summary>
  public void CompoundInfo(int id)
  {
    if (id == 0)
    {
      this.SetAllStarHide();
      this.image.mainTexture = null;
      this.kuang.gameObject.SetActive(false);
      this.name.text = string.Empty;
      this.num.text = string.Format("{0}/1", 0);
    }
    else
    {
      this.SetAllStarHide();
      this.lv.gameObject.SetActive(false);
      this.kuang.gameObject.SetActive(true);
      this.image.mainTexture = ResourceManager.LoadIcon(DataSet.GetCard(id).icon1);
      this.kuang.color = Util.quality_color(DataSet.GetCard(id).quality);
      this.stars1[DataSet.world.card_s_advance_min_star - 1].SetActive(true);
      this.name.text = DataSet.GetCard(id).name;
      this.num.text = string.Format("({0}/1)", 0);
      int count = GamePlayer.LocalPlayer.Package.cards.Count;
      for (int index = 0; index < count; ++index)
      {
        string name = GamePlayer.LocalPlayer.Package.cards[index].GetName();
        int quality = GamePlayer.LocalPlayer.Package.cards[index].quality();
        int num = GamePlayer.LocalPlayer.Package.cards[index].star();
        if (name == DataSet.GetCard(id).name && quality == DataSet.GetCard(id).quality && num == DataSet.world.card_s_advance_min_star)
          this.num.text = string.Format("({0}/1)", 1);
      }
    }
  }

  /// <summary>
  /// Expects stars1 to hold at least five entries.
  /// </summary>
  public void SetAllStarHide()
  {
    for (int index = 0; index < 5; ++index)
      this.stars1[index].SetActive(false);
  }
}
