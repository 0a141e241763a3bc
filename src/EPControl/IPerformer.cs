namespace EPControl
{
	/// <summary>
	/// A performer: a page, the application or a control on a page. It fires events, whose
	/// handlers run tasks, and carries out the methods that actions call.
	/// </summary>
	public interface IPerformer : Iepid, IProperties
	{
		/// <summary>The page that owns the performer; 0 for the application's performers.</summary>
		int ParentID { get; }
		/// <summary>The repeated-group item holding this performer, or null.</summary>
		IEPUIDesigner GroupOwner { get; }
		string getEventNameByID(int eventID);
		string getEventDescByID(int eventID);
		string getMethodNameByID(int methodID);
		/// <summary>The handlers attached to the event, or null for an unknown event.</summary>
		clsMultiEvent GetEvent(int eventID);
		void SetIdentity(int id, string name, int parentID);
		void DO(clsAction act, object sender, EPSTDEventArgs e);
		void OnModeChange(bool runMode);
		void OnClosing();
	}
}
