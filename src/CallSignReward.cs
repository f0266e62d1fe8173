/*
 * Handles a click on one day's sign-in reward. Other days only show their name in a dialog.
 * Today's reward sends a task reward request, first passing a card reward's id and star to the
 * UIDaySignPanel statics.
 */
using static GamePlayer;
using UnityEngine;

public class CallSignReward : MonoBehaviour
{
  public UITexture rewardimage;
  public UILabel rewardnum;
  public GameObject canmark;
  public GameObject signedmark;
  public int taskid;
  public int cardid;
  public int cardstar;
  public string name;
  public bool istoday;

  private void Start()
  {
  }

  private void Update()
  {
  }

  private void OnClick()
  {
    if (!this.istoday)
    {
      UIDialog.Open(this.name, (string[]) null, (UIDialog.BtnClick) null);
    }
    else
    {
      // A cardid of 0 means the reward has no card.
      if (this.cardid != 0)
      {
        UIDaySignPanel.newrobot = true;
        UIDaySignPanel.robotid = this.cardid;
        UIDaySignPanel.star = this.cardstar;
      }
      Engine.ShowWaitingUI();
      Msg_c2s_GetTaskReward msgC2SGetTaskReward = new Msg_c2s_GetTaskReward();
      msgC2SGetTaskReward.taskId = this.taskid;
      Client.Instance.SendMessage(LocalPlayer.GetID(), (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, msgC2SGetTaskReward);
    }
  }
}
