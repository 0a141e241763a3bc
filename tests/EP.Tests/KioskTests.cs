/*
 * Tests kiosk mode, the exit-code dialog and the screen saver on small application files built by
 * newApp, which get kiosk mode when given the rows "1, '1'" and "4, '1234'". Each body runs
 * through TestApp.Run on its own UI thread. Modal dialogs are answered by TestApp.Answer from a
 * timer, and that timer only ticks while the body calls Pump. This is why each step that opens a
 * dialog or closes a form is followed by a pump long enough for the answer and the close to
 * happen.
 */
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using WindowsUtility;
using Xunit;

namespace EP.Tests
{
	public class KioskTests
	{
		/// <summary>
		/// Home page 1 with buttons 1 and 2 whose clicks run the application's methods 2 and 3,
		/// page 2, and the application's property rows given (page 0 performer 0).
		/// </summary>
		private static string newApp(params string[] props)
		{
			string file = TestApp.NewApp(
				"INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, 0)",
				"INSERT INTO pages VALUES (2, 1, 'Other', 60, 70, 200, 100, 0)",
				"UPDATE projects SET homepage=1 WHERE ID=1",
				"INSERT INTO performers VALUES (1, 1, 0, 'EPButton', 'start'), (1, 2, 0, 'EPButton', 'stop')",
				"INSERT INTO tasks VALUES (1, 'start', 0), (2, 'stop', 0)",
				"INSERT INTO actions VALUES (1, 1, 0, 0, 'a', 0, 0, 2, 0), (2, 2, 0, 0, 'b', 0, 0, 3, 0)",
				"INSERT INTO handlers VALUES (1, 1, 0, 0, 1), (1, 2, 0, 0, 2)");
			// Each row string fills the columns after page 0 and performer 0, so "4, '1234'"
			// becomes INSERT INTO props VALUES (0, 0, 4, '1234').
			foreach (string p in props)
				TestApp.Sql(file, "INSERT INTO props VALUES (0, 0, " + p + ")");
			return file;
		}
		/// <summary>Clicks button 1 or 2 of the home page.</summary>
		private static void click(int button)
		{
			IPerformer btn = (IPerformer)TestApp.Main.findPerformer(1, button, false, false);
			// Firing event 0 stands in for the click; the 300 ms pump lets the task's action and
			// its timers run before the caller checks state.
			btn.GetEvent(0).Fire(btn);
			TestApp.Pump(300);
		}
		/// <summary>The stand-in's cursor display count (below 0: hidden).</summary>
		private static int cursorCount()
		{
			// ShowCursor gives the count after its change, so true then false leaves the count
			// unchanged. Taking 1 from the first result gives the prior count: a count of -1
			// returns 0 here, and 0 - 1 = -1.
			int n = WinUtil.ShowCursor(true);
			WinUtil.ShowCursor(false);
			return n - 1;
		}
		/// <summary>Answers the exit-code dialog by typing the code and pressing OK.</summary>
		private static DialogResult type(Form f, string code)
		{
			// Any other modal form is closed with OK, so only the exit dialog receives the typed
			// code.
			if (!(f is dlgAskKiskExit))
				return DialogResult.OK;
			foreach (Control c in f.Controls)
			{
				if (c is TextBox)
					c.Text = code;
			}
			((Button)((dlgAskKiskExit)f).AcceptButton).PerformClick();
			// None stops TestApp from setting DialogResult, because the OK click has already
			// decided. A refused code leaves the dialog open, and it is answered again half a
			// second later.
			return DialogResult.None;
		}

