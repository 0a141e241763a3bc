namespace EPControl
{
	public static class clsUtil
	{
		public static string PopUnderscore(ref string s) { return ""; }
	}
}
