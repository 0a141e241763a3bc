using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// The log-on dialog: name and password. OK with an empty name or a wrong password shows a
	/// message and keeps the dialog open; a right one leaves the user in objUser.
	/// </summary>
	public class dlgLogin : Form
	{
		public TextBox txtName, txtPassword;
		public clsUser objUser;
		private clsPrjDB objPrj;

		public dlgLogin(clsPrjDB prj, string prompt)
		{
			objPrj = prj;
			clsAppGlobals.SetDialogStyle(this, "Log on", 300, 140);
			Label lblPrompt = new Label();
			lblPrompt.Text = prompt;
			lblPrompt.SetBounds(10, 8, 280, 30);
			Label lblName = new Label();
			lblName.Text = "Name";
			lblName.SetBounds(10, 44, 80, 20);
			txtName = new TextBox();
			txtName.SetBounds(100, 42, 190, 20);
			Label lblPass = new Label();
			lblPass.Text = "Password";
			lblPass.SetBounds(10, 72, 80, 20);
			txtPassword = new TextBox();
			txtPassword.PasswordChar = '*';
			txtPassword.SetBounds(100, 70, 190, 20);
			Button btOK = new Button();
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btOK.SetBounds(130, 105, 75, 25);
			Button btCancel = new Button();
			btCancel.Text = "Cancel";
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.SetBounds(215, 105, 75, 25);
			Controls.AddRange(new Control[] { lblPrompt, lblName, txtName, lblPass, txtPassword, btOK, btCancel });
			AcceptButton = btOK;
			CancelButton = btCancel;
		}
		/// <summary>
		/// Keeps the closing dialog open and shows why once the closing has ended.
		/// </summary>
		internal static void refuse(Form dlg, FormClosingEventArgs e, string msg)
		{
			e.Cancel = true;
			dlg.DialogResult = DialogResult.None;
			dlg.BeginInvoke(new MethodInvoker(delegate { clsAppGlobals.MsgBox(dlg, msg, dlg.Text); }));
		}
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (DialogResult != DialogResult.OK)
				return;
			string name = txtName.Text.Trim();
			objUser = null;
			if (name.Length == 0)
			{
				refuse(this, e, "Enter a user name.");
				return;
			}
			int id = objPrj.FindUser(name, txtPassword.Text);
			if (id != 0)
				objUser = objPrj.ReadUser(id, true);
			if (objUser == null)
			{
				txtPassword.Text = "";
				refuse(this, e, "The user name or the password is wrong.");
			}
		}
	}
}
