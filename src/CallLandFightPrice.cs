/*
 * Holds three label references; its Start and Update do nothing.
 */
using UnityEngine;

public class CallLandFightPrice : MonoBehaviour
{
  public UILabel unionname;
  public UILabel speaktime;
  public UILabel price;

  private void Start()
  {
  }

  private void Update()
  {
  }
}
