/*
 * A static class exposing one shared dlgLoadTypeFailed field and a parameterless AddTypes method.
 */
namespace EPControl
{
	public static class clsToolList
	{
		public static dlgLoadTypeFailed dlgReport;
		public static void AddTypes()
		{
		}
	}
}
