/*
 * Shows licence records in a list for the user to accept with OK or Cancel. It has no Start
 * method: it is filled with LoadData and then shown by its caller.
 */
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Lists the licence records left after the licence library's check; OK goes on.
	/// </summary>
	public class dlgLic3 : Form
	{
		private ListBox lst;

		public dlgLic3()
		{
			clsAppGlobals.SetDialogStyle(this, "Licence records", 360, 220);
			Label lbl = new Label();
			lbl.Text = "These licence records could not be confirmed:";
			lbl.SetBounds(10, 8, 340, 20);
			lst = new ListBox();
			lst.SetBounds(10, 30, 340, 145);
			Button btOK = new Button();
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btOK.SetBounds(190, 185, 75, 25);
			Button btCancel = new Button();
			btCancel.Text = "Cancel";
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.SetBounds(275, 185, 75, 25);
			Controls.AddRange(new Control[] { lbl, lst, btOK, btCancel });
			AcceptButton = btOK;
			CancelButton = btCancel;
		}
		public void LoadData(ObjectRec[] recs, int count)
		{
			// Lists only the first count records, so count must not exceed the array's length;
			// zero leaves the list empty.
			lst.Items.Clear();
			for (int i = 0; i < count; i++)
				lst.Items.Add("Record " + recs[i].ID + ": owner " + recs[i].OwnerID + ", application " + recs[i].AppID + ", " + recs[i].RegStatus);
		}
	}
}
