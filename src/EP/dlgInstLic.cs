/*
 * Takes the pasted licence reply and, on OK, hands the text unchanged to the licence library's
 * ApplyTask, showing a non-zero result as an API error. Start shows it modally and then disposes
 * it.
 */
using System.Windows.Forms;
using EPControl;
using WindowsUtility;

namespace EP
{
	/// <summary>
	/// Registration step 2: the licence reply is given to the licence library.
	/// </summary>
	public class dlgInstLic : Form
	{
		public TextBox txtReply;

		public dlgInstLic()
		{
			clsAppGlobals.SetDialogStyle(this, "Register: step 2", 360, 200);
			Label lbl = new Label();
			lbl.Text = "The licence reply";
			lbl.SetBounds(10, 8, 340, 20);
			txtReply = new TextBox();
			txtReply.Multiline = true;
			txtReply.SetBounds(10, 30, 340, 125);
			Button btOK = new Button();
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btOK.SetBounds(190, 165, 75, 25);
			Button btCancel = new Button();
			btCancel.Text = "Cancel";
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.SetBounds(275, 165, 75, 25);
			Controls.AddRange(new Control[] { lbl, txtReply, btOK, btCancel });
			// With no accept button, Enter adds a new line in the multiline reply box instead of
			// closing the dialog.
			CancelButton = btCancel;
		}
		public void Start(Form owner)
		{
			if (clsAppGlobals.ShowModule(this, owner) == DialogResult.OK)
			{
				int n = frmMain.objWin.ApplyTask(txtReply.Text);
				frmMain.resetX();
				if (n != 0)
					clsAppGlobals.MsgBox(owner, WinUtil.FormAPIError(n), Text);
			}
			Dispose();
		}
	}
}
