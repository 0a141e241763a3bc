using System;

namespace EPControl
{
	/// <summary>
	/// A typed constant: a property value or an action parameter. Its type is the type of the value.
	/// </summary>
	public class clsProperty : ICloneable
	{
		protected object v;
		public clsProperty()
		{
		}
		public clsProperty(object value)
		{
			v = value;
		}
		public virtual object getValue()
		{
			return v;
		}
		/// <summary>
		/// The value the parameter stands for when an action runs.
		/// </summary>
		public virtual object getCoreValue()
		{
			return v;
		}
		public void setTypeAndValue(object value)
		{
			v = value;
		}
		/// <summary>
		/// Sets the value converted to the current type; a string is parsed. An empty value keeps
		/// the given object.
		/// </summary>
		public void setValue(object value)
		{
			if (v == null || value == null || v.GetType().IsInstanceOfType(value))
				v = value;
			else if (v is bool)
				v = ToBool(value);
			else
				v = Convert.ChangeType(value, v.GetType(), System.Globalization.CultureInfo.InvariantCulture);
		}
		public virtual string ToDispString()
		{
			return ToString(v);
		}
		public virtual object Clone()
		{
			return MemberwiseClone();
		}
		/// <summary>
		/// Strings are true for "true", "yes", "on" and "1" in any case; numbers for non-zero.
		/// </summary>
		public static bool ToBool(object v)
		{
			if (v == null)
				return false;
			if (v is bool)
				return (bool)v;
			string s = v as string;
			if (s != null)
			{
				s = s.Trim().ToLower();
				return s == "true" || s == "yes" || s == "on" || s == "1";
			}
			try
			{
				return Convert.ToDouble(v) != 0;
			}
			catch (Exception)
			{
			}
			return false;
		}
		public static string ToString(object v)
		{
			if (v == null)
				return "";
			return v.ToString();
		}
	}
}
