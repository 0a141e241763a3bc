/*
 * Three security levels: None 0, Designer 1 and Viewer 2.
 */
namespace EPControl
{
	public enum enumSecurityTypes
	{
		None = 0,
		Designer = 1,
		Viewer = 2
	}
}
