namespace EP
{
	/// <summary>
	/// The result of applying received releases: how many files and the error text.
	/// </summary>
	public class clsDeltaReturn
	{
		public int nCount;
		public string sErr = "";
	}
}
