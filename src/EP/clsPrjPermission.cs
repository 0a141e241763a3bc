namespace EP
{
	/// <summary>
	/// A user's rights on one project.
	/// </summary>
	public class clsPrjPermission
	{
		public int prjID;
		public stPermissions permissions;
	}
}
