using System;
using System.Collections.Generic;

namespace EPControl
{
	/// <summary>
	/// The loaded performer assemblies. CreatePerformer makes a performer from its type name:
	/// the program's own types first, then the types of the loaded assemblies.
	/// </summary>
	public class clsAssemblies
	{
		private List<clsAssemblyReg> list = new List<clsAssemblyReg>();
		public int Count
		{
			get { return list.Count; }
		}
		public clsAssemblyReg this[int i]
		{
			get { return list[i]; }
		}
		public int FindAssemblyByID(int assemblyID)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].AssemblyID == assemblyID)
					return i;
			}
			return -1;
		}
		public void AppendAssembly(clsAssemblyReg a)
		{
			list.Add(a);
		}
		public void MergeAssemblies(clsTypeAssembly[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				if (FindAssemblyByID(a[i].AssemblyReg.AssemblyID) < 0)
					list.Add(a[i].AssemblyReg);
			}
		}
		public void removeAssembly(int assemblyID)
		{
			int i = FindAssemblyByID(assemblyID);
			if (i >= 0)
				list.RemoveAt(i);
		}
		public IPerformer CreatePerformer(string typeName)
		{
			Type t = typeof(clsAssemblies).Assembly.GetType("EPControl." + typeName);
			for (int i = 0; t == null && i < list.Count; i++)
				t = list[i].FindType(typeName);
			if (t == null)
				throw new Exception("Performer type not found: " + typeName);
			return (IPerformer)Activator.CreateInstance(t);
		}
	}
}
