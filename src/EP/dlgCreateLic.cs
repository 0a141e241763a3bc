using System.Windows.Forms;

namespace EP
{
	public class dlgCreateLic : Form
	{
		public void Start(Form owner) { }
	}
}
