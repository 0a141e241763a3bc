using EPControl;

namespace EP
{
	/// <summary>
	/// The screen-upload and monitoring settings of the application (clsAppReg section
	/// "ScreenUpload"). Every instance reads and writes the same registry values, which
	/// monitor.exe shares: it writes its process id as hWnd.
	/// </summary>
	public class clsScreenUpload
	{
		private clsAppReg reg = new clsAppReg("ScreenUpload");

		/// <summary>The monitor's window (here its process id); 0 when none runs.</summary>
		public int hWnd
		{
			get { return reg.GetRegValueInt("hWnd"); }
			set { reg.SetRegValue("hWnd", value); }
		}
		/// <summary>EP's main window, for the monitor.</summary>
		public int hWndScreen
		{
			get { return reg.GetRegValueInt("hWndScreen"); }
			set { reg.SetRegValue("hWndScreen", value); }
		}
		/// <summary>Screen upload on.</summary>
		public bool Start
		{
			get { return reg.GetRegValueBool("Start"); }
			set { reg.SetRegValue("Start", value); }
		}
		public bool CrashDetect
		{
			get { return reg.GetRegValueBool("CrashDetect"); }
			set { reg.SetRegValue("CrashDetect", value); }
		}
		/// <summary>Minutes between device health reports; 1 when not set.</summary>
		public int Interval
		{
			get
			{
				int n = reg.GetRegValueInt("Interval");
				return n > 0 ? n : 1;
			}
			set { reg.SetRegValue("Interval", value); }
		}
		/// <summary>The last device health report, a line a device.</summary>
		public string DevicesInfo
		{
			get { return reg.GetRegValueString("DevicesInfo"); }
			set { reg.SetRegValue("DevicesInfo", value); }
		}
	}
}
