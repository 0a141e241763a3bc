/*
 * Declares enumChildCreation, whose only member is None with the value zero.
 */
namespace EPControl
{
	public enum enumChildCreation
	{
		None = 0
	}
}
