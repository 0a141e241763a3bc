namespace EPControl
{
	/// <summary>
	/// The property bag of a performer. Index i is the property of that number.
	/// </summary>
	public interface IProperties
	{
		int Count { get; }
		clsPropDesc this[int index] { get; }
		clsPropDesc GetDescObject(int index);
		object getProperty(int index, object arg);
		/// <summary>Sets the property and applies it to the performer.</summary>
		void setProperty(int index, object value);
	}
}
