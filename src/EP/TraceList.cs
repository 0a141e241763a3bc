/*
 * Provides the trace list type, whose WriteLog takes an action ID and an indent string.
 */
namespace EP
{
	public class TraceList
	{
		public void WriteLog(int actionID, string indent) { }
	}
}
