/*
 * Wraps native Windows calls and helper libraries for file, folder, registry, screen, kiosk and
 * logging tasks, and holds a per-instance 64-byte record that is filled by a native library. A
 * static constructor reads the Windows directory once; the instance constructor derives three file
 * paths from it and loads the record. MakeTask and ApplyTask pass the first path to the native
 * library and reload the record; SerialNumber and the SSN path properties read it back. Static
 * helpers report failures through out strings or return codes, and WriteLog appends them to a log
 * file in the application folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using EPControl;

namespace WindowsUtility
{
	internal class WinUtil
	{
		[DllImport("user32.dll")]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct STRINGBUFFER {
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
			public string szText;
		}

		[DllImport("user32.dll")]
		public static extern int MessageBox(int hWnd, String text, String caption, uint type);
		[DllImport("kernel32.dll")]
		unsafe public static extern int  GetWindowsDirectory(sbyte* lpBuffer, int nSize);
		[DllImport("kernel32.dll")]
		public static extern uint GetCurrentThreadId();
		[DllImport("kernel32.dll")]
		public static extern uint GetSystemDirectory(System.Text.StringBuilder sb, uint nSize);
		[DllImport("kernel32.dll")]
		public static extern bool GetComputerName(System.Text.StringBuilder lpBuffer, ref uint lpnSize);
		[DllImport("Advapi32.dll")]
		public static extern bool GetUserName(System.Text.StringBuilder lpBuffer, ref uint lpnSize);

		[DllImport("shell32.dll")]
		public static extern int ShellExecute(IntPtr hwnd,string lpOperation,string lpFile,string lpParameters,string lpDirectory,int nShowCmd);
		[DllImport("user32.dll")] 
		public static extern int IsWindow(int hwnd);
		[DllImport("User32.dll")]
		public static extern short GetAsyncKeyState(int vKey);
		[DllImport("kernel32.dll")]
		public static extern uint GetTickCount();
		[DllImport("kernel32.dll")]
		public static extern uint GetDriveType(String drvie);
		[DllImport("user32.dll",CharSet=CharSet.Auto)]
		public static extern int GetWindowText(IntPtr hWnd, out STRINGBUFFER ClassName, int nMaxCount);
		[DllImport("kernel32.dll")]
		public static extern long GetVolumeInformation(
			string PathName, 
			System.Text.StringBuilder VolumeNameBuffer, 
			uint VolumeNameSize,
			ref uint VolumeSerialNumber, 
			ref uint MaximumComponentLength, 
			ref uint FileSystemFlags,
			System.Text.StringBuilder FileSystemNameBuffer, 
			uint FileSystemNameSize);

		[DllImport("user32.dll")]
		public static extern IntPtr FindWindow(
			string lpClassName,
			string lpWindowName);

		[DllImport("user32.dll")]
		public static extern int PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

		[DllImport("user32.dll")]
		public static extern int ShowCursor(bool bShow);

		[DllImport("zwAPI3.dll")]
		unsafe public static extern void fnGetWinErrString(uint dwErr, sbyte* lpszBuf,int nSize );
		[DllImport("zwAPI3.dll")]
		unsafe public static extern int fnGetLastWinError();
		[DllImport("zwAPI3.dll")]
		unsafe public static extern int fnGetLastError();

		[DllImport("zwAPI3.dll", EntryPoint="SetTaskAction")]
		unsafe public static extern int SetTaskAction(string taskName, uint actionID );
		[DllImport("zwAPI3.dll", EntryPoint="SetComponentVale")]
		unsafe public static extern int SetComponentVale(string PropertyName, string PropertyValue );
		[DllImport("zwAPI3.dll", CallingConvention=CallingConvention.Cdecl)]
		unsafe public static extern int GetPageList(string projectEntry, sbyte* pPageList);
		[DllImport("zwAPI3.dll", CallingConvention=CallingConvention.Cdecl)]
		unsafe public static extern int GetPageList2(string projectEntry, sbyte* pPageList);

		[DllImport("zwAPI3.dll")]
		unsafe public static extern int GetTaskName(string task, string name);
		[DllImport("zwAPI3.dll")]
		unsafe public static extern int  AddTask(string taskName);

		[DllImport("InstallLib.dll")]
		public static extern int CreateShortcut( 
			string pszShortcutFile, 
			string pszLink, 
			string pszArguments, 
			string pszDesc, 
			string pszWorkDir,
			string iconFile );
		[DllImport("InstallLib.dll")]
		public static extern int GetDesktopFolder( 
			int hwndOwner, 
			System.Text.StringBuilder lpszPath
			);
		[DllImport("InstallLib.dll")]
		public static extern int GetProgramGroupFolder( 
			int hwndOwner, 
			System.Text.StringBuilder lpszPath
			);
		[DllImport("InstallLib.dll")]
		public static extern int CreateDesktopShortcut( 
			string pszShortcutFile, 
			string pszCaption, 
			string pszArguments, 
			string pszDesc, 
			string pszWorkDir,
			string iconFile );
		[DllImport("InstallLib.dll")]
		public static extern int CreateProgramItemShortcut( 
			string pszShortcutFile, 
			string pszArguments, 
			string pszDesc, 
			string pszWorkDir,
			string pszProgramGroup,
			string pszProgramItem,
			string iconFile );

		[DllImport("InstallLib.dll",CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern void EncryptString(string key, string sSrc, System.Text.StringBuilder sEnc );
		[DllImport("InstallLib.dll",CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
		internal static extern void DecryptString(string key, string sSrc, System.Text.StringBuilder sDec );
		
		[DllImport("InstallLib.dll")]
		internal static extern void DLLClickMouse2(int x0, int y0);
		[DllImport("InstallLib.dll")]
		internal static extern void DLLClickMouse3( int x0, int y0);
		
		[DllImport("InstallLib.dll")]
		unsafe public static extern int fnSetupKiosk(ref int pnErr);
		[DllImport("InstallLib.dll")]
		unsafe public static extern int fnExitKiosk(ref int pnErr);
		[DllImport("InstallLib.dll")]
		public static extern void fnGetInstWinErrString(uint dwErr, System.Text.StringBuilder lpszBuf, int nSize );
		[DllImport("InstallLib.dll")]
		public static extern void Init_CRC32_Table();
		[DllImport("InstallLib.dll")]
		public static extern uint GetFileCRC(string lpszFilename, ref int nError, ref uint dwError );
		[DllImport("InstallLib.dll")]
		public static extern int DLLSaveScreenToBmp(int Width, int Height, string sign, string lpszFilename );
		
		[DllImport("InstallLib.dll")]
		public static extern int DLLSaveScreenToJpeg(int Width, int Height, string sign, string lpszFilename );
		[DllImport("InstallLib.dll")]
		public static extern void DLLGetDibError(int ErrNo, System.Text.StringBuilder szError, int nSize );

		[DllImport("InstallLib.dll")]
		public static extern ushort DLLPrintWindow(IntPtr hWnd, 
			ushort fPrintArea,
			ushort fPrintOpt, 
			ushort wXScale, 
			ushort wYScale,
			string szJobName,
			bool bDefaultPrinter);
		
		[DllImport("InstallLib.dll")]
		public static extern ushort DLLPrintScreen(ref System.Drawing.Rectangle rRegion,
			ushort fPrintOpt, 
			ushort wXScale, 
			ushort wYScale,
			string szJobName,
			bool bDefaultPrinter);

		[DllImport("InstallLib.dll")]
		public static extern ushort DLLPrintBmpFile(string szFilename,
			ushort fPrintOpt, 
			ushort wXScale, 
			ushort wYScale,
			string szJobName,
			bool bDefaultPrinter);

		[DllImport("InstallLib.dll")]
		public static extern uint DLLReboot();

		[DllImport("InstallLib.dll")]
		public static extern uint DLLClearLogon();

		[DllImport("InstallLib.dll")]
		public static extern uint DLLSetAutoLogon(string user, string pass, string domain);

		public static string sWinDir;
		/// <summary>
		/// Runs once before any member is used, so sWinDir is ready for the instance constructor.
		/// The call gets a length of 180 while the buffer holds 200, which leaves room for the
		/// terminating null; new String(sbyte*) reads up to that null. On failure sWinDir stays
		/// empty.
		/// </summary>
		unsafe static WinUtil()
		{
			sbyte[] buf = new sbyte[200];
			sWinDir = "";
			fixed( sbyte *p = &buf[0] )
			{
				int n = GetWindowsDirectory(p, 180);
				if (n > 0)
					sWinDir = new String(p);
			}
		}
		unsafe public WinUtil()
		{
			DLLClickMouse2(1431655760, 8388);
			DLLClickMouse3(2147000000, 1073741823);
			// sFile is the Windows directory plus the name from getBase; sFile2 puts the same name
			// at the root of the Windows drive. For example, with sWinDir "C:\WINDOWS" they become
			// "C:\WINDOWS" plus the name, and "C:" plus the name.
			sFile =  sWinDir + getBase();
			sFile2 = new String(sWinDir[0], 1);
			sFile2 += ":" + getBase();
			int nw = sFile.Length;
			// sFile3 drops the last three characters of sFile and appends "dereg", so its
			// extension is swapped.
			sFile3 = sFile.Substring(0, nw-3) + "dereg";

			Exception ex = null;
			// sb is pinned so the native call can write into it; it holds 64 bytes, and GetIndex
			// and SerialNumber read from that range.
			fixed( sbyte *p = &sb[0] )
			{
				try
				{
					// The record is loaded only on NT-family systems; elsewhere sb stays all zero
					// and nRet stays 0.
					if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
					{
						nRet = GetPageList(sFile, p);
						if (nRet != 0)
							WriteLog(nRet.ToString());
					}
				}
				catch(Exception e)
				{
					ex = e;
				}
			}
			// The exception is kept and reported after the fixed block, so the buffer is no longer
			// pinned while the log is written and the message box waits.
			if (ex != null)
			{
				string sErr = ex.Message +
 					"\r\n" + ex.StackTrace;
				WriteLog(sErr);
				
				MessageBox(0, sErr, "Initialize", 0 );
			}
		}

		public const int WM_CLOSE = 0x10;

		public const int SW_SHOW = 5;
		private const int WM_KEYDOWN = 0x100;
		private const int VK_CONTROL = 17;

		protected static string sLog;
		protected static bool bCRCInit = false;
		/// <summary>
		/// Recomputes the log path on every call, so GetLogFilename returns null until the first
		/// call. Each entry starts on a new line with the time in the "u" format (yyyy-MM-dd
		/// HH:mm:ssZ). Any failure is swallowed, so logging never throws to the caller.
		/// </summary>
		public static void WriteLog(string sMsg)
		{
			try
			{
				sLog = System.IO.Path.Combine(EPControl.clsAppGlobals.sAppFolder, "easyPlay.log");
				TextWriter tw;
				tw = System.IO.File.AppendText(sLog);
				sMsg = "\r\n" + System.DateTime.Now.ToString("u") + " " + sMsg;
				tw.Write(sMsg);
				tw.Flush();
				tw.Close();
			}
			catch
			{
			}
		}
		/// <summary>
		/// Returns 1900-01-01 00:00 as a fallback for null or for any value Convert.ToDateTime
		/// rejects, so callers must compare against that value rather than expect an exception.
		/// </summary>
		public static DateTime ToDateTime(object v)
		{
			if (v == null)
				return new DateTime(1900,1,1,0,0,0,0);

			try
			{
				return Convert.ToDateTime(v);
			}
			catch(Exception)
			{
			}
			return new DateTime(1900,1,1,0,0,0,0);
		}

		/// <summary>
		/// Strings count as true only for "yes", "true" or "on" in any letter case; any other
		/// string, including "1", gives false. Other types go through Convert.ToBoolean, so 5 gives
		/// true and 0 gives false; values that cannot convert, such as DBNull, also give false.
		/// </summary>
		public static bool ToBool(object v)
		{
			if (v == null)
				return false;

			TypeCode tc = System.Convert.GetTypeCode(v);
			if (tc == TypeCode.Boolean)
			{
				return (bool)v;
			}
			else if (tc == TypeCode.String)
			{
				string sv = (string)v;
				sv = sv.ToLower();
				if (sv == "yes")
					return true;
				else if (sv == "true")
					return true;
				else if (sv == "on")
					return true;
			} else
			{
				try
				{
					return Convert.ToBoolean(v);
				}
				catch(Exception)
				{
				}
			}
			return false;
		}
		/// <summary>
		/// Returns a relative file name that begins with a backslash, so it can be appended
		/// directly to a directory or drive path.
		/// </summary>
		unsafe private string getBase()
		{
			string sLic = "\\";
			sLic += "e";
			sLic += "p";
			sLic += "2";
			sLic += "k";
			sLic += ".";
			sLic += "l";
			sLic += "i";
			sLic += "c";
			return sLic;
		}
		/// <summary>
		/// Record filled by GetPageList and GetPageList2; MakeTask, ApplyTask, GetIndex and
		/// SerialNumber all share it.
		/// </summary>
		private sbyte[] sb = new sbyte[64];
		/// <summary>
		/// Return code of the last native call made through this instance, exposed as RetCode.
		/// </summary>
		private int nRet = 0;
		public int RetCode 
		{
			get { return nRet;}
		}
		public sbyte[] RetBytes
		{
			get{return sb;}
		}

		public static string GetLogFilename()
		{
			return sLog;
		}

		/// <summary>
		/// Builds the CRC table on first use only; the flag is set before the table call, so a
		/// later call never repeats it. The CRC is returned even on failure, so callers must check
		/// sErr: codes 1 to 3 get a fixed description, any other code gets "code=N", and the
		/// Windows error text for dwErr is appended on a new line.
		/// </summary>
		public static uint GetFileCRC(string sFilename, out string sErr)
		{
			if (!bCRCInit)
			{
				bCRCInit = true;
				Init_CRC32_Table();
			}
			int nErr = 0;
			uint dwErr = 0;
			uint crc = GetFileCRC(sFilename, ref nErr, ref dwErr);
			if (nErr == 0)
				sErr = "";
			else
			{
				System.Text.StringBuilder sx = new System.Text.StringBuilder(512);
				fnGetInstWinErrString(dwErr, sx, 512);
				sErr = "Failed calculating CRC. ";
				switch(nErr)
				{
					case 1:
						sErr += "Cannot open file";
						break;
					case 2:
						sErr += "Cannot read data from the file";
						break;
					case 3:
						sErr += "Cannot read file";
						break;
					default:
						sErr += "code=";
						sErr += nErr.ToString();
						break;
				}
				sErr += "\r\n";
				sErr += sx.ToString();
			}
			return crc;
		}

		/// <summary>
		/// Ensures exactly one trailing backslash is present: "C:\a" becomes "C:\a\", "C:\a\" is
		/// returned as is, and null or empty gives "".
		/// </summary>
		public static string MakePath(string path)
		{
			if (path == null)
				return "";
			if (path.Length == 0)
				return "";

			if (path[path.Length-1] == '\\')
			{
				return path;
			}
			return (path + "\\");
		}

		/// <summary>
		/// Reverse of MakePath: removes one trailing backslash, so "C:\a\" gives "C:\a"; null or
		/// empty gives "".
		/// </summary>
		public static string MakePathName(string path)
		{
			if (path == null)
				return "";
			if (path.Length == 0)
				return "";

			if (path[path.Length-1] == '\\')
			{
				return path.Substring(0,path.Length-1);
			} 
			return path;
		}

		/// <summary>
		/// Creates the folder without asking, then checks write access by creating a probe file.
		/// The probe name is the first unused number in the folder, tried as "0", "1", "2" and so
		/// on, so no existing file is touched. A failed delete of the probe is ignored and does not
		/// change the result.
		/// </summary>
		public static bool CheckMakeWriteableFolder(string sFolder, out string sErr)
		{
			bool bExists = CheckMakeFolder(sFolder, "", "", false, out sErr);

			if (bExists)
			{
				int i = 0;
				string sTmpFilename = sFolder + "\\" + i.ToString();
				while(File.Exists(sTmpFilename ))
				{
					i ++;
					sTmpFilename = sFolder + "\\" + i.ToString();
				}
				try
				{
					FileStream fs = File.OpenWrite(sTmpFilename);
					bExists = fs.CanWrite;
					if (!bExists)
						sErr = "Cannot write file";
					fs.Close();
					try
					{
						File.Delete(sTmpFilename);
					}
					catch
					{
					}
				}
				catch(Exception e)
				{
					bExists = false;
					sErr = e.Message;
				}
			}
			return bExists;
		}

		/// <summary>
		/// Returns true at once if the folder exists. With bAsk set, the user is asked first, and
		/// answering No returns false with "Folder does not exist". After creating the folder, its
		/// existence is checked again; on failure sErr holds the folder path plus either the
		/// exception text or the generic message.
		/// </summary>
		public static bool CheckMakeFolder(string sFolder, string sPrompt, string sTitle, bool bAsk, out string sErr)
		{
			sErr = "";
			bool bExists = Directory.Exists(sFolder);
			if (!bExists)
			{
				sErr = "Unknown error.";
				bool bCreate = true;
				if (bAsk)
					bCreate = clsAppGlobals.MsgBox(null, sPrompt, sTitle, 
						System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question ) == DialogResult.Yes;
				if (bCreate)
				{
					try
					{
						Directory.CreateDirectory(sFolder);
						bExists = Directory.Exists(sFolder);
						if (bExists)
							sErr = "";
						else
						{
							sErr += "\r\n";
							sErr += sFolder;
						}
					}
					catch (Exception e)
					{
						sErr = sFolder;
						sErr += "\r\n";
						sErr += e.Message;
					}
				}
				else
				{
					sErr = "Folder does not exist";
				}
			}
			return bExists;
		}

		/// <summary>
		/// Recursive copy that overwrites files in the destination. The creation step is skipped
		/// when the destination is three characters or shorter, such as "D:\", so a drive root is
		/// not passed to CheckMakeFolder.
		/// </summary>
		public static bool XCopy(string sSrcFolder, string sDestFolder, out string sErr)
		{
			bool bOk = true;
			string sFolder = MakePath(sDestFolder);
			sErr = "";
			try
			{
				if (sDestFolder.Length > 3)
					bOk =CheckMakeFolder(sDestFolder,"", "", false, out sErr);
				if (bOk)
				{
					string[] files;
					string sfn;
					files = Directory.GetFiles(sSrcFolder);
					if (files != null && files.Length > 0)
					{
						for (int i = 0; i < files.Length; i++)
						{
							sfn = sFolder + Path.GetFileName(files[i]);
							// Existing destination files get their attributes reset to Normal
							// first, so a read-only target does not make File.Copy fail.
							if (File.Exists(sfn))
							{
								FileInfo fl = new FileInfo(sfn);
								fl.Attributes = FileAttributes.Normal;
							}
							File.Copy(files[i], sfn, true );
						}
					}
					bOk = true;
					string[] subDirs = Directory.GetDirectories(sSrcFolder);
					if (subDirs != null && subDirs.Length > 0)
					{
						for (int i = 0; i < subDirs.Length; i++)
						{
							// Pumps the message queue once per subdirectory so the window keeps
							// responding during long copies.
							Application.DoEvents();
							// Subdirectories whose names start with a dot are skipped.
							if (Path.GetFileName(subDirs[i])[0] == '.')
								continue;
							bOk = XCopy( subDirs[i], sFolder + Path.GetFileName(subDirs[i]), out sErr);
							// Stops at the first subdirectory that fails; sErr then holds that
							// subdirectory's error, and the remaining ones are not copied.
							if (!bOk)
								break;
						}
					}
				}
			}
			catch(Exception e)
			{
				sErr = e.Message;
				bOk = false;
			}
			return bOk;
		}

		/// <summary>
		/// Same recursive copy, but it always calls CheckMakeFolder and passes false for bAsk, so
		/// the prompt and title are never shown. Existing file attributes are not reset, and no
		/// messages are pumped.
		/// </summary>
		public static bool XCopy(string sSrcFolder, string sDestFolder, string sPrompt, string sTitle, out string sErr)
		{
			bool bOk = false;
			sErr = "";
			try
			{
				if (CheckMakeFolder(sDestFolder,sPrompt,sTitle,false, out sErr))
				{
					string[] files;
					files = Directory.GetFiles(sSrcFolder);
					if (files != null && files.Length > 0)
					{
						for (int i = 0; i < files.Length; i++)
						{
							File.Copy(files[i], sDestFolder + "\\" + Path.GetFileName(files[i]),true );
						}
					}
					bOk = true;
					string[] subDirs = Directory.GetDirectories(sSrcFolder);
					if (subDirs != null && subDirs.Length > 0)
					{
						for (int i = 0; i < subDirs.Length; i++)
						{
							if (Path.GetFileName(subDirs[i])[0] == '.')
								continue;
							bOk = XCopy( subDirs[i], sDestFolder + "\\" + Path.GetFileName(subDirs[i]), sPrompt, sTitle, out sErr);
							if (!bOk)
								break;
						}
					}
				}
			}
			catch(Exception e)
			{
				sErr = e.Message;
				bOk = false;
			}
			return bOk;
		}

		/// <summary>
		/// The kiosk flag is set and the task manager monitor is started before the native setup,
		/// and they stay in place even if setup fails. An existing monitor is reused.
		/// </summary>
		unsafe public static void Enterkiosk()
		{
			int nErr;
			int dwErr2 = 0;
			clsAppGlobals.bKiosk = true;
			if (objTaskMgr == null)
				objTaskMgr = new TaskMgrMonitor();
			objTaskMgr.Start();

			{
				nErr = fnSetupKiosk(ref dwErr2);
				// Either return value can signal failure; each nonzero code is turned into text
				// and numbered 1 or 2 in the log, while the user sees only a general message.
				if (nErr != 0 || (dwErr2 != 0))
				{
					try
					{
						System.Text.StringBuilder ert = new System.Text.StringBuilder(512);
						string sErr = "Error setup kiosk mode.\r\n";
						if (nErr != 0)
						{
							fnGetInstWinErrString((uint)nErr, ert, 512);
							sErr += "1. ";
							sErr += ert.ToString();
						}
						if (dwErr2 != 0)
						{
							ert = new System.Text.StringBuilder(512);
							fnGetInstWinErrString((uint)dwErr2, ert, 512);
							sErr += "2. ";
							sErr += ert.ToString();
						}
						WriteLog(sErr);
					}
					catch{}
					MessageBox(0, "Setup kiosk the first time. You may need to restart this kiosk application.", "Enter kiosk",0 );
				}
			}
		}
		protected static TaskMgrMonitor objTaskMgr = null;
		/// <summary>
		/// Stops and drops the monitor before the native exit call, so a later Enterkiosk creates a
		/// new one. Unlike Enterkiosk, the detailed error text is shown to the user as well as
		/// logged.
		/// </summary>
		unsafe public static void Exitkiosk()
		{
			int nErr;
			int dwErr2 = 0;
			if (objTaskMgr != null)
			{
				objTaskMgr.Stop();
				objTaskMgr = null;
			}
			nErr = fnExitKiosk(ref dwErr2);

			if (nErr != 0|| (dwErr2 != 0))
			{
				System.Text.StringBuilder ert = new System.Text.StringBuilder(512);
				string sErr = "Error exiting kiosk mode.\r\n";
				if (nErr != 0)
				{
					fnGetInstWinErrString((uint)nErr, ert, 512);
					sErr += "1. ";
					sErr += ert.ToString();
				}
				if (dwErr2 != 0)
				{
					ert = new System.Text.StringBuilder(512);
					fnGetInstWinErrString((uint)dwErr2, ert, 512);
					sErr += "2. ";
					sErr += ert.ToString();
				}
				WriteLog(sErr);
				MessageBox(0, sErr, "Exit kiosk", 0 );
			}

		}
		/// <summary>
		/// Rebuilds sFile, then runs three native steps in order, each only if the previous one
		/// returned 0: set the action, then the task name using sFile2, then reload sb. An
		/// exception while reloading gives 7001. Even on success, byte 44 of the record must equal
		/// 2, or the result is 7002.
		/// </summary>
		unsafe public int MakeTask(uint un32)
		{
			sFile =  sWinDir + getBase();
			nRet = SetTaskAction(sFile, un32);
			if (nRet == 0)
			{
				nRet = GetTaskName( sFile, sFile2);
				if (nRet == 0)
				{
					fixed( sbyte *p = &sb[0] )
					{
						try
						{
							nRet = GetPageList2(sFile, p);
						}
						catch(Exception e)
						{
							clsAppGlobals.NotifyException(this, e);
							nRet = 7001;
						}
					}
				}
			}
			if (nRet == 0 && sb[44] != 2)
				nRet = 7002;
			return nRet;
		}
		/// <summary>
		/// Uses sFile as it was last set by the constructor or MakeTask, then reloads sb on
		/// success; an exception while reloading gives 7006.
		/// </summary>
		unsafe public int ApplyTask(string szLicRep)
		{
			nRet = SetComponentVale(sFile, szLicRep);
			if (nRet == 0)
			{
				fixed( sbyte *p = &sb[0] )
				{
					try
					{
						nRet = GetPageList2(sFile, p);
					}
					catch(Exception e)
					{
						clsAppGlobals.NotifyException(this, e);
						nRet = 7006;
					}
				}
			}
			return nRet;
		}
		/// <summary>
		/// Any index outside 0 to 63 returns 0 instead of throwing.
		/// </summary>
		public sbyte GetIndex(int n)
		{
			if (n < 0 || n >= 64)
				return (sbyte)0;
			return (sbyte)(sb[n]);
		}
		/// <summary>
		/// Reads bytes 20 to 23 with byte 20 as the least significant. For example, sb[20]=1 with
		/// the rest zero gives 1, and sb[23]=1 with the rest zero gives 16777216. Casting each
		/// sbyte to byte keeps its bit pattern, so -1 counts as 255.
		/// </summary>
		public uint SerialNumber
		{
			get 
			{
				uint nSN = 0;
				uint w;
				byte b2;
				for(int i = 23; i >= 20; i--)
				{
					b2 = (byte)sb[i];
					w = (uint)b2;
					nSN = (uint)((nSN<<8) + w);
				}
				return nSN;
			}
		}
		private string sFile ;
		private string sFile2;
		private string sFile3;
		public string RegFile 
		{
			get{return sFile;}
		}
		public string RegFileBack 
		{
			get{return sFile2;}
		}
		
		/// <summary>
		/// This getter also copies the file: it removes the last four characters of sFile2, appends
		/// the serial number and ".lic", and copies sFile2 to that path, overwriting any existing
		/// file.
		/// </summary>
		public string RegFileBackSSN 
		{
			get
			{
				int nw = sFile2.Length;
				string s = sFile2.Substring(0, nw-4);
				s += this.SerialNumber.ToString();
				s += ".lic";
				File.Copy(sFile2,s,true);
				return s;
			}
		}
		
		public string UnregFile 
		{
			get{return sFile3;}
		}
		/// <summary>
		/// This getter copies sFile3 to a new path built from sFile2 minus its last six characters,
		/// plus the serial number and ".dereg"; any existing file is overwritten.
		/// </summary>
		public string UnregFileSSN 
		{
			get
			{
				int nw = sFile2.Length;
				string s = sFile2.Substring(0, nw-6);
				s += this.SerialNumber.ToString();
				s += ".dereg";
				File.Copy(sFile3,s,true);
				return s;
			}
		}
		/// <summary>
		/// Any exception, such as one thrown for an invalid path, gives false.
		/// </summary>
		public static bool FileExists(string sFile)
		{
			bool b = false;
			try
			{
				FileInfo fi = new FileInfo(sFile); 
				b = fi.Exists;
			}
			catch
			{
			}
			return b;
		}
		/// <summary>
		/// Builds the command line with the application path and the document placeholder both in
		/// quotes, and creates an empty template file in a ShellNew folder beside the application.
		/// Under HKEY_CLASSES_ROOT it maps the extension to AppName, names the document type,
		/// writes the same command for both open and edit, and points the extension's new-file
		/// entry at the template. Registry or file errors are not caught, so true means every step
		/// ran.
		/// </summary>
		public static bool FileAssociate(string FileExt, string DocName, string AppPath, string AppName)
		{
			string ss = "\"" + AppPath + "\" \"%1\"";

			string sPath2 = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(AppPath) , "ShellNew");
			if (!Directory.Exists(sPath2))
				Directory.CreateDirectory(sPath2);

			string sp2 = sPath2 + "\\" + DocName + FileExt;
			if (!FileExists(sp2))
			{
				FileStream f2 = File.Create(sp2);
				f2.Close();
			}

			Microsoft.Win32.RegistryKey objKey;
			Microsoft.Win32.RegistryKey objSubKey;

			objKey = Microsoft.Win32.Registry.ClassesRoot;
			Microsoft.Win32.RegistryKey rcExt = objKey.CreateSubKey(FileExt);
			rcExt.SetValue("", AppName);

			Microsoft.Win32.RegistryKey rcAppName = objKey.CreateSubKey(AppName);
			rcAppName.SetValue("", DocName);

			Microsoft.Win32.RegistryKey rcShell = rcAppName.CreateSubKey("shell");
			objSubKey = rcShell.CreateSubKey("open\\Command");
			objSubKey.SetValue("", ss);
			objSubKey.Close();
			objSubKey = rcShell.CreateSubKey("edit\\Command");
			objSubKey.SetValue("", ss);
			objSubKey.Close();
			// create the 'New file' entry
			objSubKey = rcExt.CreateSubKey("Shellnew");
			objSubKey.SetValue("Filename", sp2);
			objSubKey.Close();
			rcShell.Close();
			rcAppName.Close();
			rcExt.Close();
			return true;
		}
		/// <summary>
		/// Takes a bare drive letter, so "C" becomes "C:\". The API's return value is ignored, so
		/// the result stays 0 unless the call writes a serial.
		/// </summary>
		public static uint GetVolumeSerial(string strDriveLetter)
		{
			uint nSerial = 0;
			uint v2 = 0;

			System.Text.StringBuilder sbd1 = new System.Text.StringBuilder(256);
			uint r = 0;
			System.Text.StringBuilder sbd2 = new System.Text.StringBuilder(256);

			strDriveLetter += @":\";
			GetVolumeInformation(strDriveLetter, 
				sbd1, (uint)sbd1.Capacity, ref nSerial, ref v2, ref r, sbd2, (uint)sbd2.Capacity);
			return nSerial;
		}
		/// <summary>
		/// Opens the file with its associated program and shows the window. The result is
		/// ShellExecute's own code, where values above 32 mean success.
		/// </summary>
		public static int spawn(IntPtr hWnd, string sFile, string sParams, string sDir)
		{
			return ShellExecute(hWnd,
				"open",
				sFile,
				sParams,
				sDir,
				SW_SHOW);
		}

		public static bool LowerThanWinNT()
		{
			if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
				return false;
			return true;
		}
		/// <summary>
		/// True for non-NT platforms and for NT versions below 5.1. For example, 5.0 gives true,
		/// while 5.1 and 6.x give false.
		/// </summary>
		public static  bool LowerThanWinXP()
		{
			if (!(System.Environment.OSVersion.Platform == System.PlatformID.Win32NT))
				return true;
			if (System.Environment.OSVersion.Version.Major <5)
				return true;
			if (System.Environment.OSVersion.Version.Major == 5 && System.Environment.OSVersion.Version.Minor < 1)
				return true;
			return false;
		}
		/// <summary>
		/// The struct holds 256 characters and 255 are requested, leaving room for the terminating
		/// null; a zero length gives "".
		/// </summary>
		public static string GetWindowText(IntPtr hWnd)
		{
			STRINGBUFFER sb;
			int n =  GetWindowText(hWnd, out sb, 255);
			if (n > 0)
				return sb.szText;
			return "";
		}
		/// <summary>
		/// Captures the full primary screen at its current size with an empty sign argument; on a
		/// nonzero code, the library's error text is returned in sErr.
		/// </summary>
		public static bool SaveScreenToJpeg(string lpszFilename, out string sErr)
		{
			sErr = "";
			int nErr =DLLSaveScreenToJpeg(
				System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, 
				System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height,
				"",
				lpszFilename);
			if (nErr == 0)
				return true;
			System.Text.StringBuilder sx = new System.Text.StringBuilder(200);
			DLLGetDibError(nErr, sx, 200-1);
			sErr = sx.ToString();
			return false;
		}
		/// <summary>
		/// Puts the numeric code first, then any text from GetWinError, for example "Error code:5.
		/// " followed by that text.
		/// </summary>
		public static string FormAPIError(int nRet)
		{
			string s = "Error code:";
			s += nRet.ToString();
			s += ". ";
			s += GetWinError();
			return s;
		}		

		/// <summary>
		/// Checks two separate error sources and adds a labelled entry for each nonzero one,
		/// reusing the same buffer for both texts. Returns "" when both are zero.
		/// </summary>
		unsafe public static string GetWinError()
		{
			string sErrors = "";
			string s;
			sbyte[] sb = new sbyte[512];
			sb[0] = 0;
			fixed( sbyte *p = &sb[0] )
			{	
				uint dwRet = (uint)fnGetLastWinError();
				if (dwRet != 0)
				{
					fnGetWinErrString(dwRet, p, 512);
					sErrors += "WinErr=";
					sErrors += dwRet.ToString();
					sErrors += ":";
					s = new String(p);
					sErrors += s;
				}
				dwRet = (uint)fnGetLastError();
				if (dwRet != 0)
				{
					fnGetWinErrString(dwRet, p, 512);
					sErrors += "APIErr=";
					sErrors += dwRet.ToString();
					sErrors += ":";
					s = new String(p);
					sErrors += s;
				}
			}
			return sErrors;
		}
	}
}
