/*
 * Connects the game to AnySDK for channel login, payment, push and exit handling. Awake stores the
 * component in the static Instance and calls Init. Init registers the component by method name as
 * the listener for user, payment and, when present, push events. AnySDK then reports results by
 * calling UserExternalCall, IAPExternalCall or PushExternalCall with a string holding a code and a
 * msg. UserExternalCall dispatches login success, logout, account switch and the anti-addiction
 * result, while static helpers start login, logout, payment, exit and push setup. Several branches
 * depend on the numeric channel id from platformId.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using fastJSON;
using anysdk;

public class SDK : MonoBehaviour
{

    public static SDK Instance;

    public static string GetUserUnicodeID(GamePlayer player)
    {
        // Joins partition id, account id, selected server id and the local player's guid with
        // hyphens. For example, partition 3, account abc, server 12 and guid 99 give 3-abc-12-99.
        return Engine.Instance.partition_id.ToString() + "-" + GamePlayer.LocalPlayer.accountId + "-" + Login.selected.id + "-" + GamePlayer.LocalPlayer.guid;
    }

    public static bool use_my_account
    {
        get
        {
            // True when AnySDK reports that no user plugin exists.
            return !(AnySDK.getInstance().isUserPluginExist());
        }
    }
    public static string platformName
    {
        get
        {
            // Falls back to the numeric id as text when DataSet has no entry, so channel 16 with
            // no config yields 16.
            config_platform cfg = DataSet.GetPlatform(platformId);
            if(cfg != null)
            {
                return DataSet.GetPlatform(platformId).name;
            }
            else
            {
                return platformId.ToString();
            }
        }
    }
    public static int platformId
    {
        get
        {
            // int.Parse throws FormatException if the channel id is not an integer string. Every
            // read calls into AnySDK again.
            return int.Parse(AnySDK.getInstance().getChannelId());
        }
    }

    /// <summary>
    /// Runs after the Main scene finishes loading: it opens the login UI and drops any open server
    /// connection.
    /// </summary>
    private static void OnLoadMainFinish()
    {
        Login.Open();
        if (Client.Instance != null)
        {
            Client.Instance.Disconnect();
        }
    }
    public static void OnLogoutSuccess()
    {
        // Channel 500017 stays in the current scene: it closes the main table and settings panels
        // if they are open and reopens login. Every other channel reloads the Main scene and
        // continues in OnLoadMainFinish.
        if(platformId == 500017)
        {
            if (MainTable.Instance != null)
            {
                MainTable.Close();
            }
            if(SystemSetPanel.Instance != null)
            {
                SystemSetPanel.Close();
            }
            Login.Open();
            return;
        }
        Engine.Instance.LoadLevelAsync("Main", OnLoadMainFinish);
    }
    /// <summary>
    /// fastJSON fills this shape from the kAntiAddictionQuery msg: an error_code, an error_msg, and
    /// content.ret, an array of qid and status pairs.
    /// </summary>
    public class AntiAddictionQueryAck
    {
        public int error_code;
        public string error_msg;
        public Content content;
        public class Ret
        {
            public string qid;
            public int status;
        };
        public class Content
        {
            public Ret[] ret;
        }
    }

    void UserExternalCall(string msg)
    {
        Debug.Log("UserExternalCall(" + msg + ")");
        // A missing code or msg key throws KeyNotFoundException, and Convert.ToInt32 throws
        // FormatException on a non-numeric code.
        Dictionary<string, string> map = AnySDKUtil.stringToDictionary(msg);
        int code = Convert.ToInt32(map["code"]);
        string message = map["msg"];
        switch (code)
        {
            case UserActionResultCode.kInitSuccess:
                {
                    // Announcement info is requested as soon as the user plugin reports that
                    // initialization succeeded.
                    getAnnouncementInfo();
				}
				break;
            case UserActionResultCode.kInitFail:
                {
                }
                break;
            case UserActionResultCode.kLoginSuccess:
                {
                    // The full callback string is stored on Login before the engine is notified,
                    // so the login data is already in Login.msg when NotifyLoginSuccess runs.
                    Login.msg = msg;
                    Engine.Instance.NotifyLoginSuccess();
                }
                break;
            case UserActionResultCode.kLoginCancel:
                {
                }
                break;
            case UserActionResultCode.kLoginNoNeed:
                {
                }
                break;
            case UserActionResultCode.kLoginNetworkError:
            // Network errors and plain failures share this branch. Channel 110000 retries login at
            // once. Otherwise, with no Login UI open the client goes through the logout flow; with
            // it open, only a dialog is shown.
            case UserActionResultCode.kLoginFail:
                {
                    if (SDK.platformId == 110000)     //登陆失败后重新登陆
                    {
                        SDK.SDKLogin();
                        return;
                    }
                    if (Login.Instance == null)
                    {
                        OnLogoutSuccess();
                    }
                    else
                    {
                        UIDialog.Open("登录失败");
                    }
                }
                break;
            case UserActionResultCode.kLogoutSuccess:
                {
                    OnLogoutSuccess();
                }
                break;
            case UserActionResultCode.kLogoutFail:
                {
                }
                break;
            case UserActionResultCode.kPlatformEnter:
                {
                }
                break;
            case UserActionResultCode.kPlatformBack:
                {
                }
                break;
            case UserActionResultCode.kPausePage:
                {
                }
                break;
            case UserActionResultCode.kExitPage:
                {
                    // Reached when the channel's own exit page reports, and the app quits without
                    // the game's own confirm dialog.
                    Application.Quit();
                }
                break;
            case UserActionResultCode.kAntiAddictionQuery:
                {
                    AntiAddictionQueryAck ack = JSON.ToObject<AntiAddictionQueryAck>(message);
                    // The query runs at login, before a new account has a role to flag.
                    if (ack.error_code == 0 && GamePlayer.LocalPlayer != null)
                    {
                        // Only the first ret entry is read. Status 0 first requests real-name
                        // registration if the channel supports it, then notifies. Status 1 only
                        // notifies, and status 2 or any other value changes nothing.
                        if (ack.content.ret != null && ack.content.ret.Length >= 1)
                        {
                            switch (ack.content.ret[0].status)
                            {
                                case 0:
                                    if (AnySDKUser.getInstance().isFunctionSupported("realNameRegister"))
                                    {
                                        AnySDKUser.getInstance().callFuncWithParam("realNameRegister");
                                    }
                                    GamePlayer.LocalPlayer.antiAddiction.NotifyAntiAddiction(true);
                                    break;
                                case 1:
                                    GamePlayer.LocalPlayer.antiAddiction.NotifyAntiAddiction(true);
                                    break;
                                case 2:
                                    break;
                            }
                        }
                    }
                }
                break;
            case UserActionResultCode.kRealNameRegister:
                {
                }
                break;
            case UserActionResultCode.kAccountSwitchSuccess:
                {
                    // A successful and a failed account switch both send the client back through
                    // the logout flow.
                    OnLogoutSuccess();
                }
                break;
            case UserActionResultCode.kAccountSwitchFail:
                {
                    OnLogoutSuccess();
                }
                break;
            case UserActionResultCode.kOpenShop:
                {
                }
                break;
        }
   	}

	void IAPExternalCall(string msg)
	{
		Debug.Log("IAPExternalCall(" + msg + ")");
		Dictionary<string,string> map = AnySDKUtil.stringToDictionary(msg);
		int code = Convert.ToInt32(map["code"]);
		string message = map["msg"];
		// Each failure code shows a localized text with the SDK msg appended, such as the
		// ui_pay_cancel text followed by msg. The in-progress code shows its text alone, and
		// success and the unconsumed code do nothing here.
		switch (code)
		{
		case PayResultCode.kPaySuccess:
			{
			}
			break;
        case PayResultCode.kPayFail:
            {
                UIDialog.Open(DataSet.text("ui_pay_fail") + message);
            }
            break;
        case PayResultCode.kPayCancel:
            {
                UIDialog.Open(DataSet.text("ui_pay_cancel") + message);
            }
            break;
        case PayResultCode.kPayTimeOut:
            {
                UIDialog.Open(DataSet.text("ui_pay_net_out_time") + message);
            }
            break;
        case PayResultCode.kPayProductionInforIncomplete:
            {
                UIDialog.Open(DataSet.text("ui_pay_fail") + "..." + message);
            }
            break;
        case PayResultCode.KPayOngoning:
            {
                UIDialog.Open(DataSet.text("ui_pay_ing"));
            }
            break;
        case PayResultCode.kPayNowPayUnConsumed:
            {
            }
            break;
		}
	}

	void PushExternalCall(string msg)
	{
		Debug.Log("PushExternalCall(" + msg + ")");
		Dictionary<string,string> map = AnySDKUtil.stringToDictionary(msg);
		int code = Convert.ToInt32(map["code"]);
		string message = map["msg"];
		// Only push init success is recognized, and it takes no action.
		switch (code)
		{
		case PushActionListener.ActionResultCode.kPushInitSuccess:
			{
			}
			break;
		}
	}

    public static void getAnnouncementInfo()
    {
        // Optional channel functions are called only when isFunctionSupported reports them, here
        // and in the helpers below.
        if (AnySDKUser.getInstance().isFunctionSupported("getAnnouncementInfo"))
        {
            AnySDKUser.getInstance().callFuncWithParam("getAnnouncementInfo");
        }
    }
    public static void SDKLogin()
    {
        AnySDKUser.getInstance().login();
    }
    public static void Logout()
    {
        // Channels without a logout function skip the SDK and go straight to OnLogoutSuccess. A
        // kLogoutSuccess code arriving in UserExternalCall leads to the same method.
        if (AnySDKUser.getInstance().isFunctionSupported("logout"))
        {
            AnySDKUser.getInstance().callFuncWithParam("logout");
        }
        else
        {
            OnLogoutSuccess();
        }
    }
    public static void Pay(int order_id)
    {
        // resetPayState runs before every attempt. All three branches build the same fields and
        // differ only in Product_Id: channel 16 sends the order's lenovoId, channel 111226 its
        // chongchongId, and any other channel the order_id itself. Count is always 1 and
        // Role_Balance always 0. LocalPlayer and Login.selected must be set before calling.
        AnySDKIAP.getInstance().resetPayState();
        if (platformId == 16)
        {
            Dictionary<string, string> pdata = new Dictionary<string, string>();
            pdata["Product_Price"] = DataSet.GetOrder(order_id).cost.ToString();
            pdata["Product_Id"] = DataSet.GetOrder(order_id).lenovoId.ToString();
            pdata["Product_Name"] = DataSet.GetOrder(order_id).title;
            pdata["Server_Id"] = Login.selected.id.ToString();
            pdata["Product_Count"] = "1";
            pdata["Role_Id"] = GamePlayer.LocalPlayer.guid.ToString();
            pdata["Role_Name"] = GamePlayer.LocalPlayer.name;
            pdata["Role_Grade"] = GamePlayer.LocalPlayer.level.ToString();
            pdata["Role_Balance"] = "0";
            List<string> pluginIds = AnySDKIAP.getInstance().getPluginId();
            // Payment starts only when exactly one IAP plugin is present. Zero or several plugins
            // lead to the same dialog and no payment.
            if (pluginIds.Count == 1)
            {
                AnySDKIAP.getInstance().payForProduct(pdata);
            }
            else
            {
                UIDialog.Open("多支付渠道");
            }
        }
        else if (platformId == 111226)
        {
            Dictionary<string, string> pdata = new Dictionary<string, string>();
            pdata["Product_Price"] = DataSet.GetOrder(order_id).cost.ToString();
            pdata["Product_Id"] = DataSet.GetOrder(order_id).chongchongId.ToString();
            pdata["Product_Name"] = DataSet.GetOrder(order_id).title;
            pdata["Server_Id"] = Login.selected.id.ToString();
            pdata["Product_Count"] = "1";
            pdata["Role_Id"] = GamePlayer.LocalPlayer.guid.ToString();
            pdata["Role_Name"] = GamePlayer.LocalPlayer.name;
            pdata["Role_Grade"] = GamePlayer.LocalPlayer.level.ToString();
            pdata["Role_Balance"] = "0";
            List<string> pluginIds = AnySDKIAP.getInstance().getPluginId();
            if (pluginIds.Count == 1)
            {
                AnySDKIAP.getInstance().payForProduct(pdata);
            }
            else
            {
                UIDialog.Open("多支付渠道");
            }
        }
        else
        {
            Dictionary<string, string> pdata = new Dictionary<string, string>();
            pdata["Product_Price"] = DataSet.GetOrder(order_id).cost.ToString();
            pdata["Product_Id"] = order_id.ToString();
            pdata["Product_Name"] = DataSet.GetOrder(order_id).title;
            pdata["Server_Id"] = Login.selected.id.ToString();
            pdata["Product_Count"] = "1";
            pdata["Role_Id"] = GamePlayer.LocalPlayer.guid.ToString();
            pdata["Role_Name"] = GamePlayer.LocalPlayer.name;
            pdata["Role_Grade"] = GamePlayer.LocalPlayer.level.ToString();
            pdata["Role_Balance"] = "0";
            List<string> pluginIds = AnySDKIAP.getInstance().getPluginId();
            if (pluginIds.Count == 1)
            {
                AnySDKIAP.getInstance().payForProduct(pdata);
            }
            else
            {
                UIDialog.Open("多支付渠道");
            }
        }
    }

    public static void ExitGame()
    {
        // If the channel offers its own exit function, that handles the exit. Otherwise the game
        // asks with an OK/Cancel dialog whose answer reaches OnExitGame.
        if (AnySDKUser.getInstance().isFunctionSupported("exit"))
        {
            AnySDKUser.getInstance().callFuncWithParam("exit");
        }
        else
        {
            UIDialog.Open(DataSet.text("client_engine_5"), new string[] { DataSet.text("client_engine_ok"), DataSet.text("client_engine_cancel") }, OnExitGame);
        }
    }

    private static void OnExitGame(string btnName)
    {
        // The button is matched by its localized label, so this must use the same text key as the
        // dialog's OK button.
        if (btnName == DataSet.text("client_engine_ok"))
        {
            Application.Quit();
        }
    }

    public static void SetPushNotifyInfo(GamePlayer player)
    {
        if (AnySDK.getInstance().isPushPluginExist())
        {
            AnySDKPush.getInstance().startPush();
            AnySDKPush.getInstance().setAlias(GetUserUnicodeID(player));
            List<string> tagsList = new List<string>();
            // Tags carry the channel as text, for example platformId=16 and platformName set to
            // the configured name, or 16 when there is none.
            tagsList.Add("platformId=" + platformId);
            tagsList.Add ("platformName=" + platformName);
            AnySDKPush.getInstance ().setTags(tagsList);
        }
    }

    public void Init()
    {
        string developerInfo = "YOUR_ANYSDK_APP_KEY";
        string platform = "YOUR_ANYSDK_APP_SECRET";
        string developerPlatform = "YOUR_ANYSDK_PRIVATE_KEY";
        const string SERVER_DOMAIN = "http://oauth.anysdk.com/api/OauthLoginDemo/Login.php";
        // Listeners are registered below by method name as a string, so renaming UserExternalCall,
        // IAPExternalCall or PushExternalCall breaks the link without a compile error. The push
        // listener is set only when a push plugin exists.
        AnySDK.getInstance().init(developerInfo, platform, developerPlatform, SERVER_DOMAIN);
        //设置用户行为事件回调对象
        AnySDKUser.getInstance().setListener(this, "UserExternalCall");
        //设置支付行为事件回调对象
        AnySDKIAP.getInstance().setListener(this, "IAPExternalCall");
        if (AnySDK.getInstance().isPushPluginExist())
        {
            //设置推送行为事件回调对象
            AnySDKPush.getInstance().setListener(this, "PushExternalCall");
        }
    }
    public static void OnLoginSuccess()
    {
        // The float bar is shown first. The anti-addiction result comes back later in
        // UserExternalCall as kAntiAddictionQuery.
        ShowFloatBar();
        if (AnySDKUser.getInstance().isFunctionSupported("antiAddictionQuery"))
        {
            AnySDKUser.getInstance().callFuncWithParam("antiAddictionQuery");
        }
    }
    static private void ShowFloatBar()
    {
        AnySDKParam param = new AnySDKParam(5);
        if (AnySDKUser.getInstance().isFunctionSupported("showToolBar"))
        {
            AnySDKUser.getInstance().callFuncWithParam("showToolBar", param);
        }
    }

    void Awake()
    {
        // Runs once per component as it wakes, so a second SDK component would overwrite Instance
        // and call Init again.
        Instance = this;
        Init();
    }
    void OnDestroy()
    {
        Instance = null;
        if (AnySDKUser.getInstance().isFunctionSupported("destroy"))
        {
            AnySDKUser.getInstance().callFuncWithParam("destroy");
        }
    }

    void Update()
    {
        // Escape, which Unity also raises for the Android back button, is polled every frame and
        // routed to ExitGame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitGame();
        }
    }
}
