namespace EPControl
{
	/// <summary>
	/// The languages the application uses; the first is the current one.
	/// </summary>
	public class clsPropLanguageDesc : clsPropDesc
	{
		public static stPropertySelection[] languageSels;
		public clsPropLanguageDesc(string name, object defaultValue) : base(name, defaultValue)
		{
		}
		public static int LanguageCount
		{
			get { return languageSels == null ? 0 : languageSels.Length; }
		}
		public static stPropertySelection GetCurrentLang()
		{
			if (LanguageCount == 0)
				return new stPropertySelection();
			return languageSels[0];
		}
	}
}
