using System.Windows.Forms;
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
		public EPApp(string splashFile)
		{
			sSplash = splashFile;
		}
		public bool Start()
		{
			frmSplash splash = new frmSplash(sSplash);
			splash.Show();
			Application.DoEvents();
			frmMain.objWin = new WinUtil();
			frmMain.resetX();
			frmMain frm = new frmMain();
			frmMain.objMainForm = frm;
			MainForm = frm;
			frm.objSplash = splash;
			bool bOk = frm.StartEPApp(false);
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
