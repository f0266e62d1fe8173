/*
 * Drives a chat panel. One button toggles between two display states, and the send button posts
 * the input text to the server as a chat message. ChatAck shows incoming messages and keeps only
 * the latest two lines. Instance exposes the live component from Start until OnDestroy.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
public class Chat : MonoBehaviour {

	public static Chat Instance;
	public UISprite chatcall;
	public UIButton chat;
	public UISprite state1;
	public UISprite state2;
	public UILabel chatshow;
	public UIInput words;
	public UIImageButton deliver;
	public UIPopupList speakstate;
	int state =0;
	ArrayList strshowlist = new ArrayList();

	// Use this for initialization
	void Start () {
		Instance = this;
		strshowlist.Clear ();
		UIEventListener.Get (chat.gameObject).onClick = Onchat;
		UIEventListener.Get (deliver.gameObject).onClick = Ondeliver;
	}
	
	// Update is called once per frame
	void Update () {
	   
	
	}
	/// <summary>
	/// Each click flips between state 0, with state1 and chatcall shown, and state 1, with only
	/// state2 shown.
	/// </summary>
	public void Onchat(GameObject go){
				switch (state) {
						case 0:
								state1.gameObject.SetActive (false);
								state2.gameObject.SetActive (true);
								chatcall.gameObject.SetActive (false);
								state = 1;
								break;
						case 1:
								state1.gameObject.SetActive (true);
								state2.gameObject.SetActive (false);
								chatcall.gameObject.SetActive (true);
								state = 0;
								break;
        }
	}
	public void Ondeliver(GameObject go){
		// Only a null value returns early, and the field is reset to null after sending.
		if (words.value == null) {
						return;
				} 
		GameWorld.Msg_c2s_Chat cchat = new  GameWorld.Msg_c2s_Chat ();
		cchat.name = GamePlayer.LocalPlayer.name.ToString ();
		cchat.channel = 0;
		cchat.content = words.value.ToString ();
		Client.Instance.SendMessage (GameWorld.Instance.GetID (), (int)GameWorld.MsgType.eMT_c2s_Chat, cchat);
		words.value = null;
	}
	public void ChatAck(Msg msg){
		GameWorld.Msg_c2s_Chat cchat1 = msg.BodyToObject<GameWorld.Msg_c2s_Chat> ();
		string straaa = null;

				// The line uses NGUI color tags: a red bracketed label from DataSet.text, a green
				// sender name and white content.
				string outl = string.Format ("[ff0000]【{0}】[00ff00]{1}:[ffffff]{2}\n",DataSet.text ("ui_world"),cchat1.name,cchat1.content);
				// After messages A, B and C, the list holds B then C.
				if(strshowlist.Count < 2){
						strshowlist.Add(outl);
				}else{
				    strshowlist.RemoveAt(0);
					strshowlist.Add(outl);
				}
				
				for (int i =0; i<strshowlist.Count; i++) {
						straaa += strshowlist [i].ToString ();
				 }
				chatshow.text = straaa;
	}
	//Destroy
	void OnDestroy(){
		Instance = null;
	}
}
