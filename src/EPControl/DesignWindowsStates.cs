/*
 * An empty class that fnGetWindowsStates handlers receive; it carries no state.
 */
namespace EPControl
{
	public class DesignWindowsStates
	{
	}
}
