namespace EPControl
{
	public static class clsFileUtil
	{
		public static string GetFileExt(string path) { return ""; }
	}
}
