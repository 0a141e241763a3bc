using System;
using Microsoft.Win32;

namespace EPControl
{
	/// <summary>
	/// Program-wide values under HKEY_CURRENT_USER\Software\EP\&lt;section&gt;. Every call opens
	/// and closes the key, so a value another process wrote is read as it is now.
	/// A missing value reads as "", 0 or false; booleans are kept as 0 or 1.
	/// </summary>
	public class EPAppReg
	{
		private string sKey;
		public EPAppReg(string section)
		{
			sKey = @"Software\EP\" + section;
		}
		public string GetRegValueString(string name)
		{
			object o = getValue(name);
			return o == null ? "" : o.ToString();
		}
		public int GetRegValueInt(string name)
		{
			object o = getValue(name);
			return o == null ? 0 : Convert.ToInt32(o);
		}
		public bool GetRegValueBool(string name)
		{
			return GetRegValueInt(name) != 0;
		}
		public void SetRegValue(string name, string value)
		{
			setValue(name, value, RegistryValueKind.String);
		}
		public void SetRegValue(string name, int value)
		{
			setValue(name, value, RegistryValueKind.DWord);
		}
		public void SetRegValue(string name, bool value)
		{
			SetRegValue(name, value ? 1 : 0);
		}
		private object getValue(string name)
		{
			using (RegistryKey k = Registry.CurrentUser.OpenSubKey(sKey))
			{
				return k == null ? null : k.GetValue(name);
			}
		}
		private void setValue(string name, object value, RegistryValueKind kind)
		{
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(sKey))
			{
				k.SetValue(name, value, kind);
			}
		}
	}
}
