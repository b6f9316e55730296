/*
 * Wraps Unity Analytics. Each public method builds a dictionary of named values and hands it, with
 * a fixed event name, to Analytics.CustomEvent through Send.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// One analytics event per game action, sent with its values.
/// </summary>
public static class MediatorUnityAnalytics
{
	/// <summary>
	/// The single point where events leave. Each event name equals its method's name, but it is the
	/// string that is recorded, so renaming a method leaves the data unchanged while editing a
	/// string splits it.
	/// </summary>
	static void Send (string eventName, Dictionary<string, object> values)
	{
		Analytics.CustomEvent (eventName, values);
	}

	public static void ClickButton (string button)
	{
		Send ("ClickButton", new Dictionary<string, object> { { "button", button } });
	}

	public static void LoadGameScene (int level, int gold)
	{
		// Both ints are boxed into the object-valued dictionary under the keys level and gold.
		Send ("LoadGameScene", new Dictionary<string, object> { { "level", level }, { "gold", gold } });
	}

	public static void PlayerDied (int level)
	{
		Send ("PlayerDied", new Dictionary<string, object> { { "level", level } });
	}

	public static void LevelUp (int level)
	{
		Send ("LevelUp", new Dictionary<string, object> { { "level", level } });
	}

	public static void OpenCasino (int level, int gold)
	{
		Send ("OpenCasino", new Dictionary<string, object> { { "level", level }, { "gold", gold } });
	}

	public static void CasinoStartSpinButton (int gold)
	{
		Send ("CasinoStartSpinButton", new Dictionary<string, object> { { "gold", gold } });
	}

	public static void CasinoWonMoney (int count)
	{
		Send ("CasinoWonMoney", new Dictionary<string, object> { { "count", count } });
	}

	public static void CasinoLostMoney (int count)
	{
		Send ("CasinoLostMoney", new Dictionary<string, object> { { "count", count } });
	}

	public static void CasinoRewardedVideo ()
	{
		// An event with no values: only the fact that it happened is recorded.
		Send ("CasinoRewardedVideo", new Dictionary<string, object> ());
	}

	public static void OpenHotdog (int health, int stamina)
	{
		Send ("OpenHotdog", new Dictionary<string, object> { { "health", health }, { "stamina", stamina } });
	}

	public static void OpenIcecream (int health, int stamina)
	{
		Send ("OpenIcecream", new Dictionary<string, object> { { "health", health }, { "stamina", stamina } });
	}

	public static void BuyItem (string item)
	{
		Send ("BuyItem", new Dictionary<string, object> { { "item", item } });
	}
}
