using System;
using System.Collections.Generic;
using EPControl;

namespace EP
{
	/// <summary>
	/// The open pages in the order they were opened, with the current page and an attribute per
	/// page. When the ring is full the oldest page is closed.
	/// </summary>
	public class clsPageRing
	{
		private int nSize;
		private List<EPForm> pages = new List<EPForm>();
		private List<int> attrs = new List<int>();
		private EPForm curPage;
		public clsPageRing(int size)
		{
			nSize = size;
		}
		public EPForm GetCurPage()
		{
			return curPage;
		}
		public void SetCurPage(int pageID)
		{
			EPForm page = FindPageByID(pageID);
			if (page != null)
				curPage = page;
		}
		public bool SetCurPage(EPForm page, bool b)
		{
			if (!pages.Contains(page))
				return false;
			curPage = page;
			return true;
		}
		/// <summary>
		/// Pages added while the screen saver runs get attribute 1.
		/// </summary>
		public void AddPage(EPForm page)
		{
			if (pages.Count >= nSize)
				closePage(0);
			pages.Add(page);
			attrs.Add(clsAppGlobals.bScreenSaverMode ? 1 : 0);
			curPage = page;
		}
		public void setPageByIndex(int index, EPForm page)
		{
			if (index < 0 || index >= pages.Count)
				AddPage(page);
			else
			{
				pages[index] = page;
				curPage = page;
			}
		}
		/// <summary>
		/// Takes the page out of the ring; false when it was not there.
		/// </summary>
		public bool RemovePage(EPForm page)
		{
			int i = pages.IndexOf(page);
			if (i < 0)
				return false;
			pages.RemoveAt(i);
			attrs.RemoveAt(i);
			if (curPage == page)
				curPage = pages.Count > 0 ? pages[pages.Count - 1] : null;
			return true;
		}
		/// <summary>
		/// Closes the page without its close call-back, so the application does not end.
		/// </summary>
		private void closePage(int i)
		{
			EPForm page = pages[i];
			RemovePage(page);
			page.OnEPFormClose = null;
			if (!page.IsDisposed)
				page.Close();
		}
		public void ClearPages()
		{
			ClearPages(-1);
		}
		public void ClearPages(int keepPageID)
		{
			for (int i = pages.Count - 1; i >= 0; i--)
			{
				if (pages[i].ID != keepPageID)
					closePage(i);
			}
		}
		public EPForm FindPageByID(int pageID)
		{
			int i = FindPageIndexByID(pageID);
			return i < 0 ? null : pages[i];
		}
		public int FindPageIndexByID(int pageID)
		{
			for (int i = 0; i < pages.Count; i++)
			{
				if (pages[i].ID == pageID)
					return i;
			}
			return -1;
		}
		public EPForm FindPageByHwnd(IntPtr hWnd)
		{
			foreach (EPForm page in pages)
			{
				if (page.IsHandleCreated && page.Handle == hWnd)
					return page;
			}
			return null;
		}
		public int getStartIndex()
		{
			return pages.Count > 0 ? 0 : -1;
		}
		public int getNextIndex(int i)
		{
			return i + 1 < pages.Count ? i + 1 : -1;
		}
		public EPForm getPageByIndex(int i)
		{
			return i >= 0 && i < pages.Count ? pages[i] : null;
		}
		public void ActOnAllPages(fnPageWork work)
		{
			EPForm[] v = pages.ToArray();
			for (int i = 0; i < v.Length; i++)
				work(v[i]);
		}
		public bool AllHidden()
		{
			foreach (EPForm page in pages)
			{
				if (page.Visible)
					return false;
			}
			return true;
		}
		public void OnShowPage(int pageID)
		{
			SetCurPage(pageID);
		}
		/// <summary>
		/// Before the screen saver: pages not showing get attribute 1, so they go when it ends.
		/// </summary>
		public void SetVisiblePagesAttr()
		{
			for (int i = 0; i < pages.Count; i++)
				attrs[i] = pages[i].Visible ? 0 : 1;
		}
		/// <summary>
		/// After the screen saver: the pages left are brought back to the front.
		/// </summary>
		public void ResetVisiblePagesAttr()
		{
			for (int i = 0; i < pages.Count; i++)
			{
				attrs[i] = 0;
				clsAppGlobals.ShowNonModule(pages[i]);
				pages[i].BringToFront();
			}
		}
		public void RemovePagesByAttrs(int attr)
		{
			for (int i = pages.Count - 1; i >= 0; i--)
			{
				if (attrs[i] == attr)
					closePage(i);
			}
		}
	}
}
