namespace EPControl
{
	/// <summary>
	/// The UI texts of method parameters (none are defined by this program).
	/// </summary>
	public class clsUIMethodParam : IUIText
	{
		public IUIText[] GetAllUI()
		{
			return new IUIText[0];
		}
	}
}
