/*
 * Fills one mail list row from a GameMail: title, sender and date labels, plus a read or unread
 * icon. Init keeps the mail in gameMail. A state matching neither enum value hides both icons.
 */
using UnityEngine;

public class UIMailItem : MonoBehaviour {

	public UILabel LableTitle;
	public UILabel LabelFrom;
	public UILabel LabelTime;
	
	public GameMail gameMail;
	
	public UISprite spriteIconRead;
	public UISprite spriteIconNoRead;
	#region -- UnityMono
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	#endregion
	#region -- public
	public void Init(GameMail mail){
		
		gameMail = mail;
		
		LableTitle.text = gameMail.title;
		
		LabelFrom.text = gameMail.from;
		
		LabelTime.text = gameMail.date;
		
		spriteIconRead.gameObject.SetActive( mail.state == (int)GameMail.SMailState.HaveRead );
		spriteIconNoRead.gameObject.SetActive( mail.state == (int)GameMail.SMailState.HaveNotRead );
		
	}
	#endregion
}
