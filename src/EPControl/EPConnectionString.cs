namespace EPControl
{
	public class EPConnectionString
	{
		public int ConnectionID;
		public string Name = "";
		public byte ServerType;
		public bool AllowTop;
		public EnumQulifierDelimiter Delimeter;
		public string ConnectionString
		{
			get { return ""; }
		}
		public void SetString(int slot, string s) { }
		public void SetUserPass(int slot, string s) { }
		public void SetDBPass(int slot, string s) { }
		public void CopyConnection(EPConnectionString cn) { }
	}
}
