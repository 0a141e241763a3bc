namespace EPControl
{
	/// <summary>
	/// A device performer that reports its health to the monitor.
	/// </summary>
	public interface IHealthMonitor
	{
		string DeviceID();
		string HealthInfo();
	}
}
