using System;

namespace EPControl
{
	/// <summary>
	/// An action parameter that stands for a value of the firing event; the value is its index.
	/// </summary>
	public class clsPropEventData : clsProperty
	{
		public clsPropEventData(int index) : base(index)
		{
		}
		public int ToInt32()
		{
			return Convert.ToInt32(v);
		}
		public override string ToDispString()
		{
			return "event value " + ToString(v);
		}
	}
}
