/*
 * xUnit tests for running without a licence: adverts shown on a timer, the register action refused
 * by the licence library, licence codes stored in the file, and licence records counted as
 * expired. Private members of frmMain are reached through the get helper by reflection.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using EPControl;
using Xunit;

namespace EP.Tests
{
	public class LicenceTests
	{
		/// <summary>
		/// Looks up the name first as a field, then as a property, then as a parameterless method,
		/// static or instance. target is null for static members. A name that matches none of them
		/// makes GetMethod return null, so Invoke throws.
		/// </summary>
		private static object get(string name, object target = null)
		{
			BindingFlags b = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
			FieldInfo f = typeof(frmMain).GetField(name, b);
			if (f != null)
				return f.GetValue(target);
			PropertyInfo p = typeof(frmMain).GetProperty(name, b);
			if (p != null)
				return p.GetValue(target);
			return typeof(frmMain).GetMethod(name, b).Invoke(target, null);
		}
		private static string home(params string[] sql)
		{
			string file = TestApp.NewApp("INSERT INTO pages VALUES (1, 1, 'Home', 40, 50, 320, 240, 0)", "UPDATE projects SET homepage=1 WHERE ID=1");
			// The extra statements run after the home page exists.
			TestApp.Sql(file, sql);
			return file;
		}
		private static frmAds ads()
		{
			// Only a visible frmAds counts, so a closed or hidden one is skipped.
			foreach (Form f in Application.OpenForms)
				if (f is frmAds && f.Visible)
					return (frmAds)f;
			return null;
		}

		[Fact]
		public void AdvertsComeEvery30sAndAgainAfterClosed()
		{
			string file = home();
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Timer tm = (Timer)get("tmAds", TestApp.Main);
				Assert.True(tm.Enabled);
				MethodInfo tick = typeof(frmMain).GetMethod("tmAds_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
				// Two rounds check that the advert comes back after being closed. In each round,
				// no advert is open before any of the five ticks, and one is open after the fifth.
				for (int round = 0; round < 2; round++)
				{
					for (int i = 0; i < 5; i++)
					{
						Assert.Null(ads());
						tick.Invoke(TestApp.Main, new object[] { tm, EventArgs.Empty });
					}
					// Pumping messages lets the advert appear after the fifth tick.
					TestApp.Pump(200);
					Assert.NotNull(ads());
					ads().Close();
					TestApp.Pump(200);
				}
				// Closing the advert must not close the main form.
				Assert.False(TestApp.Main.IsDisposed);
			});
		}

		[Fact]
		public void RegisterShowsLibraryRefusalAndStaysUnlicensed()
		{
			string file = home();
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				// Method 7 on the application object starts the registration steps.
				clsAction act = new clsAction();
				act.nMethodID = 7;
				frmMain.objApp.DO(act, null, null);
				TestApp.Pump(300);
				Assert.Contains("Register: step 1", TestApp.Seen);
				// The licence library refuses the request, so step 2 is never reached, bRegOK
				// stays false and VersionLic reads 'Not licensed'.
				Assert.Contains("Error code:5001. WinErr=2:The licence file was not found.APIErr=5001:This copy is not licensed: the licence library refuses the request.", TestApp.Seen);
				Assert.DoesNotContain("Register: step 2", TestApp.Seen);
				Assert.False((bool)get("bRegOK"));
				Assert.Equal("Not licensed", get("VersionLic"));
			});
		}

		/// <summary>
		/// Each row gives a licence code (null for none), the usedb setting and the kiosk value. In
		/// every case, both active-page checks still return true.
		/// </summary>
		[Theory]
		[InlineData(null, 0, 0)]
		[InlineData("4", 1, 0)]
		[InlineData("9", 0, 1)]
		// codes at or above their use: the licence library refuses them
		[InlineData("3", 0, 0)]
		[InlineData("8", 0, 1)]
		[InlineData("18", 0, 0)]
		public void FileLicenceCodeBelowItsUseKeepsAdverts(string code, int useDb, int kiosk)
		{
			string file = home("UPDATE config SET usedb=" + useDb);
			if (code != null)
				TestApp.Sql(file, "INSERT INTO info VALUES ('licence', '" + code + "')");
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				((IProperties)frmMain.objApp).GetDescObject(1).objProperty.setValue(kiosk);
				// Property 1 of the application object gets the kiosk value before both private
				// checks run on the main form.
				Assert.True((bool)get("findAppActivePages", TestApp.Main));
				Assert.True((bool)get("findActivePage", TestApp.Main));
			});
		}

		[Fact]
		public void LicenceRecordsTheLibraryRefusesCountAsExpired()
		{
			// Three appdata rows, of which GetObjectRecs returns two.
			string file = home("INSERT INTO appdata VALUES (1, 5, 7, 'reg-text'), (2, 5, 8, '0'), (101, 0, 0, 'setting')");
			TestApp.Run(() =>
			{
				Assert.True(TestApp.Start(file));
				Assert.Equal(2, TestApp.Main.objPrj.GetObjectRecs().Length);
				// ShowUnreg returns 0 and shows 'Registered licences', leaving frmAds.nMax at 1.
				Assert.Equal(0, TestApp.Main.ShowUnreg());
				Assert.Contains("Registered licences", TestApp.Seen);
				Assert.Equal(1, frmAds.nMax);
				// nMax is static, so it is reset here for later tests.
				frmAds.nMax = 0;
			});
		}
	}
}
