/*
 * Wraps a Windows Forms button as a performer: seven property descriptors hold its values, and
 * setProperty applies each change to the control. A click fires the single multi-event after the
 * normal click handling. DO runs the one method, which sets the property named by the action's
 * first parameter to its second.
 */
using System;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// A button performer. Properties 0 name, 1 left, 2 top, 3 width, 4 height, 5 visible,
	/// 6 text; event 0 click; method 1 set property.
	/// </summary>
	public class EPButton : Button, IPerformer
	{
		private static string[] propNames = { "Name", "Left", "Top", "Width", "Height", "Visible", "Text" };
		/// <summary>
		/// Defaults pair with propNames by position: Name empty, Left and Top 0, 75 by 23, visible,
		/// no text.
		/// </summary>
		private clsPropDesc[] props = clsPropDesc.Create(propNames, new object[] { "", 0, 0, 75, 23, true, "" });
		private clsMultiEvent[] events = clsMultiEvent.Create(1);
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
			get { return "EPButton"; }
		}
		public int ParentID
		{
			get { return parentID; }
		}
		public IEPUIDesigner GroupOwner
		{
			get { return Parent as IEPUIDesigner; }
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
			// The value is read back after setting, and that stored value is what reaches the
			// control; Name at 0 is only stored.
			props[index].objProperty.setValue(value);
			object v = props[index].objProperty.getValue();
			if (index >= 1 && index <= 4)
				EPForm.setControlSize(this);
			else if (index == 5)
				Visible = (bool)v;
			else if (index == 6)
				Text = (string)v;
		}
		public string getEventNameByID(int eventID)
		{
			return eventID == 0 ? "Click" : "";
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
			// Null past event 0 ends the event loop in clsAppGlobals.UpdateActionName.
			return eventID == 0 ? events[0] : null;
		}
		public void SetIdentity(int performerID, string name, int pageID)
		{
			id = performerID;
			parentID = pageID;
			// The name goes straight into the descriptor, without setProperty.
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
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			events[0].Fire(this);
		}
	}
}
