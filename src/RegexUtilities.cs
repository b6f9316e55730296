using System.Text.RegularExpressions;

/// <summary>
/// E-mail check of the sign-in panel: one '@', no spaces, and a dotted domain after it.
/// </summary>
public class RegexUtilities
{
	public bool IsValidEmail (string strIn)
	{
		return strIn != null && Regex.IsMatch (strIn, @"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$");
	}
}
