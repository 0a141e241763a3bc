/*
 * xUnit tests for database connections stored in an application file: reading them, looking them
 * up by ID, overriding them from the per-user registry and saving them back from the connection
 * dialog. Each test builds a throwaway application with a home page and rows in the connections
 * table, starts it inside TestApp.Run, then checks the EPConnectionString objects it gets back.
 * Passwords are stored encrypted with WinUtil.EncryptString. One connection can span several rows,
 * one per slot, and the slot-0 string may begin with [AllowTop]= and [AllowNameSep]= prefixes.
 */
using System.Text;
using System.Windows.Forms;
using EPControl;
using Microsoft.Win32;
using WindowsUtility;
using Xunit;

namespace EP.Tests
{
	public class ConnectionTests
	{
		/// <summary>
		/// Encrypts into a StringBuilder with initial capacity 256, then doubles single quotes so
		/// the result can sit inside a SQL string literal.
		/// </summary>
		private static string enc(string s)
		{
			StringBuilder sb = new StringBuilder(256);
			WinUtil.EncryptString("<ENCRYPTION_KEY>", s, sb);
			return sb.ToString().Replace("'", "''");
		}
		/// <summary>
		/// An application with a home page and the connection rows given.
		/// </summary>
		private static string app(params string[] rows)
		{
			// Two fixed statements come first, so row i lands at sql[i + 2]; three rows give a
			// five-entry array.
			string[] sql = new string[rows.Length + 2];
			sql[0] = "INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, 0)";
			sql[1] = "UPDATE projects SET homepage=1 WHERE ID=1";
			for (int i = 0; i < rows.Length; i++)
				sql[i + 2] = "INSERT INTO connections VALUES (" + rows[i] + ")";
			return TestApp.NewApp(sql);
		}
		/// <summary>
		/// Connection 1 over two rows (slot 0 with the prefixes, slot 1), connection 2 on one row.
		/// </summary>
		private static string twoConnections()
		{
			// Slot 0 fills the fourth to sixth values and leaves the last three NULL; slot 1 does
			// the reverse. Connection 2 has empty passwords.
			return app(
				"1, 'Sales', 3, '[AllowTop]=1[AllowNameSep]=0Provider=A', '" + enc("u0") + "', '" + enc("d0") + "', 0, NULL, NULL, NULL",
				"1, 'Sales', 3, NULL, NULL, NULL, 1, 'Provider=B', '" + enc("u1") + "', '" + enc("d1") + "'",
				"2, 'Stock', 0, 'Provider=C', '', '', 0, NULL, NULL, NULL");
		}

