namespace EP
{
	public class ObjectRec
	{
		public enumLicRegStatus RegStatus;
		public string Data = "";
		public int OwnerID;
		public int AppID;
		public bool CheckRecData(out int k) { k = 0; return false; }
		public void SetData(int v) { }
		public bool CheckTime() { return false; }
	}
}
