using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// An item of a repeated group: GroupID is the group's ID, CurrentItem the group's current
	/// item, SubItems the item's copies of the group's performers.
	/// </summary>
	public interface IEPUIDesigner
	{
		int GroupID { get; }
		IEPUIDesigner CurrentItem { get; }
		Control[] SubItems { get; }
	}
}
