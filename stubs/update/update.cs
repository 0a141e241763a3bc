// Stand-in for update.exe, the product's update helper: EP starts it with /U<handle>_<exit
// code>_<Y|N>_"<application file>" and ends. It waits until no other process runs this EP.exe
// (the one beside it), then starts it through mono with the same /U argument, and ends.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

class Program
{
	static int Main(string[] args)
	{
		string sCmd = "";
		foreach (string a in args)
		{
			if (a.StartsWith("/U"))
				sCmd = a.Replace("\"", "");
		}
		if (sCmd.Length == 0)
		{
			Console.Error.WriteLine("usage: update.exe /U<handle>_<exit code>_<Y|N>_\"<file>\"");
			return 1;
		}
		string ep = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EP.exe"));
		while (epRunning(ep))
			Thread.Sleep(500);
		ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + ep + "\" \"" + sCmd + "\"");
		psi.UseShellExecute = false;
		Process.Start(psi);
		return 0;
	}
	/// <summary>
	/// Whether another process runs the EP.exe given: a word of its command line names it (by
	/// its full path, or by one relative to that process's working folder).
	/// </summary>
	static bool epRunning(string ep)
	{
		int self = Process.GetCurrentProcess().Id;
		foreach (string d in Directory.GetDirectories("/proc"))
		{
			int pid;
			if (!int.TryParse(Path.GetFileName(d), out pid) || pid == self)
				continue;
			try
			{
				foreach (string w in File.ReadAllText(Path.Combine(d, "cmdline")).Split('\0'))
				{
					string f = w.Replace('\\', '/');
					if (string.Equals(Path.GetFileName(f), "EP.exe", StringComparison.OrdinalIgnoreCase)
						&& Path.GetFullPath(Path.Combine(cwd(d), f)) == ep)
						return true;
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}
		return false;
	}
	[DllImport("libc")]
	static extern int readlink(string path, byte[] buf, int size);
	/// <summary>The working folder of the process whose /proc folder is given.</summary>
	static string cwd(string d)
	{
		byte[] buf = new byte[4096];
		int n = readlink(Path.Combine(d, "cwd"), buf, buf.Length);
		return n > 0 ? Encoding.UTF8.GetString(buf, 0, n) : "/";
	}
}
