namespace EPControl
{
	/// <summary>
	/// Describes one property of a performer and holds its value.
	/// </summary>
	public class clsPropDesc
	{
		public string sName;
		public clsProperty objProperty;
		public clsPropDesc(string name, object defaultValue)
		{
			sName = name;
			objProperty = new clsProperty(defaultValue);
		}
		/// <summary>
		/// Makes the descriptors of a performer from its property names and default values.
		/// </summary>
		public static clsPropDesc[] Create(string[] names, object[] defaults)
		{
			clsPropDesc[] v = new clsPropDesc[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				v[i] = new clsPropDesc(names[i], defaults[i]);
			}
			return v;
		}
		/// <summary>
		/// The name of number i, or "" when there is none.
		/// </summary>
		public static string NameOf(string[] names, int i)
		{
			return i >= 0 && i < names.Length ? names[i] : "";
		}
	}
}
