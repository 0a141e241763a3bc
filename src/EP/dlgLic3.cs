using System.Windows.Forms;

namespace EP
{
	public class dlgLic3 : Form
	{
		public int nRet;
		public void LoadData(ObjectRec[] recs, int count) { }
	}
}
