/*
 * Builds a small dialog that only states the copy is registered; its one button returns OK.
 */
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Shown by the register method of a registered copy.
	/// </summary>
	public class dlgUnReg : Form
	{
		public dlgUnReg()
		{
			clsAppGlobals.SetDialogStyle(this, "Unregister", 300, 90);
			Label lbl = new Label();
			lbl.Text = "This copy of EP is registered.";
			lbl.SetBounds(10, 10, 280, 40);
			Button btOK = new Button();
			btOK.Text = "Close";
			btOK.DialogResult = DialogResult.OK;
			btOK.SetBounds(215, 55, 75, 25);
			Controls.AddRange(new Control[] { lbl, btOK });
			// One button as both accept and cancel lets Enter and Esc each close with OK.
			AcceptButton = btOK;
			CancelButton = btOK;
		}
	}
}
