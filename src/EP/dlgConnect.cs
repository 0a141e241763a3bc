using System.Windows.Forms;
using EPControl;

namespace EP
{
	public class dlgConnect : Form
	{
		public EPConnectionString cnnRet;
		public void LoadConnections() { }
		public void LoadConnections(LibItemData item) { }
		public void NoSelect() { }
		public void LoadData(int connectionID) { }
	}
}