		[Fact]
		public void KioskAppStartsInKioskMode()
		{
			string file = newApp("1, '1'", "4, '1234'");
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				TestApp.Pump(300);
				Assert.True(clsAppGlobals.bKiosk);
				// tmKiosk is private, so it is read by reflection.
				FieldInfo tmKiosk = typeof(frmMain).GetField("tmKiosk", BindingFlags.NonPublic | BindingFlags.Instance);
				Assert.True(((Timer)tmKiosk.GetValue(TestApp.Main)).Enabled);
				WinUtil.Exitkiosk();
			});
		}

		[Fact]
		public void ClosingLastKioskPageAsksExitCode()
		{
			string file = newApp("1, '1'", "4, '1234'");
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				TestApp.Pump(300);
				// With the wrong code the close is refused, so the home page must still be there
				// and visible.
				TestApp.Answer = (f, s) => type(f, "99");
				TestApp.Main.objPageRing.FindPageByID(1).Close();
				TestApp.Pump(1500);
				Assert.False(TestApp.Main.IsDisposed);
				EPForm home = TestApp.Main.objPageRing.FindPageByID(1);
				Assert.NotNull(home);
				Assert.True(home.Visible);

				frmMain main = TestApp.Main;
				// The right code lets the last page close, and the main form is disposed with it.
				TestApp.Answer = (f, s) => type(f, "1234");
				home.Close();
				TestApp.Pump(1500);
				Assert.True(main.IsDisposed);
			});
		}

		[Theory]
		[InlineData("1234", "1234", DialogResult.OK)]
		[InlineData("1234", "123", DialogResult.Cancel)]
		[InlineData("1234", "", DialogResult.None)]
		public void ExitCodeMustMatch(string exitCode, string typed, DialogResult expected)
		{
			int asked = 0;
			DialogResult r = DialogResult.None;
			TestApp.Run(() =>
			{
				clsAppGlobals.SetExitCode(exitCode);
				// Each showing of the dialog counts in asked, and the third showing is ended with
				// Abort. With "" the code is refused twice, then Abort gives asked 3; with "123"
				// the first answer gives Cancel and asked 1.
				TestApp.Answer = (f, s) => ++asked < 3 ? type(f, typed) : DialogResult.Abort;
				r = new dlgAskKiskExit().ShowDialog();
				clsAppGlobals.SetExitCode("");
			});
			// A refused code leaves the dialog open: it is asked again and closed by the test.
			Assert.Equal(expected == DialogResult.None ? DialogResult.Abort : expected, r);
			Assert.Equal(expected == DialogResult.None ? 3 : 1, asked);
		}

		[Fact]
		public void ScreenSaverTurnsScreenBlackAndBringsBackPages()
		{
			string file = newApp();
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				TestApp.Pump(300);
				EPForm home = TestApp.Main.objPageRing.GetCurPage();
				// Button 1 starts the screen saver, which should lower this count by one; button 2
				// ends it and should restore it.
				int cursor = cursorCount();
				click(1);
				Assert.True(clsAppGlobals.bScreenSaverMode);
				Assert.Equal(System.Drawing.Color.Black, TestApp.Main.BackColor);
				Assert.True(TestApp.Main.Visible);
				Assert.Equal(Screen.PrimaryScreen.Bounds, TestApp.Main.Bounds);
				Assert.Equal(cursor - 1, cursorCount());

				click(2);
				Assert.False(clsAppGlobals.bScreenSaverMode);
				Assert.Equal(cursor, cursorCount());
				Assert.Same(home, TestApp.Main.objPageRing.GetCurPage());
				Assert.True(home.Visible);
			});
		}

		/// <summary>
		/// ExitScreenSaver when no page that was showing is left: the home page is opened again,
		/// or, without a project, the application file is opened again.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ScreenSaverEndsWithHomePageWhenNoPageWasShowing(bool noProject)
		{
			string file = newApp();
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				TestApp.Pump(300);
				EPForm home = TestApp.Main.objPageRing.GetCurPage();
				clsAppGlobals.SetupScreenSaver(true);
				// A page opened while the screen saver runs goes when it ends.
				TestApp.Main.OpenShowPage(2);
				clsPrjDB prj = TestApp.Main.objPrj;
				// Without a project, ExitScreenSaver opens the application file again. The old
				// project is kept so its connection can be closed at the end.
				if (noProject)
					TestApp.Main.objPrj = null;
				clsAppGlobals.ExitScreenSaver();
				TestApp.Pump(500);
				Assert.False(clsAppGlobals.bScreenSaverMode);
				Assert.Null(TestApp.Main.objPageRing.FindPageByID(2));
				if (noProject)
				{
					Assert.NotNull(TestApp.Main.objPrj);
					Assert.Equal(file, frmMain.sPrjFile);
					prj.db.Close();
				}
				else
				{
					EPForm page = TestApp.Main.objPageRing.FindPageByID(1);
					// A different page object shows the home page was opened again rather than
					// shown again.
					Assert.NotSame(home, page);
					Assert.True(page.Visible);
				}
			});
		}
	}
}
