/*
 * Start reads the logged-on user's name and shows the dialog only when there is one; either way it
 * disposes the form, so an instance is used only once. On OK, OnFormClosing looks the user up with
 * the old password, compares the two new entries and writes the new password through clsADODB.
 */
using System;
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Changes the logged-on user's password in the application file: the old one, then the new
	/// one twice. A wrong old one or two new ones that differ keep the dialog open.
	/// </summary>
	public class frmChangePass : Form
	{
		public TextBox txtOld, txtNew, txtNew2;
		private string sUser = "";

		public frmChangePass()
		{
			clsAppGlobals.SetDialogStyle(this, "Change password", 300, 130);
			txtOld = addField("Old password", 10);
			txtNew = addField("New password", 38);
			txtNew2 = addField("Confirm", 66);
			Button btOK = new Button();
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btOK.SetBounds(130, 97, 75, 25);
			Button btCancel = new Button();
			btCancel.Text = "Cancel";
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.SetBounds(215, 97, 75, 25);
			Controls.AddRange(new Control[] { btOK, btCancel });
			AcceptButton = btOK;
			CancelButton = btCancel;
		}
		private TextBox addField(string caption, int y)
		{
			Label lbl = new Label();
			lbl.Text = caption;
			lbl.SetBounds(10, y + 2, 90, 20);
			TextBox txt = new TextBox();
			txt.PasswordChar = '*';
			txt.SetBounds(100, y, 190, 20);
			Controls.Add(lbl);
			Controls.Add(txt);
			return txt;
		}
		public void Start(Form owner)
		{
			sUser = frmMain.objMainForm.LoggedinUsername();
			if (sUser.Length == 0)
				clsAppGlobals.MsgBox(owner, "No user is logged on.", Text);
			else
				clsAppGlobals.ShowModule(this, owner);
			Dispose();
		}
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (DialogResult != DialogResult.OK)
				return;
			clsPrjDB prj = frmMain.objMainForm.objPrj;
			// A result of 0 counts as a wrong old password; it is tested before the new entries
			// are compared.
			int nAccID = prj.FindUser(sUser, txtOld.Text);
			if (nAccID == 0)
			{
				dlgLogin.refuse(this, e, "The old password is wrong.");
			}
			else if (txtNew.Text != txtNew2.Text)
			{
				// The comparison is exact and case-sensitive, so two empty boxes count as equal.
				dlgLogin.refuse(this, e, "The new passwords differ.");
			}
			else
			{
				// @p0 takes the new password and @p1 the account ID, in the order clsADODB names
				// its parameters.
				clsADODB.Execute(prj.db, "UPDATE users SET password=@p0 WHERE ID=@p1", txtNew.Text, nAccID);
			}
		}
	}
}
