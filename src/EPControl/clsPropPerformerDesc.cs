/*
 * A clsPropDesc subtype that adds nothing and passes its name and default value straight to the
 * base constructor.
 */
namespace EPControl
{
	public class clsPropPerformerDesc : clsPropDesc
	{
		public clsPropPerformerDesc(string name, object defaultValue) : base(name, defaultValue)
		{
		}
	}
}
