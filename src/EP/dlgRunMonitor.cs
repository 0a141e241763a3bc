using System.Windows.Forms;

namespace EP
{
	public class dlgRunMonitor : Form
	{
	}
}
