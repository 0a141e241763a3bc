// Stand-in for a device plug-in (EPDevice.dll): a non-visual performer that EP loads from the
// program folder when the application's file names it ("clsDevice") among the application's
// global performers (page 0). It drives no hardware; it reports its name and its own uptime.
using System;
using EPControl;

namespace EPDevice
{
	/// <summary>
	/// A device performer: property 0 name; no events or methods.
	/// </summary>
	public class clsDevice : IPerformer, IHealthMonitor
	{
		private clsPropDesc[] props = clsPropDesc.Create(new string[] { "Name" }, new object[] { "" });
		private int id;
		private int parentID;
		private DateTime started = DateTime.Now;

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
			get { return "Device"; }
		}
		public int ParentID
		{
			get { return parentID; }
		}
		public IEPUIDesigner GroupOwner
		{
			get { return null; }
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
			return null;
		}
		public void SetIdentity(int id, string name, int parentID)
		{
			this.id = id;
			this.parentID = parentID;
			props[0].objProperty.setValue(name);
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
		public string DeviceID()
		{
			return InstanceName;
		}
		public string HealthInfo()
		{
			return "OK, up " + (int)(DateTime.Now - started).TotalSeconds + " s";
		}
	}
}
