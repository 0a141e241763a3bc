using System.Collections.Generic;

namespace EPControl
{
	/// <summary>
	/// A database connection of the application: its connection strings with the user and
	/// database passwords, one set per slot (slot 0 is the main one).
	/// </summary>
	public class EPConnectionString
	{
		public int ConnectionID;
		public string Name = "";
		public byte ServerType;
		public bool AllowTop = true;
		public EnumQulifierDelimiter Delimeter = EnumQulifierDelimiter.SquareBrackets;
		// Per slot: connection string, user password, database password.
		private SortedDictionary<int, string[]> slots = new SortedDictionary<int, string[]>();

		public string ConnectionString
		{
			get { return GetString(0); }
		}
		/// <summary>
		/// The slots that hold a value, in order.
		/// </summary>
		public IEnumerable<int> Slots
		{
			get { return slots.Keys; }
		}
		private string[] slot(int n)
		{
			string[] v;
			if (!slots.TryGetValue(n, out v))
			{
				v = new string[] { "", "", "" };
				slots[n] = v;
			}
			return v;
		}
		private string get(int n, int i)
		{
			string[] v;
			return slots.TryGetValue(n, out v) ? v[i] : "";
		}
		public void SetString(int n, string s)
		{
			slot(n)[0] = s;
		}
		public void SetUserPass(int n, string s)
		{
			slot(n)[1] = s;
		}
		public void SetDBPass(int n, string s)
		{
			slot(n)[2] = s;
		}
		public string GetString(int n)
		{
			return get(n, 0);
		}
		public string GetUserPass(int n)
		{
			return get(n, 1);
		}
		public string GetDBPass(int n)
		{
			return get(n, 2);
		}
		public void CopyConnection(EPConnectionString cn)
		{
			ConnectionID = cn.ConnectionID;
			Name = cn.Name;
			ServerType = cn.ServerType;
			AllowTop = cn.AllowTop;
			Delimeter = cn.Delimeter;
			slots.Clear();
			foreach (KeyValuePair<int, string[]> p in cn.slots)
				slots[p.Key] = (string[])p.Value.Clone();
		}
	}
}
