using System;
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Asks for the exit code before a kiosk application ends: OK when the code typed is the
	/// application's exit code (property 4), Cancel when it is not. An empty code is refused.
	/// </summary>
	public class dlgAskKiskExit : Form
	{
		private Label lblCode = new Label();
		private TextBox txtCode = new TextBox();
		private Button btnOK = new Button();
		private Button btnCancel = new Button();
		public dlgAskKiskExit()
		{
			clsAppGlobals.SetDialogStyle(this, "Exit kiosk application", 280, 100);
			TopMost = true;
			lblCode.Text = "Enter the exit code:";
			lblCode.SetBounds(12, 12, 256, 20);
			txtCode.PasswordChar = '*';
			txtCode.SetBounds(12, 34, 256, 20);
			btnOK.Text = "OK";
			btnOK.SetBounds(112, 66, 75, 24);
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(193, 66, 75, 24);
			Controls.AddRange(new Control[] { lblCode, txtCode, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (txtCode.Text.Length == 0)
			{
				txtCode.Focus();
				return;
			}
			DialogResult = txtCode.Text == clsAppGlobals.GetExitCode() ? DialogResult.OK : DialogResult.Cancel;
		}
	}
}
