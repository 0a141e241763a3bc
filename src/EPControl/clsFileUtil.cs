namespace EPControl
{
	public static class clsFileUtil
	{
		/// <summary>
		/// The extension of the file name, without the dot, in lower case; "" when it has none.
		/// </summary>
		public static string GetFileExt(string path)
		{
			int i = path.LastIndexOf('.');
			if (i < 0 || i < path.LastIndexOfAny(new char[] { '\\', '/' }))
				return "";
			return path.Substring(i + 1).ToLower();
		}
	}
}
