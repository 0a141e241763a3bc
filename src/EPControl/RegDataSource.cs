namespace EPControl
{
	public class RegDataSource
	{
		public RegDataSource(EPConnectionString cnn) { }
		public bool HasKey() { return false; }
		public void GetConnectionString() { }
	}
}
