/*
 * Handles the first-run language picker, the system settings panel and the language messages
 * exchanged with the server. UISelectLanguageMgr reports whether Engine.Setting already holds a
 * language. UISelectLanguagePanel writes the chosen language, saves it and moves on to the login
 * screen. SystemSetPanel fills its widgets from the local player, the union and Engine.Setting
 * when it starts, sends change-name, leave-union and reward-code requests, and takes the matching
 * replies in its On...Ack methods. On back it copies the toggles into Engine.Setting, sends the
 * language through SystemSetRequest and saves, while both panels keep their live copy in a static
 * Instance set by Open and cleared by Close.
 */
using UnityEngine;
using System;
public class UISelectLanguageMgr : PureSingleton<UISelectLanguageMgr>{
	/// <summary>
	/// 选择语言
	/// </summary>
	/// <returns><c>true</c>, if select was ised, <c>false</c> otherwise.</returns>
	public bool IsSelect(){
		// The user setting is loaded first when none is in memory, so Engine.Setting is non-null
		// before the check; a stored value of none counts as not chosen.
		if (Engine.Setting == null) {
			Engine.LoadUserSetting ();
		}
		return Engine.Setting.langulage != UserSetting.Langulage.none;
	}
}
/// <summary>
/// 语言选择界面
/// </summary>
public class UISelectLanguagePanel : MonoBehaviour
{	
	public GameObject Content;
	public UIToggle SimplifiedChinese;
	public UIToggle TraditionalChinese;
	public UIToggle English;
	public UIImageButton ConfirmBtn;
	public static UISelectLanguagePanel Instance;
	#region 响应事件
	void Awake()
	{
		// Only the confirm button is wired here; the language toggles are read once, when it is
		// clicked.
		UIEventListener.Get (ConfirmBtn.gameObject).onClick = ConfirmClick;
	}
	void SetLanguage()
	{
		// The toggles are checked in the order simplified, traditional, English, and the first one
		// that is on wins; if none is on the stored language stays as it was but the setting is
		// still saved.
		if (SimplifiedChinese.value) {
			Engine.Setting.langulage = UserSetting.Langulage.simplified_chinese;

		} else if (TraditionalChinese.value) {
			Engine.Setting.langulage = UserSetting.Langulage.traditional_chinese;
		} else if (English.value) {
			Engine.Setting.langulage = UserSetting.Langulage.english;

		}
		Engine.SaveUserSetting ();
	}
	/// <summary>
	/// 确定按钮响应
	/// 关闭语言选择界面
	/// 
	/// </summary>
	/// <param name="go">Go.</param>
	void ConfirmClick(GameObject go)
	{
		// Close destroys the panel, but Unity defers Destroy to the end of the frame, so
		// SetLanguage can still read the toggle values right after it.
		Close ();
		SetLanguage ();
		Engine.Instance.ShowLogin ();
	}
	#endregion

	#region 创建和销毁语言界面
	/// <summary>
	/// 打开或创建语言选择界面
	/// </summary>
	/// <returns>The open.</returns>
	public static UISelectLanguagePanel Open()
	{
		// Repeated calls reuse the open panel instead of instancing the prefab again.
		if (Instance != null) {
			return Instance;
		}

		// Instantiates the SelectLanguage prefab from Resources under the UI root and keeps its
		// panel component as the singleton.
		Instance = NGUITools.AddChild (UIManager.Instance.Root.gameObject, (GameObject)Resources.Load ("SelectLanguage")).GetComponent<UISelectLanguagePanel> ();
		return Instance;
	}
	/// <summary>
	/// 关闭语言选择界面
	/// </summary>
	/// 
	public static void Close()
	{
		if (Instance != null)
		{
			UnityEngine.GameObject.Destroy(Instance.gameObject);
			// Clearing Instance lets the next Open build a fresh panel.
			Instance = null;
		}
	}

