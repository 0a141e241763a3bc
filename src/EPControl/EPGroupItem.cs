/*
 * One entry of an EPGroup: its constructor copies each template performer through EPGroup.Copy and
 * hosts the copies. A mouse press on the panel or on any direct copy makes the group select this
 * item. As a performer it has no properties, events or methods of its own; its identity comes from
 * the group and the index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// One item of a repeated group with its copies of the group's performers.
	/// </summary>
	public class EPGroupItem : Panel, IPerformer, IEPUIDesigner
	{
		private EPGroup group;
		private int index;
		private Control[] subItems;

		public EPGroupItem(EPGroup owner, int itemIndex, List<IPerformer> templates)
		{
			group = owner;
			index = itemIndex;
			subItems = new Control[templates.Count];
			for (int i = 0; i < templates.Count; i++)
			{
				// Copy's result is cast to Control, so a copy that is not a control throws
				// InvalidCastException.
				subItems[i] = (Control)EPGroup.Copy(templates[i]);
				subItems[i].MouseDown += new MouseEventHandler(onItemMouseDown);
				Controls.Add(subItems[i]);
			}
			MouseDown += new MouseEventHandler(onItemMouseDown);
		}
		private void onItemMouseDown(object sender, MouseEventArgs e)
		{
			group.SelectItem(this);
		}
		public int Index
		{
			get { return index; }
		}
		public int ID
		{
			// Group 7, index 2 gives 7003; items of different groups stay distinct while index is
			// below 1000.
			get { return group.ID * 1000 + index + 1; }
		}
		public string InstanceName
		{
			// The name is zero-based, as "name[2]" for index 2, while ID counts from 1.
			get { return group.InstanceName + "[" + index.ToString() + "]"; }
		}
		public string StaticTypeName
		{
			get { return "EPGroupItem"; }
		}
		public int GroupID
		{
			get { return group.ID; }
		}
		public IEPUIDesigner CurrentItem
		{
			get { return group.CurrentItem; }
		}
		public Control[] SubItems
		{
			get { return subItems; }
		}
		public int ParentID
		{
			get { return group.ParentID; }
		}
		public IEPUIDesigner GroupOwner
		{
			get { return null; }
		}
		public int Count
		{
			get { return 0; }
		}
		public clsPropDesc this[int i]
		{
			get { return null; }
		}
		public clsPropDesc GetDescObject(int i)
		{
			return null;
		}
		public object getProperty(int i, object arg)
		{
			return null;
		}
		public void setProperty(int i, object value)
		{
		}
		public string getEventNameByID(int eventID)
		{
			return "";
		}
		public string getEventDescByID(int eventID)
		{
			return "";
		}
		public string getMethodNameByID(int methodID)
		{
			return "";
		}
		public clsMultiEvent GetEvent(int eventID)
		{
			// Null at once ends UpdateActionName's event loop for an item.
			return null;
		}
		public void SetIdentity(int id, string name, int parentID)
		{
		}
		public void DO(clsAction act, object sender, EPSTDEventArgs e)
		{
		}
		public void OnModeChange(bool runMode)
		{
		}
		public void OnClosing()
		{
		}
	}
}
