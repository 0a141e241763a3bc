using System;

namespace EPControl
{
	/// <summary>
	/// The arguments of a performer event: its ID and its values.
	/// </summary>
	public class EPSTDEventArgs : EventArgs
	{
		public int EventID;
		private clsProperty[] values;
		public EPSTDEventArgs()
		{
			values = new clsProperty[0];
		}
		public EPSTDEventArgs(params object[] v)
		{
			values = new clsProperty[v.Length];
			for (int i = 0; i < v.Length; i++)
				values[i] = new clsProperty(v[i]);
		}
		public int getParameterCount()
		{
			return values.Length;
		}
		public clsProperty getParameterByIndex(int k)
		{
			return values[k];
		}
	}
}
