/// <summary>
/// How a notification is shown: the Resources prefab of its view.
/// </summary>
public class UINotificationParameters
{
	public static readonly UINotificationParameters TopSmall = new UINotificationParameters ("UINotification");

	public readonly string view;

	public UINotificationParameters (string view)
	{
		this.view = view;
	}
}
