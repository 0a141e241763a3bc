using System.Windows.Forms;

namespace EPControl
{
	public class frmInfo : Form
	{
		public static void ShowMessage(string text, int ms) { }
	}
}
