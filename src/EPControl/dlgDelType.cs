/*
 * A WinForms Form subclass with a SetCheckingProgress method that takes a fractional progress
 * value.
 */
using System.Windows.Forms;

namespace EPControl
{
	public class dlgDelType : Form
	{
		public void SetCheckingProgress(double fraction)
		{
		}
	}
}
