using System.Data;

namespace EPControl
{
	/// <summary>
	/// The rows of a query: the command and its reader. Close() closes both.
	/// </summary>
	public class clsRec
	{
		public IDataReader dr;
		private IDbCommand cmd;
		public clsRec(IDbCommand command)
		{
			cmd = command;
			dr = cmd.ExecuteReader();
		}
		public void Close()
		{
			dr.Close();
			cmd.Dispose();
		}
	}
}
