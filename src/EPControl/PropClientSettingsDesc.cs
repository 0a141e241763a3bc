namespace EPControl
{
	/// <summary>
	/// A property whose value is a client setting kept in the application data row ID.
	/// </summary>
	public class PropClientSettingsDesc : clsPropDesc
	{
		private int id;
		public PropClientSettingsDesc(string name, object defaultValue, int dataID) : base(name, defaultValue)
		{
			id = dataID;
		}
		public int ID
		{
			get { return id; }
		}
	}
}
