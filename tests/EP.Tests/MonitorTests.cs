/*
 * xUnit tests for the runtime settings opened by application method 4, the external monitor
 * process and the device health report. Each test points clsAppReg.sPrjFile at the file, writes
 * settings through clsScreenUpload, starts the application through run, and checks frmMain's
 * private static timers by reflection. run always disposes those timers, clears the static device
 * list and removes the file's registry key, so no state carries over between tests.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Microsoft.Win32;
using Xunit;

namespace EP.Tests
{
	/// <summary>
	/// Runtime settings (application method 4, dlgRunMonitor), monitor.exe and the device health
	/// report. The log-on answers follow the users contract (dlgLogin with txtName, txtPassword).
	/// </summary>
	public class MonitorTests
	{
		private const string Home = "INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, 0)";
		private const string HomeSet = "UPDATE projects SET homepage=1 WHERE ID=1";
		private const string Device = "INSERT INTO performers VALUES (0, 1, 0, 'clsDevice', 'Scale')";
		/// <summary>
		/// The monitor timers are private static fields of frmMain, and onHealthMonitor is a
		/// private static method.
		/// </summary>
		private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;

		/// <summary>
		/// The settings open only when the log-on succeeds and the user row has rights 1; otherwise
		/// a text from objUIMenu is shown instead.
		/// </summary>
		[Theory]
		[InlineData(1, true, true)]
		[InlineData(0, true, false)]
		[InlineData(1, false, false)]
		public void Method4OpensRuntimeSettingsOnlyForConfigRight(int rights, bool logOnOK, bool opens)
		{
			string file = TestApp.NewApp(Home, HomeSet, "INSERT INTO users VALUES (1, 'ann', 'pw', 0, " + rights + ")");
			run(file, () =>
			{
				// dlgRunMonitor is cancelled, so nothing is saved; the log-on form gets the test
				// user's name and password.
				TestApp.Answer = (f, s) => f is dlgRunMonitor ? DialogResult.Cancel : logOn(f, logOnOK);
				method4();
				Assert.Equal(opens, TestApp.Seen.Contains("Runtime settings"));
				Assert.Equal(!opens, TestApp.Seen.Contains(frmMain.objUIText.GetText(frmMain.objUIMenu, 61)));
			});
		}
		[Fact]
		public void ExitInRuntimeSettingsEndsProgram()
		{
			string file = TestApp.NewApp(Home, HomeSet, "INSERT INTO users VALUES (1, 'ann', 'pw', 0, 1)");
			run(file, () =>
			{
				TestApp.Answer = (f, s) =>
				{
					if (!(f is dlgRunMonitor))
						return logOn(f, true);
					((dlgRunMonitor)f).btnExit.PerformClick();
					return DialogResult.None;
				};
				// main is kept before the call because clicking Exit inside the dialog ends the
				// program and disposes the form.
				frmMain main = TestApp.Main;
				method4();
				Assert.True(main.IsDisposed);
			});
		}
		[Theory]
		[InlineData(DialogResult.OK, true)]
		[InlineData(DialogResult.Cancel, false)]
		public void RuntimeSettingsAreSavedOnlyOnOK(DialogResult answer, bool saved)
		{
			string file = TestApp.NewApp(Home, HomeSet, "INSERT INTO users VALUES (1, 'ann', 'pw', 0, 1)");
			run(file, () =>
			{
				TestApp.Answer = (f, s) =>
				{
					dlgRunMonitor dlg = f as dlgRunMonitor;
					if (dlg == null)
						return logOn(f, true);
					// The dialog's fields are changed before answering; only OK writes them.
					dlg.chkCrash.Checked = true;
					dlg.numInterval.Value = 5;
					dlg.txtFolder.Text = "/srv/release";
					dlg.chkDelta.Checked = true;
					return answer;
				};
				method4();
				Assert.Equal(saved, sup().CrashDetect);
				// Unsaved, the interval reads 1, the Delta folder reads empty and Start reads
				// false.
				Assert.Equal(saved ? 5 : 1, sup().Interval);
				// The Delta values are read back through a new clsAppReg.
				clsAppReg delta = new clsAppReg("Delta");
				Assert.Equal(saved ? "/srv/release" : "", delta.GetRegValueString("Folder"));
				Assert.Equal(saved, delta.GetRegValueBool("Start"));
			});
		}
		[Fact]
		public void MonitorRunsWhileApplicationRuns()
		{
			// monitor.exe is found beside EP.exe, so EP runs as a program here
			string file = TestApp.NewApp(Home, HomeSet);
			// Upload is on, crash detection off, and no monitor is known yet.
			settings(file, true, false, 0);
			try
			{
				int pid = 0;
				// RunExe runs the file as a program and stops polling once hWnd, read here as a
				// process ID, is non-zero and exactly one monitor for the file exists. RunExe is
				// expected to return false.
				Assert.False(TestApp.RunExe(file, 20000, () => (pid = sup().hWnd) != 0 && monitors(file).Length == 1));
				Assert.NotEqual(0, pid);
				// After the program ends, hWnd returns to 0 and the monitor process is gone.
				waitFor(() => sup().hWnd == 0 && monitors(file).Length == 0);
			}
			finally
			{
				// The file's key is removed even when an assertion fails, because run is not used
				// here.
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\EP\Apps\" + file.Replace('/', '_'), false);
			}
		}
		/// <summary>
		/// The settings are either both off, or crash detection is on with 4242 already recorded;
		/// in both cases no start is tried and hWnd keeps its value.
		/// </summary>
		[Theory]
		[InlineData(false, false, 0)]
		[InlineData(true, true, 4242)]
		public void NoMonitorStartedWhenOffOrAlreadyKnown(bool upload, bool crash, int known)
		{
			string file = TestApp.NewApp(Home, HomeSet);
			settings(file, upload, crash, known);
			run(file, () =>
			{
				// a start would be tried, and fail: the test host's folder has no monitor.exe
				Assert.DoesNotContain(TestApp.Seen, s => s.StartsWith("Error starting monitor"));
				// hWnd keeps the value settings wrote.
				Assert.Equal(known, sup().hWnd);
			});
		}
		[Fact]
		public void MonitorSpawnFailureIsLoggedAndSetsNoTimers()
		{
			// in the test host the program folder (Application.ExecutablePath's) has no monitor.exe
			string file = TestApp.NewApp(Home, HomeSet, Device);
			// Both settings are on and no monitor is known, so a start is tried and fails with
			// code 2.
			settings(file, true, true, 0);
			run(file, () =>
			{
				Assert.Contains(TestApp.Seen, s => s.StartsWith("Error starting monitor. code=2"));
				// After the failed start, neither timer is created.
				Assert.Null(timer("tmHealthMonitor"));
				Assert.Null(timer("tmCrashMonitor"));
			});
		}
		[Fact]
		public void MonitorTimersFollowSettings()
		{
			string file = TestApp.NewApp(Home, HomeSet, Device);
			// With a monitor already known, crash detection alone creates both timers, even though
			// upload is off.
			settings(file, false, true, 4242);
			run(file, () =>
			{
				Assert.NotNull(timer("tmHealthMonitor"));
				Assert.NotNull(timer("tmCrashMonitor"));
				// StartScreenUpload re-reads the settings: with upload on and crash detection off,
				// only the health timer remains.
				sup().Start = true;
				sup().CrashDetect = false;
				TestApp.Main.StartScreenUpload();
				Assert.NotNull(timer("tmHealthMonitor"));
				Assert.Null(timer("tmCrashMonitor"));
				// Turning upload off removes the health timer and resets hWnd to 0.
				sup().Start = false;
				TestApp.Main.StartScreenUpload();
				Assert.Null(timer("tmHealthMonitor"));
				Assert.Equal(0, sup().hWnd);
				// the heartbeat stops when the application closes
				settings(file, false, true, 4242);
				TestApp.Main.StartScreenUpload();
				Assert.NotNull(timer("tmCrashMonitor"));
				// Closing the main form clears the crash timer.
				TestApp.Main.Close();
				Assert.Null(timer("tmCrashMonitor"));
			});
		}
		[Fact]
		public void DeviceHealthIsReportedOnTimer()
		{
			string file = TestApp.NewApp(Home, HomeSet, Device);
			settings(file, true, false, 4242);
			run(file, () =>
			{
				Assert.NotNull(timer("tmHealthMonitor"));
				// onHealthMonitor takes one argument, passed as null here. Afterwards DevicesInfo
				// starts with the device name 'Scale', its state and its uptime.
				typeof(frmMain).GetMethod("onHealthMonitor", Hidden).Invoke(null, new object[] { null });
				Assert.StartsWith("Scale - OK, up ", sup().DevicesInfo);
			});
		}

		private static clsScreenUpload sup()
		{
			// Each call makes a fresh instance, so values written through one instance are read
			// back by another.
			return new clsScreenUpload();
		}
		private static void settings(string file, bool upload, bool crash, int hWnd)
		{
			// Set before any of the values below are written.
			clsAppReg.sPrjFile = file;
			sup().Start = upload;
			sup().CrashDetect = crash;
			sup().Interval = 1;
			sup().hWnd = hWnd;
		}
		/// <summary>
		/// Starts the file, runs the body, then stops the monitor timers, forgets the devices
		/// and removes the file's registry values.
		/// </summary>
		private static void run(string file, Action body)
		{
			// The finally runs even when Start or the body fails.
			try
			{
				TestApp.Run(() =>
				{
					Assert.True(TestApp.Start(file));
					body();
				});
			}
			finally
			{
				// Each timer still set is disposed and its field nulled. The static device list is
				// then cleared, so nothing from this application reaches the next test.
				foreach (string name in new string[] { "tmHealthMonitor", "tmCrashMonitor" })
				{
					FieldInfo fi = typeof(frmMain).GetField(name, Hidden);
					if (fi.GetValue(null) != null)
						((IDisposable)fi.GetValue(null)).Dispose();
					fi.SetValue(null, null);
				}
				((IList)typeof(clsAppGlobals).GetField("devices", Hidden).GetValue(null)).Clear();
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\EP\Apps\" + file.Replace('/', '_'), false);
			}
		}
		private static object timer(string name)
		{
			return typeof(frmMain).GetField(name, Hidden).GetValue(null);
		}
		private static void method4()
		{
			clsAction act = new clsAction();
			act.nMethodID = 4;
			((IPerformer)frmMain.objApp).DO(act, null, null);
		}
		private static DialogResult logOn(Form f, bool ok)
		{
			// Only a form whose type is named dlgLogin is filled in; any other form gets OK. Its
			// text boxes are public fields, read by reflection.
			if (f.GetType().Name != "dlgLogin")
				return DialogResult.OK;
			((TextBox)f.GetType().GetField("txtName").GetValue(f)).Text = "ann";
			((TextBox)f.GetType().GetField("txtPassword").GetValue(f)).Text = "pw";
			return ok ? DialogResult.OK : DialogResult.Cancel;
		}
		/// <summary>
		/// The live monitor.exe processes started for the file (a zombie has no command line).
		/// </summary>
		private static int[] monitors(string file)
		{
			var v = new System.Collections.Generic.List<int>();
			foreach (string d in Directory.GetDirectories("/proc"))
			{
				int pid;
				string cmd = "";
				// A process that ends while being read throws, and cmd stays empty.
				try
				{
					cmd = File.ReadAllText(d + "/cmdline");
				}
				catch (Exception)
				{
				}
				if (int.TryParse(Path.GetFileName(d), out pid) && cmd.Contains("monitor.exe\0" + file))
					v.Add(pid);
			}
			return v.ToArray();
		}
		private static void waitFor(Func<bool> done)
		{
			// Pumps in 100 ms steps up to 100 times, 10 seconds in all, then asserts the condition
			// once more so a timeout fails the test.
			for (int i = 0; i < 100 && !done(); i++)
				TestApp.Pump(100);
			Assert.True(done());
		}
	}
}