		[Fact]
		public void FileConnectionsAreReadWithPrefixSlotAndPasswords()
		{
			string file = twoConnections();
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				EPConnectionString[] v = TestApp.Main.GetDBConnections();
				Assert.Equal(2, v.Length);
				Assert.Equal("Sales", v[0].Name);
				Assert.Equal(3, v[0].ServerType);
				// [AllowTop]=1 turns AllowTop on and [AllowNameSep]=0 gives no delimiter; both
				// prefixes are stripped from ConnectionString.
				Assert.True(v[0].AllowTop);
				Assert.Equal(EnumQulifierDelimiter.None, v[0].Delimeter);
				Assert.Equal("Provider=A", v[0].ConnectionString);
				// Each slot's passwords come back decrypted: slot 0's from the first row, slot 1's
				// from the second.
				Assert.Equal("u0", v[0].GetUserPass(0));
				Assert.Equal("d0", v[0].GetDBPass(0));
				Assert.Equal("Provider=B", v[0].GetString(1));
				Assert.Equal("u1", v[0].GetUserPass(1));
				Assert.Equal("d1", v[0].GetDBPass(1));
				Assert.Equal("Stock", v[1].Name);
				Assert.Equal("Provider=C", v[1].ConnectionString);
			});
		}

		[Fact]
		public void PerformerGetsConnectionByID()
		{
			string file = twoConnections();
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				EPConnectionString cnn = new EPConnectionString();
				cnn.ConnectionID = 2;
				// LoadConnectionString fills the object in place, using only its ConnectionID.
				clsAppGlobals.LoadConnectionString(cnn);
				Assert.Equal("Stock", cnn.Name);
				Assert.Equal("Provider=C", cnn.ConnectionString);
			});
		}

		[Fact]
		public void RegistryValuesWinAtRunTime()
		{
			string file = twoConnections();
			// Clears any leftover key for connection 1 first; with false, a missing key raises no
			// error.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\EP\DataSources\1", false);
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\EP\DataSources\1");
			try
			{
				key.SetValue("ConnectionString", "Provider=Local");
				key.SetValue("UserPass", "lu");
				TestApp.Run(() =>
				{
					Assert.True(TestApp.Start(file));
					EPConnectionString cnn = TestApp.Main.GetDBConnections()[0];
					// The registry's ConnectionString and UserPass replace the file's values for
					// connection 1. DBPass, which the key does not set, still comes from the file,
					// and connection 2 is untouched.
					Assert.Equal("Provider=Local", cnn.ConnectionString);
					Assert.Equal("lu", cnn.GetUserPass(0));
					Assert.Equal("d0", cnn.GetDBPass(0));
					Assert.Equal("Provider=C", TestApp.Main.GetDBConnections()[1].ConnectionString);
				});
			}
			finally
			{
				// The key is closed and its tree removed in finally, so a failed assertion leaves
				// no override for later tests.
				key.Close();
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\EP\DataSources\1");
			}
		}

		[Fact]
		public void DialogSavesEditedConnection()
		{
			string file = twoConnections();
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				// The answer callback receives the form. For dlgConnect it replaces the connection
				// text before returning OK; any other form just gets OK.
				TestApp.Answer = (f, s) =>
				{
					dlgConnect dlg = f as dlgConnect;
					if (dlg != null)
						dlg.txtConnection.Text = "Provider=New";
					return DialogResult.OK;
				};
				EPConnectionString cnn = new EPConnectionString();
				cnn.ConnectionID = 1;
				// ShowDialogConnectionString takes the value by ref through an object variable, so
				// the result is read back from ret.
				object ret = cnn;
				Assert.True(clsAppGlobals.ShowDialogConnectionString(null, ref ret));
				Assert.Equal("Provider=New", ((EPConnectionString)ret).ConnectionString);
				// The saved slot-0 row keeps the original prefixes in front of the new string. The
				// unedited user password and the slot-1 values survive the save.
				Assert.Equal("[AllowTop]=1[AllowNameSep]=0Provider=New", TestApp.Scalar(file, "SELECT cnnstr FROM connections WHERE ID=1 AND slot=0"));
				EPConnectionString saved = TestApp.Main.GetDBConnections()[0];
				Assert.Equal("u0", saved.GetUserPass(0));
				Assert.Equal("Provider=B", saved.GetString(1));
				Assert.Equal("d1", saved.GetDBPass(1));
			});
		}

		/// <summary>
		/// Each row gives a stored string and the AllowTop and delimiter expected from it.
		/// AllowNameSep 0 gives None and 1 gives SquareBrackets, and a name ending in | picks that
		/// delimiter. With no prefixes at all, AllowTop is on and the delimiter is SquareBrackets.
		/// </summary>
		[Theory]
		[InlineData("[AllowTop]=0[AllowNameSep]=0Provider=X", false, EnumQulifierDelimiter.None)]
		[InlineData("[AllowTop]=1[AllowNameSep]=1Provider=X", true, EnumQulifierDelimiter.SquareBrackets)]
		[InlineData("[AllowTop]=0[AllowNameSep]=BackQuote|Provider=X", false, EnumQulifierDelimiter.BackQuote)]
		[InlineData("Provider=X", true, EnumQulifierDelimiter.SquareBrackets)]
		public void PrefixesSetTopAndDelimiter(string stored, bool allowTop, EnumQulifierDelimiter delimiter)
		{
			// One connection on slot 0 with empty passwords, built from the stored string.
			string file = app("1, 'A', 0, '" + stored + "', '', '', 0, NULL, NULL, NULL");
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				EPConnectionString cnn = TestApp.Main.GetDBConnections()[0];
				Assert.Equal(allowTop, cnn.AllowTop);
				Assert.Equal(delimiter, cnn.Delimeter);
				// Whatever prefixes were stored, only Provider=X remains.
				Assert.Equal("Provider=X", cnn.ConnectionString);
			});
		}
	}
}
