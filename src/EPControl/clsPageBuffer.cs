using System.Collections.Generic;

namespace EPControl
{
	/// <summary>
	/// Holds the pages that are being built while they load.
	/// </summary>
	public class clsPageBuffer
	{
		private Dictionary<int, EPForm> pages = new Dictionary<int, EPForm>();
		public EPForm GetPage(int pageID)
		{
			EPForm page;
			lock (pages)
				return pages.TryGetValue(pageID, out page) ? page : null;
		}
		public void Put(EPForm page)
		{
			lock (pages)
				pages[page.ID] = page;
		}
		public void Remove(int pageID)
		{
			lock (pages)
				pages.Remove(pageID);
		}
		public void Clear()
		{
			lock (pages)
				pages.Clear();
		}
	}
}
