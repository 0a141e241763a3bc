namespace EP
{
	/// <summary>
	/// The application file's configuration values.
	/// </summary>
	public class clsConfig
	{
		public bool bUseDatabase;
		public bool bShowLanguage;
		public bool bDirty;
	}
}
