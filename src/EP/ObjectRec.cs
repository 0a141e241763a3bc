using WindowsUtility;

namespace EP
{
	/// <summary>
	/// A licence record: an application data row (ID up to 100) holding the registration text
	/// for an owner and application; "0" or empty marks one found invalid.
	/// </summary>
	public class ObjectRec
	{
		public int ID;
		public enumLicRegStatus RegStatus;
		public string Data = "";
		public int OwnerID;
		public int AppID;
		private bool bChanged;

		public ObjectRec(int id, int ownerID, int appID, string data)
		{
			ID = id;
			OwnerID = ownerID;
			AppID = appID;
			setData(data);
		}
		private void setData(string data)
		{
			Data = data;
			RegStatus = (data.Length > 0 && data != "0") ? enumLicRegStatus.ValueOK : enumLicRegStatus.NotRegistered;
		}
		/// <summary>
		/// Asks the licence library whether the record is valid; k is its answer code (0 valid).
		/// </summary>
		public bool CheckRecData(out int k)
		{
			k = WinUtil.AddTask(Data);
			return k == 0;
		}
		public void SetData(int v)
		{
			setData(v.ToString());
			bChanged = true;
		}
		/// <summary>
		/// Whether the record changed since it was read and is due to be saved.
		/// </summary>
		public bool CheckTime()
		{
			return bChanged;
		}
	}
}
