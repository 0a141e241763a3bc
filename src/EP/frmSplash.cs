using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EP
{
	/// <summary>
	/// The splash window shown while the application opens: the splash image when the file
	/// exists, else a blank window.
	/// </summary>
	public class frmSplash : Form
	{
		public string sUpdateFile = "";
		public bool bClosing;
		public frmSplash(string sImageFile)
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			Size = new Size(400, 250);
			BackColor = Color.White;
			if (File.Exists(sImageFile))
			{
				BackgroundImage = Image.FromFile(sImageFile);
				Size = BackgroundImage.Size;
			}
		}
	}
}
