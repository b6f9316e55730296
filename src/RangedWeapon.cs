/// <summary>
/// A weapon that fires while its carrier's Animator has "KickHand" on.
/// </summary>
public class RangedWeapon : Weapon
{
}
