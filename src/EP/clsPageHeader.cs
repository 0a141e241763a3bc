/*
 * Carries a new page's ID and name as returned by clsPrjDB.CreatePage.
 */
namespace EP
{
	public class clsPageHeader
	{
		public int pageID;
		public string sName = "";
	}
}
