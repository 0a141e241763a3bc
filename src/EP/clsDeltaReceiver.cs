using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Receives delta releases of the application. Its settings (registry, section "Delta"):
	/// "Folder", the release folder on the local network, and "Start", whether the schedule runs.
	/// A release folder holds files laid out as in the application's folder; the files of its
	/// "sys" sub-folder are meant for the program folder instead. Received files are kept in
	/// the "Received" folder beside the application.
	/// </summary>
	public class clsDeltaReceiver
	{
		public static bool Debug;
		/// <summary>The list of received system files still to be copied, or null.</summary>
		public static string sPendingSysFiles;
		private const string SysFolder = "sys";
		public clsDeltaSchedule Schedule = new clsDeltaSchedule();
		private string sFolder;
		public clsDeltaReceiver()
		{
			clsAppReg reg = new clsAppReg("Delta");
			sFolder = reg.GetRegValueString("Folder");
			Schedule.bStart = reg.GetRegValueBool("Start");
		}
		private static string ReceiveFolder
		{
			get { return Path.Combine(clsAppGlobals.sAppFolder, "Received"); }
		}
		public bool IsParameterOK()
		{
			return !string.IsNullOrEmpty(sFolder);
		}
		/// <summary>
		/// Copies the release files that are newer than their received copies into the receive
		/// folder; n is how many. An unreadable release folder gives n = -1.
		/// </summary>
		public bool CheckReceive(out int n, out string sErr)
		{
			n = 0;
			sErr = "";
			if (!IsParameterOK())
			{
				sErr = "No release folder is set";
				return false;
			}
			List<string> files;
			try
			{
				files = listFiles(sFolder);
			}
			catch (Exception e)
			{
				n = -1;
				sErr = "Cannot read the release folder " + sFolder + ". " + e.Message;
				return false;
			}
			try
			{
				foreach (string rel in files)
				{
					if (copyNewer(Path.Combine(sFolder, rel), Path.Combine(ReceiveFolder, rel)))
					{
						n++;
						if (Debug)
							WindowsUtility.WinUtil.WriteLog("delta received: " + rel);
					}
				}
			}
			catch (Exception e)
			{
				sErr = e.Message;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Copies the received files that are newer than the application's over them; n is how
		/// many. Received files of the "sys" folder newer than the program's are written to a
		/// list file, which is handed to clsAppGlobals.OnCopySysFiles, or kept in
		/// sPendingSysFiles until the main window can take it (while /U applies the releases).
		/// </summary>
		public bool ProcessReleases(out int n, out string sErr)
		{
			n = 0;
			sErr = "";
			try
			{
				if (!Directory.Exists(ReceiveFolder))
					return true;
				List<string> sys = new List<string>();
				foreach (string rel in listFiles(ReceiveFolder))
				{
					string src = Path.Combine(ReceiveFolder, rel);
					if (rel.StartsWith(SysFolder + Path.DirectorySeparatorChar))
					{
						string dest = Path.Combine(Application.StartupPath, rel.Substring(SysFolder.Length + 1));
						if (isNewer(src, dest))
							sys.Add(src + "|" + dest);
					}
					else if (copyNewer(src, Path.Combine(clsAppGlobals.sAppFolder, rel)))
					{
						n++;
					}
				}
				if (sys.Count > 0)
				{
					string sList = Path.Combine(clsAppGlobals.sAppFolder, "sysfiles.txt");
					File.WriteAllLines(sList, sys.ToArray());
					if (clsAppGlobals.OnCopySysFiles != null)
						clsAppGlobals.OnCopySysFiles(sList);
					else
						sPendingSysFiles = sList;
					n += sys.Count;
				}
			}
			catch (Exception e)
			{
				sErr = e.Message;
				return false;
			}
			return true;
		}
		/// <summary>
		/// Copies each file of the list (lines "received file|program file") into the program
		/// folder, then deletes the list.
		/// </summary>
		public static void CopySysFiles(string sListFile)
		{
			foreach (string line in File.ReadAllLines(sListFile))
			{
				string[] ss = line.Split('|');
				if (ss.Length == 2)
					copyNewer(ss[0], ss[1]);
			}
			File.Delete(sListFile);
		}
		/// <summary>
		/// The files under the folder, as paths relative to it.
		/// </summary>
		private static List<string> listFiles(string sDir)
		{
			List<string> v = new List<string>();
			string root = Path.GetFullPath(sDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
				v.Add(f.Substring(root.Length));
			return v;
		}
		private static bool isNewer(string src, string dest)
		{
			return !File.Exists(dest) || (File.GetLastWriteTimeUtc(src) - File.GetLastWriteTimeUtc(dest)).TotalSeconds >= 1;
		}
		/// <summary>
		/// Copies the file when it is newer than the target, keeping its time; true when copied.
		/// </summary>
		private static bool copyNewer(string src, string dest)
		{
			if (!isNewer(src, dest))
				return false;
			Directory.CreateDirectory(Path.GetDirectoryName(dest));
			if (File.Exists(dest))
				File.SetAttributes(dest, FileAttributes.Normal);
			File.Copy(src, dest, true);
			File.SetLastWriteTimeUtc(dest, File.GetLastWriteTimeUtc(src));
			return true;
		}
	}
}
