/*
 * Gives an event its integer ID; SelectHandler receives one with its performer.
 */
namespace EPControl
{
	public interface IEvent
	{
		int ID { get; }
	}
}
