namespace EPControl
{
	/// <summary>
	/// How a connection's database quotes table and column names: none, [name], "name" or `name`.
	/// </summary>
	public enum EnumQulifierDelimiter
	{
		None = 0,
		SquareBrackets = 1,
		DoubleQuote = 2,
		BackQuote = 3
	}
}
