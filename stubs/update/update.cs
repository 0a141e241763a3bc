// Stand-in for update.exe, the product's update helper: EP starts it with /U<handle>_<exit
// code>_<Y|N>_"<application file>" and ends. It waits until no other process runs this EP.exe
// (the one beside it), then starts it through mono with the same /U argument, and ends.
using System;
using System.Diagnostics;
using System.IO;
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
	/// its full path, or by a relative one, which is taken as this one).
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
						&& (!Path.IsPathRooted(f) || Path.GetFullPath(f) == ep))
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
}
