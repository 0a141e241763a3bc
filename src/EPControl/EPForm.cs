/*
 * A page window that holds performers and turns its property bag into window state and its window
 * events into performer events. setProperty stores a value and applyProperty pushes it onto the
 * window, but bounds only reach the window once bLoaded is set; until then they stay in the
 * nLeft..nHeight fields, and StartOnShow uses nLeft and nTop. AddPerformer puts each performer
 * into a group's templates or onto the page, and always records it in a flat children list that
 * the lookups and name checks read. Activation, show, hide and resize are reported to the hooks in
 * clsAppGlobals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// A page: a window holding performers. Properties 0 name, 1 left, 2 top, 3 width, 4 height,
	/// 5 visible at load, 6 caption, 7 back colour, 8 security; events 0 load, 1 click (x, y),
	/// 2 closing; methods 0 close, 1 set property, 2 show, 18 hide, 21 load.
	/// </summary>
	public class EPForm : Form, IPerformer
	{
		private static string[] propNames = { "Name", "Left", "Top", "Width", "Height", "Visible at load", "Caption", "Back colour", "Security" };
		private static string[] eventNames = { "Load", "Click", "Closing" };
		/// <summary>
		/// Defaults follow propNames in order; an empty back colour means SetRansColor leaves
		/// BackColor unchanged.
		/// </summary>
		private clsPropDesc[] props = clsPropDesc.Create(propNames, new object[] { "", 0, 0, 300, 200, true, "", "", 0 });
		/// <summary>
		/// One event per entry of eventNames, with IDs 0 to 2.
		/// </summary>
		private clsMultiEvent[] events = clsMultiEvent.Create(3);
		/// <summary>
		/// Every performer added, including those that are only a group's templates and never sit
		/// in Controls.
		/// </summary>
		private List<IPerformer> children = new List<IPerformer>();
		private int id;
		private bool bDeserialized;
		/// <summary>
		/// The window state last seen, so OnResize reports a change of state rather than every
		/// resize.
		/// </summary>
		private FormWindowState lastState = FormWindowState.Normal;

		public int PrjID;
		public bool bDirty;
		public bool bLoaded;
		public bool bOpenForDesign;
		public bool bPageShown = true;
		public int nLeft;
		public int nTop;
		public int nWidth = 300;
		public int nHeight = 200;
		public NotifyFramework OnEPFormClose;
		public NotifyFramework OnEPFormActivate;

		public EPForm()
		{
			// Manual start position lets the Location set in StartOnShow decide where the window
			// appears.
			StartPosition = FormStartPosition.Manual;
		}
		public int ID
		{
			get { return id; }
		}
		public string InstanceName
		{
			get { return (string)props[0].objProperty.getValue(); }
		}
		public string StaticTypeName
		{
			get { return "EPForm"; }
		}
		public int ParentID
		{
			get { return 0; }
		}
		public IEPUIDesigner GroupOwner
		{
			get { return null; }
		}
		public enumSecurityTypes security
		{
			// The stored value must be a boxed int for this cast to succeed.
			get { return (enumSecurityTypes)(int)props[8].objProperty.getValue(); }
		}
		public bool Changed
		{
			get { return bDirty; }
			set { bDirty = value; }
		}
		public IPerformer[] Children
		{
			get { return children.ToArray(); }
		}
		public int Count
		{
			get { return props.Length; }
		}
		public clsPropDesc this[int index]
		{
			get { return props[index]; }
		}
		public clsPropDesc GetDescObject(int index)
		{
			return props[index];
		}
		public object getProperty(int index, object arg)
		{
			return props[index].objProperty.getCoreValue();
		}
		public void setProperty(int index, object value)
		{
			props[index].objProperty.setValue(value);
			applyProperty(index);
		}
		private void applyProperty(int index)
		{
			// Before bLoaded only the fields change. Width and height both set ClientSize from
			// both fields: width 400 with nHeight 200 gives a 400x200 client area. Name, visible
			// at load and security change nothing on the window here.
			object v = props[index].objProperty.getValue();
			switch (index)
			{
				case 1: nLeft = (int)v; if (bLoaded) Left = nLeft; break;
				case 2: nTop = (int)v; if (bLoaded) Top = nTop; break;
				case 3: nWidth = (int)v; if (bLoaded) ClientSize = new Size(nWidth, nHeight); break;
				case 4: nHeight = (int)v; if (bLoaded) ClientSize = new Size(nWidth, nHeight); break;
				case 6: Text = (string)v; break;
				case 7: SetRansColor(); break;
			}
		}
		public string getEventNameByID(int eventID)
		{
			return clsPropDesc.NameOf(eventNames, eventID);
		}
		public string getEventDescByID(int eventID)
		{
			// The description is the same as the name.
			return clsPropDesc.NameOf(eventNames, eventID);
		}
		public string getMethodNameByID(int methodID)
		{
			switch (methodID)
			{
				case 0: return "Close";
				case 1: return "SetProperty";
				case 2: return "Show";
				case 18: return "Hide";
				case 21: return "Load";
			}
			return "";
		}
		public clsMultiEvent GetEvent(int eventID)
		{
			// An out-of-range ID gives null; EPGroup.Copy stops walking the events at the first
			// null.
			return eventID >= 0 && eventID < events.Length ? events[eventID] : null;
		}
		public void SetIdentity(int pageID, string name, int parentID)
		{
			id = pageID;
			props[0].objProperty.setValue(name);
		}
		public void DO(clsAction act, object sender, EPSTDEventArgs e)
		{
			switch (act.nMethodID)
			{
				case 0:
					Close();
					break;
				case 1:
					// Parameter 0 holds a clsPerformerProp, and only its PropertyID is used;
					// parameter 1 is the new value.
					setProperty(((clsPerformerProp)act.methodParams[0].getValue()).PropertyID, act.GetParameterValue(1));
					break;
				case 2:
					// The page comes to the front only when ShowNonModule returns true.
					if (clsAppGlobals.ShowNonModule(this))
						BringToFront();
					break;
				case 18:
					Hide();
					break;
			}
		}
		public void OnModeChange(bool runMode)
		{
		}
		public void OnClosing()
		{
		}
		/// <summary>
		/// Adds a performer to the page, or to the group performer parentID.
		/// </summary>
		public void AddPerformer(IPerformer p, int parentID)
		{
			// Parent 0 means the page itself. Otherwise the search looks first in the controls,
			// then in children, which also holds groups that are templates inside another group.
			// If neither search yields an EPGroup, the performer goes straight onto the page.
			EPGroup group = parentID == 0 ? null : FindComponentByID(parentID) as EPGroup;
			if (group == null)
			{
				group = findGroup(parentID);
			}
			if (group != null)
				group.AddTemplate(p);
			else
				Controls.Add((Control)p);
			// The performer is recorded here whether it went into a group or onto the page.
			children.Add(p);
		}
		private EPGroup findGroup(int groupID)
		{
			foreach (IPerformer p in children)
			{
				// The first child with the ID decides; if it is not an EPGroup, the result is
				// null.
				if (p.ID == groupID)
					return p as EPGroup;
			}
			return null;
		}
		/// <summary>
		/// The first performer with the ID at any depth; in a repeated group, the copy in the
		/// first item.
		/// </summary>
		public IPerformer FindComponentByID(int ctrlID)
		{
			return FindInControls(Controls, ctrlID);
		}
		public static IPerformer FindInControls(Control.ControlCollection cs, int ctrlID)
		{
			foreach (Control c in cs)
			{
				IPerformer p = c as IPerformer;
				// An EPGroupItem is never a match itself, but its controls are still searched.
				// Items are added in index order, so the first item's copy is found first.
				if (p != null && !(c is EPGroupItem) && p.ID == ctrlID)
					return p;
				p = FindInControls(c.Controls, ctrlID);
				if (p != null)
					return p;
			}
			return null;
		}
		/// <summary>
		/// Every performer with the ID: at any depth, and a group's performer with its copies.
		/// </summary>
		public List<IPerformer> FindAllByID(int ctrlID)
		{
			List<IPerformer> v = new List<IPerformer>();
			findAll(Controls, ctrlID, v);
			// This adds template performers that exist only in groups' lists; Contains stops those
			// already found on the page from being listed twice.
			foreach (IPerformer p in children)
			{
				if (p.ID == ctrlID && !v.Contains(p))
					v.Add(p);
			}
			return v;
		}
		private static void findAll(Control.ControlCollection cs, int ctrlID, List<IPerformer> v)
		{
			foreach (Control c in cs)
			{
				IPerformer p = c as IPerformer;
				if (p != null && !(c is EPGroupItem) && p.ID == ctrlID)
					v.Add(p);
				findAll(c.Controls, ctrlID, v);
			}
		}
		public bool CheckNewChildName(IPerformer p, string newName)
		{
			foreach (IPerformer c in children)
			{
				// Skipping p itself lets a performer keep its own name. The comparison is exact
				// and case-sensitive.
				if (c != p && c.InstanceName == newName)
					return false;
			}
			return true;
		}
		public void FireOnPageWindowStateChange(bool shown)
		{
			bPageShown = shown;
		}
		/// <summary>
		/// Applies the stored properties to the window once after loading.
		/// </summary>
		public void OnDeserialize2()
		{
			// Later calls do nothing until ResetDeserialize2 clears the flag.
			if (bDeserialized)
				return;
			bDeserialized = true;
			Text = (string)props[6].objProperty.getValue();
		}
		public void ResetDeserialize2()
		{
			bDeserialized = false;
		}
		public void SetRansColor()
		{
			string s = (string)props[7].objProperty.getValue();
			// The value is in HTML form, such as "#FF0000" or a colour name.
			if (s.Length > 0)
				BackColor = ColorTranslator.FromHtml(s);
		}
		public void OnBeforeShow()
		{
			clsAppGlobals.CurrentObject = this;
		}
		/// <summary>
		/// At run time a page is loaded off-screen: this fires its load event and then moves it
		/// to its stored place.
		/// </summary>
		public void StartOnShow()
		{
			// Load handlers run first; if one of them closes and disposes the page, the move is
			// skipped.
			events[0].Fire(this);
			if (!IsDisposed)
				Location = new Point(nLeft, nTop);
		}
		/// <summary>
		/// Places a performer at its stored bounds.
		/// </summary>
		public static void setControlSize(Control c)
		{
			IPerformer p = c as IPerformer;
			// Count > 4 ensures properties 1 to 4 exist; they must be ints. For example, 10, 20,
			// 300 and 200 give a 300x200 box at (10, 20).
			if (p != null && p.Count > 4)
			{
				c.Bounds = new Rectangle((int)p.getProperty(1, null), (int)p.getProperty(2, null), (int)p.getProperty(3, null), (int)p.getProperty(4, null));
			}
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			events[1].Fire(this, e.X, e.Y);
		}
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// The closing event fires only in run mode, not while the page is being designed.
			if (clsAppGlobals.RunMode)
				events[2].Fire(this);
		}
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (OnEPFormClose != null)
				OnEPFormClose(this);
		}
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			clsAppGlobals.CurrentObject = this;
			if (OnEPFormActivate != null)
				OnEPFormActivate(this);
			if (clsAppGlobals.OnPageActivate != null)
				clsAppGlobals.OnPageActivate(this);
		}
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Nothing is reported before loading ends or while the page is being disposed.
			if (!bLoaded || IsDisposed || Disposing)
				return;
			if (Visible)
			{
				if (clsAppGlobals.OnPageShow != null)
					clsAppGlobals.OnPageShow(this);
			}
			else if (clsAppGlobals.OnHidePage != null)
			{
				clsAppGlobals.OnHidePage(this);
			}
		}
		/// <summary>
		/// Under Mono, taking the owner away from a shown page (frmMain does so when it hides
		/// itself) parks its window out of sight; a new handle puts it back on the desktop.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// The handle is only recreated for a top-level window that already has a handle and is
			// not being disposed.
			if (Parent == null && TopLevel && IsHandleCreated && !IsDisposed && !Disposing)
				RecreateHandle();
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (WindowState != lastState)
			{
				// The previous state goes to the hook, so it can tell, say, Minimized to Normal
				// apart from Maximized to Normal. lastState is updated even before bLoaded, so a
				// change made before loading is never reported.
				FormWindowState prev = lastState;
				lastState = WindowState;
				if (bLoaded && clsAppGlobals.OnEPFormResize != null)
					clsAppGlobals.OnEPFormResize(this, prev);
			}
		}
	}
}
