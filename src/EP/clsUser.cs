using EPControl;

namespace EP
{
	public class clsUser
	{
		public int AccID;
		public string AccName = "";
		public int GroupID;
		public stPermissions permissions;
		public clsPrjPermission[] prjPermissions;
		public int FindUserPrj() { return -1; }
		public int isAdmin() { return -1; }
		public bool isPrjDesiner(int prjID) { return false; }
		public bool hasPermissions(int prjID, int pageTemplateID, enumPermission permission) { return false; }
		public bool CanDoConfig() { return false; }
	}
}
