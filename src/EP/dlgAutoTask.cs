using System;
using System.Drawing;
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// Shows a caption while it runs a task, and closes when the task is done.
	/// </summary>
	public class dlgAutoTask : Form
	{
		private fpAutoTask task;
		private object param;
		private Label lbl = new Label();
		public dlgAutoTask()
		{
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			StartPosition = FormStartPosition.CenterScreen;
			ControlBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(320, 70);
			lbl.TextAlign = ContentAlignment.MiddleCenter;
			lbl.Dock = DockStyle.Fill;
			Controls.Add(lbl);
		}
		/// <summary>
		/// Returns when the task has run.
		/// </summary>
		public void Start(string caption, fpAutoTask task, object param, Form owner)
		{
			this.task = task;
			this.param = param;
			Text = caption;
			lbl.Text = caption;
			clsAppGlobals.ShowModule(this, owner);
		}
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			Refresh();
			try
			{
				task(param);
			}
			finally
			{
				Close();
			}
		}
	}
}
