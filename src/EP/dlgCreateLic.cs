/*
 * Asks which edition to register and, on OK, passes that edition's code to the licence library's
 * MakeTask; a non-zero result is shown as an API error message. Start shows the dialog modally and
 * then disposes it, so each instance is used only once.
 */
using System.Windows.Forms;
using EPControl;
using WindowsUtility;

namespace EP
{
	/// <summary>
	/// Registration step 1: the edition to register; the licence library makes the request.
	/// </summary>
	public class dlgCreateLic : Form
	{
		public ComboBox cbEdition;
		/// <summary>
		/// Codes follow the order of the edition list: item i sends anCodes[i], so both must keep
		/// the same length and order.
		/// </summary>
		private static uint[] anCodes = new uint[] { 3, 6, 8, 9, 18 };

		public dlgCreateLic()
		{
			clsAppGlobals.SetDialogStyle(this, "Register: step 1", 300, 100);
			Label lbl = new Label();
			lbl.Text = "Edition to register";
			lbl.SetBounds(10, 14, 110, 20);
			cbEdition = new ComboBox();
			cbEdition.DropDownStyle = ComboBoxStyle.DropDownList;
			cbEdition.Items.AddRange(new object[] { "Standard", "Professional", "Kiosk", "Web development", "Enterprise" });
			cbEdition.SelectedIndex = 0;
			cbEdition.SetBounds(125, 12, 165, 20);
			Button btOK = new Button();
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btOK.SetBounds(130, 62, 75, 25);
			Button btCancel = new Button();
			btCancel.Text = "Cancel";
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.SetBounds(215, 62, 75, 25);
			Controls.AddRange(new Control[] { lbl, cbEdition, btOK, btCancel });
			AcceptButton = btOK;
			CancelButton = btCancel;
		}
		public void Start(Form owner)
		{
			if (clsAppGlobals.ShowModule(this, owner) == DialogResult.OK)
			{
				int n = frmMain.objWin.MakeTask(anCodes[cbEdition.SelectedIndex]);
				// Runs after MakeTask whatever its result, before any error is shown.
				frmMain.resetX();
				if (n != 0)
					clsAppGlobals.MsgBox(owner, WinUtil.FormAPIError(n), Text);
			}
			Dispose();
		}
	}
}
