/*
 * Evaluates one comparison of a parameter's current value against fixed text. It compares as
 * numbers, as booleans or as ordinal text, then maps the sign of the result through the operator.
 */
using System;

namespace EPControl
{
	/// <summary>
	/// A condition: an operand (a parameter) compared with a constant by =, &lt;&gt;, &lt;, &gt;,
	/// &lt;= or &gt;=. Numbers compare as numbers, anything else as text.
	/// </summary>
	public class BoolValue
	{
		private clsProperty operand;
		private string op;
		private string constant;
		public BoolValue(clsProperty left, string oper, string right)
		{
			operand = left;
			// A null operator means equality, and trimming lets " <= " match its case below.
			op = oper == null ? "=" : oper.Trim();
			constant = right == null ? "" : right;
		}
		public bool Result()
		{
			object v = operand.getCoreValue();
			string s = clsProperty.ToString(v);
			double d1, d2;
			int c;
			// Both sides must parse as invariant-culture numbers to compare as numbers: "10"
			// against "9" gives 1 here, where the ordinal text comparison would give a negative
			// result.
			if (double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d1)
				&& double.TryParse(constant, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d2))
				c = d1.CompareTo(d2);
			else if (v is bool)
				c = ((bool)v).CompareTo(clsProperty.ToBool(constant));
			else
				c = string.CompareOrdinal(s, constant);
			switch (op)
			{
				case "=": return c == 0;
				case "<>": return c != 0;
				case "<": return c < 0;
				case ">": return c > 0;
				case "<=": return c <= 0;
				case ">=": return c >= 0;
			}
			throw new Exception("Unknown condition operator: " + op);
		}
		public string DebugInfo()
		{
			// This calls Result, so an unknown operator throws here too.
			return operand.ToDispString() + "(" + clsProperty.ToString(operand.getCoreValue()) + ") " + op + " " + constant + " => " + Result().ToString();
		}
	}
}
