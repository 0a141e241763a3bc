using System.Windows.Forms;

namespace EP
{
	public class dlgAutoTask : Form
	{
		public void Start(string caption, fpAutoTask task, object param, Form owner) { task(param); }
	}
}
