/*
 * Holds EP's shared UI text tables. The static constructor gives defaults only to message entries
 * 0, 1 and 71 to 74, so the button, form and menu tables start with none.
 */
using EPControl;

namespace EP
{
	/// <summary>
	/// The UI text tables of EP (messages, buttons, forms, menus) with their built-in defaults.
	/// </summary>
	public static class ep
	{
		public static clsUIMessages objMsg = new clsUIMessages(75, 0, "System", 2, "Messages");
		public static clsUIMessages objButtons = new clsUIMessages(0, 0, "System", 3, "Buttons");
		public static clsUIMessages objUIForms = new clsUIMessages(0, 0, "System", 4, "Forms");
		public static clsUIMessages objMenus = new clsUIMessages(0, 0, "System", 5, "Menus");
		static ep()
		{
			objMsg.SetDefault(0, "Exit");
			objMsg.SetDefault(1, "Do you want to close the current application?");
			objMsg.SetDefault(71, "Error");
			objMsg.SetDefault(72, "Do you want to see further error messages?");
			objMsg.SetDefault(73, "The details were written to the log file");
			objMsg.SetDefault(74, "Cannot write the log file. ");
		}
	}
}
