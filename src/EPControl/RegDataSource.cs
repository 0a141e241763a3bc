using Microsoft.Win32;

namespace EPControl
{
	/// <summary>
	/// The registry override of a connection on this computer: the values ConnectionString,
	/// UserPass and DBPass (plain text) under HKEY_CURRENT_USER\Software\EP\DataSources\&lt;ID&gt;
	/// replace slot 0 of the connection.
	/// </summary>
	public class RegDataSource
	{
		private EPConnectionString cnn;

		public RegDataSource(EPConnectionString cnn)
		{
			this.cnn = cnn;
		}
		private RegistryKey open()
		{
			return Registry.CurrentUser.OpenSubKey(@"Software\EP\DataSources\" + cnn.ConnectionID.ToString());
		}
		public bool HasKey()
		{
			using (RegistryKey key = open())
				return key != null;
		}
		/// <summary>
		/// Sets the values the key holds; without the key the connection stays as it is.
		/// </summary>
		public void GetConnectionString()
		{
			using (RegistryKey key = open())
			{
				if (key == null)
					return;
				object v = key.GetValue("ConnectionString");
				if (v != null)
					cnn.SetString(0, v.ToString());
				v = key.GetValue("UserPass");
				if (v != null)
					cnn.SetUserPass(0, v.ToString());
				v = key.GetValue("DBPass");
				if (v != null)
					cnn.SetDBPass(0, v.ToString());
			}
		}
	}
}
