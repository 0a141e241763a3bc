using System.Windows.Forms;

namespace EP
{
	public class dlgKioskPrompt : Form
	{
	}
}
