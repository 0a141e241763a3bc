/*
 * An empty class; as it stands it stores and saves nothing.
 */
namespace EPControl
{
	public class PerformerSaver
	{
	}
}
