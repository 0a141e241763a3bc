using System;
using System.Drawing;
using System.Windows.Forms;

namespace EP
{
	/// <summary>
	/// The advert window of an unlicensed copy. nMax above 0 makes the advert timer end the run
	/// instead (a licence that expired).
	/// </summary>
	public class frmAds : Form
	{
		public static int nMax;

		public frmAds()
		{
			Text = "EP";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = false;
			MaximizeBox = false;
			TopMost = true;
			ClientSize = new Size(340, 110);
			Label lbl = new Label();
			lbl.Text = "This copy of EP is not licensed.";
			lbl.TextAlign = ContentAlignment.MiddleCenter;
			lbl.SetBounds(10, 10, 320, 50);
			Button btClose = new Button();
			btClose.Text = "Close";
			btClose.SetBounds(132, 72, 75, 25);
			btClose.Click += new EventHandler(onClose);
			Controls.Add(lbl);
			Controls.Add(btClose);
			CancelButton = btClose;
		}
		private void onClose(object sender, EventArgs e)
		{
			Close();
		}
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			frmMain.ResetAds();
		}
	}
}
