using System.Windows.Forms;

namespace EP
{
	public class dlgAskKiskExit : Form
	{
	}
}
