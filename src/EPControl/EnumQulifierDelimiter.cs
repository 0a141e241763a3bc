namespace EPControl
{
	public enum EnumQulifierDelimiter
	{
		None = 0,
		SquareBrackets = 1
	}
}
