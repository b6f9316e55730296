using UnityEngine;

/// <summary>
/// The player's gold, XP and level, read from and written to PlayerPrefs on every call. One level per
/// 1000 XP, counted from 0.
/// </summary>
public static class AchievementsManager
{
	private const int xpPerLevel = 1000;

	public static event System.Action<int> OnLevelUp;

	public static int CurrentGold
	{
		get { return PlayerPrefs.GetInt ("Gold"); }
	}

	public static int CurrentXP
	{
		get { return PlayerPrefs.GetInt ("XP"); }
	}

	public static int CurrentLvl
	{
		get { return CurrentXP / xpPerLevel; }
	}

	/// <summary>
	/// A negative count takes gold away.
	/// </summary>
	public static void AddGold (int count)
	{
		PlayerPrefs.SetInt ("Gold", CurrentGold + count);
	}

	public static void RemoveGold (int count)
	{
		AddGold (-count);
	}

	/// <summary>
	/// OnLevelUp is raised once for each level reached, e.g. 0 to 2 raises it for 1 and 2.
	/// </summary>
	public static void AddXP (int count)
	{
		int lastLvl = CurrentLvl;
		PlayerPrefs.SetInt ("XP", CurrentXP + count);

		for (int lvl = lastLvl + 1; lvl <= CurrentLvl; lvl++)
			if (OnLevelUp != null)
				OnLevelUp (lvl);
	}
}