	#endregion
}
public class SystemSetPanel : MonoBehaviour
{
	public UITexture playerimage;
	public UIInput playername;
	public UILabel playerid;
	public UILabel playerunionbelong;
	public UIImageButton changeimagebtn;
	public UIImageButton changenamebtn;
	public UIImageButton boundingaccountbtn;
	public UIImageButton outunionbtn;
	public UIInput exchangecode;
	public UIImageButton exchangebtn;
	public GameObject go_exchangecode_root;
	public UIImageButton btnBindAccount;
	public UIToggle openmusic;
	public UIToggle closemusic;
	public UIToggle openeffect;
	public UIToggle closeeffect;
	public UIToggle highpic;
	public UIToggle midpic;
	public UIToggle lowpic;
	public UIImageButton backbtn;
	public PopChangeImagePanel popchangimagepanel;
	public UILabel title;
	public UITexture icon;
	/// <summary>
	/// Scratch copies that OnBack fills from the toggles before comparing with Engine.Setting;
	/// quality keeps its last value when no quality toggle is on.
	/// </summary>
	private bool sound;
	private bool music;
	private UserSetting.GraphicQuality quality;
	public UIImageButton btnQuestion;
	public UIPanelSendQuestion panelQuestion;
	public UIToggle new_hand_system; //是否开启新手帮助
	public UIToggle new_auto_system;  //是否开启自动修福
	public UIPopupList langulage;
	public GameObject stui;
	public GameObject sysset;
	public UIButton playersetbtn;
	public UIButton syssetbtn;
	public static SystemSetPanel Instance;
	void Start( )
	{
		popchangimagepanel.gameObject.SetActive (false);
		UIEventListener.Get (changeimagebtn.gameObject).onClick = OnImage;
		UIEventListener.Get (changenamebtn.gameObject).onClick = OnName;
		UIEventListener.Get (boundingaccountbtn.gameObject).onClick = OnBounding;
		UIEventListener.Get (outunionbtn.gameObject).onClick = OnUnion;
		UIEventListener.Get (exchangebtn.gameObject).onClick = OnExchange;
		UIEventListener.Get(backbtn.gameObject).onClick = OnBack;
		UIEventListener.Get(btnQuestion.gameObject).onClick = OnQuestion;
		UIEventListener.Get(btnBindAccount.gameObject).onClick = OnBindAccount; 
		UIEventListener.Get (playersetbtn.gameObject).onClick = OnPlayerSet;
		UIEventListener.Get (syssetbtn.gameObject).onClick = OnSysSet;
		// InfoInit runs after the handlers are wired; the bind button shows only when
		// SDK.use_my_account is set, while the reward-code area and the bounding button start
		// hidden.
		InfoInit();
		btnBindAccount.gameObject.SetActive (SDK.use_my_account);
		go_exchangecode_root.SetActive (false);
		boundingaccountbtn.gameObject.SetActive (false);

	}
	public void OnPlayerSet(GameObject go){
		// The two tab buttons switch between the player page (stui) and the system page (sysset),
		// showing one and hiding the other.
		stui.SetActive (true);
		sysset.SetActive (false);
	}
	public void OnSysSet(GameObject go){
		stui.SetActive (false);
		sysset.SetActive (true);

	}
	public void OnClickLanguage(){
		//只有打开的时候响应
		if(langulage.gameObject.activeSelf){
			// The picked entry becomes the enum by its position in items, so the popup list order
			// must match the Langulage enum order; for example the third item becomes the value 2.
			Engine.Setting.langulage = (UserSetting.Langulage)langulage.items.IndexOf (langulage.value);
			UnityEngine.Debug.Log ("语言选择");
			UnityEngine.Debug.Log( Engine.Setting.langulage);

			if (langulage.isActiveAndEnabled){
				// The chosen text is copied onto the popup's child label by hand.
				langulage.GetComponentInChildren<UILabel>().text = langulage.value;
			}

		}
	}
	private void OnBindAccount( GameObject go )
	{
		UIBindAccount.Open();
	}

