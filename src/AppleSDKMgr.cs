/*
 * Routes Apple-platform SDK login and payment results to the game. AppleSDKMgr subscribes to three
 * MessageCenter messages in Awake. When a login success arrives, it checks the runtime type of the
 * shared AppleSDKBase.instance and starts one of three coroutines. Each coroutine sends the SDK's
 * uin, token or sid to the game server and sets the static IsAppleSDKLogin flag from the reply.
 * AppleSDKBase holds the state shared across these classes and the virtual getters the coroutines
 * read, and here the subclasses act as type markers that select the verification path.
 */
using System;
using UnityEngine;
using System.Collections;
using fastJSON;
using LitJson;

public class Apple51SDKMgr : AppleSDKBase
{
	
}
public class AppleGPSDK : AppleSDKBase{
	
}
public class PPSDKMgr : AppleSDKBase
{
	/// <summary>
	/// Sent as the sid query parameter by SDKPPIdentify, instead of the value from GetLoginToken.
	/// </summary>
	public static string tokenkey;
	
	/// <summary>
	/// Filled by SDKPPIdentify from the accountId field of the server's JSON reply, and left
	/// unchanged when the reply has no such field.
	/// </summary>
	public static string account_pp;


}
public abstract class AppleSDKBase : MonoBehaviour
{
    public static bool InitResult = false;//SDK初始化状态
	/// <summary>
	/// AppleSDKMgr reads this to pick a verification path by runtime type and to fetch uin, token
	/// and app id. It must be non-null before a login success message arrives, or the ToString call
	/// in OnAppleLoginSuccess throws.
	/// </summary>
	public static AppleSDKBase instance = null;
	/// <summary>
	/// Set true when a verification coroutine accepts the server reply. Set false on a fail reply
	/// or when OnAppleLoginInResult receives Abnormal.
	/// </summary>
	public static bool IsAppleSDKLogin = false;//SDK登录验证成功
	public enum AppleLoginResult
	{
		Normal,
		Abnormal
	}
	public enum ApplePayResult
	{
		Success,
		Fail,
		Cancel
	}
	protected virtual void InitSDK()
	{
	}
	protected virtual void LoginInView()//显示登录界面
	{
	}
	/// <summary>
	/// These defaults apply wherever a subclass does not override them. The getters return empty
	/// strings, which then go into the verification URLs as empty uin, token or app id values.
	/// </summary>
	public virtual bool IsLogined()//是否登录
	{
		return false;
	}
	public virtual string GetAccountName()//获取平台账号名
	{
		return string.Empty;
	}
	public virtual string GetLoginUin()//获取SDK登录信息
	{
		return string.Empty;
	}
	public virtual string GetLoginToken()//获取SDKToken信息
	{
		return string.Empty;
	}
    protected virtual void Logout()//退出登录
	{
	}
	public virtual string GetAppID()//获得appid
	{
		return string.Empty;
	}
	public virtual string GetSecretKey()//获得appKey
	{
		return string.Empty;
	}
	public virtual string GetSDKVersion()//获取SDK版本号
	{
		return string.Empty;
	}
	public virtual string IsTestServer()//是否为测试服
	{
		return string.Empty;
	}
	protected virtual void AsyncGPPay(int orderId)//支付
	{
	}
}
public class AppleSDKMgr : MonoBehaviour
{
	/// <summary>
	/// Registers handlers keyed by EMessage, so anything posting Apple_Login_In_Result,
	/// Apple_Login_Success or Apple_Pay_Result with the matching payload type reaches the methods
	/// below.
	/// </summary>
	void Awake()
	{
		MessageCenter.AddMessage<AppleSDKBase.AppleLoginResult>(EMessage.Apple_Login_In_Result, OnAppleLoginInResult);
		MessageCenter.AddMessage(EMessage.Apple_Login_Success, OnAppleLoginSuccess);
		MessageCenter.AddMessage<AppleSDKBase.ApplePayResult>(EMessage.Apple_Pay_Result, OnApllePayResult);
	}
	
	public void OnAppleLoginInResult(AppleSDKBase.AppleLoginResult result)
	{
		// Normal only logs and leaves state as it was. Abnormal clears the login flag and hides
		// the waiting UI.
		if(result == AppleSDKBase.AppleLoginResult.Normal)
		{
			OutLog.Log("SDK登录环境正常");
		}
		else
		{
			OutLog.Log("SDK登录环境异常");
			AppleSDKBase.IsAppleSDKLogin = false;
			Engine.HideWaitingUI();
		}
	}
	
	public void OnAppleLoginSuccess()
	{
        // Shows the waiting UI for apple_sdk_verify_time before the server round trip. If instance
        // matches none of the three types, no coroutine starts.
        UIWaiting.Show(DataSet.world.apple_sdk_verify_time);
		OutLog.Log("SDK响应登陆成功",AppleSDKBase.instance.ToString());
		if(AppleSDKBase.instance is AppleGPSDK)
		{
			StartCoroutine(GpSDKVerify());		
		}
		else if(AppleSDKBase.instance is Apple51SDKMgr)
		{
			StartCoroutine(SDK51Identify());
		}
		else if(AppleSDKBase.instance is PPSDKMgr)
		{		
				StartCoroutine(SDKPPIdentify());
		}
	}
	
