using System;

namespace EPControl
{
	/// <summary>
	/// Calls method nMethodID of the performer (nPageID, nPerformerID) with methodParams. Method
	/// -100 runs the task objTask, whose ID is nID.
	/// </summary>
	public class clsAction : ICloneable
	{
		public int nID;
		public string sName = "";
		public int nPageID;
		public int nPerformerID;
		public int nMethodID;
		public clsTask objTask;
		public clsProperty[] methodParams;
		public BoolValue objCondition;

		public bool Enabled
		{
			get { return objCondition == null || objCondition.Result(); }
		}
		public BoolValue GetController()
		{
			return objCondition;
		}
		public clsMethod Method
		{
			get
			{
				string name = "method " + nMethodID.ToString();
				if (clsAppGlobals.RequestFindPerformer != null)
				{
					IPerformer p = clsAppGlobals.RequestFindPerformer(nPageID, nPerformerID, false, false);
					if (p != null)
						name = p.getMethodNameByID(nMethodID);
				}
				return new clsMethod(name, methodParams == null ? 0 : methodParams.Length);
			}
		}
		public object GetParameterValue(int index)
		{
			if (methodParams == null || index < 0 || index >= methodParams.Length || methodParams[index] == null)
				return null;
			return methodParams[index].getCoreValue();
		}
		/// <summary>
		/// Copies the action with its own parameters, so a run can change them.
		/// </summary>
		public object Clone()
		{
			clsAction a = (clsAction)MemberwiseClone();
			if (methodParams != null)
			{
				a.methodParams = new clsProperty[methodParams.Length];
				for (int i = 0; i < methodParams.Length; i++)
				{
					if (methodParams[i] != null)
						a.methodParams[i] = (clsProperty)methodParams[i].Clone();
				}
			}
			return a;
		}
	}
}
