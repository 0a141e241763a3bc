using System;
using System.Collections.Generic;
using System.Reflection;

namespace EPControl
{
	/// <summary>
	/// A performer assembly loaded from a DLL; the indexer gives its performer types.
	/// </summary>
	public class clsAssemblyReg
	{
		public int AssemblyID;
		public bool bAssemblyUsed;
		private Assembly ab;
		private List<Type> types = new List<Type>();
		/// <summary>
		/// Throws BadImageFormatException for a file that is not a .NET assembly.
		/// </summary>
		public clsAssemblyReg(int id, string path, int kind)
		{
			AssemblyID = id;
			ab = Assembly.LoadFrom(path);
			foreach (Type t in ab.GetExportedTypes())
			{
				if (t.IsClass && !t.IsAbstract && typeof(IPerformer).IsAssignableFrom(t))
					types.Add(t);
			}
		}
		public Assembly LoadedAssembly
		{
			get { return ab; }
		}
		public object this[int i]
		{
			get { return types[i]; }
		}
		public int TypeCount
		{
			get { return types.Count; }
		}
		public Type FindType(string name)
		{
			foreach (Type t in types)
			{
				if (t.Name == name || t.FullName == name)
				{
					if (clsAppGlobals.OnLoadableLoad != null)
						clsAppGlobals.OnLoadableLoad(ab);
					return t;
				}
			}
			return null;
		}
		public void FlagUsage(Assembly a)
		{
			if (a == ab)
				bAssemblyUsed = true;
		}
		public clsTypes[] FindLoadableInterface()
		{
			if (types.Count == 0)
				return null;
			return new clsTypes[] { new clsTypes() };
		}
	}
}
