using System;
using System.Windows.Forms;

namespace WindowsUtility
{
	/// <summary>
	/// While kiosk mode is on, closes every window titled "Task Manager" once a second (one a tick).
	/// </summary>
	public class TaskMgrMonitor
	{
		private Timer timer;
		public void Start()
		{
			if (timer == null)
			{
				timer = new Timer();
				timer.Interval = 1000;
				timer.Tick += new EventHandler(onTick);
			}
			timer.Enabled = true;
		}
		public void Stop()
		{
			if (timer != null)
			{
				timer.Enabled = false;
				timer.Dispose();
				timer = null;
			}
		}
		private void onTick(object sender, EventArgs e)
		{
			IntPtr hwnd = WinUtil.FindWindow(null, "Task Manager");
			if (hwnd != IntPtr.Zero)
				WinUtil.SendMessage(hwnd, WinUtil.WM_CLOSE, 0, 0);
		}
	}
}