	private void OnQuestion( GameObject go )
	{
		panelQuestion.gameObject.SetActive(true);
	}
	public void OnMusicChange()
	{
	}
	public void OnSoundChange()
	{
	}
	public void OnQualityChange()
	{
	}
	void Update()
	{

	}
	public void InfoInit() 
	{
		playerimage.mainTexture = ResourceManager.LoadIcon(GamePlayer.LocalPlayer.icon);
		playername.value        = GamePlayer.LocalPlayer.name;
		playerid.text           = string.Format(DataSet.text("ui_account_id_1"), GamePlayer.LocalPlayer.guid);
		// The union line depends only on whether GameUnion.Instance is null, which OnLeaveUnionAck
		// sets before calling this method again.
		string union =  GameUnion.Instance == null ? DataSet.text("ui_no_in_union") : string.Format(DataSet.text("ui_in_union_1"), GameUnion.Instance.name);	
		playerunionbelong.text = union;
		// Each on/off pair gets opposite values, so exactly one toggle of the pair shows as on.
		openmusic.value = Engine.Setting.music;
		closemusic.value = !Engine.Setting.music;
		openeffect.value = Engine.Setting.sound;
		closeeffect.value = !Engine.Setting.sound;
		// At most one of the three quality toggles ends up on, the one matching the stored
		// quality.
		highpic.value = Engine.Setting.quality == UserSetting.GraphicQuality.High;
		midpic.value = Engine.Setting.quality == UserSetting.GraphicQuality.Mid;
		lowpic.value = Engine.Setting.quality == UserSetting.GraphicQuality.Low;

		title.text = DataSet.world.client_sys_title;
		icon.mainTexture = ResourceManager.LoadIcon(DataSet.world.client_sys_icon);

		//语言选择
		if(langulage.gameObject.activeSelf){
			// The reverse of OnClickLanguage: the enum value is used as an index into items.
			langulage.value = langulage.items[(int)Engine.Setting.langulage];
			//设置label的值
			if (langulage.isActiveAndEnabled){
				langulage.GetComponentInChildren<UILabel>().text = langulage.value;
			}

		}
	}
	/// <summary>
	/// 设置返回游戏
	/// </summary>
	public void OnBack(GameObject go)
	{

		// As with the language toggles, the first quality toggle that is on wins.
		if (highpic.value)
		{
			quality = UserSetting.GraphicQuality.High;
		}
		else if (midpic.value)
		{
			quality = UserSetting.GraphicQuality.Mid;
		}
		else if (lowpic.value)
		{
			quality = UserSetting.GraphicQuality.Low;
		}
		
		sound = openeffect.value;
		music = openmusic.value;
		// ApplySetting runs only when quality, sound or music changed; the language request and
		// the save happen on every back.
		if (quality != Engine.Setting.quality
		    || sound != Engine.Setting.sound
		    || music != Engine.Setting.music)
		{
			Engine.Setting.quality = quality;
			Engine.Setting.music   = music;
			Engine.Setting.sound   = sound;
			Engine.Setting.ApplySetting(false);
		}
		SystemSetRequest.SendSettingLanguage ();
		Engine.SaveUserSetting();

		Close();
		MainTable.Open();

	}
	/// <summary>
	/// 用钻石改变头像
	/// </summary>
	/// <param name="msg">Message.</param>
	public void OnChangeIconAck(Msg msg)
	{
		// The waiting UI is hidden first, whether the reply carries an error or not.
		Engine.HideWaitingUI();
		GameWorld.Msg_s2c_ChangeIconAck m = msg.BodyToObject<GameWorld.Msg_s2c_ChangeIconAck>();
		// An empty error string means success: the purchase is recorded at the configured cost,
		// the local player and the portrait take the new icon and the icon popup closes; otherwise
		// the error text is shown in a dialog.
		if (string.IsNullOrEmpty(m.error))
		{ 
			TDGAItem.OnPurchase("购买更换头像", 1, DataSet.world.player_change_icon_cost);
			GamePlayer.LocalPlayer.icon = m.icon;
			playerimage.mainTexture = ResourceManager.LoadIcon(m.icon);
			popchangimagepanel.gameObject.SetActive(false);
		}
		else
		{
			UIDialog.Open(DataSet.GetErrorString(m.error),null, null);
		}	
	}
	/// <summary>
	/// 改变头像
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnImage(GameObject go)
	{
		popchangimagepanel.gameObject.SetActive (true);

	}

	/// <summary>
	/// 改变名称
	/// </summary>
	/// <param name="msg">Message.</param>
	public void OnChangeNameAck(Msg msg)
	{
		Engine.HideWaitingUI();
		GameWorld.Msg_s2c_ChangeNameAck m = msg.BodyToObject<GameWorld.Msg_s2c_ChangeNameAck>();
		if (string.IsNullOrEmpty(m.error))
		{
			TDGAItem.OnPurchase("购买更名", 1, DataSet.world.player_change_name_cost);
			
			// On success only the local player's name is updated, since the input field already
			// shows the new name.
			GamePlayer.LocalPlayer.name = m.name;
		}
		else
		{
			UIDialog.Open(DataSet.GetErrorString(m.error), null, null);
		}
	}

