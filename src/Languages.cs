/// <summary>
/// Picks the texts' language; only English ships, in Resources/Localization.txt.
/// </summary>
public static class Languages
{
	public static void Init ()
	{
		XLocalization.Load ("Localization");
	}
}
