/*
 * Edits runtime settings held by clsScreenUpload and the "Delta" registry section: the constructor
 * reads the current values into the controls. The FormClosing handler writes them back and calls
 * frmMain.onConfigChange only when the result is OK. Cancel, the close box and Exit store nothing;
 * Exit differs only by answering Abort.
 */
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// The runtime settings: screen upload, crash detection and the device health interval
	/// (clsScreenUpload), and the delta receiver's release folder and schedule (clsAppReg
	/// section "Delta": "Folder", "Start"). OK saves them and tells the monitor; Exit answers
	/// Abort, which ends the program.
	/// </summary>
	public class dlgRunMonitor : Form
	{
		public CheckBox chkUpload, chkCrash, chkDelta;
		public NumericUpDown numInterval;
		public TextBox txtFolder;
		public Button btnOK, btnCancel, btnExit;

		public dlgRunMonitor()
		{
			clsAppGlobals.SetDialogStyle(this, "Runtime settings", 400, 270);

			GroupBox grpMonitor = new GroupBox();
			grpMonitor.Text = "Screen upload and monitoring";
			grpMonitor.SetBounds(10, 10, 380, 110);
			chkUpload = newCheckBox(grpMonitor, "Upload the screen", 20);
			chkCrash = newCheckBox(grpMonitor, "Detect a crash", 45);
			Label lblInterval = new Label();
			lblInterval.Text = "Device health report every (minutes):";
			lblInterval.SetBounds(15, 75, 230, 20);
			numInterval = new NumericUpDown();
			numInterval.Minimum = 1;
			numInterval.Maximum = 1440;
			numInterval.SetBounds(250, 73, 80, 20);
			grpMonitor.Controls.Add(lblInterval);
			grpMonitor.Controls.Add(numInterval);

			GroupBox grpDelta = new GroupBox();
			grpDelta.Text = "Delta updates";
			grpDelta.SetBounds(10, 130, 380, 90);
			Label lblFolder = new Label();
			lblFolder.Text = "Release folder:";
			lblFolder.SetBounds(15, 25, 100, 20);
			txtFolder = new TextBox();
			txtFolder.SetBounds(120, 22, 245, 20);
			grpDelta.Controls.Add(lblFolder);
			grpDelta.Controls.Add(txtFolder);
			chkDelta = newCheckBox(grpDelta, "Receive updates on schedule", 55);

			btnOK = newButton("OK", 130, DialogResult.OK);
			btnCancel = newButton("Cancel", 220, DialogResult.Cancel);
			// Exit is neither the accept nor the cancel button, so Enter and Esc never answer
			// Abort.
			btnExit = newButton("Exit", 310, DialogResult.Abort);
			Controls.Add(grpMonitor);
			Controls.Add(grpDelta);
			AcceptButton = btnOK;
			CancelButton = btnCancel;

			clsScreenUpload sup = new clsScreenUpload();
			chkUpload.Checked = sup.Start;
			chkCrash.Checked = sup.CrashDetect;
			// Value throws ArgumentOutOfRangeException unless the stored interval lies from 1 to
			// 1440, the range set before it.
			numInterval.Value = sup.Interval;
			clsAppReg delta = new clsAppReg("Delta");
			txtFolder.Text = delta.GetRegValueString("Folder");
			chkDelta.Checked = delta.GetRegValueBool("Start");
			FormClosing += new FormClosingEventHandler(onClosing);
		}
		private CheckBox newCheckBox(Control parent, string text, int top)
		{
			// Bounds are relative to the parent, here a group box, so top counts from the group's
			// top edge.
			CheckBox c = new CheckBox();
			c.Text = text;
			c.SetBounds(15, top, 300, 20);
			parent.Controls.Add(c);
			return c;
		}
		private Button newButton(string text, int left, DialogResult result)
		{
			Button b = new Button();
			b.Text = text;
			b.DialogResult = result;
			// All buttons share one row at y 232 and are added to the form itself, not to a group.
			b.SetBounds(left, 232, 80, 26);
			Controls.Add(b);
			return b;
		}
		/// <summary>
		/// Saves on OK, however the dialog was answered.
		/// </summary>
		private void onClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult != DialogResult.OK)
				return;
			clsScreenUpload sup = new clsScreenUpload();
			sup.Start = chkUpload.Checked;
			sup.CrashDetect = chkCrash.Checked;
			// The decimal value is cast to int; it holds no fraction because NumericUpDown shows
			// no decimal places by default.
			sup.Interval = (int)numInterval.Value;
			clsAppReg delta = new clsAppReg("Delta");
			delta.SetRegValue("Folder", txtFolder.Text);
			delta.SetRegValue("Start", chkDelta.Checked);
			// The monitor is told only after every value is stored.
			frmMain.onConfigChange();
		}
	}
}
