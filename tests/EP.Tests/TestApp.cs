using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EPControl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EP.Tests
{
	/// <summary>
	/// Makes application files from EP.PRJ0, starts them the way Main does and answers the
	/// modal dialogs they show.
	/// </summary>
	internal static class TestApp
	{
		/// <summary>Texts of the dialogs seen (a message box's text, else the form's caption).</summary>
		public static List<string> Seen = new List<string>();
		/// <summary>Answers a dialog: a result closes it, None leaves it open.</summary>
		public static Func<Form, string, DialogResult> Answer = (f, s) => DialogResult.OK;
		/// <summary>Runs once after the next Run, to remove what the test left.</summary>
		public static Action AfterRun;
		private static System.Windows.Forms.Timer timer;
		private static Dictionary<Form, DateTime> handled = new Dictionary<Form, DateTime>();

		public static string Folder
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}
		/// <summary>
		/// A new application file (copied from EP.PRJ0) with the SQL statements run on it.
		/// </summary>
		public static string NewApp(params string[] sql)
		{
			string dir = Path.Combine(Path.GetTempPath(), "eptest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "app.ezp");
			File.Copy(Path.Combine(Folder, "EP.PRJ0"), file);
			Sql(file, sql);
			return file;
		}
		public static void Sql(string file, params string[] sql)
		{
			using (var cn = clsADODB.Open(file))
			{
				foreach (string s in sql)
					clsADODB.Execute(cn, s);
			}
		}
		/// <summary>
		/// Whether the file exists and the query gives the value (a file being written gives false).
		/// </summary>
		public static bool Holds(string file, string sql, object value)
		{
			try
			{
				return File.Exists(file) && value.Equals(Scalar(file, sql));
			}
			catch (Exception)
			{
				return false;
			}
		}
		public static object Scalar(string file, string sql)
		{
			using (var cn = clsADODB.Open(file))
				return clsADODB.Scalar(cn, sql);
		}
		/// <summary>
		/// Runs the test body on its own STA thread, as the program's UI thread.
		/// </summary>
		public static void Run(Action body)
		{
			Exception err = null;
			Thread t = new Thread(() =>
			{
				try
				{
					Reset();
					timer = new System.Windows.Forms.Timer();
					timer.Interval = 50;
					timer.Tick += onTick;
					timer.Start();
					body();
				}
				catch (Exception x)
				{
					err = x;
				}
				finally
				{
					timer.Stop();
					Close();
				}
			});
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			t.Join();
			if (AfterRun != null)
				AfterRun();
			AfterRun = null;
			if (err != null)
				throw new Exception(err.Message, err);
		}
		private static void onTick(object sender, EventArgs e)
		{
			foreach (Form f in new List<Form>(Application.OpenForms.Count > 0 ? toList() : new List<Form>()))
			{
				// A dialog still open half a second after its answer (it refused it) is asked again.
				if (!f.Modal || !f.Visible || (handled.ContainsKey(f) && handled[f] > DateTime.Now))
					continue;
				FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				string text = fi != null ? (string)fi.GetValue(f) : f.Text;
				DialogResult r = Answer(f, text);
				if (r != DialogResult.None)
				{
					handled[f] = DateTime.Now.AddMilliseconds(500);
					Seen.Add(text);
					f.DialogResult = r;
				}
			}
		}
		private static List<Form> toList()
		{
			List<Form> v = new List<Form>();
			foreach (Form f in Application.OpenForms)
				v.Add(f);
			return v;
		}
		/// <summary>
		/// Lets the UI run (timers, messages) for the time given.
		/// </summary>
		public static void Pump(int ms)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}
		/// <summary>
		/// Starts the application file as Main and EPApp do; false when it did not start.
		/// </summary>
		public static bool Start(string file)
		{
			frmMain.sPrjFile = file;
			clsAppReg.sPrjFile = file;
			clsAppGlobals.sAppFolder = Path.GetDirectoryName(file);
			clsAppGlobals.OnException = new NotifyInfo(frmMain.LogError);
			clsAppGlobals.objMainMsg = clsUIep.objMainMsg;
			EPApp app = new EPApp("", "");
			return app.Start();
		}
		/// <summary>
		/// Runs EP.exe from the program folder as a user does (for what needs the program folder:
		/// in the test host Application.ExecutablePath is the host's). It is ended when the time
		/// is up or, while it runs, until() holds. True when it ended by itself.
		/// </summary>
		public static bool RunExe(string args, int ms, Func<bool> until = null)
		{
			var psi = new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "EP.exe") + "\" " + args);
			psi.UseShellExecute = false;
			using (var p = System.Diagnostics.Process.Start(psi))
			{
				DateTime end = DateTime.Now.AddMilliseconds(ms);
				while (!p.WaitForExit(100))
				{
					if (DateTime.Now > end || (until != null && until()))
					{
						p.Kill();
						p.WaitForExit();
						return false;
					}
				}
				return true;
			}
		}
		public static frmMain Main
		{
			get { return frmMain.objMainForm; }
		}
		private static void Reset()
		{
			Seen.Clear();
			handled.Clear();
			Answer = (f, s) => DialogResult.OK;
			frmMain.bExiting = false;
			frmMain.bShowMsgBox = true;
			frmMain.objApp = null;
			frmMain.objConfig = null;
			frmMain.objMainForm = null;
			frmAds.nMax = 0;
			clsAppGlobals.RunMode = true;
			clsAppGlobals.bRunOnly = false;
			clsAppGlobals.bOnStartedFired = false;
			clsAppGlobals.bKiosk = false;
			clsAppGlobals.bScreenSaverMode = false;
		}
		private static void Close()
		{
			foreach (Form f in toList())
			{
				try
				{
					f.Dispose();
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
