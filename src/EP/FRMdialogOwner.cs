using System.Windows.Forms;

namespace EP
{
	public class FRMdialogOwner : Form
	{
	}
}
