/*
 * Lets a type hand out its user-interface texts as IUIText objects.
 */
namespace EPControl
{
	public interface IUIResource
	{
		IUIText[] GetUITexts();
	}
}
