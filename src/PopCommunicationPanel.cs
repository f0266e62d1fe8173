/*
 * Chat panel with world, union and personal channels that switches between a collapsed one-line
 * preview and a full message list. The message lists are static, so they outlive the panel and are
 * filled from outside it. The panel renders the chosen list as CallCommunity rows under father and
 * tracks them in msgObj, so each redraw destroys the old rows first. s_channel holds the active
 * channel, which sets the channel of outgoing messages and whether the world-chat cost is shown.
 * state records whether the large view is open; OnSwitch flips it and SmallIt resets it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameWorld;

public class PopCommunicationPanel : MonoBehaviour
{

	public GameObject 				father;
	public GameObject 				son;
	public UIButton 				worldchanel;
	public UIButton 				unionchannel;
    public UIButton personalchannel;
	public UIInput 					input;
	public UIImageButton 			deliver;
	public UIButton 				switchbtn;
	public UILabel 					smallshowmsg;
	public GameObject 				bigcommunity;
	public GameObject 				smallcommunity;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no panel exists.
	/// </summary>
	public static PopCommunicationPanel	Instance;
	/// <summary>
	/// 0 while collapsed and 1 while the large view is open; only OnSwitch branches on it.
	/// </summary>
	public static int state=0;
	/// <summary>
	/// Channel id sent with each message: 0 is world, 1 is union and 3 is personal.
	/// </summary>
	public static int  s_channel =0;
	
	public UILabel	label_chat_diamond;
	public GameObject diaobj;
		
	/// <summary>
	/// Static lists shared with other code; entry 0 of the world list is the one used for the
	/// collapsed preview line.
	/// </summary>
	public static List<communitycontentformat> worldcommunicatelist	= new List<communitycontentformat>();
	public static List<communitycontentformat> unioncommunicatelist	= new List<communitycontentformat>();
    public static List<communitycontentformat> personalcommunicatelist = new List<communitycontentformat>();
	
    /// <summary>
    /// Holds the CallCommunity rows made by ShowMsg, so DestroyMsgObj can remove them before the
    /// next draw.
    /// </summary>
    public ArrayList msgObj = new ArrayList();

    /// <summary>
    /// Written back into the input, followed by a colon, after each send on the personal channel.
    /// </summary>
    public static string playername = string.Empty;

    public GameObject mark_new_personal_chat;
	public GameObject mark_new_personal_chat_s;

    /// <summary>
    /// One chat line as displayed. For video rows, link and msg are used to build a clickable link
    /// instead of showing plain content.
    /// </summary>
    public struct communitycontentformat 
	{
		public string 					time;
		public int 						channel;
		public string 					name;
		public int 						vip;
		public string 					content;
		
		public bool 					isvideo;
		public string 					link;
		public long 					videoid;

        public long playerid;

		public Msg_s2c_Chat				msg;
	}
	
	
	// Use this for initialization
	void Awake()
	{
		Instance=this;
	}

	void Start ()
	{
        UIEventListener.Get(worldchanel.gameObject).onClick				= OnWorldChannel;
        UIEventListener.Get(unionchannel.gameObject).onClick			= OnUnionChannel;
        UIEventListener.Get(personalchannel.gameObject).onClick			= OnPersonalChannel;
        UIEventListener.Get(deliver.gameObject).onClick				= OnDeliver;
        UIEventListener.Get(switchbtn.gameObject).onClick				= OnSwitch;

		// Preview text is message 0 of the world list, cut to its first 20 characters plus "..."
		// when longer, with the name in cyan and the text in white color tags.
		smallcommunity.SetActive(false);

		if(worldcommunicatelist.Count!=0)
		{
			string show=worldcommunicatelist[0].content.Length>20?
				string.Format("{0}...",worldcommunicatelist[0].content.Substring(0,20)):worldcommunicatelist[0].content;
			smallshowmsg.text=string.Format("[00ffff]{0}:[ffffff]{1}",worldcommunicatelist[0].name,show);
		}
		else
		{
			smallshowmsg.text=string.Empty;
		}

        // World chat shows the free sends left while free_worldtalk_count is under the limit; for
        // example, a limit of 5 with 2 used shows free:3. After that it shows the diamond price
        // per message.
        if (GamePlayer.LocalPlayer.free_worldtalk_count < DataSet.world.max_free_worldtalk_count)
        {
            label_chat_diamond.text = string.Format("free:{0}", DataSet.world.max_free_worldtalk_count - GamePlayer.LocalPlayer.free_worldtalk_count);
            diaobj.SetActive(false);
        }
        else
        {
            label_chat_diamond.text = DataSet.world.player_chat_diamond.ToString();
            diaobj.SetActive(true);
        }
    }
	
    void Update()
    {
        // Repeats the Start check every frame, using the localized "ui_free_1" format, so the
        // count stays current after each send.
        if (GamePlayer.LocalPlayer.free_worldtalk_count < DataSet.world.max_free_worldtalk_count)
        {
            label_chat_diamond.text = string.Format(DataSet.text("ui_free_1"), DataSet.world.max_free_worldtalk_count - GamePlayer.LocalPlayer.free_worldtalk_count);
            diaobj.SetActive(false);
        }
        else
        {
            label_chat_diamond.text = DataSet.world.player_chat_diamond.ToString();
            diaobj.SetActive(true);
        }
    }

	public void	OnWorldChannel( GameObject go)
	{
        input.value = string.Empty;
		s_channel=0;
		
		ShowMsg(worldcommunicatelist);
		
		// The cost label's parent is shown only on the world channel, matching OnDeliver, which
		// checks diamonds only for channel 0.
		label_chat_diamond.parent.gameObject.SetActive(true);
	}

	public void	OnUnionChannel( GameObject go)
    {
        input.value = string.Empty;
        s_channel = 1;

        ShowMsg(unioncommunicatelist);

		label_chat_diamond.parent.gameObject.SetActive(false);
	}

    /// <summary>
    /// Unlike the other channel handlers, this one leaves the input text as it is. It also clears
    /// both new personal chat markers.
    /// </summary>
    public void OnPersonalChannel(GameObject go)
    {
        s_channel = 3;
        
		ShowMsg(personalcommunicatelist);
		
		label_chat_diamond.parent.gameObject.SetActive(false);

        mark_new_personal_chat_s.SetActive(false);
        mark_new_personal_chat.SetActive(false);
    }
    
	public void	OnDeliver( GameObject go)
	{
		// Certain exact input strings set static test flags on other classes. "GMTool" closes the
		// main table, opens the GM panel and sends nothing.
		if(input.value==":TestScript")
		{
			GameMapFB.s_TestScript=true;
		}
        if (input.value == "TestUnionBattle")
        {
            PopUnionFightPanel.s_TestBattle = true;
        }
        if (input.value == "TestUnionDeclare")
        {
            PopUnionFightPanel.s_TestDeclare = true;
        }
		if(input.value=="GMTool")
		{
			MainTable.Close();
			UIPanelGM.Open();	
			return;
		}
        // A world send is refused with a dialog when no free sends remain and diamonds are below
        // the per-message price. This check runs before the empty-input check, so an empty input
        // can still bring up the dialog.
        if (s_channel == 0 && GamePlayer.LocalPlayer.diamond < DataSet.world.player_chat_diamond && DataSet.world.max_free_worldtalk_count - GamePlayer.LocalPlayer.free_worldtalk_count == 0)
        {
            UIDialog.Open(DataSet.text("ui_nls_less"), null, null);
            return;
        }
		if(string.IsNullOrEmpty(input.value))
		{
			return;
		}
		// The outgoing message carries the sender name, the active channel and the raw input.
		// Apart from the personal channel, the input keeps its text after sending.
		Msg_c2s_Chat msg=new Msg_c2s_Chat();
		msg.name=GamePlayer.LocalPlayer.name.ToString();
		msg.channel=s_channel;
		msg.content=input.value.ToString();
		//发送聊天信息
		Client.Instance.SendMessage(GameWorld.Instance.GetID(),(int)GameWorld.MsgType.eMT_c2s_Chat,msg);

        // On the personal channel, the input is reset to the stored playername followed by a
        // colon, ready for the next message.
        if (s_channel == 3)
            input.value = string.Format("{0}:", PopCommunicationPanel.playername);
	}
	
	/// <summary>
	/// Rebuilds the list view: old rows are destroyed, father springs toward a fixed position, then
	/// rows are stacked downward starting at y=120.
	/// </summary>
	public void	ShowMsg(List<communitycontentformat> msglist)
	{
		DestroyMsgObj();
		int count=msglist.Count;
		
		int height=120;
		
		// Adds a SpringPanel to father if it is missing, aims it at local position (0,-35,0) and
		// enables it.
		NGUITools.AddMissingComponent<SpringPanel>(father).target=new Vector3(0,-35,0);
        NGUITools.AddMissingComponent<SpringPanel>(father).enabled=true;

        for (int i = 0; i < count; i++)
        {
            communitycontentformat msg = msglist[i];

            CallCommunity cc = NGUITools.AddChild(father, son).GetComponent<CallCommunity>();
            cc.transform.localPosition = new Vector3(0, height, 0);
            // Row height grows with content length. Content under 30 characters takes 74; longer
            // content adds 20 per full 30 characters, so 65 characters gives 74+2*20=114.
            height -= (msg.content.Length < 30) ? 74 : 74 + ((msg.content.Length / 30) * 20);

            cc.name.text = string.Format("[00ffff]{0}", msg.name);
            cc.na = msg.name;
            cc.vip.number = msg.vip;
            cc.time.text = msg.time;
            cc.playerid = msg.playerid;

            // A vip value of 15 hides the VIP badge and moves the name to x=-320.
            if (msg.vip == 15)
            {
                cc.vipobj.SetActive(false);
                cc.name.gameObject.transform.localPosition = new Vector3(-320, 0, 0);
            }

            // Video rows show content2 and a link label. A link_type of 0 uses the localized share
            // text with the sender's name; other types show the message's own content.
            if (msg.isvideo)
            {
                cc.content1.gameObject.SetActive(false);
                cc.content2.gameObject.SetActive(true);
                if (msg.msg.link_type == 0)
                {
                    cc.content2.text = string.Format(DataSet.text("ui_share_video_1"), msg.name);
                }
                else
                {
                    cc.content2.text = string.Format("{0}", msg.msg.content);
                }
                float w = cc.content2.GetComponent<UILabel>().localSize.x;

                cc.linkname.text = string.Format("[ff6600][{0}]", msg.link);
                float w1 = cc.linkname.GetComponent<UILabel>().localSize.x;

                // The link button is centred on the link label, placed right after the content
                // text at w plus half of w1. Its collider is sized to the link width, so clicks
                // land on the link.
                cc.videobtn.transform.localPosition = new Vector3(w + w1 / 2, 0, 0);
                cc.videobtn.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
                cc.videobtn.GetComponent<BoxCollider>().size = new Vector3(w1, 30, 0);
                cc.msg = msg.msg;

                string s = string.Empty;
                // The underline is a run of underscores 2 times the link length minus 6, floored
                // at zero; for example, a 10-character link gives 14 underscores.
                string x = s.PadLeft((2 * msg.link.Length - 6) > 0 ? 2 * msg.link.Length - 6 : 0, '_');

                cc.underline.text = string.Format("[ff6600]{0}", x);
            }
            else
            {
                cc.content1.gameObject.SetActive(true);
                cc.content2.gameObject.SetActive(false);
                cc.content1.text = msg.content;
            }

            msgObj.Add(cc);
        }
	}
	
	/// <summary>
	/// Destroys every tracked row and empties msgObj. Each entry is cast with as, so the list must
	/// hold only CallCommunity objects.
	/// </summary>
	public void	DestroyMsgObj()
	{
		if(msgObj.Count!=0)
		{
			for(int i=0;i<msgObj.Count;i++)
			{
				CallCommunity cc=msgObj[i] as CallCommunity;
				Destroy(cc.gameObject);
			}
			msgObj.Clear();
		}
	}
	
	//缩小聊天
	public void SmallIt()
	{
		// Collapses both views, refreshes the preview line, switches the button to the sprite
		// OnSwitch uses when collapsing, and sets state to 0.
		bigcommunity.SetActive(false);
		smallcommunity.SetActive(false);
		if(worldcommunicatelist.Count!=0)
		{
			string show=worldcommunicatelist[0].content.Length>20?
				string.Format("{0}...",worldcommunicatelist[0].content.Substring(0,20)):worldcommunicatelist[0].content;
			smallshowmsg.text=string.Format("[00ffff]{0}:[ffffff]{1}",worldcommunicatelist[0].name,show);
		}
		else
		{
			smallshowmsg.text=string.Empty;
		}
		switchbtn.transform.Find("Background").GetComponent<UISprite>().spriteName="23新聊天_切换——最大化";
		state=0;
	}
	
	//在大小聊天面板相互切换
	public void OnSwitch( GameObject go)
	{
		// State 0 pushes the main panel position and opens the large view on the world list. State
		// 1 pops that position and collapses back to the preview line.
		switch(state)
		{
		case 0:
			UIMainPanelMove.Instance.PushPosition();
			
			bigcommunity.SetActive(true);
			smallcommunity.SetActive(false);
			switchbtn.transform.Find("Background").GetComponent<UISprite>().spriteName="23新聊天_切换——最小化";
			
			ShowMsg(worldcommunicatelist);
			state=1;
			break;
		case 1:
			UIMainPanelMove.Instance.PopPosition();
			
			bigcommunity.SetActive(false);
			smallcommunity.SetActive(false);
			if(worldcommunicatelist.Count!=0)
			{
				string show=worldcommunicatelist[0].content.Length>20?
					string.Format("{0}...",worldcommunicatelist[0].content.Substring(0,20)):worldcommunicatelist[0].content;
				smallshowmsg.text=string.Format("[00ffff]{0}:[ffffff]{1}",worldcommunicatelist[0].name,show);
			}
			else
			{
				smallshowmsg.text=string.Empty;
			}
			switchbtn.transform.Find("Background").GetComponent<UISprite>().spriteName="23新聊天_切换——最大化";
			state=0;
			break;
		default:break;
		}
	}
	void OnDestroy()
	{
		Instance=null;
	}
}
