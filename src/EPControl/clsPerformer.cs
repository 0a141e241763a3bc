/*
 * Declares clsPerformer, a public class with no members of its own.
 */
namespace EPControl
{
	public class clsPerformer
	{
	}
}
