/*
 * xUnit tests for the error box raised by a failing action and for the /R registration and install
 * startup paths. They also cover a set of WinUtil and file helpers: scheduled folder deletion,
 * tree copies, writable-folder checks, trailing backslashes and value conversion. Several tests
 * work on real registry keys, the temp folder and the program's startup folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EPControl;
using Microsoft.Win32;
using WindowsUtility;
using Xunit;

namespace EP.Tests
{
	public class ErrorTests
	{
		private static string TempDir()
		{
			// A unique path under the temp folder; this call does not create it.
			return Path.Combine(Path.GetTempPath(), "eptest-" + Guid.NewGuid().ToString("N"));
		}

		[Fact]
		public void ThrowingActionShowsErrorBoxThenLogsAndNoStopsBoxes()
		{
			// The rows wire one button on the home page to a task whose action is given the text
			// 'abc', so clicking the button makes the action fail.
			string file = TestApp.NewApp("INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, 0)",
				"UPDATE projects SET homepage=1 WHERE ID=1",
				"INSERT INTO performers VALUES (1, 1, 0, 'EPButton', 'b1')",
				"INSERT INTO tasks VALUES (1, 'bad width', 0)",
				"INSERT INTO actions VALUES (1, 1, 0, 0, 'set width', 1, 0, 1, 0)",
				"INSERT INTO params VALUES (1, 0, 3, '', 1, 0, 3)",
				"INSERT INTO params VALUES (1, 1, 0, 'abc', 0, 0, 0)",
				"INSERT INTO handlers VALUES (1, 1, 0, 0, 1)");
			string log = Path.Combine(Path.GetDirectoryName(file), "easyPlay.log");
			TestApp.Run(() =>
			{
				// Every box is answered No; for the error box, No stops further error boxes.
				TestApp.Answer = (f, s) => DialogResult.No;
				Assert.True(TestApp.Start(file));
				Button b = (Button)TestApp.Main.objPageRing.GetCurPage().Controls[0];
				b.PerformClick();
				// The first click shows exactly one box, ending with the question about further
				// messages, and writes one 'Z frmMain: ' entry to the log.
				Assert.Single(TestApp.Seen);
				Assert.EndsWith("Do you want to see further error messages?", TestApp.Seen[0]);
				Assert.Single(Regex.Matches(File.ReadAllText(log), "Z frmMain: "));
				// After No, a second click adds a log entry but no new box.
				b.PerformClick();
				TestApp.Pump(300);
				Assert.Single(TestApp.Seen);
				Assert.Equal(2, Regex.Matches(File.ReadAllText(log), "Z frmMain: ").Count);
			});
		}

		[Fact]
		public void RegisterWritesRegistryAndAssociationAndEnds()
		{
			// Removes the extension key, the key it points to and the Release key, so the checks
			// below see only values written by this run.
			Registry.ClassesRoot.DeleteSubKeyTree(".ezp", false);
			Registry.ClassesRoot.DeleteSubKeyTree("Limnor", false);
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\EP\Release", false);
			string exe = Path.Combine(TestApp.Folder, "EP.exe");
			// /R runs the executable to register and end, with 30000 ms allowed.
			Assert.True(TestApp.RunExe("/R", 30000));
			// The extension's default value names the key whose open command contains EP.exe from
			// the test folder. The executable's folder is stored as Path, and HideNotes starts at
			// 0.
			Assert.Equal("Limnor", Registry.ClassesRoot.OpenSubKey(".ezp").GetValue(""));
			Assert.Contains(exe, (string)Registry.ClassesRoot.OpenSubKey(@"Limnor\shell\open\Command").GetValue(""));
			Assert.Equal(Path.GetDirectoryName(exe), Registry.CurrentUser.OpenSubKey(@"Software\EP").GetValue("Path"));
			Assert.Equal(0, Registry.CurrentUser.OpenSubKey(@"Software\EP\Release").GetValue("HideNotes"));
		}

		[Fact]
		public void InstallCopiesApplicationIntoAppsOrReportsMissingFolder()
		{
			string rel = TempDir();
			string name = "Shop" + Guid.NewGuid().ToString("N");
			string app = Path.Combine(rel, name);
			Directory.CreateDirectory(app);
			File.Copy(Path.Combine(TestApp.Folder, "EP.PRJ0"), Path.Combine(app, "app.ezp"));
			// A second, binary file checks that non-application files are copied too.
			File.WriteAllBytes(Path.Combine(app, "pic.png"), new byte[] { 137, 80, 78, 71 });
			// The install target is Apps\<name> under the program's startup folder.
			string dest = Path.Combine(Path.Combine(Application.StartupPath, "Apps"), name);
			TestApp.Run(() =>
			{
				// PreProcess returns false both after installing and when the folder is missing;
				// only the messages seen tell the two apart.
				Assert.False(new EPStartup { RunInstall = true, InstallDir = rel }.PreProcess());
				Assert.False(new EPStartup { RunInstall = true, InstallDir = rel + "-missing" }.PreProcess());
			});
			try
			{
				Assert.True(File.Exists(Path.Combine(dest, "app.ezp")));
				Assert.True(File.Exists(Path.Combine(dest, "pic.png")));
				// The messages are in call order: 'Installed:' from the first call, then 'Folder
				// not found' from the second.
				Assert.StartsWith("Installed:", TestApp.Seen[0]);
				Assert.Contains("Folder not found", TestApp.Seen[1]);
				// The install also leaves a ShellNew folder in the startup folder, which is
				// removed here.
				Directory.Delete(Path.Combine(Application.StartupPath, "ShellNew"), true);
			}
			finally
			{
				Directory.Delete(dest, true);
				// The shared Apps folder is removed only when nothing else is left in it.
				if (Directory.GetFileSystemEntries(Path.GetDirectoryName(dest)).Length == 0)
					Directory.Delete(Path.GetDirectoryName(dest));
			}
		}

		[Fact]
		public void ScheduledFolderWithReadOnlyFilesIsDeleted()
		{
			string dir = TempDir();
			Directory.CreateDirectory(Path.Combine(dir, "sub"));
			File.WriteAllText(Path.Combine(dir, "sub", "a.txt"), "a");
			File.SetAttributes(Path.Combine(dir, "sub", "a.txt"), FileAttributes.ReadOnly);
			// The read-only file lies in a subfolder, so RemoveReadOnly has to walk into
			// subfolders. Masking with Normal|ReadOnly ignores any other attributes the system
			// adds.
			UtilFiles.RemoveReadOnly(dir);
			Assert.Equal(FileAttributes.Normal, File.GetAttributes(Path.Combine(dir, "sub", "a.txt")) & (FileAttributes.Normal | FileAttributes.ReadOnly));
			// The test polls up to 40 times at 100 ms, 4 seconds in all, rather than expecting the
			// folder to be gone at once.
			frmMain.ScheduleDelDirs(dir);
			for (int i = 0; i < 40 && Directory.Exists(dir); i++)
				System.Threading.Thread.Sleep(100);
			Assert.False(Directory.Exists(dir));
		}

		[Fact]
		public void XCopyCopiesSubFoldersOverReadOnlyTarget()
		{
			string src = TempDir(), dst = TempDir(), err;
			Directory.CreateDirectory(Path.Combine(src, "sub"));
			Directory.CreateDirectory(dst);
			File.WriteAllText(Path.Combine(src, "a.txt"), "new");
			File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "b");
			File.WriteAllText(Path.Combine(dst, "a.txt"), "old");
			// The target's a.txt is read-only, so the copy has to overwrite it anyway.
			File.SetAttributes(Path.Combine(dst, "a.txt"), FileAttributes.ReadOnly);
			// a source relative to the working folder ("../..")
			string rel = string.Concat(System.Linq.Enumerable.Repeat("../", Environment.CurrentDirectory.Split('/').Length)) + src.TrimStart('/');
			Assert.True(WinUtil.XCopy(rel, dst, out err), err);
			Assert.Equal("new", File.ReadAllText(Path.Combine(dst, "a.txt")));
			Assert.Equal("b", File.ReadAllText(Path.Combine(dst, "sub", "b.txt")));
		}

		[Fact]
		public void CheckMakeWriteableFolderMakesFolderLeavingNoProbe()
		{
			// dir is two levels below temp and neither level exists yet, so the call has to create
			// both.
			string dir = Path.Combine(TempDir(), "x"), err;
			Assert.True(WinUtil.CheckMakeWriteableFolder(dir, out err), err);
			// No probe file is left behind in the new folder.
			Assert.Empty(Directory.GetFiles(dir));
			File.WriteAllText(Path.Combine(dir, "f"), "");
			// A path under a regular file cannot be created, so the call fails with a non-empty
			// error.
			Assert.False(WinUtil.CheckMakeWriteableFolder(Path.Combine(dir, "f", "y"), out err));
			Assert.NotEqual("", err);
		}

		/// <summary>
		/// Null and empty give empty from both calls; otherwise MakePath ends the path with exactly
		/// one backslash and MakePathName strips it.
		/// </summary>
		[Theory]
		[InlineData(null, "", "")]
		[InlineData("", "", "")]
		[InlineData(@"C:\a", @"C:\a\", @"C:\a")]
		[InlineData(@"C:\a\", @"C:\a\", @"C:\a")]
		public void MakePathAddsAndMakePathNameRemovesOneBackslash(string path, string withSlash, string without)
		{
			Assert.Equal(withSlash, WinUtil.MakePath(path));
			Assert.Equal(without, WinUtil.MakePathName(path));
		}

		/// <summary>
		/// The strings Yes, ON and true count as true in the casings shown, while "1" does not. The
		/// number 2 is true, and 0 and null are false.
		/// </summary>
		[Theory]
		[InlineData("Yes", true)]
		[InlineData("ON", true)]
		[InlineData("true", true)]
		[InlineData("1", false)]
		[InlineData("no", false)]
		[InlineData(null, false)]
		[InlineData(2, true)]
		[InlineData(0, false)]
		public void ToBoolFollowsItsRules(object v, bool expected)
		{
			Assert.Equal(expected, WinUtil.ToBool(v));
		}

		/// <summary>
		/// Null and text that is not a date both give the same fixed default, while a valid date
		/// string is parsed.
		/// </summary>
		[Theory]
		[InlineData(null, "1900-01-01")]
		[InlineData("no date", "1900-01-01")]
		[InlineData("2020-05-06", "2020-05-06")]
		public void ToDateTimeGives1900ForBadInput(object v, string expected)
		{
			Assert.Equal(DateTime.Parse(expected), WinUtil.ToDateTime(v));
		}
	}
}
