/*
 * Holds one table of default UI texts indexed by ID, together with its group and table identity.
 * It serves as its own one-entry IUIText list.
 */
namespace EPControl
{
	/// <summary>
	/// A table of UI texts: IDs 0..count-1 with their built-in default texts.
	/// </summary>
	public class clsUIMessages : IUIText
	{
		/// <summary>
		/// Sized once by the constructor; every entry is null until SetDefault fills it.
		/// </summary>
		private string[] defaults;
		public int nGroupID;
		public string sGroup;
		public int nTableID;
		public string sName;
		public clsUIMessages(int count, int groupID, string group, int tableID, string name)
		{
			defaults = new string[count];
			nGroupID = groupID;
			sGroup = group;
			nTableID = tableID;
			sName = name;
		}
		public void SetDefault(int id, string text)
		{
			// No range check here: an id outside 0..count-1 throws IndexOutOfRangeException,
			// unlike GetDefault.
			defaults[id] = text;
		}
		public string GetDefault(int id)
		{
			// IDs that are out of range or never set give an empty string rather than null or an
			// exception. With count 3, both GetDefault(3) and GetDefault(-1) return empty.
			if (id < 0 || id >= defaults.Length || defaults[id] == null)
				return "";
			return defaults[id];
		}
		public IUIText[] GetAllUI()
		{
			// Builds a new one-element array on each call, holding only this table.
			return new IUIText[] { this };
		}
	}
}
