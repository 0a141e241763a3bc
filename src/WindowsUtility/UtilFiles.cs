namespace WindowsUtility
{
	public static class UtilFiles
	{
		public static void RemoveReadOnly(string folder) { }
	}
}
