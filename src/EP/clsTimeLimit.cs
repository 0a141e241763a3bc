using System;

namespace EP
{
	/// <summary>
	/// A start marker: when it was made and whether its period has run out.
	/// </summary>
	[Serializable]
	public class clsTimeLimit
	{
		public DateTime dt = DateTime.Now;
		public bool bExpired;
	}
}
