/// <summary>
/// What the player did in this run of the game.
/// </summary>
public static class UserProfile
{
	public static bool RewardedVideoShowed;
}
