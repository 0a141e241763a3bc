/*
 * Event data holding sNewName and a bCancel flag; nothing here sets either.
 */
using System;

namespace EPControl
{
	public class NameEventArgs : EventArgs
	{
		public bool bCancel;
		public string sNewName;
	}
}
