namespace EP
{
	public class clsScreenUpload
	{
		public int hWnd { get { return 0; } set { } }
		public int hWndScreen { get { return 0; } set { } }
		public bool Start { get { return false; } }
		public bool CrashDetect { get { return false; } }
		public int Interval { get { return 1; } }
		public string DevicesInfo { get { return ""; } set { } }
	}
}
