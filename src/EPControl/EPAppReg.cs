namespace EPControl
{
	public class EPAppReg
	{
		public EPAppReg(string section) { }
		public void SetRegValue(string name, bool value) { }
	}
}
