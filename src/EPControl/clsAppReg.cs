namespace EPControl
{
	public class clsAppReg
	{
		public static string sPrjFile = "";
		public clsAppReg(string section) { }
		public bool GetRegValueBool(string name) { return false; }
	}
}
