// Stands in for the AnySDK channel SDK (user, IAP, push, util): no user plugin unless AnySDKUser.UserPluginEnabled is set,
// then login answers a guest sign-in; every payment answers not paid unless a test called SetNextPaymentPaidForTest.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace anysdk
{
	public class UserActionResultCode
	{
		public const int kInitSuccess = 0;
		public const int kInitFail = 1;
		public const int kLoginSuccess = 2;
		public const int kLoginCancel = 3;
		public const int kLoginNoNeed = 4;
		public const int kLoginNetworkError = 5;
		public const int kLoginFail = 6;
		public const int kLogoutSuccess = 7;
		public const int kLogoutFail = 8;
		public const int kPlatformEnter = 9;
		public const int kPlatformBack = 10;
		public const int kPausePage = 11;
		public const int kExitPage = 12;
		public const int kAntiAddictionQuery = 13;
		public const int kRealNameRegister = 14;
		public const int kAccountSwitchSuccess = 15;
		public const int kAccountSwitchFail = 16;
		public const int kOpenShop = 17;
	}

	public class PayResultCode
	{
		public const int kPaySuccess = 0;
		public const int kPayFail = 1;
		public const int kPayCancel = 2;
		public const int kPayTimeOut = 3;
		public const int kPayProductionInforIncomplete = 4;
		public const int KPayOngoning = 5;
		public const int kPayNowPayUnConsumed = 6;
	}

	public class PushActionListener
	{
		public class ActionResultCode
		{
			public const int kPushInitSuccess = 0;
		}
	}

	public class AnySDKParam
	{
		object value;

		public AnySDKParam(int value)
		{
			this.value = value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	// A listener registered by setListener; answers reach its method by SendMessage on the next frame,
	// as the text {"code":"N","msg":"..."}.
	class AnySDKListener
	{
		MonoBehaviour target;
		string method;

		public AnySDKListener(MonoBehaviour target, string method)
		{
			this.target = target;
			this.method = method;
		}

		public static void Answer(AnySDKListener listener, int code, string msg)
		{
			if (listener == null || listener.target == null)
				return;
			Dictionary<string, string> map = new Dictionary<string, string>();
			map["code"] = code.ToString();
			map["msg"] = msg;
			listener.target.StartCoroutine(listener.Send(JsonConvert.SerializeObject(map)));
		}

		IEnumerator Send(string text)
		{
			yield return null;
			if (target != null)
				target.SendMessage(method, text);
		}
	}

	public class AnySDK
	{
		static AnySDK instance;

		public static AnySDK getInstance()
		{
			if (instance == null)
				instance = new AnySDK();
			return instance;
		}

		/// <summary>
		/// Only logs: the app key, secret, private key and login server are ignored, while the real
		/// SDK sets up its plugins with them.
		/// </summary>
		public void init(string appKey, string appSecret, string privateKey, string authLoginServer)
		{
			Debug.Log("AnySDK stand-in: init");
		}

		public bool isUserPluginExist()
		{
			return AnySDKUser.UserPluginEnabled;
		}

		public bool isPushPluginExist()
		{
			// Always false here; the real SDK reports whether the installed package carries a push
			// plugin.
			return false;
		}

		public string getChannelId()
		{
			// Fixed here; the real SDK gives the channel of the installed package.
			return "0";
		}
	}

	public class AnySDKUser
	{
		// The stand-in's own setting: with it on, the channel has a user plugin and login signs in a guest.
		public static bool UserPluginEnabled;

		static AnySDKUser instance;
		AnySDKListener listener;

		public static AnySDKUser getInstance()
		{
			if (instance == null)
				instance = new AnySDKUser();
			return instance;
		}

		public void setListener(MonoBehaviour target, string functionName)
		{
			listener = new AnySDKListener(target, functionName);
		}

		// Only the anti-addiction query is supported: it answers status 1, an unverified (not adult) user.
		public bool isFunctionSupported(string functionName)
		{
			return functionName == "antiAddictionQuery";
		}

		public void callFuncWithParam(string functionName, params AnySDKParam[] param)
		{
			if (functionName == "antiAddictionQuery")
				AnySDKListener.Answer(listener, UserActionResultCode.kAntiAddictionQuery, "{\"error_code\":0,\"content\":{\"ret\":[{\"qid\":\"guest\",\"status\":1}]}}");
			else
				Debug.Log("AnySDK stand-in: " + functionName + " is not supported");
		}

		public void login()
		{
			if (!UserPluginEnabled)
			{
				Debug.Log("AnySDK stand-in: no user plugin, login ignored");
				return;
			}
			AnySDKListener.Answer(listener, UserActionResultCode.kLoginSuccess, "guest");
		}
	}

	public class AnySDKIAP
	{
		static AnySDKIAP instance;
		static bool nextPaymentPaid;
		AnySDKListener listener;

		public static AnySDKIAP getInstance()
		{
			if (instance == null)
				instance = new AnySDKIAP();
			return instance;
		}

		// For tests only: the next payForProduct answers paid.
		public static void SetNextPaymentPaidForTest()
		{
			nextPaymentPaid = true;
		}

		public void setListener(MonoBehaviour target, string functionName)
		{
			listener = new AnySDKListener(target, functionName);
		}

		public List<string> getPluginId()
		{
			return new List<string> { "stand-in" };
		}

		public void resetPayState()
		{
		}

		public void payForProduct(Dictionary<string, string> info)
		{
			bool paid = nextPaymentPaid;
			nextPaymentPaid = false;
			Debug.Log("AnySDK stand-in: payForProduct " + JsonConvert.SerializeObject(info) + (paid ? " paid" : " not paid"));
			AnySDKListener.Answer(listener, paid ? PayResultCode.kPaySuccess : PayResultCode.kPayFail, paid ? "paid" : "not paid");
		}
	}

	public class AnySDKPush
	{
		static AnySDKPush instance;

		public static AnySDKPush getInstance()
		{
			if (instance == null)
				instance = new AnySDKPush();
			return instance;
		}

		public void setListener(MonoBehaviour target, string functionName)
		{
		}

		public void startPush()
		{
		}

		public void setAlias(string alias)
		{
		}

		public void setTags(List<string> tags)
		{
		}
	}

	public class AnySDKUtil
	{
		// The listener text is a JSON object; each value comes back as text (nested values as their JSON).
		public static Dictionary<string, string> stringToDictionary(string text)
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(text));
			reader.DateParseHandling = DateParseHandling.None;
			Dictionary<string, string> map = new Dictionary<string, string>();
			foreach (JProperty p in JObject.Load(reader).Properties())
				map[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
			return map;
		}
	}
}
