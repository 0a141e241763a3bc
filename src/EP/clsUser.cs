using EPControl;

namespace EP
{
	/// <summary>
	/// A logged-on user: the rights of its users row and of its group's row, and its project
	/// rights (userprj rows, the group's included). Rights are enumPermission bits; Admin covers all.
	/// </summary>
	public class clsUser
	{
		public int AccID;
		public string AccName = "";
		public int GroupID;
		public stPermissions permissions;
		public clsPrjPermission[] prjPermissions;

		private bool admin
		{
			get { return (permissions.AccRights & (int)enumPermission.Admin) != 0; }
		}
		private int prjRights(int prjID)
		{
			int r = 0;
			if (prjPermissions != null)
			{
				for (int i = 0; i < prjPermissions.Length; i++)
				{
					if (prjPermissions[i].prjID == prjID)
						r |= prjPermissions[i].permissions.AccRights;
				}
			}
			return r;
		}
		/// <summary>
		/// The first project the user has rights on, or -1.
		/// </summary>
		public int FindUserPrj()
		{
			if (prjPermissions != null && prjPermissions.Length > 0)
				return prjPermissions[0].prjID;
			return -1;
		}
		/// <summary>
		/// A project the user administers: 1 (the root project) for an administrator, else the
		/// first project with the Admin right, or -1.
		/// </summary>
		public int isAdmin()
		{
			if (admin)
				return 1;
			if (prjPermissions != null)
			{
				for (int i = 0; i < prjPermissions.Length; i++)
				{
					if ((prjPermissions[i].permissions.AccRights & (int)enumPermission.Admin) != 0)
						return prjPermissions[i].prjID;
				}
			}
			return -1;
		}
		public bool isPrjDesiner(int prjID)
		{
			return hasPermissions(prjID, 0, enumPermission.Designer);
		}
		/// <summary>
		/// The right is held application-wide or on the project; Admin covers every right.
		/// Pages have no rights of their own.
		/// </summary>
		public bool hasPermissions(int prjID, int pageTemplateID, enumPermission permission)
		{
			int r = permissions.AccRights | prjRights(prjID);
			return (r & ((int)permission | (int)enumPermission.Admin)) != 0;
		}
		/// <summary>
		/// Opening the runtime settings needs the Admin right.
		/// </summary>
		public bool CanDoConfig()
		{
			return admin;
		}
	}
}
