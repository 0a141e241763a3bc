/*
 * A WinForms MenuItem subclass that carries two extra public fields.
 */
using System.Windows.Forms;

namespace EPControl
{
	public class clsEventMenuItem : MenuItem
	{
		public IPerformer p;
		public IEvent e;
	}
}
