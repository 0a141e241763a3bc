namespace EP
{
	/// <summary>
	/// A project of the application: its ID, parent, name and home page.
	/// </summary>
	public class clsPrj
	{
		public int nPrjID;
		public int nParentID;
		public string sName = "";
		public int nHomePageID;
		public bool bDirty;
	}
}
