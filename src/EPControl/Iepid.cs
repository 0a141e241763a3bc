namespace EPControl
{
	/// <summary>
	/// Identity of a performer: its ID on its page, its name and the name of its type.
	/// </summary>
	public interface Iepid
	{
		int ID { get; }
		string InstanceName { get; }
		string StaticTypeName { get; }
	}
}
