/*
 * Keeps its own copies of the connections, in the same order as the list box entries, and shows
 * one of them at a time in the text boxes. Picking an entry runs show(), which first writes the
 * boxes back through keep() and then loads the new one. The caller loads the list, may call
 * NoSelect and LoadData, and then shows the dialog. OnFormClosing keeps the last edits before OK
 * hands them back or saves them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// The database connections of the application: pick one and edit its name, connection
	/// string and passwords. OK returns the picked connection in cnnRet; after NoSelect the
	/// dialog only edits, and OK saves every connection to the file.
	/// </summary>
	public class dlgConnect : Form
	{
		public static clsUIMessages objText = new clsUIMessages(10, 0, "System", 20, "Connections");
		public EPConnectionString cnnRet;
		internal ListBox lstConnections = new ListBox();
		internal TextBox txtName = new TextBox();
		internal TextBox txtConnection = new TextBox();
		internal TextBox txtUserPass = new TextBox();
		internal TextBox txtDBPass = new TextBox();
		private Button btnNew = new Button();
		private Button btnOK = new Button();
		private Button btnCancel = new Button();
		private List<EPConnectionString> connections = new List<EPConnectionString>();
		private EPConnectionString current;
		private bool bSelect = true;
		/// <summary>
		/// Set while keep() renames a list entry, so any selection change the rename may raise does
		/// not re-enter show() and call keep() again.
		/// </summary>
		private bool bKeeping;

		static dlgConnect()
		{
			objText.SetDefault(0, "Database connections");
			objText.SetDefault(1, "Name");
			objText.SetDefault(2, "Connection string");
			objText.SetDefault(3, "User password");
			objText.SetDefault(4, "Database password");
			objText.SetDefault(5, "New");
			objText.SetDefault(6, "OK");
			objText.SetDefault(7, "Cancel");
			objText.SetDefault(8, "Connection ");
		}
		public dlgConnect()
		{
			clsAppGlobals.SetDialogStyle(this, text(0), 520, 230);
			lstConnections.SetBounds(10, 10, 160, 180);
			lstConnections.SelectedIndexChanged += (s, e) =>
			{
				if (!bKeeping)
					show(lstConnections.SelectedIndex);
			};
			Controls.Add(lstConnections);
			TextBox[] boxes = { txtName, txtConnection, txtUserPass, txtDBPass };
			for (int i = 0; i < boxes.Length; i++)
			{
				Label lbl = new Label();
				lbl.Text = text(1 + i);
				lbl.SetBounds(180, 12 + i * 30, 120, 20);
				Controls.Add(lbl);
				boxes[i].SetBounds(300, 10 + i * 30, 210, 20);
				Controls.Add(boxes[i]);
			}
			txtUserPass.PasswordChar = '*';
			txtDBPass.PasswordChar = '*';
			btnNew.Text = text(5);
			btnNew.SetBounds(10, 196, 80, 25);
			btnNew.Click += (s, e) => addNew();
			btnOK.Text = text(6);
			btnOK.SetBounds(340, 196, 80, 25);
			btnOK.DialogResult = DialogResult.OK;
			btnCancel.Text = text(7);
			btnCancel.SetBounds(430, 196, 80, 25);
			btnCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { btnNew, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			show(-1);
		}
		/// <summary>
		/// Reads entry id of this dialog's table, whose built-in defaults the static constructor
		/// sets, through the main form's UI text object.
		/// </summary>
		private static string text(int id)
		{
			return frmMain.objUIText.GetText(objText, (ushort)id);
		}
		/// <summary>
		/// The connections stored in the application file.
		/// </summary>
		public void LoadConnections()
		{
			fill(frmMain.objMainForm.GetDBConnections());
		}
		/// <summary>
		/// The connections of a library item, or the file's when there is none.
		/// </summary>
		public void LoadConnections(LibItemData item)
		{
			if (item == null)
				LoadConnections();
			else
				fill(item.Connections.ToArray());
		}
		private void fill(EPConnectionString[] v)
		{
			connections.Clear();
			lstConnections.Items.Clear();
			if (v != null)
			{
				foreach (EPConnectionString cn in v)
				{
					// Each connection is copied into a new object, so edits change only the
					// dialog's copies until OK returns or saves them.
					EPConnectionString c = new EPConnectionString();
					c.CopyConnection(cn);
					connections.Add(c);
					lstConnections.Items.Add(c.Name);
				}
			}
			// Selecting the first entry raises SelectedIndexChanged, which shows it; an empty list
			// leaves nothing picked.
			lstConnections.SelectedIndex = connections.Count > 0 ? 0 : -1;
		}
		public void NoSelect()
		{
			// OK stays enabled from now on, because show() enables it whenever bSelect is false;
			// the call may come before or after loading.
			bSelect = false;
			btnOK.Enabled = true;
		}
		/// <summary>
		/// Picks the connection with that ID.
		/// </summary>
		public void LoadData(int connectionID)
		{
			// FindIndex gives -1 for an unknown ID, which clears the selection and, in select
			// mode, disables OK.
			lstConnections.SelectedIndex = connections.FindIndex(c => c.ConnectionID == connectionID);
		}
		private void addNew()
		{
			EPConnectionString cn = new EPConnectionString();
			// Any ID at or above the candidate lifts it to that ID plus one, so it ends above the
			// largest: IDs 5 then 2 give 6 at 5, and 2 no longer lifts it.
			foreach (EPConnectionString c in connections)
			{
				if (c.ConnectionID >= cn.ConnectionID)
					cn.ConnectionID = c.ConnectionID + 1;
			}
			// ID 0 is never handed out; it becomes 1, and the name then reads "Connection 1" with
			// the default text.
			if (cn.ConnectionID == 0)
				cn.ConnectionID = 1;
			cn.Name = text(8) + cn.ConnectionID.ToString();
			connections.Add(cn);
			lstConnections.Items.Add(cn.Name);
			lstConnections.SelectedIndex = connections.Count - 1;
		}
		/// <summary>
		/// Keeps the edits of the connection shown, then shows the one at index n (none for -1).
		/// </summary>
		private void show(int n)
		{
			// keep() must run before current changes, or the edits in the boxes would be lost or
			// written into the wrong connection.
			keep();
			current = n >= 0 ? connections[n] : null;
			txtName.Text = current == null ? "" : current.Name;
			txtConnection.Text = current == null ? "" : current.ConnectionString;
			txtUserPass.Text = current == null ? "" : current.GetUserPass(0);
			txtDBPass.Text = current == null ? "" : current.GetDBPass(0);
			txtName.Enabled = txtConnection.Enabled = txtUserPass.Enabled = txtDBPass.Enabled = current != null;
			btnOK.Enabled = current != null || !bSelect;
		}
		private void keep()
		{
			if (current == null)
				return;
			current.Name = txtName.Text;
			// Only the connection string is trimmed; the name and passwords are stored as typed.
			current.SetString(0, txtConnection.Text.Trim());
			current.SetUserPass(0, txtUserPass.Text);
			current.SetDBPass(0, txtDBPass.Text);
			int i = connections.IndexOf(current);
			bKeeping = true;
			// The entry is replaced only when the name changed, so switching without renaming
			// leaves the list alone.
			if ((string)lstConnections.Items[i] != current.Name)
				lstConnections.Items[i] = current.Name;
			bKeeping = false;
		}
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// base runs first so FormClosing handlers can cancel; a cancelled or non-OK close,
			// including CloseAllDialog's Cancel, keeps nothing.
			base.OnFormClosing(e);
			if (e.Cancel || DialogResult != DialogResult.OK)
				return;
			keep();
			// Select mode hands back the picked copy without saving; edit mode saves every copy,
			// changed or not.
			if (bSelect)
			{
				cnnRet = current;
				return;
			}
			foreach (EPConnectionString cn in connections)
				frmMain.objMainForm.objPrj.SaveConnectionStrings(cn);
		}
	}
}
