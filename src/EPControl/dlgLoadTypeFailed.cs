/*
 * A WinForms form with a public NotifyFramework callback field and a FileCount property that
 * always returns zero.
 */
using System.Windows.Forms;

namespace EPControl
{
	public class dlgLoadTypeFailed : Form
	{
		public NotifyFramework onCheckFile;
		public int FileCount
		{
			get { return 0; }
		}
	}
}
