/*
 * Shows a small topmost tool window with a text, in the bottom-right corner of the primary
 * screen's working area. It closes itself after the given number of milliseconds. The countdown
 * starts only when the form is shown, and the timer is disposed when the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// A note in the lower right corner of the screen that closes itself after the time given.
	/// </summary>
	public class frmInfo : Form
	{
		private Timer tmClose = new Timer();
		public frmInfo(string text, int ms)
		{
			Text = "Information";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.Manual;
			Size = new Size(360, 140);
			Rectangle r = Screen.PrimaryScreen.WorkingArea;
			// Size is set before this line because the position is computed from Width and Height.
			// A 1920-wide working area puts the left edge at 1920-360-8 = 1552.
			Location = new Point(r.Right - Width - 8, r.Bottom - Height - 8);
			Label lbl = new Label();
			lbl.Text = text;
			lbl.Dock = DockStyle.Fill;
			lbl.Padding = new Padding(8);
			Controls.Add(lbl);
			// Timer.Interval rejects values below 1, so a zero or negative ms is raised to 1 and
			// the note closes on the first tick.
			tmClose.Interval = Math.Max(ms, 1);
			tmClose.Tick += delegate { Close(); };
		}
		/// <summary>
		/// Shows the form non-modally and keeps no reference; the form lives until its timer closes
		/// it.
		/// </summary>
		public static void ShowMessage(string text, int ms)
		{
			new frmInfo(text, ms).Show();
		}
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Starting the timer here rather than in the constructor makes the delay count from
			// when the note appears.
			tmClose.Start();
		}
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Disposing the timer on close stops any further Tick from calling Close again.
			tmClose.Dispose();
			base.OnFormClosed(e);
		}
	}
}
