/*
 * Reads and writes the application file through clsADODB. Open builds the application object and
 * the configuration. loadPrj and gotoPrj set the current project, readPageObj and LoadPage build
 * pages with their performers and handlers, and LoadRootTask and LoadAction build tasks. Other
 * members handle users, application data and connections. The shared state is the db connection,
 * objPrj, a task cache keyed by ID, and lastLoaded, which is set only while LoadPage runs. Every
 * query uses db, so Open must succeed first; Close clears the cache and the connection. Performer
 * types come from assemblies that are scanned once per process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using EPControl;
using WindowsUtility;

namespace EP
{
	/// <summary>
	/// The application file (a SQLite database, see EP.PRJ0.sql): the application, its projects,
	/// pages, performers, tasks, users and settings.
	/// </summary>
	public class clsPrjDB
	{
		public IDbConnection db;
		/// <summary>
		/// Set by Close and never reset in this class.
		/// </summary>
		public bool bClosing;
		public clsPrj objPrj;
		private EPForm lastLoaded;
		/// <summary>
		/// Filled by LoadRootTask and emptied only by Close, so a task is read from the file once
		/// per open.
		/// </summary>
		private Dictionary<int, clsTask> tasks = new Dictionary<int, clsTask>();

		/// <summary>
		/// Opens the file and reads the application (frmMain.objApp) and its configuration
		/// (frmMain.objConfig). A file that is not an application file gives the error.
		/// </summary>
		public bool Open(string file, out string err)
		{
			err = "";
			try
			{
				// Any step below may throw; the catch closes a half-opened connection and leaves
				// db null.
				db = clsADODB.Open(file);
				// The version value is discarded; the call is there because a file without a
				// numeric version fails here and Open reports it.
				GetDBVersion();
				LoadAppObject();
				// The new config keeps its defaults when the config table has no row.
				frmMain.objConfig = new clsConfig();
				clsRec rs = clsADODB.Query(db, "SELECT usedb, showlang FROM config");
				if (rs.dr.Read())
				{
					frmMain.objConfig.bUseDatabase = clsADODB.safeRecInt32(rs.dr, 0) != 0;
					frmMain.objConfig.bShowLanguage = clsADODB.safeRecInt32(rs.dr, 1) != 0;
				}
				rs.Close();
				return true;
			}
			catch (Exception e)
			{
				// Message 3 of the main table, then the path, then the exception text.
				err = frmMain.objUIText.GetText(clsUIep.objMainMsg, (ushort)3) + file + ". " + e.Message;
				if (db != null)
					db.Close();
				db = null;
				return false;
			}
		}
		public void Close(clsApp app)
		{
			bClosing = true;
			// The action log closes before the file connection.
			if (app != null)
				app.CloseJet();
			tasks.Clear();
			if (db != null)
				db.Close();
			db = null;
		}
		public double GetDBVersion()
		{
			// Invariant culture makes "1.5" parse as 1.5 under any locale; text that is not a
			// number throws FormatException.
			return double.Parse(clsADODB.Scalar(db, "SELECT value FROM info WHERE name='version'").ToString(), System.Globalization.CultureInfo.InvariantCulture);
		}
		public bool loadPrj(int prjID)
		{
			clsRec rs = clsADODB.Query(db, "SELECT ID, parent, name, homepage FROM projects WHERE ID=@p0", prjID);
			bool b = rs.dr.Read();
			// With no matching row, objPrj keeps its previous value and the method returns false.
			if (b)
			{
				objPrj = new clsPrj();
				objPrj.nPrjID = clsADODB.safeRecInt32(rs.dr, 0);
				objPrj.nParentID = clsADODB.safeRecInt32(rs.dr, 1);
				objPrj.sName = clsADODB.safeRecString(rs.dr, 2);
				objPrj.nHomePageID = clsADODB.safeRecInt32(rs.dr, 3);
			}
			rs.Close();
			return b;
		}
		/// <summary>
		/// Makes the project current and opens its home page.
		/// </summary>
		public void gotoPrj(int prjID)
		{
			if (objPrj == null || objPrj.nPrjID != prjID)
				loadPrj(prjID);
			// A home page ID of 0 or less opens no page.
			if (objPrj != null && objPrj.nHomePageID > 0)
				clsAppGlobals.GetPageByID(objPrj.nHomePageID);
		}
		public int HomePageID
		{
			get { return objPrj == null ? 0 : objPrj.nHomePageID; }
		}
		/// <summary>
		/// The page being loaded, while LoadPage builds it.
		/// </summary>
		public EPForm LastLoadedPage
		{
			get { return lastLoaded; }
		}
		#region application, pages and performers
		public void LoadAppObject()
		{
			clsApp app = new clsApp();
			// The application's own properties are stored as page 0, performer 0, and its global
			// performers are page 0's performers.
			readProps(app, 0, 0);
			frmMain.objApp = app;
			foreach (IPerformer p in readPerformers(0))
			{
				app.AddChild(p);
				// Global performers that implement IHealthMonitor are also registered as device
				// monitors.
				IHealthMonitor dev = p as IHealthMonitor;
				if (dev != null)
					clsAppGlobals.AddDeviceMonitor(dev);
			}
		}
		public void LoadMainAppObject(enumAppTypes type, bool b)
		{
			// Both arguments are ignored.
			LoadAppObject();
		}
		private void readProps(IPerformer p, int pageID, int performerID)
		{
			// Rows come in idx order and each value is passed as a string; properties without a
			// row keep their defaults.
			clsRec rs = clsADODB.Query(db, "SELECT idx, value FROM props WHERE page=@p0 AND performer=@p1 ORDER BY idx", pageID, performerID);
			while (rs.dr.Read())
				p.setProperty(clsADODB.safeRecInt32(rs.dr, 0), clsADODB.safeRecString(rs.dr, 1));
			rs.Close();
		}
		/// <summary>
		/// The performers of a page with their properties, made from their type names; the
		/// parent performer's ID comes with each.
		/// </summary>
		private List<IPerformer> readPerformers(int pageID, List<int> parents = null)
		{
			loadPlugins();
			List<IPerformer> v = new List<IPerformer>();
			// Ordered by parent, then ID. When given, parents is filled in step so parents[i]
			// belongs to v[i].
			clsRec rs = clsADODB.Query(db, "SELECT ID, parent, type, name FROM performers WHERE page=@p0 ORDER BY parent, ID", pageID);
			while (rs.dr.Read())
			{
				IPerformer p = clsAppGlobals.PerformerFactory.CreatePerformer(clsADODB.safeRecString(rs.dr, 2));
				// pageID is passed as the third argument of SetIdentity.
				p.SetIdentity(clsADODB.safeRecInt32(rs.dr, 0), clsADODB.safeRecString(rs.dr, 3), pageID);
				v.Add(p);
				if (parents != null)
					parents.Add(clsADODB.safeRecInt32(rs.dr, 1));
			}
			rs.Close();
			// Properties are read after the performer reader is closed, so only one reader is open
			// at a time.
			foreach (IPerformer p in v)
				readProps(p, pageID, p.ID);
			return v;
		}
		/// <summary>
		/// Loads once the performer assemblies (DLLs) of the program folder.
		/// </summary>
		private static bool bPluginsLoaded;
		private static void loadPlugins()
		{
			if (bPluginsLoaded)
				return;
			// The flag is set before scanning, so a scan is never repeated, even if it stopped
			// partway.
			bPluginsLoaded = true;
			foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
			{
				try
				{
					// Each registration gets the next number after those already in the factory. A
					// DLL that fails to load or has no performer types is skipped without notice.
					clsAssemblyReg a = new clsAssemblyReg(clsAppGlobals.PerformerFactory.Count + 1, f, 1);
					if (a.TypeCount > 0)
						clsAppGlobals.PerformerFactory.AppendAssembly(a);
				}
				catch (Exception)
				{
				}
			}
		}
		public EPForm readPageObj(int pageID)
		{
			clsRec rs = clsADODB.Query(db, "SELECT project, name, left, top, width, height, security FROM pages WHERE ID=@p0", pageID);
			EPForm frm = null;
			if (rs.dr.Read())
			{
				frm = new EPForm();
				frm.SetIdentity(pageID, clsADODB.safeRecString(rs.dr, 1), 0);
				frm.PrjID = clsADODB.safeRecInt32(rs.dr, 0);
				// Columns 2 to 5 (left, top, width, height) go to properties 1 to 4, and column 6
				// (security) goes to property 8; readProps below may overwrite them.
				for (int i = 1; i <= 4; i++)
					frm.setProperty(i, clsADODB.safeRecInt32(rs.dr, i + 1));
				frm.setProperty(8, clsADODB.safeRecInt32(rs.dr, 6));
			}
			rs.Close();
			if (frm == null)
				return null;
			readProps(frm, pageID, 0);
			// an application without security opens every page without a log-on
			if (frmMain.objApp != null && frmMain.objApp.security == enumSecurityTypes.None)
				frm.setProperty(8, 0);
			List<int> parents = new List<int>();
			List<IPerformer> ps = readPerformers(pageID, parents);
			for (int i = 0; i < ps.Count; i++)
			{
				// Each performer is added under its parent's ID. setControlSize casts to Control,
				// so every performer on a page must be a Control.
				frm.AddPerformer(ps[i], parents[i]);
				EPForm.setControlSize((Control)ps[i]);
			}
			return frm;
		}
		public EPForm LoadPageTemplate(int pageID)
		{
			return readPageObj(pageID);
		}
		/// <summary>
		/// A page from the ring or the load buffer, or read from the file with its handlers and
		/// put in the ring. Null when the file has no such page.
		/// </summary>
		public EPForm LoadPage(int pageID, out enumLoadPageSource source)
		{
			// source reports where the page came from: ring, load buffer or a new read.
			source = enumLoadPageSource.PageRing;
			EPForm frm = frmMain.objMainForm.objPageRing.FindPageByID(pageID);
			if (frm != null)
				return frm;
			source = enumLoadPageSource.LoadingBuffer;
			frm = clsAppGlobals.pageLoadBuffer.GetPage(pageID);
			if (frm != null)
				return frm;
			source = enumLoadPageSource.NewLoading;
			frm = readPageObj(pageID);
			if (frm != null)
			{
				// While handlers attach and setupPage runs, the new page is in the load buffer and
				// in lastLoaded, so lookups of this ID during setup find it. The finally block
				// removes both even when setup throws.
				clsAppGlobals.pageLoadBuffer.Put(frm);
				lastLoaded = frm;
				try
				{
					LoadPageEventHandlers(frm);
					frmMain.objMainForm.setupPage(frm, -1);
				}
				finally
				{
					clsAppGlobals.pageLoadBuffer.Remove(pageID);
					lastLoaded = null;
				}
			}
			return frm;
		}
		/// <summary>
		/// Attaches the handlers stored for the owner (a page or the application) and its
		/// performers, replacing those attached before.
		/// </summary>
		public void LoadPageEventHandlers(IPerformer owner)
		{
			EPForm page = owner as EPForm;
			clsApp app = owner as clsApp;
			// The application's handlers are stored under page 0.
			int pageID = page == null ? 0 : page.ID;
			List<IPerformer> all = new List<IPerformer>();
			all.Add(owner);
			clsRec rs = clsADODB.Query(db, "SELECT performer, event, isaction, target FROM handlers WHERE page=@p0", pageID);
			List<int[]> rows = new List<int[]>();
			// Rows are collected and the reader closed before any task is loaded, since loading a
			// task runs further queries.
			while (rs.dr.Read())
				rows.Add(new int[] { clsADODB.safeRecInt32(rs.dr, 0), clsADODB.safeRecInt32(rs.dr, 1), clsADODB.safeRecInt32(rs.dr, 2), clsADODB.safeRecInt32(rs.dr, 3) });
			rs.Close();
			List<IPerformer> targets = new List<IPerformer>();
			// First pass: collect every performer named by a row, so all of its events can be
			// cleared before any handler is added. Performer 0 is the owner itself, and
			// FindAllByID can match several performers.
			foreach (int[] r in rows)
			{
				targets.Clear();
				if (r[0] == 0)
					targets.Add(owner);
				else if (page != null)
					targets.AddRange(page.FindAllByID(r[0]));
				else
				{
					for (int i = 0; i < app.ControlCount; i++)
					{
						if (app.GetChild(i).ID == r[0])
							targets.Add(app.GetChild(i));
					}
				}
				foreach (IPerformer p in targets)
				{
					if (!all.Contains(p))
						all.Add(p);
				}
			}
			foreach (IPerformer p in all)
			{
				clsMultiEvent ev;
				// Clears events 0, 1, 2 and so on until GetEvent returns null, so this relies on
				// performers giving null past their last event.
				for (int i = 0; (ev = p.GetEvent(i)) != null; i++)
					ev.Clear();
			}
			// Second pass: one task per row is added to each matching performer, so several rows
			// for the same event all stay attached.
			foreach (int[] r in rows)
			{
				clsTask task = clsAppGlobals.OnLoadEventHandler(r[2] != 0, r[3]);
				if (r[0] == 0)
					addHandler(owner, r[1], task);
				else if (page != null)
				{
					foreach (IPerformer p in page.FindAllByID(r[0]))
						addHandler(p, r[1], task);
				}
				else
				{
					for (int i = 0; i < app.ControlCount; i++)
					{
						if (app.GetChild(i).ID == r[0])
							addHandler(app.GetChild(i), r[1], task);
					}
				}
			}
		}
		private static void addHandler(IPerformer p, int eventID, clsTask task)
		{
			clsMultiEvent ev = p.GetEvent(eventID);
			// An event ID the performer does not have is ignored.
			if (ev != null)
				ev.AddHandler(task);
		}
		public void SavePage(EPForm page)
		{
			// Writes only the page's own properties, as performer 0; its performers and handlers
			// are not saved here.
			saveProps(page, page.ID, 0);
			page.Changed = false;
		}
		public void SaveAllPages()
		{
			frmMain.objMainForm.objPageRing.ActOnAllPages(new fnPageWork(SavePage));
		}
		public void SaveAppData(clsApp app)
		{
			saveProps(app, 0, 0);
		}
		private void saveProps(IPerformer p, int pageID, int performerID)
		{
			// Deletes the old rows, then inserts every index from 0 to Count-1. For clsApp that is
			// 19 rows, including the empty names at 11 to 17.
			clsADODB.Execute(db, "DELETE FROM props WHERE page=@p0 AND performer=@p1", pageID, performerID);
			for (int i = 0; i < p.Count; i++)
				clsADODB.Execute(db, "INSERT INTO props (page, performer, idx, value) VALUES (@p0, @p1, @p2, @p3)", pageID, performerID, i, clsProperty.ToString(p.getProperty(i, null)));
		}
		public void SaveConfig(clsConfig cfg)
		{
			// There is no WHERE clause, so every config row gets the same values.
			clsADODB.Execute(db, "UPDATE config SET usedb=@p0, showlang=@p1", cfg.bUseDatabase ? 1 : 0, cfg.bShowLanguage ? 1 : 0);
			cfg.bDirty = false;
		}
		public void SaveCurPrj()
		{
			// Writes objPrj, so a project must be loaded first.
			clsADODB.Execute(db, "UPDATE projects SET name=@p0, homepage=@p1 WHERE ID=@p2", objPrj.sName, objPrj.nHomePageID, objPrj.nPrjID);
		}
		public clsPageHeader CreatePage(int prjID)
		{
			clsPageHeader p = new clsPageHeader();
			// The next ID is the highest plus one: pages 1, 2 and 5 give 6, named "Page6"; an
			// empty table gives 1.
			p.pageID = Convert.ToInt32(clsADODB.Scalar(db, "SELECT IFNULL(MAX(ID), 0) + 1 FROM pages"));
			p.sName = "Page" + p.pageID.ToString();
			clsADODB.Execute(db, "INSERT INTO pages (ID, project, name, left, top, width, height, security) VALUES (@p0, @p1, @p2, 0, 0, 300, 200, 0)", p.pageID, prjID, p.sName);
			return p;
		}
		public int GetPageCount()
		{
			return Convert.ToInt32(clsADODB.Scalar(db, "SELECT COUNT(*) FROM pages"));
		}
		public clsRec GetAllPageIDs()
		{
			return clsADODB.Query(db, "SELECT ID FROM pages ORDER BY ID");
		}
		public bool CanChangeToNewPageName(int pageID, string newName)
		{
			// The page itself is excluded, so keeping its current name is allowed.
			return Convert.ToInt32(clsADODB.Scalar(db, "SELECT COUNT(*) FROM pages WHERE name=@p0 AND ID<>@p1", newName, pageID)) == 0;
		}
		public bool CheckPrjNewName(int prjID, string newName)
		{
			return Convert.ToInt32(clsADODB.Scalar(db, "SELECT COUNT(*) FROM projects WHERE name=@p0 AND ID<>@p1", newName, prjID)) == 0;
		}
		public string GetPageNameByInstanceID(int pageID)
		{
			return clsProperty.ToString(clsADODB.Scalar(db, "SELECT name FROM pages WHERE ID=@p0", pageID));
		}
		public void DeleteActions(int pageID, int performerID)
		{
			clsADODB.Execute(db, "DELETE FROM handlers WHERE page=@p0 AND performer=@p1", pageID, performerID);
		}
		public void LinkControlToPage(int performerID, int assemblyID, string typeName)
		{
		}
		public int InsertAssembly(string path, int kind)
		{
			return 0;
		}
		public void InsertInterface(int assemblyID, string interfaceName)
		{
		}
		public void RemoveAssembly(int assemblyID)
		{
		}
		public stPropertySelection[] getLanuagesInUse()
		{
			List<stPropertySelection> v = new List<stPropertySelection>();
			clsRec rs = clsADODB.Query(db, "SELECT ID, name FROM languages ORDER BY ID");
			while (rs.dr.Read())
			{
				stPropertySelection s = new stPropertySelection();
				s.ID = clsADODB.safeRecInt32(rs.dr, 0);
				s.sName = clsADODB.safeRecString(rs.dr, 1);
				v.Add(s);
			}
			rs.Close();
			return v.ToArray();
		}
		#endregion
		#region tasks and actions
		/// <summary>
		/// The task with its IF and ELSE actions; each task is read once and kept.
		/// </summary>
		public clsTask LoadRootTask(int taskID)
		{
			clsTask task;
			// Cached tasks, including their actions, are returned as they are.
			if (tasks.TryGetValue(taskID, out task))
				return task;
			clsRec rs = clsADODB.Query(db, "SELECT name, condition FROM tasks WHERE ID=@p0", taskID);
			if (rs.dr.Read())
			{
				task = new clsTask();
				task.nTaskID = taskID;
				task.sTaskName = clsADODB.safeRecString(rs.dr, 0);
				task.objCondition = readCondition(clsADODB.safeRecInt32(rs.dr, 1));
			}
			rs.Close();
			if (task == null)
				return null;
			// The task is cached before its actions are read, so a sub-task that leads back to it
			// gets this same object instead of recursing without end.
			tasks[taskID] = task;
			List<clsAction> ifs = new List<clsAction>();
			List<clsAction> elses = new List<clsAction>();
			rs = clsADODB.Query(db, "SELECT ID, branch, method FROM actions WHERE task=@p0 ORDER BY branch, ord", taskID);
			List<int[]> rows = new List<int[]>();
			// Rows are gathered first because loading each action runs its own queries. The ORDER
			// BY keeps the ord order within each branch.
			while (rs.dr.Read())
				rows.Add(new int[] { clsADODB.safeRecInt32(rs.dr, 0), clsADODB.safeRecInt32(rs.dr, 1), clsADODB.safeRecInt32(rs.dr, 2) });
			rs.Close();
			foreach (int[] r in rows)
			{
				clsAction act;
				// Method -100 marks a sub-task reference: the action row's ID is also the ID of
				// the task it runs.
				if (r[2] == -100)
				{
					act = new clsAction();
					act.nID = r[0];
					act.nMethodID = -100;
					act.objTask = LoadRootTask(r[0]);
					if (act.objTask != null)
						act.sName = act.objTask.sTaskName;
				}
				else
					act = LoadAction(null, r[0]);
				if (act != null)
					(r[1] == 0 ? ifs : elses).Add(act);
			}
			task.objActions = ifs.ToArray();
			task.objActions2 = elses.ToArray();
			return task;
		}
		public clsAction LoadAction(object owner, int actionID)
		{
			clsAction act = null;
			// Sub-task rows (method -100) are excluded, so their IDs give null here.
			clsRec rs = clsADODB.Query(db, "SELECT name, page, performer, method, condition FROM actions WHERE ID=@p0 AND method<>-100", actionID);
			int cond = 0;
			if (rs.dr.Read())
			{
				act = new clsAction();
				act.nID = actionID;
				act.sName = clsADODB.safeRecString(rs.dr, 0);
				act.nPageID = clsADODB.safeRecInt32(rs.dr, 1);
				act.nPerformerID = clsADODB.safeRecInt32(rs.dr, 2);
				act.nMethodID = clsADODB.safeRecInt32(rs.dr, 3);
				cond = clsADODB.safeRecInt32(rs.dr, 4);
			}
			rs.Close();
			if (act == null)
				return null;
			act.objCondition = readCondition(cond);
			List<clsProperty> ps = new List<clsProperty>();
			rs = clsADODB.Query(db, "SELECT kind, value, page, performer, property FROM params WHERE action=@p0 ORDER BY idx", actionID);
			while (rs.dr.Read())
			{
				string v = clsADODB.safeRecString(rs.dr, 1);
				clsPerformerProp pp = new clsPerformerProp(clsADODB.safeRecInt32(rs.dr, 2), clsADODB.safeRecInt32(rs.dr, 3), clsADODB.safeRecInt32(rs.dr, 4));
				// Kind 1 parses the value as an integer event-data index and throws on non-numeric
				// text. Kinds 2 and 3 use the page, performer and property columns, and any other
				// kind keeps the value as literal text.
				switch (clsADODB.safeRecInt32(rs.dr, 0))
				{
					case 1: ps.Add(new clsPropEventData(int.Parse(v))); break;
					case 2: ps.Add(new clsPropPerformerProp(pp)); break;
					case 3: ps.Add(new clsProperty(pp)); break;
					default: ps.Add(new clsProperty(v)); break;
				}
			}
			rs.Close();
			act.methodParams = ps.ToArray();
			return act;
		}
		private BoolValue readCondition(int condID)
		{
			// Condition ID 0 means no condition.
			if (condID == 0)
				return null;
			BoolValue b = null;
			clsRec rs = clsADODB.Query(db, "SELECT page, performer, property, op, value FROM conditions WHERE ID=@p0", condID);
			if (rs.dr.Read())
			{
				clsPerformerProp pp = new clsPerformerProp(clsADODB.safeRecInt32(rs.dr, 0), clsADODB.safeRecInt32(rs.dr, 1), clsADODB.safeRecInt32(rs.dr, 2));
				// A condition is a single comparison of one performer property with a value, using
				// the stored operator text.
				b = new BoolValue(new clsPropPerformerProp(pp), clsADODB.safeRecString(rs.dr, 3), clsADODB.safeRecString(rs.dr, 4));
			}
			rs.Close();
			return b;
		}
		/// <summary>
		/// A handler: a task, or one action wrapped in a task.
		/// </summary>
		public clsTask LoadEventHandler(bool isAction, int ID)
		{
			if (!isAction)
				return LoadRootTask(ID);
			clsAction act = LoadAction(null, ID);
			if (act == null)
				return null;
			// The wrapper task is built fresh on each call and is not cached; only tasks loaded by
			// ID go into the cache.
			clsTask task = new clsTask();
			task.SingleAction = act;
			task.sTaskName = act.sName;
			task.objActions = new clsAction[] { act };
			return task;
		}
		public string GetTaskActionName(int ID, bool isAction)
		{
			if (isAction)
				return clsProperty.ToString(clsADODB.Scalar(db, "SELECT name FROM actions WHERE ID=@p0 AND method<>-100", ID));
			return clsProperty.ToString(clsADODB.Scalar(db, "SELECT name FROM tasks WHERE ID=@p0", ID));
		}
		#endregion
		#region application data and licence
		public void SaveClientSetting(int ID, string data)
		{
			// Replaces any row with the same ID; owner and app are always 0 here.
			clsADODB.Execute(db, "INSERT OR REPLACE INTO appdata (ID, owner, app, data) VALUES (@p0, 0, 0, @p1)", ID, data);
		}
		public void DeleteAppDate(int id)
		{
			clsADODB.Execute(db, "DELETE FROM appdata WHERE ID=@p0", id);
		}
		public bool IsOriginalApp()
		{
			return clsProperty.ToString(clsADODB.Scalar(db, "SELECT value FROM info WHERE name='original'")) == "1";
		}
		public void RemoveOriginalAppFlag()
		{
			clsADODB.Execute(db, "DELETE FROM info WHERE name='original'");
		}
		/// <summary>
		/// Marks a file made here as an original application. It writes no licence.
		/// </summary>
		internal void CreateBasePrj(WinUtil w)
		{
			clsADODB.Execute(db, "INSERT OR REPLACE INTO info (name, value) VALUES ('original', '1')");
		}
		internal void CreateBasePrj0(WinUtil w)
		{
			CreateBasePrj(w);
		}
		/// <summary>
		/// The licence code the file carries (info row 'licence') once the licence library confirms
		/// it; absent or refused: 0, not licensed.
		/// </summary>
		public int ActionCount()
		{
			int n;
			string code = clsProperty.ToString(clsADODB.Scalar(db, "SELECT value FROM info WHERE name='licence'"));
			// Returns the stored number only when it parses as an integer and WinUtil.AddTask
			// accepts it with 0; "abc" or a missing row gives 0.
			if (int.TryParse(code, out n) && WinUtil.AddTask(code) == 0)
				return n;
			return 0;
		}
		/// <summary>
		/// The licence records: application data rows with an ID up to 100 (client settings use
		/// higher IDs). None: null.
		/// </summary>
		public ObjectRec[] GetObjectRecs()
		{
			List<ObjectRec> recs = new List<ObjectRec>();
			clsRec rs = clsADODB.Query(db, "SELECT ID, owner, app, data FROM appdata WHERE ID<=100 ORDER BY ID");
			while (rs.dr.Read())
			{
				recs.Add(new ObjectRec(clsADODB.safeRecInt32(rs.dr, 0), clsADODB.safeRecInt32(rs.dr, 1), clsADODB.safeRecInt32(rs.dr, 2), clsADODB.safeRecString(rs.dr, 3)));
			}
			rs.Close();
			return recs.Count > 0 ? recs.ToArray() : null;
		}
		public void SetAppData2(string data, int ownerID, int appID)
		{
			// Limited to rows with an ID up to 100, so client settings are never touched.
			clsADODB.Execute(db, "UPDATE appdata SET data=@p0 WHERE owner=@p1 AND app=@p2 AND ID<=100", data, ownerID, appID);
		}
		#endregion
		#region users
		/// <summary>
		/// The ID of the user with that name and password, or 0.
		/// </summary>
		public int FindUser(string name, string password)
		{
			// A NULL password counts as empty, so a user without a password matches "". No match
			// gives 0.
			return Convert.ToInt32(clsADODB.Scalar(db, "SELECT ID FROM users WHERE name=@p0 AND IFNULL(password, '')=@p1", name, password) ?? 0);
		}
		/// <summary>
		/// Shows the log-on dialog; the user, or null when it is cancelled.
		/// </summary>
		public clsUser login(string prompt, Form owner)
		{
			dlgLogin dlg = new dlgLogin(this, prompt);
			clsUser user = null;
			if (clsAppGlobals.ShowModule(dlg, owner) == DialogResult.OK)
				user = dlg.objUser;
			// The user is taken from the dialog before it is disposed.
			dlg.Dispose();
			return user;
		}
		/// <summary>
		/// The users row with its project rights; with bGroup the rights of the row its groupid
		/// names are added. Null when there is no such row.
		/// </summary>
		public clsUser ReadUser(int accID, bool bGroup)
		{
			clsUser user = null;
			clsRec rs = clsADODB.Query(db, "SELECT ID, name, groupid, rights FROM users WHERE ID=@p0", accID);
			if (rs.dr.Read())
			{
				user = new clsUser();
				user.AccID = clsADODB.safeRecInt32(rs.dr, 0);
				user.AccName = clsADODB.safeRecString(rs.dr, 1);
				user.GroupID = clsADODB.safeRecInt32(rs.dr, 2);
				user.permissions.AccRights = clsADODB.safeRecInt32(rs.dr, 3);
			}
			rs.Close();
			if (user == null)
				return null;
			// With bGroup, the group's rights are ORed in: user rights 4 and group rights 1 give
			// 5.
			int groupID = bGroup ? user.GroupID : 0;
			if (groupID != 0)
				user.permissions.AccRights |= Convert.ToInt32(clsADODB.Scalar(db, "SELECT rights FROM users WHERE ID=@p0", groupID) ?? 0);
			List<clsPrjPermission> prjs = new List<clsPrjPermission>();
			// Without a group, both parameters are accID and only the user's own project rows are
			// read. With a group, rows of both are kept, even for the same project.
			rs = clsADODB.Query(db, "SELECT project, rights FROM userprj WHERE user=@p0 OR user=@p1", accID, groupID == 0 ? accID : groupID);
			while (rs.dr.Read())
			{
				clsPrjPermission p = new clsPrjPermission();
				p.prjID = clsADODB.safeRecInt32(rs.dr, 0);
				p.permissions.AccRights = clsADODB.safeRecInt32(rs.dr, 1);
				prjs.Add(p);
			}
			rs.Close();
			user.prjPermissions = prjs.ToArray();
			return user;
		}
		/// <summary>
		/// Whether the user or its group has the Admin right, which covers all projects.
		/// </summary>
		public bool coverAllPrjs(int accID, int groupID)
		{
			// Bit 1 of rights is the Admin right; the count covers the user row and the group row
			// together.
			object v = clsADODB.Scalar(db, "SELECT COUNT(*) FROM users WHERE (ID=@p0 OR ID=@p1) AND (rights & 1)<>0", accID, groupID);
			return Convert.ToInt32(v) > 0;
		}
		/// <summary>
		/// Whether prjID lies below parentPrjID through projects.parent.
		/// </summary>
		public bool IsChild(int parentPrjID, int prjID)
		{
			int id = prjID;
			// Walks up the parent chain for at most 100 steps. It ends with false at a root
			// (parent 0 or no row) or on coming back to prjID. For example, with 7 → 3 → 1,
			// IsChild(1, 7) is true on the second step.
			for (int n = 0; n < 100; n++)
			{
				object v = clsADODB.Scalar(db, "SELECT parent FROM projects WHERE ID=@p0", id);
				id = v == null ? 0 : Convert.ToInt32(v);
				if (id == 0 || id == prjID)
					return false;
				if (id == parentPrjID)
					return true;
			}
			return false;
		}
		#endregion
		#region connections
		public clsRec GetAllConnectionStrings()
		{
			// Ordered by ID, then slot, so each connection's slot 0 row comes before its other
			// slots.
			return clsADODB.Query(db, "SELECT ID, name, servertype, cnnstr, userpass, dbpass, slot, slotcnnstr, slotuserpass, slotdbpass FROM connections ORDER BY ID, slot");
		}
		public clsRec GetConnectionString(int connectionID)
		{
			return clsADODB.Query(db, "SELECT ID, name, servertype, cnnstr, userpass, dbpass, slot, slotcnnstr, slotuserpass, slotdbpass FROM connections WHERE ID=@p0 ORDER BY slot", connectionID);
		}
		/// <summary>
		/// Replaces the connection's rows: slot 0 with the [AllowTop]= and [AllowNameSep]= prefixes
		/// that ReadConnectionString reads, then one row per further slot; passwords encrypted.
		/// </summary>
		public void SaveConnectionStrings(EPConnectionString cnn)
		{
			string sep;
			// The separator code is "0" for none, "1" for square brackets, and otherwise the enum
			// name followed by "|". For example, AllowTop with no delimiter gives
			// "[AllowTop]=1[AllowNameSep]=0" followed by the slot 0 string.
			if (cnn.Delimeter == EnumQulifierDelimiter.None)
				sep = "0";
			else if (cnn.Delimeter == EnumQulifierDelimiter.SquareBrackets)
				sep = "1";
			else
				sep = cnn.Delimeter.ToString() + "|";
			string s = "[AllowTop]=" + (cnn.AllowTop ? "1" : "0") + "[AllowNameSep]=" + sep + cnn.GetString(0);
			// All rows of the connection are deleted first, so slots no longer present disappear.
			clsADODB.Execute(db, "DELETE FROM connections WHERE ID=@p0", cnn.ConnectionID);
			clsADODB.Execute(db, "INSERT INTO connections (ID, name, servertype, cnnstr, userpass, dbpass, slot) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0)",
				cnn.ConnectionID, cnn.Name, (int)cnn.ServerType, s, encrypt(cnn.GetUserPass(0)), encrypt(cnn.GetDBPass(0)));
			foreach (int n in cnn.Slots)
			{
				// Slot 0 is already written above using the main columns; further slots use the
				// slot* columns.
				if (n > 0)
					clsADODB.Execute(db, "INSERT INTO connections (ID, name, servertype, slot, slotcnnstr, slotuserpass, slotdbpass) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
						cnn.ConnectionID, cnn.Name, (int)cnn.ServerType, n, cnn.GetString(n), encrypt(cnn.GetUserPass(n)), encrypt(cnn.GetDBPass(n)));
			}
		}
		private static string encrypt(string s)
		{
			// The output buffer allows six characters per input character, plus one.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length * 6 + 1);
			WinUtil.EncryptString("<ENCRYPTION_KEY>", s, sb);
			return sb.ToString();
		}
		#endregion
	}
}
