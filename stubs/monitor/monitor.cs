// Stand-in for monitor.exe, the product's screen-upload and crash monitor that EP starts with the
// application file as its argument. It uploads nothing: it writes its process id as hWnd into the
// application's ScreenUpload registry values (the key clsAppReg makes for that file), and ends,
// clearing hWnd, when the process that started it ends. It also ends when hWnd no longer holds its
// id: EP clears hWnd right after posting WM_CLOSE, which the user32 stand-in does not deliver.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;

class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 1)
			return 1;
		string key = @"Software\EP\Apps\" + args[0].Replace('\\', '_').Replace('/', '_').Replace(':', '_') + @"\ScreenUpload";
		int pid = Process.GetCurrentProcess().Id;
		int parent = parentOf(pid);
		setHWnd(key, pid);
		while (parentOf(pid) == parent && getHWnd(key) == pid)
			Thread.Sleep(500);
		if (getHWnd(key) == pid)
			setHWnd(key, 0);
		return 0;
	}
	/// <summary>
	/// The parent process id from /proc/&lt;pid&gt;/stat ("pid (name) state ppid ..."); it changes
	/// when the parent ends and the process is handed to another.
	/// </summary>
	static int parentOf(int pid)
	{
		string s = File.ReadAllText("/proc/" + pid + "/stat");
		return int.Parse(s.Substring(s.LastIndexOf(')') + 2).Split(' ')[1]);
	}
	static int getHWnd(string key)
	{
		using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
		{
			return k == null ? 0 : Convert.ToInt32(k.GetValue("hWnd", 0));
		}
	}
	static void setHWnd(string key, int value)
	{
		using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
		{
			k.SetValue("hWnd", value, RegistryValueKind.DWord);
		}
	}
}
