namespace EP
{
	public class EPStartup
	{
		public bool RunUpdate;
		public string UpdateCommand = "";
		public int UpdateHandle;
		public bool IsKiosk;
		public bool RunInstall;
		public string InstallDir = "";
		public bool PreProcess() { return !RunUpdate && !RunInstall; }
	}
}
