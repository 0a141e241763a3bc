/*
 * xUnit tests for delta updates. A newer copy of the application file is placed in a release
 * folder, received into a Received folder beside the application, and then applied. The tests call
 * the main form's private receiver tick by reflection and answer dialogs through TestApp.Answer.
 * They check the log file the program writes next to the application. They also cover the /U
 * command-line path, the hand-over of system files, and the PopUnderscore string helper.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace EP.Tests
{
	public class DeltaTests
	{
		private static string NewApp(string caption)
		{
			// The caption goes straight into a SQL literal, so it must hold no single quote.
			// NewerCopy later changes the same page 1, index 6 row.
			return TestApp.NewApp("INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, 0)",
				"INSERT INTO props VALUES (1, 0, 6, '" + caption + "')", "UPDATE projects SET homepage=1 WHERE ID=1");
		}
		/// <summary>
		/// A copy of the application file with another caption, a minute newer (set by touch, with
		/// the full precision of a file written by hand).
		/// </summary>
		private static void NewerCopy(string file, string dest, string caption)
		{
			// File.Copy without overwrite throws if dest exists, so every call needs a fresh
			// destination.
			Directory.CreateDirectory(Path.GetDirectoryName(dest));
			File.Copy(file, dest);
			TestApp.Sql(dest, "UPDATE props SET value='" + caption + "' WHERE page=1 AND idx=6");
			// Runs the external touch tool and waits, moving the copy's modification time one
			// minute ahead so it is newer than the original. The tool must be on the path.
			System.Diagnostics.Process.Start("touch", "-d \"+1 minute\" \"" + dest + "\"").WaitForExit();
		}
		/// <summary>
		/// The delta settings of the file; they are removed when the test's Run ends.
		/// </summary>
		private static void SetDelta(string file, string folder)
		{
			// Cleanup is registered before anything is written. The per-application key is named
			// from the path with / replaced by _, so /tmp/a/app.ezp becomes _tmp_a_app.ezp under
			// Software\EP\Apps.
			TestApp.AfterRun = () => Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\EP\Apps\" + file.Replace('/', '_'), false);
			clsAppReg.sPrjFile = file;
			// Set after sPrjFile, then Folder and Start are written in the Delta section.
			clsAppReg reg = new clsAppReg("Delta");
			reg.SetRegValue("Folder", folder);
			reg.SetRegValue("Start", true);
		}
		private static string Log(string file)
		{
			// A missing log reads as empty, so the Contains checks fail as assertions instead of
			// throwing.
			string s = Path.Combine(Path.GetDirectoryName(file), "easyPlay.log");
			return File.Exists(s) ? File.ReadAllText(s) : "";
		}
		/// <summary>One poll of the receiver timer, as its tick runs it.</summary>
		private static void Poll()
		{
			// Reads the private timer by reflection and requires it to be running, then calls its
			// Tick handler directly, so no real interval has to pass.
			Timer tm = (Timer)typeof(frmMain).GetField("tmDeltaReceiver", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TestApp.Main);
			Assert.True(tm.Enabled);
			typeof(frmMain).GetMethod("tmDeltaReceiver_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TestApp.Main, new object[] { tm, EventArgs.Empty });
		}

		[Fact]
		public void ReceivedReleaseIsLoggedThenApplyIsAskedAgainAfterNo()
		{
			string file = NewApp("Version 1");
			// The release folder is a sibling of the application folder, named with a -rel suffix.
			string rel = Path.GetDirectoryName(file) + "-rel";
			NewerCopy(file, Path.Combine(rel, "app.ezp"), "Version 2");
			SetDelta(file, rel);
			TestApp.Run(() =>
			{
				// Only the apply-delta question is answered No; every other form gets OK.
				TestApp.Answer = (f, s) => f is dlgAskApplyDelta ? DialogResult.No : DialogResult.OK;
				Assert.True(TestApp.Start(file));
				Poll();
				TestApp.Pump(1500);
				// After the first poll and 1500 ms of pumping, the log shows a count of 1 and
				// 'Update received' has been seen.
				Assert.Contains("delta update applied:1", Log(file));
				Assert.Contains("Update received", TestApp.Seen);
				// the unchanged release is not received again
				Poll();
				// The second poll logs a count of 0.
				Assert.Contains("delta update applied:0", Log(file));
				// Declining leaves the private tmApplyDelta timer running at 60000 ms, so the
				// question comes back after a minute.
				Timer ask = (Timer)typeof(frmMain).GetField("tmApplyDelta", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TestApp.Main);
				Assert.True(ask.Enabled);
				Assert.Equal(60000, ask.Interval);
			});
			// Checked after Run ends: the received copy sits in Received beside the application,
			// under the release's file name.
			Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(file), "Received", "app.ezp")));
		}

		[Fact]
		public void MissingReleaseFolderShowsShutdownAndEnds()
		{
			string file = NewApp("Version 1");
			// The release folder points at a path that is never created.
			SetDelta(file, Path.Combine(Path.GetDirectoryName(file), "missing"));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Poll();
				TestApp.Pump(1500);
				// A missing release folder shows a failure message and sets the static
				// frmMain.bExiting.
				Assert.Contains("Update failed", TestApp.Seen);
				Assert.True(frmMain.bExiting);
			});
			// The failure is also logged; this is checked after Run has finished.
			Assert.Contains("delta update failed", Log(file));
		}

		[Fact]
		public void ReceiveThatCannotCopyShowsNote()
		{
			string file = NewApp("Version 1");
			string rel = Path.Combine(Path.GetDirectoryName(file), "rel");
			NewerCopy(file, Path.Combine(rel, "app.ezp"), "Version 2");
			// A plain file named Received blocks creating a folder of that name, so the received
			// copy cannot be written.
			File.WriteAllText(Path.Combine(Path.GetDirectoryName(file), "Received"), "a file in the way");
			SetDelta(file, rel);
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Poll();
				TestApp.Pump(300);
				// The failure appears as a frmInfo note, found among the open forms. Its first
				// control is the label holding the text.
				Form note = null;
				foreach (Form f in Application.OpenForms)
					if (f is frmInfo)
						note = f;
				Assert.NotNull(note);
				Assert.Contains("delta update failed", note.Controls[0].Text);
				// Unlike a missing release folder, this failure does not end the program.
				Assert.False(frmMain.bExiting);
			});
		}

		[Fact]
		public void UpdateArgumentAppliesReceivedFileBeforeStart()
		{
			// EP.exe as update.exe starts it: Main parses /U<hwnd>_<code>_<Y|N>_"<file>"
			string file = NewApp("Version 1");
			NewerCopy(file, Path.Combine(Path.GetDirectoryName(file), "Received", "app.ezp"), "Version 2");
			// The whole argument is quoted, and the file name inside it is quoted again with
			// escaped quotes, so it reaches Main as one argument. Here hwnd is 77, code is 3 and
			// the flag is N. RunExe gets 20000 ms and stops early once the log shows the count; on
			// this path the count follows a space.
			TestApp.RunExe("\"/U77_3_N_\\\"" + file + "\\\"\"", 20000, () => Log(file).Contains("delta update applied: 1"));
			Assert.Contains("delta update applied: 1", Log(file));
			// The applied file now holds the newer caption.
			Assert.Equal("Version 2", TestApp.Scalar(file, "SELECT value FROM props WHERE page=1 AND idx=6"));
		}

		[Fact]
		public void SystemFilesAreHandedOverThenCopiedIntoProgramFolder()
		{
			// An empty application is enough; only its folder is used.
			string file = TestApp.NewApp();
			string dir = Path.GetDirectoryName(file);
			// A unique file name keeps the target in the shared program folder from clashing with
			// other runs.
			string name = "sys-" + Guid.NewGuid().ToString("N") + ".txt";
			Directory.CreateDirectory(Path.Combine(dir, "Received", "sys"));
			File.WriteAllText(Path.Combine(dir, "Received", "sys", name), "new");
			string target = Path.Combine(Application.StartupPath, name);
			// OnCopySysFiles is swapped for a lambda that records the list it is handed, and the
			// original is restored in finally.
			fnSingString keep = clsAppGlobals.OnCopySysFiles;
			string list = null;
			clsAppGlobals.OnCopySysFiles = s => list = s;
			try
			{
				clsAppGlobals.sAppFolder = dir;
				clsDeltaReturn ret = new clsDeltaReturn();
				// applyDelta counts the system file but does not copy it itself. The target stays
				// absent until CopySysFiles runs with the recorded list.
				Assert.True(frmMain.applyDelta(ret), ret.sErr);
				Assert.Equal(1, ret.nCount);
				Assert.False(File.Exists(target));
				// what the instance restarted with /u does before it opens the application
				clsDeltaReceiver.CopySysFiles(list);
				Assert.Equal("new", File.ReadAllText(target));
			}
			finally
			{
				clsAppGlobals.OnCopySysFiles = keep;
				// File.Delete does not throw when the target is missing, so cleanup also works
				// after an early failure.
				File.Delete(target);
			}
		}

		/// <summary>
		/// PopUnderscore returns the text before the first underscore and leaves the part after it
		/// in s. With no underscore, the whole string is returned and s becomes empty. For example,
		/// "123_0_N_..." gives "123" and keeps the later underscores, even those inside the quoted
		/// path.
		/// </summary>
		[Theory]
		[InlineData("123_0_N_\"/tmp/my_app/a_b.ezp\"", "123", "0_N_\"/tmp/my_app/a_b.ezp\"")]
		[InlineData("_x", "", "x")]
		[InlineData("plain", "plain", "")]
		public void PopUnderscoreTakesTextBeforeFirstUnderscore(string s, string head, string rest)
		{
			Assert.Equal(head, clsUtil.PopUnderscore(ref s));
			Assert.Equal(rest, s);
		}
	}
}
