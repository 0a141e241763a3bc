/*
 * A WinForms MenuItem that carries a clsAction in a public field, so a handler can read it back
 * from the item.
 */
using System.Windows.Forms;

namespace EPControl
{
	public class clsMethodMenuItem : MenuItem
	{
		public clsAction objAct;
	}
}
