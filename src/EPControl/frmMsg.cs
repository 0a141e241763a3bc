using System.Windows.Forms;

namespace EPControl
{
	public class frmMsg : Form
	{
		public static void ShowMsg(string text) { }
	}
}
