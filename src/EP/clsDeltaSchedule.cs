/*
 * Holds a delta schedule's single flag, bStart, as a public field.
 */
namespace EP
{
	public class clsDeltaSchedule
	{
		public bool bStart;
	}
}
