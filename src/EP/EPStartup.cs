using System;
using System.IO;
using System.Windows.Forms;
using EPControl;
using WindowsUtility;

namespace EP
{
	/// <summary>
	/// What the command line asks before the application starts: /U applies the received
	/// update, /C installs a release.
	/// </summary>
	public class EPStartup
	{
		public bool RunUpdate;
		public string UpdateCommand = "";
		public int UpdateHandle;
		public bool IsKiosk;
		public bool RunInstall;
		public string InstallDir = "";
		/// <summary>
		/// False when the application must not start.
		/// </summary>
		public bool PreProcess()
		{
			if (RunInstall)
			{
				install();
				return false;
			}
			if (RunUpdate)
			{
				clsDeltaReturn ret = new clsDeltaReturn();
				dlgAutoTask dlg = new dlgAutoTask();
				dlg.Start("Applying the update ...", new fpAutoTask(frmMain.applyDelta), ret, null);
				dlg.Dispose();
				if (string.IsNullOrEmpty(ret.sErr))
					WinUtil.WriteLog("delta update applied: " + ret.nCount.ToString() + " file(s)");
				else
					WinUtil.WriteLog("delta update failed. " + ret.sErr);
			}
			return true;
		}
		/// <summary>
		/// Copies the application folder (InstallDir, or each of its sub-folders that holds an
		/// .ezp file) into the program's Apps folder, associates .ezp files with the program and
		/// reports the result.
		/// </summary>
		private void install()
		{
			string sErr = "";
			string sMsg = "";
			string sDir = InstallDir.Replace("\"", "").TrimEnd('/', '\\');
			try
			{
				if (!Directory.Exists(sDir))
					throw new Exception("Folder not found: " + sDir);
				string[] apps = Directory.GetFiles(sDir, "*.ezp").Length > 0 ? new string[] { sDir } : Directory.GetDirectories(sDir);
				foreach (string app in apps)
				{
					if (Directory.GetFiles(app, "*.ezp").Length == 0)
						continue;
					string sDest = Path.Combine(Path.Combine(Application.StartupPath, "Apps"), Path.GetFileName(app));
					if (!WinUtil.XCopy(app, sDest, out sErr))
						throw new Exception(sErr);
					sMsg += "\r\n" + sDest;
				}
				if (sMsg.Length == 0)
					throw new Exception("No application (.ezp file) found in " + sDir);
				WinUtil.FileAssociate(".ezp", "Limnor file", Application.ExecutablePath, "Limnor");
				clsAppGlobals.MsgBox(null, "Installed:" + sMsg, "Install", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception e)
			{
				clsAppGlobals.MsgBox(null, "Install failed. " + e.Message, "Install", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
