/*
 * Exercises log-on, log-off, password change and permission checks on generated applications with
 * users. Dialogs are answered through TestApp.Answer, set by logOnWith or inline handlers. The
 * method helper runs a bare application method, then pumps messages so dialogs and pages settle.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace EP.Tests
{
	public class UserTests
	{
		// Application security Viewer; page 1 (home) with the given security. ann: Viewer, bob: Designer.
		private static string app(int pageSecurity, int appSecurity)
		{
			// appSecurity fills application property 2 and pageSecurity the page's last column.
			// The last user column gives ann Viewer (4) and bob Designer (2).
			return TestApp.NewApp(
				"INSERT INTO props VALUES (0, 0, 2, '" + appSecurity + "')",
				"INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, " + pageSecurity + ")",
				"UPDATE projects SET homepage=1 WHERE ID=1",
				"INSERT INTO users VALUES (1, 'ann', 'pw', 0, 4)",
				"INSERT INTO users VALUES (2, 'bob', 'pw', 0, 2)");
		}
		/// <summary>Answers log-on dialogs with the name/password pairs in turn (null: Cancel).</summary>
		private static void logOnWith(params string[] pairs)
		{
			// The counter lives in the closure, so each logOnWith call starts again at the first
			// pair and later dialogs take the following pairs.
			int n = 0;
			TestApp.Answer = (f, s) =>
			{
				dlgLogin dlg = f as dlgLogin;
				if (dlg == null)
					return DialogResult.OK;
				// Each log-on dialog's first control text is recorded in Seen before it is
				// answered.
				TestApp.Seen.Add(dlg.Controls[0].Text);
				// A missing pair or a null name cancels the dialog. Other dialogs are answered OK
				// without being recorded.
				if (n >= pairs.Length || pairs[n] == null)
					return DialogResult.Cancel;
				dlg.txtName.Text = pairs[n];
				dlg.txtPassword.Text = pairs[n + 1];
				n += 2;
				return DialogResult.OK;
			};
		}
		private static void method(int id)
		{
			// Only the method id is set, and the other arguments to DO are null. In these tests
			// method 5 logs on when no one is logged on and logs off otherwise; method 6 changes
			// the password.
			clsAction act = new clsAction();
			act.nMethodID = id;
			frmMain.objApp.DO(act, null, null);
			TestApp.Pump(200);
		}
		private static bool pageShown(int id)
		{
			// A page counts only if it is an open, visible, undisposed EPForm with that ID.
			foreach (Form f in Application.OpenForms)
				if (f is EPForm && ((Iepid)f).ID == id && f.Visible && !f.IsDisposed)
					return true;
			return false;
		}

		[Theory]
		[InlineData("ann", true)]
		[InlineData("bob", false)]
		[InlineData(null, false)]
		public void ViewerPageAsksLogOnAndShowsOnlyWithViewerRight(string name, bool shown)
		{
			// button 1 on the home page shows page 2, which needs the Viewer right
			string file = app(0, 2);
			TestApp.Sql(file, "INSERT INTO pages VALUES (2, 1, 'Second', 60, 70, 200, 100, 2)",
				"INSERT INTO performers VALUES (1, 1, 0, 'EPButton', 'B1')", "INSERT INTO tasks VALUES (1, 'show', 0)",
				"INSERT INTO actions VALUES (10, 1, 0, 0, 'show2', 2, 0, 2, 0)", "INSERT INTO handlers VALUES (1, 1, 0, 0, 1)");
			TestApp.Run(() =>
			{
				logOnWith(name, "pw");
				Assert.True(TestApp.Start(file));
				TaskTests.Click((Control)TestApp.Main.objPageRing.FindPageByID(1).FindComponentByID(1));
				TestApp.Pump(600);
				Assert.Equal(new[] { "This page needs a log-on.", "Log on" }, TestApp.Seen);
				// ann (Viewer) sees page 2. bob (Designer) and a cancelled log-on do not.
				Assert.Equal(shown, pageShown(2));
			});
			// None of these runs writes an easyPlay.log beside the application.
			Assert.False(System.IO.File.Exists(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file), "easyPlay.log")));
		}

		[Fact]
		public void LogOnRefusesEmptyNameAndWrongPassword()
		{
			string file = app(0, 2);
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				// The dialog is shown again after an empty name and after a wrong password, until
				// the third pair succeeds.
				logOnWith("", "", "ann", "bad", "ann", "pw");
				method(5);
				Assert.Contains("Enter a user name.", TestApp.Seen);
				Assert.Contains("The user name or the password is wrong.", TestApp.Seen);
				Assert.Equal("ann", TestApp.Main.LoggedinUsername());
			});
		}

		[Fact]
		public void LogOnThenOffShowsLoggedOffBox()
		{
			string file = app(0, 2);
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				logOnWith("ann", "pw");
				method(5);
				string caption = null;
				// Only the log-off message box is matched, by its text, and its caption is
				// captured.
				TestApp.Answer = (f, s) => { if (s == "User ann logged off") caption = f.Text; return DialogResult.OK; };
				method(5);
				Assert.Equal("Log off", caption);
				Assert.False(TestApp.Main.Loggedin());
			});
		}

		[Fact]
		public void ChangedPasswordLogsOnAndOldIsRefused()
		{
			string file = app(0, 2);
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				logOnWith("ann", "pw");
				method(5);
				TestApp.Answer = (f, s) =>
				{
					frmChangePass c = f as frmChangePass;
					if (c != null)
					{
						c.txtOld.Text = "pw";
						// The new password is typed twice and must match.
						c.txtNew.Text = c.txtNew2.Text = "new";
					}
					return DialogResult.OK;
				};
				method(6);
				// Logs ann off so the next method(5) shows the log-on dialog again.
				method(5);
				// The old password is refused first, then the new one logs on.
				logOnWith("ann", "pw", "ann", "new");
				method(5);
				Assert.Contains("The user name or the password is wrong.", TestApp.Seen);
				Assert.Equal("ann", TestApp.Main.LoggedinUsername());
			});
			// The stored password column holds 'new' after the change.
			Assert.Equal("new", TestApp.Scalar(file, "SELECT password FROM users WHERE ID=1"));
		}

		[Fact]
		public void SecurityNoneOpensPagesWithoutLogOn()
		{
			// Application security 0 with a page needing 2: the page still opens with no dialog,
			// and every permission check passes with no user logged on.
			string file = app(2, 0);
			TestApp.Run(() =>
			{
				logOnWith();
				Assert.True(TestApp.Start(file));
				TestApp.Pump(400);
				Assert.True(pageShown(1));
				Assert.Empty(TestApp.Seen);
				Assert.True(TestApp.Main.hasPermissions(1, 1, enumPermission.Admin));
				Assert.True(TestApp.Main.HasAdminPermission(0, false, null));
			});
		}

		[Fact]
		public void RightsBitsParentProjectAdminAndGroups()
		{
			// Projects 1 > 2 > 3. adm: Admin; pa: admin of project 2; grp (a group): Viewer,
			// Designer on 3; mem: in grp.
			string file = TestApp.NewApp(
				"INSERT INTO props VALUES (0, 0, 2, '2')",
				"INSERT INTO projects VALUES (2, 1, 'P2', 0), (3, 2, 'P3', 0)",
				"INSERT INTO users VALUES (1, 'adm', '', 0, 1), (2, 'pa', '', 0, 0), (3, 'grp', '', 0, 4), (4, 'mem', '', 3, 0)",
				"INSERT INTO userprj VALUES (2, 2, 1), (3, 3, 2)");
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				frmMain m = TestApp.Main;
				FieldInfo user = typeof(frmMain).GetField("objUser", BindingFlags.NonPublic | BindingFlags.Instance);
				// The private objUser field is set through reflection, so each user is tested
				// without a log-on dialog.
				user.SetValue(m, m.objPrj.ReadUser(1, true));
				Assert.True(m.IsAppAdmin() && m.HasAppPermission() && m.hasPermissions(3, 0, enumPermission.Viewer));
				user.SetValue(m, m.objPrj.ReadUser(2, true));
				// pa's admin right on project 2 also covers child project 3, but not parent
				// project 1 or the application.
				Assert.True(m.IsPrjAdmin(2, false) && m.IsPrjAdmin(3, false));
				Assert.False(m.IsPrjAdmin(1, false) || m.IsAppAdmin() || m.HasAppPermission());
				user.SetValue(m, m.objPrj.ReadUser(4, true));
				// mem gets group grp's Viewer right and grp's Designer right on project 3, but not
				// Designer on project 2.
				Assert.True(m.hasPermissions(1, 0, enumPermission.Viewer) && m.hasPermissions(3, 0, enumPermission.Designer));
				Assert.False(m.hasPermissions(2, 0, enumPermission.Designer) || m.IsPrjAdmin(3, false));
				Assert.True(m.IsUserAdmin(1, 0) && !m.IsUserAdmin(4, 3));
			});
		}
	}
}
