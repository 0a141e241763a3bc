/*
 * Builds small applications as database rows, starts them, fires clicks and checks what their
 * pages, performers, conditions, tasks and actions did. The static row arrays and helpers
 * (SetProp, Act, ClickTask, Join) compose the inserts that TestApp.NewApp writes. Click drives a
 * control's protected mouse handlers so handlers run without real input. Condition evaluation and
 * the page ring are also tested directly, without a running application.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace EP.Tests
{
	/// <summary>
	/// Pages, performers and the tasks their events run.
	/// </summary>
	public class TaskTests
	{
		// Page 1 (home) with buttons 1 "first" and 2 "x"; page 2 with button 1; group 5 on page 3.
		static string[] pages =
		{
			"INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, 0)",
			"INSERT INTO pages VALUES (2, 1, 'Second', 60, 70, 200, 100, 0)",
			"INSERT INTO pages VALUES (3, 1, 'Third', 0, 0, 300, 300, 0)",
			"UPDATE projects SET homepage=1",
			"INSERT INTO performers VALUES (1, 1, 0, 'EPButton', 'B1')",
			"INSERT INTO performers VALUES (1, 2, 0, 'EPButton', 'B2')",
			"INSERT INTO props VALUES (1, 1, 6, 'first')",
			"INSERT INTO props VALUES (1, 2, 6, 'x')",
			"INSERT INTO performers VALUES (2, 1, 0, 'EPButton', 'C1')",
			"INSERT INTO performers VALUES (3, 5, 0, 'EPGroup', 'G')",
			"INSERT INTO props VALUES (3, 5, 6, '3')",
			"INSERT INTO performers VALUES (3, 11, 5, 'EPButton', 'GA')",
			"INSERT INTO performers VALUES (3, 12, 5, 'EPButton', 'GB')",
		};
		/// <summary>An action setting property prop of (page, perf) to the parameter given.</summary>
		static string[] SetProp(int id, int task, int branch, int ord, int page, int perf, int prop, int kind, string value, int vPage = 0, int vPerf = 0, int vProp = 0)
		{
			// The action row uses method 1. Parameter 0 (kind 3) names the target page, performer
			// and property. Parameter 1 carries the value with the given kind; kind 2 instead
			// reads the property at (vPage, vPerf, vProp).
			return new[]
			{
				string.Format("INSERT INTO actions VALUES ({0}, {1}, {2}, {3}, 'set{0}', {4}, {5}, 1, 0)", id, task, branch, ord, page, perf),
				string.Format("INSERT INTO params VALUES ({0}, 0, 3, '', {1}, {2}, {3})", id, page, perf, prop),
				string.Format("INSERT INTO params VALUES ({0}, 1, {1}, '{2}', {3}, {4}, {5})", id, kind, value, vPage, vPerf, vProp),
			};
		}
		static string[] Join(params string[][] parts)
		{
			// Concatenates the row arrays in order, so pages are inserted before the tasks and
			// actions that refer to them.
			var v = new System.Collections.Generic.List<string>();
			foreach (string[] p in parts)
				v.AddRange(p);
			return v.ToArray();
		}
		/// <summary>Task 1, run by the click of button 1 on the home page, with these actions.</summary>
		static string[] ClickTask(params string[][] actions)
		{
			// The handler row binds task 1 to button 1 on page 1, so every ClickTask test starts
			// its actions by clicking B1 on the home page.
			return Join(pages, new[] { "INSERT INTO tasks VALUES (1, 'click', 0)", "INSERT INTO handlers VALUES (1, 1, 0, 0, 1)" }, Join(actions));
		}
		static string[] Act(int id, int task, int ord, int page, int perf, int method)
		{
			// Every action made here sits in branch 0 and is named 'a' plus its id. The method id
			// is passed through unchanged.
			return new[] { string.Format("INSERT INTO actions VALUES ({0}, {1}, 0, {2}, 'a{0}', {3}, {4}, {5}, 0)", id, task, ord, page, perf, method) };
		}
		static EPForm Home
		{
			// Null when page 1 is not in the page ring.
			get { return TestApp.Main.objPageRing.FindPageByID(1); }
		}
		static string Text(EPForm page, int id)
		{
			return ((Control)page.FindComponentByID(id)).Text;
		}
		internal static void Click(Control c)
		{
			// The protected handlers are called through reflection in the order a real click
			// raises them. Every mouse event is at (7, 9), which the page-click test reads back as
			// event value 7.
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 7, 9, 0) });
			typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 7, 9, 0) });
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
		}

		[Fact]
		public void StartTaskSetsApplicationPropertyAndButtonRunsIfOrElseBranch()
		{
			// the start task sets the background colour (application property 10)
			string file = TestApp.NewApp(Join(pages, SetProp(10, 1, 0, 0, 0, 0, 10, 0, "#FF0000"),
				new[] { "INSERT INTO tasks VALUES (1, 'start', 0)", "INSERT INTO handlers VALUES (0, 0, 0, 0, 1)",
					// task 2: if B2's text <> 'first' then B2.text = B1.text else B1.text = 'else'
					"INSERT INTO conditions VALUES (1, 1, 2, 6, '<>', 'first')", "INSERT INTO tasks VALUES (2, 'click', 1)",
					"INSERT INTO handlers VALUES (1, 1, 0, 0, 2)" },
				SetProp(20, 2, 0, 0, 1, 2, 6, 2, "", 1, 1, 6), SetProp(21, 2, 1, 0, 1, 1, 6, 0, "else")));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				// The start task runs inside Start, before any click, so the colour is already set
				// here.
				Assert.Equal(System.Drawing.Color.Red, TestApp.Main.BackColor);
				EPForm home = TestApp.Main.objPageRing.FindPageByID(1);
				Control b1 = (Control)home.FindComponentByID(1), b2 = (Control)home.FindComponentByID(2);
				// a debugger registered for the tasks' end
				var finished = new System.Collections.Generic.List<string>();
				// Registered after Start, so the start task has already finished and is never
				// recorded; only the click task is.
				TestApp.Main.OnDebugTaskFinish = t => { finished.Add(((clsTask)t).sTaskName); return true; };
				Click(b1);
				// First click: B2 is 'x', so 'x' <> 'first' holds and branch 0 copies B1's text
				// 'first' into B2.
				Assert.Equal("first", b2.Text);
				Assert.Equal(new[] { "click" }, finished);
				Click(b1);
				// Second click: B2 is now 'first', the condition fails, and the ELSE branch
				// (branch 1) sets B1 to 'else'.
				Assert.Equal("else", b1.Text);
			});
		}

		[Fact]
		public void PageClickPassesEventValueAndLastPageCloseEnds()
		{
			// the page's click handler is a single action (not a task)
			string file = TestApp.NewApp(Join(pages, new[] { "INSERT INTO handlers VALUES (1, 0, 1, 1, 10)" },
				SetProp(10, 0, 0, 0, 1, 1, 6, 1, "0")));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				frmMain main = TestApp.Main;
				EPForm home = main.objPageRing.GetCurPage();
				Click(home);
				// The mouse X of 7 passed by Click ends up as B1's text.
				Assert.Equal("7", ((Control)home.FindComponentByID(1)).Text);
				home.Close();
				// The pump gives the closed form's messages time to end the application before
				// IsDisposed is checked.
				TestApp.Pump(1500);
				Assert.True(main.IsDisposed);
			});
		}
	
		[Fact]
		public void ActionsLoadPagesOnDemandExceptCloseAndHide()
		{
			// close and hide page 2 (not open: not loaded), load page 3 without showing it
			string file = TestApp.NewApp(ClickTask(Act(10, 1, 0, 2, 0, 0), Act(11, 1, 1, 2, 0, 18), Act(12, 1, 2, 3, 0, 21)));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Click((Control)Home.FindComponentByID(1));
				clsPageRing ring = TestApp.Main.objPageRing;
				// Page 2 was never opened, so the close (method 0) and hide (method 18) actions
				// leave it out of the ring instead of loading it.
				Assert.Null(ring.FindPageByID(2));
				// Method 21 loads page 3 into the ring but leaves it hidden.
				Assert.False(ring.FindPageByID(3).Visible);
			});
		}

		[Fact]
		public void ActionConditionSkipsItAndApplicationMethod23StopsTheList()
		{
			// Action 10 sets B2 to 'one' first. Action 11 gets a condition B2 = 'x', which is then
			// false, so it is skipped. Action 12 (method 23) at ord 2 ends the list, so action 13
			// at ord 3 never runs.
			string file = TestApp.NewApp(ClickTask(SetProp(10, 1, 0, 0, 1, 2, 6, 0, "one"), SetProp(11, 1, 0, 1, 1, 1, 6, 0, "skipped"),
				new[] { "UPDATE actions SET condition=1 WHERE ID=11", "INSERT INTO conditions VALUES (1, 1, 2, 6, '=', 'x')" },
				Act(12, 1, 2, 0, 0, 23), SetProp(13, 1, 0, 3, 1, 2, 6, 0, "two")));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Click((Control)Home.FindComponentByID(1));
				Assert.Equal("one", Text(Home, 2));
				// B1 keeps its starting text because action 11 was skipped.
				Assert.Equal("first", Text(Home, 1));
			});
		}

		[Fact]
		public void TaskRunningItselfLastRepeatsUntilConditionTurnsFalse()
		{
			// while B2 <> 'done': run task 2 (page caption = 'sub'), B2 = 'done', run this task again;
			// else B1 = 'again'
			string file = TestApp.NewApp(ClickTask(
				new[] { "UPDATE tasks SET condition=1 WHERE ID=1", "INSERT INTO conditions VALUES (1, 1, 2, 6, '<>', 'done')",
					"INSERT INTO tasks VALUES (2, 'sub', 0)", "INSERT INTO actions VALUES (2, 1, 0, 0, 'sub', 0, 0, -100, 0)",
					"INSERT INTO actions VALUES (1, 1, 0, 2, 'again', 0, 0, -100, 0)" },
				SetProp(20, 2, 0, 0, 1, 0, 6, 0, "sub"), SetProp(10, 1, 0, 1, 1, 2, 6, 0, "done"), SetProp(11, 1, 1, 0, 1, 1, 6, 0, "again")));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Click((Control)Home.FindComponentByID(1));
				// Pass one: B2 'x' <> 'done', so task 2 sets the caption, B2 becomes 'done' and
				// task 1 runs again. Pass two: the condition fails and the ELSE branch sets B1.
				Assert.Equal("sub", Home.Text);
				Assert.Equal("done", Text(Home, 2));
				Assert.Equal("again", Text(Home, 1));
			});
		}

		[Fact]
		public void ButtonInGroupItemChangesItsOwnItem()
		{
			// GA's click sets GB's text to 'hit' in the item clicked
			string file = TestApp.NewApp(Join(pages, new[] { "UPDATE projects SET homepage=3", "INSERT INTO tasks VALUES (1, 'hit', 0)", "INSERT INTO handlers VALUES (3, 11, 0, 0, 1)" },
				SetProp(10, 1, 0, 0, 3, 12, 6, 0, "hit")));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				EPForm page = TestApp.Main.objPageRing.GetCurPage();
				Control group = (Control)page.FindComponentByID(5);
				EPGroupItem[] items = group.Controls.Cast<EPGroupItem>().ToArray();
				Assert.Equal(3, items.Length);
				// Clicking GA in item 1 must change only item 1's GB, so the action's target is
				// resolved within the clicked item.
				Click(items[1].SubItems[0]);
				Assert.Equal("hit", items[1].SubItems[1].Text);
				Assert.Equal("", items[0].SubItems[1].Text);
				// items made anew keep the handlers
				((IPerformer)group).setProperty(6, 2);
				items = group.Controls.Cast<EPGroupItem>().ToArray();
				Click(items[0].SubItems[0]);
				Assert.Equal("hit", items[0].SubItems[1].Text);
			});
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void HidingTheLastPageEndsUnlessHiddenAllowed(bool allowHidden)
		{
			// Application property 9 receives bool.ToString(), so 'True' or 'False'.
			string file = TestApp.NewApp(Join(pages, new[] { "INSERT INTO props VALUES (0, 0, 9, '" + allowHidden + "')" }));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				frmMain main = TestApp.Main;
				Home.Hide();
				// The wait lets the hidden last page end the application when hiding is not
				// allowed.
				TestApp.Pump(1800);
				Assert.Equal(!allowHidden, main.IsDisposed);
			});
		}

		[Fact]
		public void TraceAndActionLogRecordTheRun()
		{
			// button 1 sets B2's text; the start task's condition is false, so its two ELSE
			// actions set the background colour
			string file = TestApp.NewApp(ClickTask(new[] { "INSERT INTO props VALUES (0, 0, 0, 'demo')", "INSERT INTO props VALUES (0, 0, 5, 'True')",
				"INSERT INTO props VALUES (0, 0, 18, 'True')", "INSERT INTO tasks VALUES (2, 'start', 1)", "INSERT INTO handlers VALUES (0, 0, 0, 0, 2)",
				"INSERT INTO conditions VALUES (1, 0, 0, 0, '=', 'other')" },
				SetProp(10, 1, 0, 0, 1, 2, 6, 0, "logged"), SetProp(20, 2, 0, 0, 0, 0, 10, 0, "#FF0000"),
				SetProp(21, 2, 1, 0, 0, 0, 10, 0, "#00FF00"), SetProp(22, 2, 1, 1, 0, 0, 10, 0, "#0000FF")));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Click((Control)Home.FindComponentByID(1));
			});
			// The trace file name comes from application property 0, 'demo'.
			string trace = File.ReadAllText(Path.Combine(Path.GetDirectoryName(file), "demo_trace.txt"));
			int start = trace.IndexOf("Task begin: start"), click = trace.IndexOf("Task begin: click fired by: B1 - Click");
			// Order check: the start task begins first, then its second ELSE action is traced as
			// 'Action 2: set22', and only then does the click task begin. The whole trace is the
			// failure message.
			Assert.True(start >= 0 && start < trace.IndexOf("Action 2: set22") && trace.IndexOf("Action 2: set22") < click, trace);
			Assert.Contains("Action 1: set10", trace);
			Assert.Contains("Task end: click", trace);
			// the action log's template is found beside EP.exe only; each ELSE action is logged by its own name
			string sql = "SELECT group_concat(action) FROM actlog WHERE action LIKE 'set2%'";
			// The run uses the program itself, because the log template is only found beside
			// EP.exe. The probe polls the log database next to the application file.
			Assert.False(TestApp.RunExe(file, 30000, () => TestApp.Holds(file + "_actLog.mdb", sql, "set21,set22")));
			Assert.Equal("set21,set22", TestApp.Scalar(file + "_actLog.mdb", sql));
		}
	
		[Theory]
		[InlineData("10", ">", "9", true)]
		[InlineData("10", "<", "9", false)]
		[InlineData("abc", "<", "abd", true)]
		[InlineData("True", "=", "true", true)]
		[InlineData("5", "<>", "5.0", false)]
		[InlineData("5", ">=", "5", true)]
		[InlineData("x", "<=", "w", false)]
		public void ConditionsCompareNumbersAsNumbersElseText(object left, string op, string right, bool expected)
		{
			// 'True' becomes a real boolean so the case compares a bool with the text 'true'.
			object v = left.Equals("True") ? (object)true : left;
			// As the data shows, '10' > '9' and '5' equals '5.0' numerically, while 'abc' < 'abd'
			// and 'x' <= 'w' compare as text.
			Assert.Equal(expected, new BoolValue(new clsProperty(v), op, right).Result());
		}

		[Fact]
		public void ActionWithPropertyOfPageNotLoadedIsSkipped()
		{
			// B2.text = page 2's C1 text: page 2 is not open, so the action does not run
			string file = TestApp.NewApp(ClickTask(SetProp(10, 1, 0, 0, 1, 2, 6, 2, "", 2, 1, 6)));
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Click((Control)Home.FindComponentByID(1));
				// B2 keeps its text 'x' because the action was skipped.
				Assert.Equal("x", Text(Home, 2));
				// Skipping the action does not load page 2 either.
				Assert.Null(TestApp.Main.objPageRing.FindPageByID(2));
			});
		}

		[Fact]
		public void RingKeepsOrderAndClosesTheOldestWhenFull()
		{
			// The ring holds two pages.
			clsPageRing ring = new clsPageRing(2);
			EPForm[] p = new EPForm[3];
			for (int i = 0; i < 3; i++)
			{
				p[i] = new EPForm();
				p[i].SetIdentity(i + 1, "P" + i, 0);
				ring.AddPage(p[i]);
			}
			// Adding a third page closes and disposes the oldest.
			Assert.True(p[0].IsDisposed);
			// After the wrap the start index points at p[1]. Next from 0 is p[2], and next from 1
			// is -1, which ends the walk.
			Assert.Same(p[1], ring.getPageByIndex(ring.getStartIndex()));
			Assert.Same(p[2], ring.getPageByIndex(ring.getNextIndex(0)));
			Assert.Equal(-1, ring.getNextIndex(1));
			Assert.Same(p[2], ring.GetCurPage());
			// Removing the current page makes the one before it current. A second removal of the
			// same page returns false.
			Assert.True(ring.RemovePage(p[2]));
			Assert.Same(p[1], ring.GetCurPage());
			Assert.False(ring.RemovePage(p[2]));
		}
	}
}
