/*
 * Represents the application as performer 0 on page 0. It holds the application's properties in a
 * clsPropDesc array indexed by property number, its start and end events, and the list of global
 * performers. clsPrjDB fills the properties and adds the global performers when a file is opened.
 * setProperty keeps derived state in step: bCoverDesktop follows property 7, and property 10
 * recolours the main form. DO sends action method IDs to the main form or to clsAppGlobals.
 * Entering run mode opens the trace and attaches handlers before the mode passes to the global
 * performers. The trace writer and the action-log connection are each opened on demand and
 * released by their Close methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EPControl;

namespace EP
{
	/// <summary>
	/// The application performer (page 0, performer 0) with the application's global performers.
	/// Properties 0 name, 1 application type, 2 security, 3 kiosk, 4 exit code, 5 debug trace,
	/// 6 background, 7 cover desktop, 8 disable F2, 9 allow hidden, 10 back colour, 18 log actions;
	/// events 0 start, 1 end; methods 0 exit, 1 set property, 2 start screen saver, 3 stop screen
	/// saver, 4 runtime settings, 5 log on/off, 6 change password, 7 register.
	/// </summary>
	public class clsApp : IPerformer
	{
		/// <summary>
		/// The names run from index 0 to 18; indices 11 to 17 are empty so that "Log actions" lands
		/// at index 18. The defaults array in props must follow the same positions.
		/// </summary>
		private static string[] propNames = { "Name", "Application type", "Security", "Kiosk", "Exit code", "Debug trace", "Background", "Cover desktop", "Disable F2", "Allow hidden", "Back colour", "", "", "", "", "", "", "", "Log actions" };
		private static string[] methodNames = { "Exit", "SetProperty", "StartScreenSaver", "StopScreenSaver", "RuntimeSettings", "LogOnOff", "ChangePassword", "Register" };
		/// <summary>
		/// The typed getters cast to the type of these defaults, for example (int) for properties 1
		/// and 2 and (bool) for 5 to 9, so a default's type must match its getter.
		/// </summary>
		private clsPropDesc[] props = clsPropDesc.Create(propNames, new object[] { "", 0, 0, false, "", false, false, false, false, false, "", "", "", "", "", "", "", "", false });
		/// <summary>
		/// Event 0 is Start and event 1 is End; FireStartEnd picks between them.
		/// </summary>
		private clsMultiEvent[] events = clsMultiEvent.Create(2);
		/// <summary>
		/// Global performers in the order AddChild received them, which is the order GetChild and
		/// ControlCount expose.
		/// </summary>
		private List<IPerformer> globals = new List<IPerformer>();
		/// <summary>
		/// Null while no trace is open; OpenTrace and CloseTrace switch it, and WriteTraceNoTime
		/// writes only when it is set.
		/// </summary>
		private StreamWriter trace;
		/// <summary>
		/// Set only between OpenLog and CloseLog; LogAct returns without writing while it is null.
		/// </summary>
		private IDbConnection logDB;

		public int nUILangID;
		/// <summary>
		/// Kept in step with property 7 by setProperty only; SetIdentity and direct descriptor
		/// edits do not update it.
		/// </summary>
		public bool bCoverDesktop;

		/// <summary>
		/// Always 0, so a handler row whose performer is 0 targets the application when it is the
		/// owner in LoadPageEventHandlers.
		/// </summary>
		public int ID
		{
			get { return 0; }
		}
		public string InstanceName
		{
			get { return (string)props[0].objProperty.getValue(); }
		}
		public string StaticTypeName
		{
			get { return "Application"; }
		}
		public int ParentID
		{
			get { return 0; }
		}
		public IEPUIDesigner GroupOwner
		{
			get { return null; }
		}
		public enumAppTypes AppType
		{
			get { return (enumAppTypes)(int)props[1].objProperty.getValue(); }
		}
		public enumSecurityTypes security
		{
			get { return (enumSecurityTypes)(int)props[2].objProperty.getValue(); }
		}
		public bool UseDebug
		{
			get { return (bool)props[5].objProperty.getValue(); }
		}
		public bool UseBackGround
		{
			get { return (bool)props[6].objProperty.getValue(); }
		}
		public bool DisableF2
		{
			get { return (bool)props[8].objProperty.getValue(); }
		}
		public bool AllowHidden
		{
			get { return (bool)props[9].objProperty.getValue(); }
		}
		public bool Changed;
		public string ExitCode()
		{
			return (string)props[4].objProperty.getValue();
		}
		public int ControlCount
		{
			get { return globals.Count; }
		}
		public IPerformer GetChild(int index)
		{
			return globals[index];
		}
		public void AddChild(IPerformer p)
		{
			globals.Add(p);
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
		/// <summary>
		/// arg is ignored; this returns the core value rather than the getValue result the typed
		/// getters use, and saveProps stores exactly what it returns.
		/// </summary>
		public object getProperty(int index, object arg)
		{
			return props[index].objProperty.getCoreValue();
		}
		public void setProperty(int index, object value)
		{
			props[index].objProperty.setValue(value);
			// Only properties 7 and 10 have side effects; for example, setting 10 to "" turns the
			// main form CadetBlue through RefreshBKcolor.
			if (index == 7)
				bCoverDesktop = (bool)props[7].objProperty.getValue();
			else if (index == 10)
				RefreshBKcolor();
		}
		public string getEventNameByID(int eventID)
		{
			// Only IDs 0 and 1 exist; any other ID goes to NameOf as is.
			return clsPropDesc.NameOf(new string[] { "Start", "End" }, eventID);
		}
		public string getEventDescByID(int eventID)
		{
			return getEventNameByID(eventID);
		}
		public string getMethodNameByID(int methodID)
		{
			// methodNames covers IDs 0 to 7, so ID 23 is answered separately.
			return methodID == 23 ? "Stop" : clsPropDesc.NameOf(methodNames, methodID);
		}
		public clsMultiEvent GetEvent(int eventID)
		{
			// Out-of-range IDs give null, which ends the clearing loop in
			// clsPrjDB.LoadPageEventHandlers after the two events.
			return eventID >= 0 && eventID < events.Length ? events[eventID] : null;
		}
		public void SetIdentity(int id, string name, int parentID)
		{
			// id and parentID are ignored, so ID and ParentID stay 0; only the name is stored, in
			// property 0.
			props[0].objProperty.setValue(name);
		}
		public void DO(clsAction act, object sender, EPSTDEventArgs e)
		{
			frmMain frm = frmMain.objMainForm;
			// Method 1 reads the target property from parameter 0 as a clsPerformerProp and the
			// value from parameter 1. Method IDs outside 0 to 7 do nothing.
			switch (act.nMethodID)
			{
				case 0: frm.ExitApp(null, null); break;
				case 1: setProperty(((clsPerformerProp)act.methodParams[0].getValue()).PropertyID, act.GetParameterValue(1)); break;
				case 2: clsAppGlobals.SetupScreenSaver(false); break;
				case 3: clsAppGlobals.ExitScreenSaver(); break;
				case 4: clsAppGlobals.OnSetDeltaSchedule(this, EventArgs.Empty); break;
				case 5: frm.LogOnOff(this, EventArgs.Empty); break;
				case 6: frm.ChangePassword(this, EventArgs.Empty); break;
				case 7: frm.RegApp(this, EventArgs.Empty); break;
			}
		}
		/// <summary>
		/// Entering run mode opens the trace and attaches the application's event handlers from the file.
		/// </summary>
		public void OnModeChange(bool runMode)
		{
			// The trace and handlers are set up only when a main form with a project exists.
			// Leaving run mode closes nothing here.
			if (runMode && frmMain.objMainForm != null && frmMain.objMainForm.objPrj != null)
			{
				OpenTrace();
				frmMain.objMainForm.objPrj.LoadPageEventHandlers(this);
			}
			// Global performers get the mode change whether or not the guard above passed.
			foreach (IPerformer p in globals)
				p.OnModeChange(runMode);
		}
		public void OnClosing()
		{
			foreach (IPerformer p in globals)
				p.OnClosing();
		}
		public bool CheckNewChildName(IPerformer p, string newName)
		{
			foreach (IPerformer c in globals)
			{
				// p itself is skipped, so renaming a performer to its own name passes. The
				// comparison is ordinal and case-sensitive.
				if (c != p && c.InstanceName == newName)
					return false;
			}
			return true;
		}
		public void RetPropertyReadOnlyBySecurity()
		{
		}
		public void RefreshBKcolor()
		{
			// An empty colour falls back to CadetBlue; other text goes through
			// ColorTranslator.FromHtml, for example "#336699" or a named colour such as "Red".
			string s = (string)props[10].objProperty.getValue();
			if (frmMain.objMainForm != null)
				frmMain.objMainForm.BackColor = s.Length > 0 ? ColorTranslator.FromHtml(s) : Color.CadetBlue;
		}
		public void FireStartEnd(bool starting)
		{
			events[starting ? 0 : 1].Fire(this);
		}
		/// <summary>
		/// With the debug trace property, opens &lt;application folder&gt;/&lt;name&gt;_trace.txt.
		/// </summary>
		public void OpenTrace()
		{
			// Returns early when the debug trace is off or a writer is already open, so entering
			// run mode again reuses the same file.
			if (!UseDebug || trace != null)
				return;
			// An empty application name falls back to sAppName. The file is opened for appending
			// and flushed on every line, so earlier runs are kept and each line reaches disk at
			// once.
			string name = InstanceName.Length > 0 ? InstanceName : clsAppGlobals.sAppName;
			trace = new StreamWriter(Path.Combine(clsAppGlobals.sAppFolder, name + "_trace.txt"), true);
			trace.AutoFlush = true;
		}
		public void WriteTrace(string s)
		{
			// Prefixes the local time, giving lines such as "14:03:07.250 text".
			WriteTraceNoTime(DateTime.Now.ToString("HH:mm:ss.fff") + " " + s);
		}
		public void WriteTraceNoTime(string s)
		{
			if (trace != null)
				trace.WriteLine(s);
		}
		public void CloseTrace()
		{
			if (trace != null)
			{
				trace.Close();
				trace = null;
			}
		}
		/// <summary>
		/// Opens the action log &lt;file&gt;_actLog.mdb made from the template.
		/// </summary>
		public void OpenLog()
		{
			// Closes any earlier connection first. An empty log path leaves logDB null, which
			// turns LogAct into a no-op.
			CloseLog();
			string s = frmMain.objMainForm.GetActLogFile();
			if (s.Length > 0)
				logDB = clsADODB.Open(s);
		}
		public void LogAct(object sender, IPerformer performer, string actionName)
		{
			if (logDB == null)
				return;
			// A sender that implements Iepid is logged by its InstanceName; any other sender is
			// logged by clsProperty.ToString.
			Iepid snd = sender as Iepid;
			clsADODB.Execute(logDB, "INSERT INTO actlog (time, sender, performer, action) VALUES (@p0, @p1, @p2, @p3)",
				DateTime.Now.ToString("u"), snd == null ? clsProperty.ToString(sender) : snd.InstanceName, performer.InstanceName, actionName);
		}
		public void CloseLog()
		{
			if (logDB != null)
			{
				logDB.Close();
				logDB = null;
			}
		}
		public void CloseJet()
		{
			// clsPrjDB.Close calls this before it closes the application file.
			CloseLog();
		}
	}
}
