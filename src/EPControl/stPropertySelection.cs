namespace EPControl
{
	/// <summary>
	/// One choice of a selection property: its name and an attribute (a language's flag image).
	/// </summary>
	public struct stPropertySelection
	{
		public int ID;
		public string sName;
		public object Attributes;
	}
}
