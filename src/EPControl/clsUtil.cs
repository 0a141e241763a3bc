namespace EPControl
{
	public static class clsUtil
	{
		/// <summary>
		/// Returns the text before the first '_' and leaves the text after it in s; without a
		/// '_' it returns all of s and leaves s empty.
		/// </summary>
		public static string PopUnderscore(ref string s)
		{
			int i = s.IndexOf('_');
			string head;
			if (i < 0)
			{
				head = s;
				s = "";
			}
			else
			{
				head = s.Substring(0, i);
				s = s.Substring(i + 1);
			}
			return head;
		}
	}
}
