// Stands in for the TalkingData game analytics SDK (TDGA*, TalkingDataGA): each call logs one line, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class TDGAAccount
{
	string accountId;

	/// <summary>
	/// Registers nothing: each call makes a new object that holds the id only for its log lines,
	/// where the real SDK sends the account to its service.
	/// </summary>
	public static TDGAAccount SetAccount(string accountId)
	{
		TalkingDataGA.Log("SetAccount " + accountId);
		TDGAAccount account = new TDGAAccount();
		account.accountId = accountId;
		return account;
	}

	public void SetAccountName(string accountName) { TalkingDataGA.Log(accountId + " SetAccountName " + accountName); }
	public void SetLevel(int level) { TalkingDataGA.Log(accountId + " SetLevel " + level); }
	public void SetGameServer(string gameServer) { TalkingDataGA.Log(accountId + " SetGameServer " + gameServer); }
}

public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
		TalkingDataGA.Log("OnPurchase " + item + " x" + itemNumber + " for " + priceInVirtualCurrency);
	}
}

public static class TDGAMission
{
	public static void OnBegin(string missionId) { TalkingDataGA.Log("Mission OnBegin " + missionId); }
	public static void OnCompleted(string missionId) { TalkingDataGA.Log("Mission OnCompleted " + missionId); }
}

public static class TDGAVirtualCurrency
{
	public static void OnReward(double amount, string reason) { TalkingDataGA.Log("OnReward " + amount + " " + reason); }
}

public static class TalkingDataGA
{
	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
		string text = "OnEvent " + actionId;
		if (parameters != null)
			foreach (KeyValuePair<string, object> kv in parameters)
				text += " " + kv.Key + "=" + kv.Value;
		Log(text);
	}

	internal static void Log(string text)
	{
		Debug.Log("[TalkingData, not sent] " + text);
	}
}
