/*
 * LoadData runs CheckRecData on each record and adds one line per record. It resets nRet first, so
 * the count reflects the last load only.
 */
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Lists registered licence records; nRet is how many of them the licence library still
	/// confirms.
	/// </summary>
	public class dlgUnregLics : Form
	{
		public int nRet;
		private ListBox lst;

		public dlgUnregLics()
		{
			clsAppGlobals.SetDialogStyle(this, "Registered licences", 360, 220);
			lst = new ListBox();
			lst.SetBounds(10, 10, 340, 165);
			Button btOK = new Button();
			btOK.Text = "Close";
			btOK.DialogResult = DialogResult.OK;
			btOK.SetBounds(275, 185, 75, 25);
			Controls.AddRange(new Control[] { lst, btOK });
			AcceptButton = btOK;
			// The one button serves as both accept and cancel, so Enter and Esc both close with
			// OK.
			CancelButton = btOK;
		}
		public void LoadData(ObjectRec[] recs, int count)
		{
			lst.Items.Clear();
			nRet = 0;
			for (int i = 0; i < count; i++)
			{
				int k;
				// k is shown only when the check fails.
				bool ok = recs[i].CheckRecData(out k);
				if (ok)
					nRet++;
				lst.Items.Add("Record " + recs[i].ID + ": owner " + recs[i].OwnerID + ", application " + recs[i].AppID + (ok ? ", registered" : ", not confirmed (" + k + ")"));
			}
		}
	}
}
