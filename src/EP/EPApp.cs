using System.Windows.Forms;
using EPControl;
using WindowsUtility;

namespace EP
{
	/// <summary>
	/// Starts EP: the splash, the licence state, the main window, the application file, run mode
	/// and the first page.
	/// </summary>
	public class EPApp : ApplicationContext
	{
		private string sSplash;
		private string sUpdateFile;
		/// <summary>
		/// updateFile: the list of system files (Main's /u) to copy before the application opens.
		/// </summary>
		public EPApp(string splashFile, string updateFile)
		{
			sSplash = splashFile;
			sUpdateFile = updateFile;
		}
		public bool Start()
		{
			frmSplash splash = new frmSplash(sSplash);
			splash.sUpdateFile = sUpdateFile;
			if (sUpdateFile.Length > 0)
				clsDeltaReceiver.CopySysFiles(sUpdateFile);
			splash.Show();
			Application.DoEvents();
			frmMain.objWin = new WinUtil();
			frmMain.resetX();
			frmMain frm = new frmMain();
			frmMain.objMainForm = frm;
			MainForm = frm;
			frm.objSplash = splash;
			bool bOk = frm.StartEPApp(false);
			if (bOk && clsDeltaReceiver.sPendingSysFiles != null)
			{
				// a new instance copies the received system files (frmMain restarts EP and ends)
				clsAppGlobals.OnCopySysFiles(clsDeltaReceiver.sPendingSysFiles);
				bOk = !frmMain.bExiting;
			}
			if (bOk)
			{
				frm.SetDesignMode(true);
				frm.FirstShow();
			}
			splash.bClosing = true;
			splash.Close();
			return bOk;
		}
	}
}
