using System.Windows.Forms;

namespace EP
{
	public class dlgShutdown : Form
	{
	}
}
