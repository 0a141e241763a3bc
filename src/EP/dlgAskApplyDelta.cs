/*
 * Builds a fixed, top-most question dialog. Each of its two buttons closes it with its own result,
 * Yes or No, for the caller of ShowDialog to act on.
 */
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Asks whether to apply a received update now: Yes restarts the program through update.exe.
	/// </summary>
	public class dlgAskApplyDelta : Form
	{
		public dlgAskApplyDelta()
		{
			clsAppGlobals.SetDialogStyle(this, "Update received", 360, 110);
			TopMost = true;
			Label lbl = new Label();
			lbl.Text = "An update of this application has been received. Apply it now? The program restarts.";
			lbl.SetBounds(12, 12, 336, 48);
			Button btYes = new Button();
			btYes.Text = "&Yes";
			btYes.DialogResult = DialogResult.Yes;
			btYes.SetBounds(180, 72, 80, 26);
			Button btNo = new Button();
			btNo.Text = "&No";
			btNo.DialogResult = DialogResult.No;
			btNo.SetBounds(268, 72, 80, 26);
			Controls.AddRange(new Control[] { lbl, btYes, btNo });
			// Enter answers Yes and Esc answers No, the same results as the buttons.
			AcceptButton = btYes;
			CancelButton = btNo;
		}
	}
}
