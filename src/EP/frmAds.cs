using System.Windows.Forms;

namespace EP
{
	public class frmAds : Form
	{
		public static int nMax;
	}
}
