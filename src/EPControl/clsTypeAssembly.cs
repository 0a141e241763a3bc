/*
 * Records an assembly's file name, numeric ID and registration object, and InterfaceName returns
 * the simple name of IPerformer, without its namespace.
 */
namespace EPControl
{
	public class clsTypeAssembly
	{
		public string Filename;
		public int AssemblyID;
		public clsAssemblyReg AssemblyReg;
		public string InterfaceName()
		{
			return typeof(IPerformer).Name;
		}
	}
}
