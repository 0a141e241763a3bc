namespace EPControl
{
	/// <summary>
	/// A list of actions: the IF branch runs when the condition holds (or there is none), the
	/// ELSE branch when it does not. A handler made of one action has it in SingleAction.
	/// </summary>
	public class clsTask : IEvent
	{
		public static fnExecuteTask OnExecuteTask = null;
		public static fnExecuteAction OnExecuteAction = null;

		public int nTaskID;
		public string sTaskName = "";
		public clsAction[] objActions;
		public clsAction[] objActions2;
		public BoolValue objCondition;
		public clsAction SingleAction;

		public clsTask()
		{
		}
		int IEvent.ID
		{
			get { return nTaskID; }
		}
		public bool Enabled
		{
			get { return objCondition == null || objCondition.Result(); }
		}
		public BoolValue GetController()
		{
			return objCondition;
		}
	}
}
