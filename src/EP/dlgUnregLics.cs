using System.Windows.Forms;

namespace EP
{
	public class dlgUnregLics : Form
	{
		public int nRet;
		public void LoadData(ObjectRec[] recs, int count) { }
	}
}
