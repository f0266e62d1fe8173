using System;
using System.Collections;
using System.IO;
using UnityEngine;
using LitJson;
using cs;

/// <summary>
/// Lives on the start scene's first object (with EventHook and SDK) and stays across scene loads.
/// It owns the connection and the world, hands every incoming message to the object whose ID it
/// carries, and keeps the user's settings in local_datapath.
/// </summary>
public class Engine : MonoBehaviour, IClientCallback
{
	public static Engine Instance;
	public static UserSetting Setting;
	public static string local_datapath;
	public static string server_rootpath;

	/// <summary>
	/// Prefabs that Factory clones, by slot.
	/// </summary>
	public GameObject[] ObjectList;
	public string masterAddress;
	public string ClientVersion;
	public int partition_id;

	// Set by the connection thread, handled on the next frame.
	private bool connectDone;
	private bool connectOk;
	private string connectError;
	private bool sdkLogin;

	/// <summary>
	/// Reads Data/settings.json beside the program; GAME_SERVER_HTTP and GAME_USERDATA override the
	/// HTTP server and the user data folder.
	/// </summary>
	static JsonData LoadConfig()
	{
		JsonData cfg = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "settings.json")));
		string http = Environment.GetEnvironmentVariable("GAME_SERVER_HTTP");
		if (!string.IsNullOrEmpty(http))
		{
			cfg["server_rootpath"] = http.TrimEnd('/') + "/";
			cfg["masterAddress"] = http.TrimEnd('/');
		}
		string data = Environment.GetEnvironmentVariable("GAME_USERDATA");
		if (string.IsNullOrEmpty(data))
			data = Path.Combine(Directory.GetCurrentDirectory(), (string)cfg["local_datapath"]);
		local_datapath = Path.GetFullPath(data).TrimEnd('/', '\\') + "/";
		Directory.CreateDirectory(local_datapath);
		server_rootpath = (string)cfg["server_rootpath"];
		return cfg;
	}

	public static void LoadUserSetting()
	{
		if (local_datapath == null)
			LoadConfig();
		Setting = null;
		string path = local_datapath + "UserSetting.json";
		if (File.Exists(path))
		{
			try { Setting = JsonMapper.ToObject<UserSetting>(File.ReadAllText(path)); }
			catch (Exception e) { Debug.LogWarning("UserSetting: " + e.Message); }
		}
		if (Setting == null)
			Setting = new UserSetting();
	}

	public static void SaveUserSetting()
	{
		if (Setting == null)
			return;
		if (local_datapath == null)
			LoadConfig();
		File.WriteAllText(local_datapath + "UserSetting.json", JsonMapper.ToJson(Setting));
	}

	public static void ShowWaitingUI()
	{
		UIWaiting.Show();
	}

	public static void HideWaitingUI()
	{
		UIWaiting.Hide();
	}

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		JsonData cfg = LoadConfig();
		masterAddress = (string)cfg["masterAddress"];
		ClientVersion = (string)cfg["ClientVersion"];
		partition_id = (int)cfg["partition_id"];

		Client client = new Client();
		client.callback = this;
		new GameWorld().SetID(1);
		LoadUserSetting();
	}

	void Start()
	{
		Setting.ApplySetting(true);
		// On a first start the language is chosen first; its confirm calls ShowLogin.
		if (UISelectLanguageMgr.instance.IsSelect())
			ShowLogin();
		else
			UISelectLanguagePanel.Open();
	}

	void Update()
	{
		if (connectDone)
			OnConnected();
		Client.Instance.Update();
		GameWorld.Instance.UpdatePing();
		if (GamePlayer.LocalPlayer != null)
		{
			GamePlayer.LocalPlayer.UpdateChoukaTimer();
			foreach (GamePlane plane in GamePlayer.LocalPlayer.Planes)
				plane.UpdateFlyTimer();
			if (GamePlayer.LocalPlayer.ArenaMember != null)
				GamePlayer.LocalPlayer.ArenaMember.UpdateWaitTime();
		}
		// A guide asked for with UIPanelGuide.StaticShowGuide opens once its frames have passed.
		if (UIPanelGuide.show_guide_id != 0 && --UIPanelGuide.wait_frame_count <= 0)
		{
			int guide = UIPanelGuide.show_guide_id;
			UIPanelGuide.show_guide_id = 0;
			UIPanelGuide.Open().ShowGuide(guide);
		}
	}

	void OnApplicationQuit()
	{
		Client.Instance.Disconnect();
	}

	/// <summary>
	/// Loads the config data (local files, then the server's file list) and opens the login screen.
	/// </summary>
	public void ShowLogin()
	{
		StartCoroutine(DoShowLogin());
	}

	IEnumerator DoShowLogin()
	{
		UIPanelLoading.Open();
		yield return StartCoroutine(DataSet.LoadDataFromFile(UIPanelLoading.Instance.SetValue));
		yield return StartCoroutine(DataSet.FileListFromServer(UIPanelLoading.Instance.SetValue));
		UIPanelLoading.Close();
		Login.Open();
	}

	/// <summary>
	/// Shows the map loading screen while the scene loads; the callback runs in the new scene.
	/// </summary>
	public void LoadLevelAsync(string scene, Action callback)
	{
		StartCoroutine(DoLoadLevel(scene, callback));
	}

	IEnumerator DoLoadLevel(string scene, Action callback)
	{
		UIPanelLoading loading = UIPanelMapLoading.Open();
		AsyncOperation op = Application.LoadLevelAsync(scene);
		while (!op.isDone)
		{
			loading.SetValue(op.progress, string.Empty);
			yield return null;
		}
		if (callback != null)
			callback();
		UIPanelMapLoading.Close();
	}

	/// <summary>
	/// Called from the connection thread.
	/// </summary>
	public void NotifyConnectionResult(bool ok, string error)
	{
		connectOk = ok;
		connectError = error;
		connectDone = true;
	}

	void OnConnected()
	{
		connectDone = false;
		HideWaitingUI();
		if (!connectOk)
		{
			sdkLogin = false;
			Debug.LogWarning("connect failed: " + connectError);
			UIDialog.Open(DataSet.text("ui_check_net"));
			return;
		}
		if (sdkLogin)
		{
			sdkLogin = false;
			GameWorld.Msg_c2s_SDK_Login m = new GameWorld.Msg_c2s_SDK_Login();
			m.type = SDK.platformId;
			m.user = Login.last_account;
			m.msg = Login.msg;
			Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_SDK_Login, m);
			ShowWaitingUI();
		}
		else
		{
			// Own account: the account panel takes over from the server list.
			Login.Close();
			UIPanelCreateAccount.Open();
		}
	}

	/// <summary>
	/// The SDK signed the user in: connect to the chosen server and log in with the SDK's answer.
	/// </summary>
	public void NotifyLoginSuccess()
	{
		sdkLogin = true;
		Login.ConnectToServer();
	}

	public void ProcessNetMessage(Msg msg)
	{
		IObject o = ObjectManager.Find<IObject>(msg.ID);
		if (o != null)
			o.ProcessNetMessage(msg);
		else
			Debug.LogWarning("message " + msg.Type + " for unknown object " + msg.ID);
	}
}
