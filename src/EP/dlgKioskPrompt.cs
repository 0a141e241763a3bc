using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Asks before a kiosk application runs: Yes runs it in kiosk mode, No leaves things as they are.
	/// </summary>
	public class dlgKioskPrompt : Form
	{
		private Label lblPrompt = new Label();
		private Button btnYes = new Button();
		private Button btnNo = new Button();
		public dlgKioskPrompt()
		{
			clsAppGlobals.SetDialogStyle(this, "Kiosk application", 320, 96);
			lblPrompt.Text = "This is a kiosk application: it takes over the screen and asks for the exit code before it ends. Run it now?";
			lblPrompt.SetBounds(12, 12, 296, 44);
			btnYes.Text = "Yes";
			btnYes.DialogResult = DialogResult.Yes;
			btnYes.SetBounds(152, 62, 75, 24);
			btnNo.Text = "No";
			btnNo.DialogResult = DialogResult.No;
			btnNo.SetBounds(233, 62, 75, 24);
			Controls.AddRange(new Control[] { lblPrompt, btnYes, btnNo });
			AcceptButton = btnYes;
			CancelButton = btnNo;
		}
	}
}
