/*
 * Form panel for sending a title and a question to the server. OnSend checks the text, sends a
 * message with id 102 through Client and shows the waiting UI. OnSendMsgAck takes the reply, hides
 * the waiting UI and reports success or the error through UIDialog.
 */
using UnityEngine;

public class UIPanelSendQuestion : MonoBehaviour {

    public UIInput title ;
    public UIInput question ;
    public UIImageButton btnSend ;
    public UIImageButton btnClose ;

    // Use this for initialization
    void Start () 
    {
        UIEventListener.Get (btnSend.gameObject).onClick = OnSend;
        UIEventListener.Get (btnClose.gameObject).onClick = OnClose;
    }

    void OnClose (GameObject go)
    {
        gameObject.SetActive (false);
    }

    void OnSend (GameObject go)
    {
        // Only an empty question is rejected; an empty title is still sent.
        if( question.value .Length == 0 )
        {
            UIDialog.Open(DataSet .text ("ui_input_backwords"));
            return ;
        }

        GameWorld.Msg_c2s_SendQuestion msg = new GameWorld.Msg_c2s_SendQuestion ();
        msg.title = title.value ;
        msg.msg = question.value ;
        Client.Instance.SendMessage (GameWorld.Instance.GetID (),
                                   102,
                                     msg);
        Engine.ShowWaitingUI ();
    }

    public void OnSendMsgAck(Msg msg)
    {
        Engine.HideWaitingUI ();
        GameWorld.Msg_s2c_SendQuestionAck msg_ack = msg.BodyToObject <GameWorld.Msg_s2c_SendQuestionAck>();
        if (string.IsNullOrEmpty (msg_ack.error)) 
        {
            UIDialog.Open(DataSet .text ("ui_send_success"));
            // The fields are cleared only on success, so after an error the typed text stays for
            // another try.
            title .value = string .Empty ;
            question .value = string .Empty ;
        }
        else
        {
            UIDialog.Open(DataSet.GetErrorString (msg_ack.error));
        }
    }

	// Update is called once per frame
	void Update () 
    {
	
	}
}
