/*
 * An immutable pair of a method name and its parameter count, both set once by the constructor and
 * exposed read-only.
 */
namespace EPControl
{
	public class clsMethod
	{
		private string name;
		private int count;
		public clsMethod(string methodName, int paramCount)
		{
			name = methodName;
			count = paramCount;
		}
		public string MethodName
		{
			get { return name; }
		}
		public int ParamCount
		{
			get { return count; }
		}
	}
}
