using System.Drawing;
using System.Windows.Forms;

namespace EP
{
	/// <summary>
	/// The language sign of the designer: the current language's name and flag.
	/// </summary>
	public class frmLang : Form
	{
		private Label lbl = new Label();
		public frmLang()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			Size = new Size(120, 24);
			lbl.Dock = DockStyle.Fill;
			Controls.Add(lbl);
		}
		public void ShowLang(string name, Image flag)
		{
			lbl.Text = name;
			lbl.Image = flag;
		}
	}
}
