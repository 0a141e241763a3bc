namespace EPControl
{
	public class LibItemData
	{
		public clsTask GetTask(int ID, bool isAction) { return null; }
		public IPerformer findPerformer(int PageID, int ctrlID, bool bCreate, bool bShow) { return null; }
		public EPConnectionString GetDBConnection(int connectionID) { return null; }
	}
}
