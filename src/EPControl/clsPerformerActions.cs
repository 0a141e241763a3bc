/*
 * Declares clsPerformerActions, a public class with no members of its own.
 */
namespace EPControl
{
	public class clsPerformerActions
	{
	}
}
