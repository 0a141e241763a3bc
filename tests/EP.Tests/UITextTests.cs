/*
 * Checks that UI texts come from an epUI database beside the executable when it has a row for
 * them, and fall back to built-in defaults otherwise. The test copies a fresh application database
 * into place, adds one uitext row, and opens it through the private openUIdb. The finally block
 * closes the database and deletes the file, so later tests see only defaults.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace EP.Tests
{
	public class UITextTests
	{
		[Fact]
		public void TextsComeFromEpUIWhenItHasThemElseTheDefaults()
		{
			// openUIdb looks beside the program, which in the test host is the host's folder
			string ui = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "epUI.mdb");
			File.Copy(TestApp.NewApp(), ui, true);
			// Only main message 18 is given a row; the other two lookups must fall back.
			TestApp.Sql(ui, "CREATE TABLE uitext (lang INTEGER, grp INTEGER, tbl INTEGER, id INTEGER, text TEXT)",
				"INSERT INTO uitext VALUES (0, 0, 1, 18, 'Keine Seite.')");
			try
			{
				typeof(frmMain).GetMethod("openUIdb", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { true });
				Assert.Equal("Keine Seite.", frmMain.objUIText.GetText(clsUIep.objMainMsg, 18));
				Assert.Equal("Error", frmMain.objUIText.GetText(ep.objMsg, 71));
				Assert.Equal("You do not have permission for this operation.", frmMain.objUIText.GetText(frmMain.objUIMenu, 61));
			}
			finally
			{
				frmMain.objUIText.CloseMainDB();
				File.Delete(ui);
			}
		}
	}
}
