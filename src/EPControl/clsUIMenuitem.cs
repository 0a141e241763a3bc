/*
 * Declares the class clsUIMenuitem, which has no fields or methods.
 */
namespace EPControl
{
	public class clsUIMenuitem
	{
	}
}
