namespace EPControl
{
	/// <summary>
	/// A short note that closes itself after two seconds.
	/// </summary>
	public static class frmMsg
	{
		public static void ShowMsg(string text)
		{
			frmInfo.ShowMessage(text, 2000);
		}
	}
}
