using System.Windows.Forms;

namespace EP
{
	public class frmChangePass : Form
	{
		public void Start(Form owner) { }
	}
}
