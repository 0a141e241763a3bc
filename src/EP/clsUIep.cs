/*
 * Defines the static main message table that other code reads by number, such as clsPrjDB.Open
 * with message 3. The static constructor fills the built-in default texts before the table is
 * first used through this class. Numbers not set here, such as 12, 16 and 17, have no default in
 * this class.
 */
using EPControl;

namespace EP
{
	/// <summary>
	/// The main message table of EP with its built-in default texts.
	/// </summary>
	public static class clsUIep
	{
		public static clsUIMessages objMainMsg = new clsUIMessages(35, 0, "System", 1, "Main messages");
		static clsUIep()
		{
			objMainMsg.SetDefault(1, "Application file not found: ");
			objMainMsg.SetDefault(2, "Open application");
			// clsPrjDB.Open appends the file path and the exception text to this message.
			objMainMsg.SetDefault(3, "Error opening ");
			objMainMsg.SetDefault(4, "Cannot copy the application template. ");
			objMainMsg.SetDefault(5, "Create application");
			objMainMsg.SetDefault(6, "Cannot clear the read-only flag of ");
			objMainMsg.SetDefault(7, "Application file");
			objMainMsg.SetDefault(8, "The application file is empty or was not created: ");
			objMainMsg.SetDefault(9, "Create application");
			objMainMsg.SetDefault(10, "Error checking ");
			objMainMsg.SetDefault(11, "Application template not found: ");
			objMainMsg.SetDefault(13, "Cannot register the hot key. Another program may be using it.");
			objMainMsg.SetDefault(14, "Registration completed.");
			objMainMsg.SetDefault(15, "Log off");
			objMainMsg.SetDefault(18, "There is no page to show.");
			objMainMsg.SetDefault(19, "A project with this name already exists.");
			objMainMsg.SetDefault(20, "Project name");
			objMainMsg.SetDefault(21, "Please log on.");
			objMainMsg.SetDefault(23, "Log on with the right to change the runtime settings.");
			objMainMsg.SetDefault(26, "Actions assigned.");
			objMainMsg.SetDefault(29, "Loading performer types...");
			objMainMsg.SetDefault(31, "This page needs a log-on.");
			objMainMsg.SetDefault(32, "This item has no menu of its own.");
			objMainMsg.SetDefault(33, "Name");
			objMainMsg.SetDefault(34, "The name is already in use.");
		}
	}
}
