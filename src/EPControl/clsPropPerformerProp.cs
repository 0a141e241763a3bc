namespace EPControl
{
	/// <summary>
	/// An action parameter that reads another performer's property when the action runs.
	/// </summary>
	public class clsPropPerformerProp : clsProperty
	{
		private clsPerformerProp prop;
		private IPerformer owner;
		public clsPropPerformerProp(clsPerformerProp p) : base(p)
		{
			prop = p;
		}
		/// <summary>
		/// The performer whose property is read; null when it is not loaded.
		/// </summary>
		public IPerformer Owner
		{
			get
			{
				if (owner == null && clsAppGlobals.RequestFindPerformer != null)
					return clsAppGlobals.RequestFindPerformer(prop.PageID, prop.PerformerID, false, false);
				return owner;
			}
		}
		public void ForceOwner(IPerformer p)
		{
			owner = p;
		}
		public bool DataReady()
		{
			return Owner != null;
		}
		public override object getCoreValue()
		{
			IPerformer p = Owner;
			if (p == null)
				return null;
			return p.getProperty(prop.PropertyID, null);
		}
		public override string ToDispString()
		{
			IPerformer p = Owner;
			return (p == null ? prop.ToString() : p.InstanceName) + "[" + prop.PropertyID.ToString() + "]";
		}
	}
}
