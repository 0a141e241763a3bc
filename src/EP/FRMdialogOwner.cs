using System.Drawing;
using System.Windows.Forms;

namespace EP
{
	/// <summary>
	/// The hidden top-most owner of dialogs and message boxes shown without one: a borderless
	/// one-pixel window in the middle of the screen, not in the taskbar.
	/// </summary>
	public class FRMdialogOwner : Form
	{
		public FRMdialogOwner()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.Manual;
			Rectangle r = Screen.PrimaryScreen.Bounds;
			Bounds = new Rectangle(r.Left + r.Width / 2, r.Top + r.Height / 2, 1, 1);
		}
	}
}
