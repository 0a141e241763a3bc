using System.Collections.Generic;

namespace EPControl
{
	/// <summary>
	/// An event of a performer with the handlers attached to it. Firing runs each handler.
	/// </summary>
	public class clsMultiEvent : IEvent
	{
		private int id;
		private List<clsTask> handlers = new List<clsTask>();
		public clsMultiEvent(int eventID)
		{
			id = eventID;
		}
		public int ID
		{
			get { return id; }
		}
		public int Count
		{
			get { return handlers.Count; }
		}
		public IEvent this[int i]
		{
			get { return handlers[i]; }
		}
		public static clsMultiEvent[] Create(int count)
		{
			clsMultiEvent[] v = new clsMultiEvent[count];
			for (int i = 0; i < count; i++)
				v[i] = new clsMultiEvent(i);
			return v;
		}
		public void Clear()
		{
			handlers.Clear();
		}
		public void AddHandler(clsTask task)
		{
			if (task != null)
				handlers.Add(task);
		}
		/// <summary>
		/// Runs every handler with the event's values. A single-action handler goes through
		/// OnExecuteAction, a task through OnExecuteTask.
		/// </summary>
		public void Fire(object sender, params object[] values)
		{
			clsTask[] hs = handlers.ToArray();
			for (int i = 0; i < hs.Length; i++)
			{
				EPSTDEventArgs e = new EPSTDEventArgs(values);
				if (hs[i].SingleAction != null)
				{
					if (clsTask.OnExecuteAction != null)
						clsTask.OnExecuteAction(hs[i].SingleAction, sender, e, id);
				}
				else if (clsTask.OnExecuteTask != null)
				{
					clsTask.OnExecuteTask(hs[i], sender, e, id, null);
				}
			}
		}
	}
}
