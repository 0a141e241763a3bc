/*
 * Starts the player on generated application files and checks the first page shown, creating a
 * missing file, and refusing a file that is not an application. Each in-process case builds a
 * database with TestApp.NewApp and runs inside TestApp.Run. The missing-file case instead runs the
 * program itself with TestApp.RunExe.
 */
using System.IO;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace EP.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartShowsHomePageAtItsBounds()
		{
			// The page row places page 1 at (40, 50) with a 320 by 240 client area. Its property 6
			// row ('Welcome') becomes the window text.
			string file = TestApp.NewApp(
				"INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, 0)",
				"INSERT INTO props VALUES (1, 0, 6, 'Welcome')",
				"UPDATE projects SET homepage=1 WHERE ID=1");
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				TestApp.Pump(300);
				EPForm page = TestApp.Main.objPageRing.GetCurPage();
				Assert.NotNull(page);
				Assert.True(page.Visible);
				Assert.Equal("Welcome", page.Text);
				Assert.Equal(new System.Drawing.Size(320, 240), page.ClientSize);
				Assert.Equal(new System.Drawing.Point(40, 50), page.Location);
			});
		}
	
		[Fact]
		public void MissingFileIsCreatedFromTemplate()
		{
			// The path sits in a fresh test folder but names a file that does not exist yet.
			string file = Path.Combine(Path.GetDirectoryName(TestApp.NewApp()), "new.ezp");
			// with no page to show EP waits on message 18 and is ended
			string sql = "SELECT value FROM info WHERE name='version'";
			// RunExe is given a 30000 ms limit and a probe that reads the version row from the new
			// file; the test expects false, then reads the row again after the run.
			Assert.False(TestApp.RunExe(file, 30000, () => TestApp.Holds(file, sql, "1.2")));
			Assert.Equal("1.2", TestApp.Scalar(file, sql));
		}

		[Fact]
		public void FileThatIsNoApplicationGivesTheOpenErrorAndNoStart()
		{
			string file = TestApp.NewApp();
			File.WriteAllText(file, "not an application");
			TestApp.Run(() =>
			{
				Assert.False(TestApp.Start(file));
				// Seen[0] holds the first message raised, which must begin with default main
				// message 3 followed by the file path.
				Assert.StartsWith(clsUIep.objMainMsg.GetDefault(3) + file, TestApp.Seen[0]);
			});
		}
	}
}
