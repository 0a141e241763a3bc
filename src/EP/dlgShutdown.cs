using System;
using System.Windows.Forms;
using EPControl;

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
			clsAppGlobals.SetDialogStyle(this, "Update failed", 360, 110);
			TopMost = true;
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
