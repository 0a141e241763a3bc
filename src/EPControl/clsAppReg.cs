namespace EPControl
{
	/// <summary>
	/// Values of the current application (sPrjFile) under
	/// HKEY_CURRENT_USER\Software\EP\Apps\&lt;sPrjFile with '\', '/' and ':' as '_'&gt;\&lt;section&gt;.
	/// The file is taken when the object is made. monitor.exe finds the same key this way.
	/// </summary>
	public class clsAppReg : EPAppReg
	{
		public static string sPrjFile = "";
		public clsAppReg(string section)
			: base(@"Apps\" + sPrjFile.Replace('\\', '_').Replace('/', '_').Replace(':', '_') + @"\" + section)
		{
		}
	}
}
