using System.Windows.Forms;

namespace EP
{
	public class dlgInstLic : Form
	{
		public void Start(Form owner) { }
	}
}
