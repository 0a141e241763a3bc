namespace EP
{
	public class clsDeltaReceiver
	{
		public static bool Debug;
		public clsDeltaSchedule Schedule = new clsDeltaSchedule();
		public bool IsParameterOK() { return false; }
		public bool CheckReceive(out int n, out string sErr) { n = 0; sErr = ""; return true; }
		public bool ProcessReleases(out int n, out string sErr) { n = 0; sErr = ""; return true; }
	}
}
