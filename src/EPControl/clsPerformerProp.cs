namespace EPControl
{
	/// <summary>
	/// Names a property of a performer: page, performer and property number.
	/// </summary>
	public class clsPerformerProp
	{
		public int PageID;
		public int PerformerID;
		public int PropertyID;
		public clsPerformerProp(int pageID, int performerID, int propertyID)
		{
			PageID = pageID;
			PerformerID = performerID;
			PropertyID = propertyID;
		}
		public override string ToString()
		{
			return PageID.ToString() + "." + PerformerID.ToString() + "." + PropertyID.ToString();
		}
	}
}