	/// <summary>
	/// SDK登陆验证成功后，携带参数访问服务端，验证是否为合法登陆，若合法登陆，则返回success
	/// 服务端响应success后，进入游戏存档
	/// </summary>
	IEnumerator GpSDKVerify()
	{
		string uin = AppleSDKBase.instance.GetLoginUin();
		OutLog.Log("向OC请求uin",uin);
		string token = AppleSDKBase.instance.GetLoginToken();
		OutLog.Log("向OC请求token");
		// The token travels as a query parameter. logUrl drops it and is the only form written to
		// the log.
		string url = Engine.server_rootpath + "/GuoPanLogin?game_uin=" + uin + "&token=" + token;
		string logUrl = Engine.server_rootpath + "/GuoPanLogin?game_uin=" + uin;
		OutLog.Log("登录成功，开始服务端验证", logUrl);
		WWW www = new WWW(url);
		OutLog.Log("已向服务端发起验证");
		yield return www;
		OutLog.Log("服务端验证返回", www);
		Engine.HideWaitingUI();
		// HideWaitingUI has already run above, so the waiting UI is gone on both the error path
		// and the reply path.
		if(!string.IsNullOrEmpty(www.error))
		{
			OutLog.Log("服务端验证出错", www.error);
			yield break;
		}
		OutLog.Log("服务端验证成功", www.text);
		// Only the exact bodies success and fail change the flag. Any other text leaves
		// IsAppleSDKLogin as it was.
		if(www.text == "success")
		{
			AppleSDKBase.IsAppleSDKLogin = true;
			OutLog.Log("服务端验证成功，进入游戏", logUrl);
		}
		else if(www.text == "fail")
		{
			OutLog.Log("服务端验证失败", logUrl);
			AppleSDKBase.IsAppleSDKLogin = false;
		}
		www.Dispose();
	}
	
	IEnumerator SDK51Identify()
	{
		OutLog.Log("进入携程验证登录--------");
		OutLog.Log("-----appID",AppleSDKBase.instance.GetAppID());
		OutLog.Log("-----uid",AppleSDKBase.instance.GetLoginUin());
		OutLog.Log("-----token");
		// Same pattern as GpSDKVerify with the app id added. logUrl again leaves the token out.
		string url = Engine.server_rootpath + "ios51/ios51Login?appid=" + AppleSDKBase.instance.GetAppID() + "&uid=" + AppleSDKBase.instance.GetLoginUin() + "&token=" + AppleSDKBase.instance.GetLoginToken();
		string logUrl = Engine.server_rootpath + "ios51/ios51Login?appid=" + AppleSDKBase.instance.GetAppID() + "&uid=" + AppleSDKBase.instance.GetLoginUin();
		OutLog.Log("登录成功，开始服务端验证", logUrl);
		WWW www = new WWW(url);
		yield return www;
		OutLog.Log("服务端验证返回:", www.text);
		if(!string.IsNullOrEmpty(www.error))
		{
			OutLog.Log("服务端验证出错", logUrl);
			yield break;
		}
		if(www.text=="success")
		{
		AppleSDKBase.IsAppleSDKLogin = true;
		OutLog.Log("服务端验证成功，进入游戏", logUrl);
		}
		else if(www.text=="fail")
		{
			OutLog.Log("服务端验证失败", logUrl);
			AppleSDKBase.IsAppleSDKLogin = false;
		}
		Engine.HideWaitingUI();
		www.Dispose();
	}
	//pp丸子登录/
	IEnumerator SDKPPIdentify()
	{
		OutLog.Log("进入携程验证登录--------");
		
  		OutLog.Log("返回的sid--------");
		
		string url = Engine.server_rootpath + "PPLogin?&sid=" + PPSDKMgr.tokenkey;
		string logUrl = Engine.server_rootpath + "PPLogin";
		
		OutLog.Log("登录成功，开始服务端验证", logUrl);
		WWW www = new WWW(url);
		yield return www;
		OutLog.Log("服务端验证返回:", www.text);
		if(!string.IsNullOrEmpty(www.error))
		{
			OutLog.Log("服务端验证出错", logUrl);
			yield break;
		}
		// Unlike the other two paths, any non-empty body other than fail counts as success and is
		// parsed as a JSON object. For example, a body with accountId 123 sets account_pp to 123.
		if(string.IsNullOrEmpty(www.text) || www.text == "fail")
		{
			AppleSDKBase.IsAppleSDKLogin = false;
			OutLog.Log("服务端验证失败", logUrl);
		}else
        {
            AppleSDKBase.IsAppleSDKLogin = true;
            JsonData jo = JsonMapper.ToObject(www.text);
			// Casting JsonData to IDictionary lets Contains test for the key, so a reply without
			// accountId is simply skipped.
			IDictionary pars = jo;
			if (pars.Contains("accountId"))
			{
				PPSDKMgr.account_pp = pars["accountId"].ToString();
			}
            OutLog.Log("服务端验证成功，进入游戏", logUrl);
		}
		Engine.HideWaitingUI();
		www.Dispose();
	}
	
	void OnApllePayResult(AppleSDKBase.ApplePayResult result)
	{
		OutLog.Log("支付结果通知");
		// Success needs no UI work here. Fail and Cancel both hide the waiting UI, and only Fail
		// opens the pay-failure dialog.
		switch (result)
		{
			case AppleSDKBase.ApplePayResult.Success:
				break;
			case AppleSDKBase.ApplePayResult.Fail:
                Engine.HideWaitingUI();
				UIDialog.Open(DataSet.text("ui_pay_fail"));
				break;
			case AppleSDKBase.ApplePayResult.Cancel:
                Engine.HideWaitingUI();
				break;
		}
	}

}
