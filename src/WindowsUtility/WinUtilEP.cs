using System;

namespace WindowsUtility
{
	public class WinUtilEP
	{
		public WinUtilEP(string subKey) { }
		public static void SetBaseRegValue(string name, string value) { }
		public DateTime GetRegValueDateTime(string name) { return DateTime.MinValue; }
		public void SetRegValue(string name, DateTime value) { }
	}
}
