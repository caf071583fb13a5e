/// <summary>
/// Base of the menu widgets (drawers) of the app.
/// </summary>
public class AppMenuWidget : WindowBase
{
	/// <summary>
	/// 表示
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
