using System.Windows.Forms;

namespace EP
{
	public class dlgUnReg : Form
	{
	}
}
