using System.Windows.Forms;

namespace EP
{
	public class dlgAskApplyDelta : Form
	{
	}
}
