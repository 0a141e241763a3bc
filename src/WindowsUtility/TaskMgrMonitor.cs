namespace WindowsUtility
{
	public class TaskMgrMonitor
	{
		public void Start() { }
		public void Stop() { }
	}
}
