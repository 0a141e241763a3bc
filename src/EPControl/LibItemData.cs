using System.Collections.Generic;

namespace EPControl
{
	/// <summary>
	/// A library item of the designer: it brings its own tasks and database connections.
	/// </summary>
	public class LibItemData
	{
		public List<clsTask> Tasks = new List<clsTask>();
		public List<EPConnectionString> Connections = new List<EPConnectionString>();

		/// <summary>
		/// The task with that ID, or for an action the one-action task holding it.
		/// </summary>
		public clsTask GetTask(int ID, bool isAction)
		{
			foreach (clsTask t in Tasks)
			{
				if (isAction ? t.SingleAction != null && t.SingleAction.nID == ID : t.nTaskID == ID)
					return t;
			}
			return null;
		}
		public IPerformer findPerformer(int PageID, int ctrlID, bool bCreate, bool bShow) { return null; }
		public EPConnectionString GetDBConnection(int connectionID)
		{
			foreach (EPConnectionString cn in Connections)
			{
				if (cn.ConnectionID == connectionID)
					return cn;
			}
			return null;
		}
	}
}
