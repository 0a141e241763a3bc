using System;
using System.Drawing;
using System.Windows.Forms;

namespace EP
{
	/// <summary>
	/// Tells that receiving an update failed and that the program must close; closing it ends
	/// the program.
	/// </summary>
	public class dlgShutdown : Form
	{
		public dlgShutdown()
		{
			Text = "Update failed";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			TopMost = true;
			ClientSize = new Size(360, 110);
			Label lbl = new Label();
			lbl.Text = "The update of this application failed. The program must close now.";
			lbl.SetBounds(12, 12, 336, 48);
			Button btOK = new Button();
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btOK.SetBounds(268, 72, 80, 26);
			Controls.AddRange(new Control[] { lbl, btOK });
			AcceptButton = btOK;
			CancelButton = btOK;
		}
		/// <summary>
		/// The program ends once the dialog's own loop has returned.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			frmMain frm = frmMain.objMainForm;
			if (frm != null && !frm.IsDisposed)
				frm.BeginInvoke(new MethodInvoker(delegate { frm.ExitApp(null, null); }));
			else
				Application.Exit();
		}
	}
}
