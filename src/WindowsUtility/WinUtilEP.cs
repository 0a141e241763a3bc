using System;
using System.Globalization;
using Microsoft.Win32;

namespace WindowsUtility
{
	/// <summary>
	/// Values under HKEY_CURRENT_USER\Software\EP\&lt;subKey&gt;; SetBaseRegValue writes
	/// Software\EP itself. Times are kept as text to the second (no milliseconds).
	/// </summary>
	public class WinUtilEP
	{
		private const string sBaseKey = @"Software\EP";
		private const string sTimeFormat = "yyyy-MM-dd HH:mm:ss";
		private string sKey;
		public WinUtilEP(string subKey)
		{
			sKey = sBaseKey + @"\" + subKey;
		}
		public static void SetBaseRegValue(string name, string value)
		{
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(sBaseKey))
			{
				k.SetValue(name, value);
			}
		}
		/// <summary>
		/// DateTime.MinValue when the value is missing.
		/// </summary>
		public DateTime GetRegValueDateTime(string name)
		{
			using (RegistryKey k = Registry.CurrentUser.OpenSubKey(sKey))
			{
				string s = k == null ? null : k.GetValue(name) as string;
				return s == null ? DateTime.MinValue : DateTime.ParseExact(s, sTimeFormat, CultureInfo.InvariantCulture);
			}
		}
		public void SetRegValue(string name, DateTime value)
		{
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(sKey))
			{
				k.SetValue(name, value.ToString(sTimeFormat, CultureInfo.InvariantCulture));
			}
		}
	}
}
