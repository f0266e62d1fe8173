/*
 * Asks for confirmation and then sends a union dissolve request. The confirm button opens a
 * two-choice dialog, and choosing OK sends the current union's id to the world server behind a
 * waiting UI.
 */
using UnityEngine;

public class PartDissolvePanel : MonoBehaviour
{
    public UIImageButton quitbtn;
    public UIImageButton confirmbtn;
    public UIImageButton backbtn;

    void Start()
    {
        UIEventListener.Get(quitbtn.gameObject).onClick = OnQuit;
        UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
        UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
    }

    void Update()
    {

    }

    /// <summary>
    /// Quit and back both only hide the panel.
    /// </summary>
    public void OnQuit(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    public void OnBack(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    public void OnConfirm(GameObject go)
    {
        UIDialog.Open(DataSet.text("ui_union_dismiss_q"), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, OnThinkThree);
    }

    /// <summary>
    /// The dialog passes back the chosen button's text, so it is compared with the localised OK and
    /// cancel labels; any other text does nothing.
    /// </summary>
    public void OnThinkThree(string name)
    {
        if (name == DataSet.text("ui_ok"))
        {
            Engine.ShowWaitingUI();
            GameWorld.Msg_c2s_DestroyUnion msg = new GameWorld.Msg_c2s_DestroyUnion();
            msg.unionid = GameUnion.Instance.GetID();
            Client.Instance.SendMessage((int)GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_DestroyUnion, msg);
        }
        if (name == DataSet.text("ui_cancel"))
        {
            return;
        }
    }
}
