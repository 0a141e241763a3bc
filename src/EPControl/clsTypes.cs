/*
 * Keeps the distinct types that implement IPerformer, together with the clsAssemblyReg each came
 * from. They sit in two parallel lists, where index i of one matches index i of the other.
 * CheckAddType admits a type only once, and RemoveAssembly drops every type whose owner has the
 * given AssemblyID.
 */
using System;
using System.Collections.Generic;

namespace EPControl
{
	/// <summary>
	/// The performer types found in the loaded assemblies.
	/// </summary>
	public class clsTypes
	{
		/// <summary>
		/// Parallel to owners: both lists grow and shrink at the same index, so they always have
		/// the same length.
		/// </summary>
		private List<Type> types = new List<Type>();
		private List<clsAssemblyReg> owners = new List<clsAssemblyReg>();
		public void CheckAddType(Type t, clsAssemblyReg owner)
		{
			// IsAssignableFrom is true for IPerformer itself and for anything that implements it,
			// and false for null. A type already listed is ignored, so its first owner stays.
			if (typeof(IPerformer).IsAssignableFrom(t) && !types.Contains(t))
			{
				types.Add(t);
				owners.Add(owner);
			}
		}
		public void RemoveAssembly(int assemblyID)
		{
			// Walks backward so RemoveAt does not shift entries still to be checked. For example,
			// with owner IDs [1,2,1] and ID 1, index 2 goes first, then index 0, leaving [2].
			for (int i = owners.Count - 1; i >= 0; i--)
			{
				if (owners[i].AssemblyID == assemblyID)
				{
					owners.RemoveAt(i);
					types.RemoveAt(i);
				}
			}
		}
	}
}
