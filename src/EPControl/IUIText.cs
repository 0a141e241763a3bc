namespace EPControl
{
	/// <summary>
	/// A table of UI texts with built-in defaults.
	/// </summary>
	public interface IUIText
	{
		IUIText[] GetAllUI();
	}
}
