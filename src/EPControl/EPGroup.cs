using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// A repeated group: it shows property 6 items, each holding copies of the group's performers
	/// (same IDs). Clicking in an item makes it current and fires event 0 with the item's index.
	/// Properties 0-5 as a button, 6 item count; method 1 set property.
	/// </summary>
	public class EPGroup : Panel, IPerformer
	{
		private static string[] propNames = { "Name", "Left", "Top", "Width", "Height", "Visible", "Item count" };
		private clsPropDesc[] props = clsPropDesc.Create(propNames, new object[] { "", 0, 0, 200, 150, true, 1 });
		private clsMultiEvent[] events = clsMultiEvent.Create(1);
		private List<IPerformer> templates = new List<IPerformer>();
		private List<EPGroupItem> items = new List<EPGroupItem>();
		private EPGroupItem current;
		private int id;
		private int parentID;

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
			get { return "EPGroup"; }
		}
		public int ParentID
		{
			get { return parentID; }
		}
		public IEPUIDesigner GroupOwner
		{
			get { return Parent as IEPUIDesigner; }
		}
		public EPGroupItem CurrentItem
		{
			get { return current; }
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
			object v = props[index].objProperty.getValue();
			if (index >= 1 && index <= 4)
			{
				EPForm.setControlSize(this);
				layoutItems();
			}
			else if (index == 5)
				Visible = (bool)v;
			else if (index == 6)
				makeItems();
		}
		public string getEventNameByID(int eventID)
		{
			return eventID == 0 ? "Item selected" : "";
		}
		public string getEventDescByID(int eventID)
		{
			return getEventNameByID(eventID);
		}
		public string getMethodNameByID(int methodID)
		{
			return methodID == 1 ? "SetProperty" : "";
		}
		public clsMultiEvent GetEvent(int eventID)
		{
			return eventID == 0 ? events[0] : null;
		}
		public void SetIdentity(int performerID, string name, int pageID)
		{
			id = performerID;
			parentID = pageID;
			props[0].objProperty.setValue(name);
		}
		public void DO(clsAction act, object sender, EPSTDEventArgs e)
		{
			if (act.nMethodID == 1)
				setProperty(((clsPerformerProp)act.methodParams[0].getValue()).PropertyID, act.GetParameterValue(1));
		}
		public void OnModeChange(bool runMode)
		{
		}
		public void OnClosing()
		{
		}
		/// <summary>
		/// Adds a performer to the group: every item gets a copy of it.
		/// </summary>
		public void AddTemplate(IPerformer p)
		{
			templates.Add(p);
			makeItems();
		}
		/// <summary>
		/// A new performer of the template's type with its identity, property values and event
		/// handlers.
		/// </summary>
		public static IPerformer Copy(IPerformer t)
		{
			IPerformer c = (IPerformer)Activator.CreateInstance(t.GetType());
			c.SetIdentity(t.ID, t.InstanceName, t.ParentID);
			for (int i = 1; i < t.Count; i++)
				c.setProperty(i, t.getProperty(i, null));
			clsMultiEvent ev;
			for (int i = 0; (ev = t.GetEvent(i)) != null; i++)
			{
				for (int j = 0; j < ev.Count; j++)
					c.GetEvent(i).AddHandler((clsTask)ev[j]);
			}
			return c;
		}
		private void makeItems()
		{
			foreach (EPGroupItem item in items)
			{
				Controls.Remove(item);
				item.Dispose();
			}
			items.Clear();
			int n = (int)props[6].objProperty.getValue();
			for (int i = 0; i < n; i++)
			{
				EPGroupItem item = new EPGroupItem(this, i, templates);
				items.Add(item);
				Controls.Add(item);
			}
			current = items.Count > 0 ? items[0] : null;
			layoutItems();
		}
		private void layoutItems()
		{
			int h = items.Count > 0 ? Height / items.Count : 0;
			for (int i = 0; i < items.Count; i++)
				items[i].SetBounds(0, i * h, Width, h);
		}
		/// <summary>
		/// Makes the item current and fires event 0 with its index.
		/// </summary>
		public void SelectItem(EPGroupItem item)
		{
			current = item;
			events[0].Fire(this, item.Index);
		}
	}
}
