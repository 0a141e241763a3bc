using System;
using System.Drawing;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// A short note in the middle of the screen that closes itself after two seconds.
	/// </summary>
	public class frmMsg : Form
	{
		private Timer tmClose = new Timer();
		public frmMsg(string text)
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.CenterScreen;
			Size = new Size(300, 60);
			BackColor = SystemColors.Info;
			Label lbl = new Label();
			lbl.Text = text;
			lbl.TextAlign = ContentAlignment.MiddleCenter;
			lbl.BorderStyle = BorderStyle.FixedSingle;
			lbl.Dock = DockStyle.Fill;
			Controls.Add(lbl);
			tmClose.Interval = 2000;
			tmClose.Tick += delegate { Close(); };
		}
		public static void ShowMsg(string text)
		{
			new frmMsg(text).Show();
		}
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			tmClose.Start();
		}
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			tmClose.Dispose();
			base.OnFormClosed(e);
		}
	}
}
