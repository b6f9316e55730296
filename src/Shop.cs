/// <summary>
/// Shop settings; created on first use, with the shop on.
/// </summary>
public class Shop
{
	public bool useShop = true;

	private static Shop instance;

	public static Shop Instance {
		get {
			if (instance == null)
				instance = new Shop ();
			return instance;
		}
	}
}
