// Stand-in for KPlatformNew (the author's phone platform services): offline; achievements are recorded and printed, no video ad is ever available and billing never answers paid.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Weltavex.Tests")]

public static class KPlatformNew
{
	public enum AchievementEnum
	{
		Void,
		Tunnel,
		DeepSea,
		Peace,
		Curtain
	}

	const int SuccessCode = 0;
	const int UnpaidCode = 1;
	const int NoAdCode = 32;

	static Dictionary<AchievementEnum, int> _Steps = new Dictionary<AchievementEnum, int>();
	static HashSet<AchievementEnum> _Revealed = new HashSet<AchievementEnum>();

	// Set by the tests' own code only (internal): nothing in the game can buy for itself
	internal static bool TestBillingPaid;

	public static bool LoginFlag { get; private set; }

	public static void CompleteAchievement(AchievementEnum achievement, int step = 1)
	{
		int steps;
		_Steps.TryGetValue(achievement, out steps);
		_Steps[achievement] = steps + step;
		Debug.Log("Achievement " + achievement + ": " + _Steps[achievement] + " steps");
	}

	public static void RevealAchievement(AchievementEnum achievement)
	{
		_Revealed.Add(achievement);
		Debug.Log("Achievement " + achievement + " revealed");
	}

	public static void ShowAchievements()
	{
		foreach (AchievementEnum achievement in Enum.GetValues(typeof(AchievementEnum)))
		{
			int steps;
			_Steps.TryGetValue(achievement, out steps);
			Debug.Log("Achievement " + achievement + ": " + steps + " steps" + (_Revealed.Contains(achievement) ? ", revealed" : ""));
		}
	}

	public static void Login(Action<int, object> callback)
	{
		LoginFlag = true;
		Debug.Log("Signed in");
		if (callback != null)
		{
			callback(SuccessCode, null);
		}
	}

	public static void VideoAD(Action<int, object> callback)
	{
		Debug.Log("Video ad: no ad available");
		callback(NoAdCode, null);
	}

	public static void PurchaseWX(string productId, Action<int, object> callback)
	{
		callback(BillingCode(), productId);
	}

	public static void PurchaseZFB(string productId, Action<int, object> callback)
	{
		callback(BillingCode(), productId);
	}

	public static void RestoreProducts(Action<int, object> callback)
	{
		callback(BillingCode(), null);
	}

	public static void Toast(string message)
	{
		Debug.Log("Toast: " + message);
	}

	static int BillingCode()
	{
		return TestBillingPaid ? SuccessCode : UnpaidCode;
	}
}
