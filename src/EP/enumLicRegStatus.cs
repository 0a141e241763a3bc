/*
 * Registration states of a licence value; NotRegistered is the zero default.
 */
namespace EP
{
	public enum enumLicRegStatus
	{
		NotRegistered = 0,
		ValueOK = 1
	}
}