	private void onBtn(string name)
	{
		// The dialog passes the label of the pressed button, so success is matched against the
		// localized ok text and cancel does nothing; the waiting UI shown here is hidden by
		// OnChangeNameAck.
		if (name == DataSet.text("ui_ok"))
		{
			GameWorld.Msg_c2s_ChangeName msg = new GameWorld.Msg_c2s_ChangeName();
			msg.name = playername.value;
			Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_ChangeName, msg);
			Engine.ShowWaitingUI();
		}
	}

	public void OnName(GameObject go)
	{
		// The cost dialog appears only when the typed name differs from the current one; an
		// unchanged name gets a prompt asking for a new name instead.
		if (playername.value != GamePlayer.LocalPlayer.name)
		{
			UIDialog.Open(string.Format(DataSet.text("ui_cost_to_change_name_q1"),DataSet.world.player_change_name_cost), new string[] { DataSet.text("ui_ok"), DataSet.text("ui_cancel") }, onBtn);
		}
		else
		{
			UIDialog.Open(DataSet.text("ui_input_new_name"), null, null);
		}
	}
	
	public void OnBounding(GameObject go)
	{
		// Without the game's own account system the SDK logs out; with it the panel closes and the
		// account creation panel opens flagged for log-out.
		if( !SDK.use_my_account )
		{
			SDK.Logout();
		}
		else
		{
			Close();
			UIPanelCreateAccount.log_out = true;
			UIPanelCreateAccount.Open();
		}
		
	}
	
	public void OnLeaveUnionAck(Msg msg)
	{
		GameUnion.Msg_s2c_LeaveUnionAck m = msg.BodyToObject<GameUnion.Msg_s2c_LeaveUnionAck>();
		if (string.IsNullOrEmpty(m.error))
		{
			// The union object is destroyed and the reference cleared before InfoInit, so the
			// refresh shows the not-in-union text.
			ObjectManager.DestroyGameObject(GameUnion.Instance);
			GameUnion.Instance = null;
			UIDialog.Open(DataSet.text("ui_out_union_t"), null, null);
			InfoInit();
		}
		else
		{
			UIDialog.Open(DataSet.GetErrorString(m.error), null, null);
		}
	}
	
	public void OnUnion(GameObject go)
	{
		// Sends a leave request with no body to the current union; nothing is sent when the player
		// has no union.
		if (GameUnion.Instance != null)
		{
			Client.Instance.SendMessage(GameUnion.Instance.GetID(), (int)GameUnion.MsgType.eMT_c2s_LeaveUnion, null);
		}
	}
	
	public void OnGetPlatformRewardAck(Msg msg)
	{
		Engine.HideWaitingUI();
		GameWorld.Msg_s2c_GetPlatformRewardAck m = msg.BodyToObject<GameWorld.Msg_s2c_GetPlatformRewardAck>();
		// Success needs no handling here; only an error opens a dialog.
		if (string.IsNullOrEmpty(m.error))
		{
		}
		else
		{
			UIDialog.Open(DataSet.GetErrorString(m.error), null, null);
		}
	}
	
	public void OnExchange(GameObject go)
	{
		GameWorld.Msg_c2s_GetPlatformReward msg = new GameWorld.Msg_c2s_GetPlatformReward();
		// The typed code is sent as is, and OnGetPlatformRewardAck hides the waiting UI.
		msg.code = exchangecode.value;
		Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_GetPlatformReward, msg);
		Engine.ShowWaitingUI();
	}
	#region 响应事件
	
	void OnDestroy( )
	{
		// Instance is cleared only while it still points at this panel, so destroying an old panel
		// after Open has made a new one leaves the new reference intact.
		if (Instance == this)
		{
			Instance = null;
		}
		
	}
	
	#endregion
	
	public static SystemSetPanel Open()
	{
		// Unlike the language panel, an open instance is destroyed and replaced, so each Open
		// returns a fresh panel built from the SystemSet entry of UIList.
		if (Instance != null)
		{
			Close();
		}
		
		Instance = NGUITools.AddChild (UIManager.Instance.Root.gameObject, UIManager.Instance.UIList[(int)UIManager.Type.SystemSet]).GetComponent<SystemSetPanel> ();
		ResourceManager.Load<UnityEngine.Object>("Icons/0010");
		return Instance;
	}
	
	public static void Close()
	{
		if (Instance == null)
		{
			return;
		}
		
		UnityEngine.Object.Destroy(Instance.gameObject);
		Instance = null;
	}
}
/// <summary>
/// 系统设置请求
/// </summary>
public class SystemSetRequest
{
	/// <summary>
	/// 发送设置语言请求
	/// </summary>
	public static void SendSettingLanguage(){
		GamePlayer.Msg_c2s_SettingLanguage m = new GamePlayer.Msg_c2s_SettingLanguage ();
		// The language goes to the server as the enum's integer value, the same number the popup
		// list uses as an index.
		m.type = (int)Engine.Setting.langulage;
		Client.Instance.SendMessage (GamePlayer.LocalPlayer.GetID (), (int)GamePlayer.MsgType.eMT_c2s_SettingLanguage, m);
	}
}
/// <summary>
/// 系统设置响应
/// </summary>
public class SystemSetResponse
{
	/// <summary>
	/// 设置语言 响应
	/// </summary>
	public static void OnSettingLanguageAck(Msg msg){
		// The reply is only logged with its error field; nothing else reacts to it.
		GamePlayer.Msg_c2s_SettingLanguageAck m = msg.BodyToObject<GamePlayer.Msg_c2s_SettingLanguageAck>();
		OutLog.Log (new object[]{"发送语言设置返回",m.error});
	}
}
