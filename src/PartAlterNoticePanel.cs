/*
 * Edits the union notice. The input starts with the current notice, and confirm sends the input
 * text to the server while leaving the panel open.
 */
using UnityEngine;

public class PartAlterNoticePanel : MonoBehaviour {

	public UIInput input;
	public UIImageButton backbtn;		// 返回按钮
	public UIImageButton confirmbtn; 	// 设定按钮
	// Use this for initialization
	void Start () {
		UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
		UIEventListener.Get(confirmbtn.gameObject).onClick = OnConfirm;
		// Start runs once per object, so reopening the panel keeps the last typed text instead of
		// reloading the notice.
		input.value = GameUnion.Instance.notice;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void OnBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
	public void OnConfirm(GameObject go)
	{
		//发送消息
		GameUnion.Msg_c2s_SetNotice msg = new GameUnion.Msg_c2s_SetNotice();
		msg.notice = input.value;
		Client.Instance.SendMessage(GameUnion.Instance.GetID(),(int)GameUnion.MsgType.eMT_c2s_SetNotice,msg);
	}
}
