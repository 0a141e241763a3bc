using System;
using System.Data;

namespace EPControl
{
	/// <summary>
	/// Gives the UI texts: the translation for the current language from epUI.mdb when it has
	/// one (table uitext: lang, grp, tbl, id, text), else the table's built-in default.
	/// </summary>
	public class clsUIText
	{
		public static bool UseDefault;
		public bool bEnableEvent = true;
		private int nLang;
		private IDbConnection db;
		public int DefLang
		{
			get { return 0; }
		}
		public int CurrentLangID
		{
			get { return nLang; }
			set { nLang = value; }
		}
		public void SetLanguageID(int langID)
		{
			nLang = langID;
		}
		public int GetMachineUILangID()
		{
			return 0;
		}
		/// <summary>
		/// The requested language when epUI.mdb has texts for it, else the default language.
		/// </summary>
		public int GetUILangID(int requested)
		{
			if (db != null && requested != 0 && clsADODB.Scalar(db, "SELECT COUNT(*) FROM uitext WHERE lang=@p0", requested).ToString() != "0")
				return requested;
			return DefLang;
		}
		public void Open(string file, bool readOnly)
		{
			CloseMainDB();
			db = clsADODB.Open(file);
		}
		public void CloseMainDB()
		{
			if (db != null)
			{
				db.Close();
				db = null;
			}
		}
		public string GetText(IUIText table, ushort id)
		{
			clsUIMessages t = table as clsUIMessages;
			if (t == null)
				return "";
			if (db != null && !UseDefault)
			{
				try
				{
					object v = clsADODB.Scalar(db, "SELECT text FROM uitext WHERE lang=@p0 AND grp=@p1 AND tbl=@p2 AND id=@p3", nLang, t.nGroupID, t.nTableID, (int)id);
					if (v != null)
						return v.ToString();
				}
				catch (Exception)
				{
				}
			}
			return t.GetDefault(id);
		}
		public void CheckDefaultText(IUIText[] texts, bool b)
		{
		}
	}
}
