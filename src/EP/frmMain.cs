/*
 * Hosts the runtime of an application built from pages, performers, tasks and actions, which are
 * stored in a project file. Main parses command-line switches, picks a splash image and passes an
 * EPApp to Application.Run. StartEPApp finds or creates the project file, OpenApp opens it, and
 * SetDesignMode plus FirstShow then set up the run state. At run time ExecuteTask walks a task's
 * action list, resolves each target through findPerformer, calls its DO method, and recurses into
 * nested tasks. The timer1 job code in byTmFunc defers closing, restarting and mode changes, while
 * other timers handle kiosk lockdown, the advertisement window, delta updates and background
 * monitors, all sharing static project, app, user and registration state published through
 * clsAppGlobals delegates.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Data;
using Microsoft.Win32;
using System.Data.OleDb;
using System.Reflection;
using System.Threading;

using EPControl;
using WindowsUtility;
using System.Collections.Generic;

namespace EP
{
	/// <summary>
	/// The main window of the runtime. It is either kept maximized behind the pages as a background
	/// or shrunk to 1x1 and hidden. It owns the page ring, receives the F1, F2 and Ctrl+W hotkeys
	/// and WM_ACTIVATEAPP, runs deferred work from its timers, and exposes many of its methods to
	/// other assemblies as clsAppGlobals and clsTask delegates.
	/// </summary>
	internal class frmMain : Form
	{
        #region fields and constructors
        //wnd message
        private const byte TMFUNC_CLOSE = 0;
		private const byte TMFUNC_MODECHANGE = 1;
		private const byte TMFUNC_SHUTDOWN = 2;
		private const byte TMFUNC_FAILSHUTDOWN = 3;
		private const byte TMFUNC_RESTART = 6;
		private const byte TMFUNC_TRYCLOSE = 7;
		/// <summary>
		/// Set by OnClosing in design mode. The close is cancelled at once and timer1_Tick later
		/// calls ExitApp with a non-null sender, so the confirmation prompt runs outside the
		/// Closing event.
		/// </summary>
		private const byte TMFUNC_ASKCLOSE = 8;

		private const int WM_USER = 0x0400;
		/// <summary>
		/// Private messages posted to the separate monitor process's window: WM_KIOSKMONITOR from
		/// onCrashMonitor every minute, and WM_CONFIGCHANGE from onConfigChange. The receiver has
		/// to use the same WM_USER offsets.
		/// </summary>
		private const int WM_KIOSKMONITOR = WM_USER + 3;
        private const int WM_CONFIGCHANGE = WM_USER + 101;
        /// <summary>
        /// Handled in WndProc. Activation changes add or remove the hotkeys, and WM_HOTKEY carries
        /// the registered hotkey ID in WParam.
        /// </summary>
        private const int WM_ACTIVATEAPP = 0x001C;
        private const int WM_HOTKEY = 0x0312;
        /// <summary>
        /// Posted to the monitor window to end it, and sent to any window titled "Task Manager" by
        /// tmKiosk_Tick.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;
        private System.EventHandler onMenuSwitchWindow=null;

	    /// <summary>
	    /// Cleared when the user answers No in the first error dialog of logError. After that,
	    /// errors are still written to the log file and the trace, but no further dialogs appear
	    /// for the rest of the process.
	    /// </summary>
	    public static bool bShowMsgBox=true;
		/// <summary>
		/// Shared top-most dialog owner form. OnRequestMainForm(1) creates it lazily and recreates
		/// it after it has been disposed. OnClosing closes it and sets it to null.
		/// </summary>
		public static FRMdialogOwner frmOwner2=null;

        /// <summary>
        /// Set once shutdown has begun (ExitApp, OnClosing, or RemovePage scheduling TRYCLOSE).
        /// ExecuteTask, OpenShowPage and findPerformer test it, so no more actions run and no pages
        /// load. timer1_Tick clears it again when a TRYCLOSE finds a visible page or a kiosk user
        /// declines to exit.
        /// </summary>
        public static bool bExiting = false;
		public static int nModuleLevel=0;
		/// <summary>
		/// The application-level performer. findPerformer returns it for page 0 and control 0, and
		/// the page-0 branch searches its children. CloseApp and Dispose set it to null, so code
		/// reached during teardown checks it before use.
		/// </summary>
		public static clsApp objApp = null;
		/// <summary>
		/// Full path of the project file. Main sets it first, from the executable name (when that
		/// is not "ep") or from a command-line switch. StartEPApp, mnuNew and OpenApp later
		/// overwrite it with the file actually opened.
		/// </summary>
		public static string sPrjFile="";
		public static frmMain objMainForm=null;
		public static string[] asArgs=null;
		public static bool bDesignMainHidden=false;
        public static WinUtil objWin = null;
        public static DesignWindowsStates objDesignerStates = new DesignWindowsStates();
        /// <summary>
        /// Project configuration read for bUseDatabase and bShowLanguage. CloseApp sets it to null,
        /// which is why ShowLangIndicator returns early when it is null.
        /// </summary>
        public static clsConfig objConfig = null;
        /// <summary>
        /// Localized text source for every message shown here, looked up by table and index.
        /// openUIdb opens its database, and CloseApp resets its language to the machine's language.
        /// </summary>
        public static clsUIText objUIText = new clsUIText();
        /// <summary>
        /// Main-menu text table. The static constructor fills its defaults for indices 0 to 62;
        /// ShowConfig reads index 61 for the no-permission message.
        /// </summary>
        public static clsUIMessages objUIMenu = new clsUIMessages(63, 0, "System", 0, "Main menu");
        private static PerformerSaver clipboardData = null;

        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Thread-pool timers created by StartScreenUpload, so their callbacks run off the UI
        /// thread. The remove methods stop them with Change(-1, -1) and drop the reference.
        /// </summary>
        private static System.Threading.Timer tmHealthMonitor = null;
        private static System.Threading.Timer tmCrashMonitor = null;
        /// <summary>
        /// Directories waiting for deletion. ScheduleDelDirs appends to this array and onDelDir
        /// empties it; both hold objDelDirsLock while touching the array.
        /// </summary>
        protected static string[] sDirsToDelete = null;
        private static readonly object objDelDirsLock = new object();
        protected static System.Threading.Timer tmDelDir = null;
        private System.Windows.Forms.Timer tmAds;

        /// <summary>
        /// Registration state derived by resetX from byte 44 of objWin.RetBytes. A value above 2
        /// and below 100 means registered, exactly 2 means ready for step two of RegApp, and resetY
        /// clears all three.
        /// </summary>
        private static bool bRegOK = false;
        private static bool bRegReady = false;
        private static byte byVersion = 0;
        /// <summary>
        /// UI language ID assembled by resetX from bytes 26 and 27. When non-zero, OpenApp and
        /// SetInitApp apply it to objApp and objUIText.
        /// </summary>
        private static int nLang = 0;
        private static frmAds objAds = null;
        /// <summary>
        /// Counts tmAds ticks. The timer only acts on every fifth tick, which is 30 s at the 6 s
        /// interval.
        /// </summary>
        private static int nAdsTmCount = 0;
        /// <summary>
        /// Edition labels returned by VersionLic for the byVersion values 3, 6, 8, 9 and 18; any
        /// other value maps to v0.
        /// </summary>
        private static string v0 = "Not licensed";
        private static string v1 = "Standard";
        private static string v2 = "Professional";
        private static string v3 = "Kiosk";
        private static string v4 = "Web development";
        private static string v5 = "Enterprise";

        /// <summary>
        /// Polls for delta releases every 60 s, while it is enabled by SetDesignMode in run mode.
        /// </summary>
        private System.Windows.Forms.Timer tmDeltaReceiver;
        /// <summary>
        /// Ticks once per second after ScheduleApplyDelta. Each tick disables it and then either
        /// re-enables it for a retry or asks the user to apply the update.
        /// </summary>
        private System.Windows.Forms.Timer tmApplyDelta;
        /// <summary>
        /// Kiosk guard. Every 3 s, or every 200 ms when Main changes the interval, it closes "Task
        /// Manager" windows for kiosk apps; for other apps its first tick hides the main form and
        /// stops it.
        /// </summary>
        private System.Windows.Forms.Timer tmKiosk;

        /// <summary>
        /// Fills the main-menu defaults before any instance exists, so objUIText has fallback
        /// strings for every index 0 to 62. These indices are the keys used with objUIMenu
        /// elsewhere.
        /// </summary>
        static frmMain()
        {
            objUIMenu.SetDefault(0, "&File");
            objUIMenu.SetDefault(1, "&New application");
            objUIMenu.SetDefault(2, "&Save application");
            objUIMenu.SetDefault(3, "Save application &as...");
            objUIMenu.SetDefault(4, "&Run application");
            objUIMenu.SetDefault(5, "Log on");
            objUIMenu.SetDefault(6, "Log off");
            objUIMenu.SetDefault(7, "Change password");
            objUIMenu.SetDefault(8, "Unregister...");
            objUIMenu.SetDefault(9, "Register...");
            objUIMenu.SetDefault(10, "E&xit");
            objUIMenu.SetDefault(11, "&Edit");
            objUIMenu.SetDefault(12, "&Undo");
            objUIMenu.SetDefault(13, "&Redo");
            objUIMenu.SetDefault(14, "&Copy");
            objUIMenu.SetDefault(15, "&Paste");
            objUIMenu.SetDefault(16, "Project");
            objUIMenu.SetDefault(17, "&Project explorer");
            objUIMenu.SetDefault(18, "&Users");
            objUIMenu.SetDefault(19, "&Action lists");
            objUIMenu.SetDefault(20, "&Performer types...");
            objUIMenu.SetDefault(21, "&Databases");
            objUIMenu.SetDefault(22, "&Languages...");
            objUIMenu.SetDefault(23, "&Tools");
            objUIMenu.SetDefault(24, "&Toolbox");
            objUIMenu.SetDefault(25, "Properties");
            objUIMenu.SetDefault(26, "Set &grid");
            objUIMenu.SetDefault(27, "UI Language");
            objUIMenu.SetDefault(28, "&Distribution");
            objUIMenu.SetDefault(29, "&Full release");
            objUIMenu.SetDefault(30, "&Delta release");
            objUIMenu.SetDefault(31, "Runtime settings");
            objUIMenu.SetDefault(32, "&Help");
            objUIMenu.SetDefault(33, "&Contents");
            objUIMenu.SetDefault(34, "&About");
            objUIMenu.SetDefault(35, "Run");
            objUIMenu.SetDefault(36, "Actions");
            objUIMenu.SetDefault(37, "Performers");
            objUIMenu.SetDefault(38, "Menu");
            objUIMenu.SetDefault(39, "Cover desktop");
            objUIMenu.SetDefault(40, "Show desktop");
            objUIMenu.SetDefault(41, "Translation");
            objUIMenu.SetDefault(42, "Application");
            objUIMenu.SetDefault(43, "Recent pages");
            objUIMenu.SetDefault(44, "Add/Open page");
            objUIMenu.SetDefault(45, "More pages...");
            objUIMenu.SetDefault(46, "More projects...");
            objUIMenu.SetDefault(47, "Add new page template");
            objUIMenu.SetDefault(48, "Hide language sign");
            objUIMenu.SetDefault(49, "Show language sign");
            objUIMenu.SetDefault(50, "Tutorial");
            objUIMenu.SetDefault(51, "Main menu");
            objUIMenu.SetDefault(52, "Install applications");
            objUIMenu.SetDefault(53, "Select the folder containing CAB files");
            objUIMenu.SetDefault(54, "Create shortcuts");
            objUIMenu.SetDefault(55, "Performer References");
            objUIMenu.SetDefault(56, "Minimize");
            objUIMenu.SetDefault(57, "Library");
            objUIMenu.SetDefault(58, "Application Map");
            objUIMenu.SetDefault(59, "Zoom in");
            objUIMenu.SetDefault(60, "Refresh");
            objUIMenu.SetDefault(61, "You do not have permission for this operation.");
            objUIMenu.SetDefault(62, "Debugger");
        }

        /// <summary>
        /// True once design mode has been entered through SetDesignMode or toggleDesignRun.
        /// StartEPApp clears it when it finds an existing, non-empty project file.
        /// </summary>
        public bool ReturnToDesign
        {
            get
            {
                return bReturnToDesign;
            }
        }


        /// <summary>
        /// Registered as clsAppGlobals.OnGetWindowsStates; it leaves stt unchanged.
        /// </summary>
        public void GetWindowsStates(DesignWindowsStates stt)
        {
        }

        public static PerformerSaver GetClipboardData()
        {
            return clipboardData;
        }
        /// <summary>
        /// Drops the reference so the next acting tmAds_Tick creates a new advertisement window.
        /// </summary>
        public static void ResetAds()
        {
            objAds = null;
        }
        /// <summary>
        /// Reads registration and language data from objWin.RetBytes, which must hold at least 45
        /// entries. It updates the static flags, then pushes the language to objApp, when one
        /// exists, and to objUIText.
        /// </summary>
        public static void resetX()
        {
            sbyte[] regBytes = objWin.RetBytes;
            // Example: a byte 44 of 6 gives bRegOK true, byVersion 6 (VersionLic "Professional")
            // and bRegReady false. A value of 2 gives bRegOK false and bRegReady true, and 0 gives
            // all three false.
            bRegOK = regBytes[44] > 2 && regBytes[44] < 100;
            byVersion = (byte)regBytes[44];
            bRegReady = regBytes[44] == 2;
            // Byte 27 is the high byte and byte 26 the low byte. For example, 4 and 9 give (4 <<
            // 8) + 9 = 1033. The entries are sbyte, so each is read as a value from -128 to 127.
            nLang = (regBytes[27] << 8) + regBytes[26];
            // Before a project is open objApp is null. OpenApp and SetInitApp then copy nLang into
            // the app object once it exists.
            if (objApp != null)
            {
                objApp.nUILangID = nLang;
            }
            objUIText.SetLanguageID(nLang);
        }
        /// <summary>
        /// Puts the process back to the unregistered state that findActivePages treats as
        /// restricted. nLang is left as it is.
        /// </summary>
        public static void resetY()
        {
            bRegOK = false;
            bRegReady = false;
            byVersion = 0;
        }

		/// <summary>
		/// Job code read by timer1_Tick, one of the TMFUNC_ constants. It starts at 255, which
		/// matches no case, so a tick before any scheduling does nothing. Only the latest code
		/// counts: scheduling twice before a tick runs only the second job.
		/// </summary>
		private byte byTmFunc=255;
		/// <summary>
		/// Re-entry guard for toggleDesignRun. Set under lock(this) and cleared by the
		/// TMFUNC_MODECHANGE tick (or by resumeRun), so a second F2 press during a switch is
		/// ignored.
		/// </summary>
		private bool bLoading=false;
		/// <summary>
		/// Set by ExitApp just before Close(), so OnClosing skips the kiosk and design-mode prompts
		/// it would otherwise show.
		/// </summary>
		private bool bUnconditionalClose=false;

		/// <summary>
		/// The logged-in user, or null when nobody is logged in. The permission methods treat null
		/// as having no rights, except where the app's security is None. CheckUserChange and
		/// CheckUserChangeByGroup reload it after account edits.
		/// </summary>
		private clsUser objUser=null;
		/// <summary>
		/// Project database. CloseApp closes it and sets it to null, and OpenApp creates a new one
		/// if needed, so callers between those points must allow for null.
		/// </summary>
		public clsPrjDB objPrj=new clsPrjDB();
		public clsPageRing objPageRing=new clsPageRing(180);
		
		/// <summary>
		/// Page IDs that restoreDesignPages reopens. It is grown one entry at a time by
		/// addToDesignPageArray and set to null after the restore.
		/// </summary>
		private int[] anDesignPages=null;

		/// <summary>
		/// Read from app property 18 in SetDesignMode when entering run mode. While true, each
		/// executed action is passed to objApp.LogAct with the triggering sender.
		/// </summary>
		private bool logActs=false;
		/// <summary>
		/// Nesting depth used only to indent trace lines. ExecuteTask raises it when a task starts
		/// and lowers it at the end, and both happen only while UseDebug is on.
		/// </summary>
		private int nCallLevel=0;

		public bool bChangingRunDesignState=false;
		/// <summary>
		/// True while SetDesignMode runs. ExecuteTask returns at once during that time, except that
		/// the run branch clears it just before FireStartEnd(true) so start-up actions can execute.
		/// </summary>
		protected bool bSettingMode=false;
		/// <summary>
		/// Assemblies found in the base directory. LoadAssemblies() replaces it with a fresh
		/// collection on each call; LoadTypes only triggers that when it is still null.
		/// </summary>
		protected clsAssemblies objLoadables=null;
		/// <summary>
		/// One clsTypes object per distinct runtime type, built by OnRegisterTypes. Every exported
		/// class of each loaded assembly is offered to each entry in LoadAssemblies(object).
		/// </summary>
		private clsTypes[] loadableTypes=null;

		public frmSplash objSplash=null;

		/// <summary>
		/// Once true, WndProc stops reacting to activation and hotkey messages, and
		/// CloseApp(object), shutdownApp and onHidePage stop scheduling timer jobs.
		/// </summary>
		private bool bClosing=false;

        /// <summary>
        /// When set and UseDebug is on, ExecuteTask writes each action ID to it with the current
        /// indentation.
        /// </summary>
        public TraceList objTrace = null;
        /// <summary>
        /// Polled by tmDeltaReceiver_Tick. SetDesignMode checks its parameters and schedule before
        /// enabling that timer.
        /// </summary>
        public clsDeltaReceiver objDeltaReceiver = new clsDeltaReceiver();
        /// <summary>
        /// While true, tmApplyDelta_Tick re-enables itself without asking, so the apply prompt
        /// waits until this flag is cleared.
        /// </summary>
        public bool bCannotApplyDelta = false;


        //for Kiosk mode
        private int nHotkeyF1 = 0;
		/// <summary>
		/// Hotkey IDs. StartEPApp sets nHotkeyF2 from the tick count, clamped to 800 through
		/// int.MaxValue - 60, and the others are fixed offsets from it (W = F2 - 1, F1 = F2 - 2,
		/// ESC = F2 - 3), so the IDs are distinct and positive. Example: a tick count of 500 gives
		/// F2 800, W 799, F1 798 and ESC 797.
		/// </summary>
		private int nHotkeyF2 = 0;

		/// <summary>
		/// Each flag records whether RegisterHotKey succeeded, so UnregisterHotKey is only called
		/// for keys that are registered and registration is retried only when missing.
		/// </summary>
		private bool bF2success=false;
		private bool bF1success=false;
        private int nCodeLen = 1;


		private int nHotkeyW=0;
		private bool bWsuccess=false;
		private int nHotkeyESC=0;
		private bool bHotkeyESC=false;

        /// <summary>
        /// Language indicator window shown at the top right in design mode. It is recreated when
        /// disposed and hidden while the main form is minimized.
        /// </summary>
        private frmLang langIndicator=null;

		private bool bReturnToDesign=false;
        public NotifyFramework OnDebug = null;
        /// <summary>
        /// Invoked with the finished task at the end of ExecuteTask.
        /// </summary>
        public NotifyFramework OnDebugTaskFinish = null;
        /// <summary>
        /// When set, findPerformer, LoadEventHandler and LoadConnectionString are answered by this
        /// library item instead of the project database. Only the app lookup (page 0, control 0) in
        /// findPerformer bypasses it.
        /// </summary>
        public LibItemData objLibItem = null;

        /// <summary>
        /// Tracks WM_ACTIVATEAPP. WM_HOTKEY messages are ignored while the application is inactive.
        /// </summary>
        private bool bActivated = true;

        /// <summary>
        /// Publishes instance methods into static clsAppGlobals slots, so pages and performers in
        /// other assemblies can call back without holding this form. SetupEPControlInterface and
        /// OpenApp wire further slots later. Because the slots are static, a second frmMain would
        /// replace this one's handlers.
        /// </summary>
        public frmMain()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            onMenuSwitchWindow += new EventHandler(onSwitchWindow);

            clsAppGlobals.LoadConnectionString = new fnLoadConnectionString(this.LoadConnectionString);
            clsAppGlobals.GetPageByID = new fnGetPageByID(this.OpenShowPage);
            clsAppGlobals.SetupScreenSaver = new fnBoolNotify(this.SetupScreenSaver);
            clsAppGlobals.ExitScreenSaver = new fnSimpleNotify(this.ExitScreenSaver);
            clsAppGlobals.ParsePerformerID = new fnFindPerformerID(this.ParsePerformerID);
            clsAppGlobals.hfnOpenPropertyWindow = new EventHandler(this.OpenProperties);
            clsAppGlobals.OnTranslate = new fnTranslate(this.OnTranslate);
            clsAppGlobals.OnSetDeltaSchedule = new CallFramework(this.OnScheduleDeltaUpdate);
            clsAppGlobals.OnCreateAction=new EventHandler(this.OnCreateAction);
            clsAppGlobals.OnAssignActions = new EventHandler(this.OnAssignActions);
            clsAppGlobals.OnAddPageMenus = new fnAddPageMenus(this.addPageMenus);
            clsAppGlobals.BeforeDeleteChild = new fnNotifyFramework(this.BeforeDeleteChild);
            clsAppGlobals.CreateMainMenu = new fnCreateMenu(this.createMainMenu);
            clsAppGlobals.OnHidePage = new NotifyFramework(this.onHidePage);
            clsAppGlobals.ShowDialogConnectionString = new fnShowDialogConnectionString(this.ShowDialogConnectionString);
            clsAppGlobals.WriteLog = new fnSingString(WinUtil.WriteLog);
            clsAppGlobals.SetKioskMode = new CallFramework(this.SetKioskMode);
            clsAppGlobals.OnPageShow = new NotifyFramework(this.OnPageShow);
            clsAppGlobals.CheckPagePermission = new NotifyFramework(this.hasPagePermission);
            clsAppGlobals.ShowMainDesignWindow = new NotifyFramework(this.showMainDesignWin);
            clsAppGlobals.OnSetHandler = new SelectHandler(this.OnSelectHandler);
            clsAppGlobals.onPerformerNameChange = new NotifyFramework(this.OnPerformerNameChange);
            clsAppGlobals.DoCopy = new EventHandler(this.mnuCopy);
            clsAppGlobals.DoPaste = new EventHandler(this.mnuPaste);
            clsAppGlobals.OnShowPageMap = new EventHandler(this.ShowPageMap);
            clsAppGlobals.OnGetWindowsStates = new fnGetWindowsStates(GetWindowsStates);
       
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// Besides the container's timers, this clears the static app, window-helper and
			// main-form references. A later instance therefore starts without them, and code that
			// still runs during teardown sees null.
			if(disposing)
			{
                if (components != null)
                {
                    components.Dispose();
                }
                if (objMainForm != null)
                {
                    objMainForm = null;
                }
                if (objWin != null)
                {
                    objWin = null;
                }
                if (objApp != null)
                {
                    objApp = null;
                }
			}
			base.Dispose( disposing );
		}
        #endregion fields and constructors

        #region methods

        /// <summary>
        /// Returns -1 when nobody is logged in; otherwise the user's own lookup decides.
        /// </summary>
        public int FindUserPrj()
		{
			if(objUser!=null)
				return objUser.FindUserPrj();
			else
				return -1;
		}
		public bool Loggedin()
		{
			return (objUser!=null);
		}
		
		public string LoggedinUsername()
		{
			if(objUser!=null)
				return objUser.AccName;
			else
				return "";
		}

		/// <summary>
		/// Has the NotifyInfo shape and is installed as clsAppGlobals.OnException in Main. The
		/// sender is ignored, sInfo goes to the log and sMsgUser is what the dialog shows.
		/// </summary>
		public static void LogError(System.Object sender, string sInfo, string sMsgUser)
		{
            logError(sInfo, sMsgUser, null);
		}

		public void OnPrjNameChange(int PrjID,string newName)
		{
		}
		public void ReloadPrj(int ParentID,clsPrj objPrj)
        {
        }
		public bool IsClosing
		{
			get
			{
				return bClosing;
			}
		}

		/// <summary>
		/// Schedules TMFUNC_CLOSE so the close runs from timer1_Tick about 10 ms later, after the
		/// calling action has returned. Nothing is scheduled once bClosing is set, and true is
		/// returned in every case.
		/// </summary>
		private bool CloseApp(object sender)
		{
			if(!bClosing)
			{
				byTmFunc=TMFUNC_CLOSE;
				timer1.Interval=10;
				timer1.Enabled=true;
			}
			return true;
		}	
		
		/// <summary>
		/// Same deferral as CloseApp(object), but with TMFUNC_SHUTDOWN, which calls ExitApp
		/// straight away with no kiosk prompt.
		/// </summary>
		private bool shutdownApp(object sender)
		{
			if(!bClosing)
			{
				byTmFunc=TMFUNC_SHUTDOWN;
				timer1.Interval=10;
				timer1.Enabled=true;
			}
			return true;
		}

		
		/// <summary>
		/// Builds one EPConnectionString per connection in the project. Returns null when there are
		/// no rows. The array grows by one copied slot per connection, so three connections give
		/// lengths 1, 2 and 3 in turn.
		/// </summary>
		public EPConnectionString[] GetDBConnections()
		{
			EPConnectionString[] v=null;
			int i;
			clsRec rs=objPrj.GetAllConnectionStrings();
			// The first Read positions the reader. After that, ReadConnectionString moves it: it
			// consumes every row of one connection and returns false once the reader is exhausted,
			// which ends the do-while after the last connection.
			if(rs.dr.Read())
			{
				bool bRead;
				do
				{
					EPConnectionString cnn=new EPConnectionString();
					bRead=ReadConnectionString(rs,cnn);
                    // In run mode each connection is also handed to
                    // RegDataSource.GetConnectionString before it is stored.
                    if (clsAppGlobals.RunMode)
                    {
                        RegDataSource dsReg = new RegDataSource(cnn);
                        dsReg.GetConnectionString();
                    }
					if(v==null)
					{
						i=0;
						v=new EPConnectionString[1];
					}
					else
					{
						i=v.Length;
						EPConnectionString[] v1=new EPConnectionString[i+1];
						for(int j=0;j<i;j++)
						{
							v1[j]=v[j];
						}
						v=v1;
					}
					v[i]=cnn;
				}while(bRead);
			}
			// The record set is closed whether or not any row was read.
			rs.Close();
			return v;
		}

        /// <summary>
        /// An action whose method ID is -100 refers to a stored task, which is loaded as a root
        /// task. Any other action is loaded by ID and wrapped in a one-action task, so both go
        /// through ExecuteTask with no debugger.
        /// </summary>
        public void ExecuteAction(clsAction act, Object sender, EPSTDEventArgs e, int nEventID)
        {
            if (act == null)
            {
                return;
            }
            clsTask task;
            if (act.nMethodID == -100)//-100==> task ID
            {
                task = objMainForm.objPrj.LoadRootTask(act.nID);
            }
            else
            {
                task = new clsTask();
                task.objActions=new clsAction[1];
                task.objActions[0] = objMainForm.objPrj.LoadAction(null, act.nID);
            }
            if (task != null)
            {
                ExecuteTask(task, sender, e, nEventID,null);
            }
        }
        /// <summary>
        /// Runs one task. task.Enabled (its condition) selects objActions as the IF branch or
        /// objActions2 as the ELSE branch. Each action then either recurses into a sub-task or has
        /// its target performer resolved, its parameters bound from the event, and its DO called.
        /// An exception from one action is reported and the next action runs; any other exception
        /// ends the task. The debugger argument is only passed on to nested calls.
        /// </summary>
        public void ExecuteTask(clsTask task, Object sender, EPSTDEventArgs e, int nEventID, ActionNotify debugger)
		{
            try
            {
                if (task == null)
                {
                    return;
                }
                // No action runs while SetDesignMode is switching, during shutdown, or in design
                // mode.
                if (bSettingMode)
                {
                    return;
                }
                if (bExiting)
                {
                    return;
                }
                if (!clsAppGlobals.RunMode)
                {
                    return;
                }
                int i;
                int j;
                int k;
                int l;
                clsAction[] actions = null;
                // A null e is replaced, so the event ID can be stored and parameter binding sees
                // zero event parameters.
                if (e == null)
                {
                    e = new EPSTDEventArgs();
                }
                e.EventID = nEventID;
                // The starting depth is kept so each restart pass of the loop indents at the same
                // level.
                int nLevel = nCallLevel;
                IPerformer oSubscriber;
                // Only a debugger registered when the task begins is told of its end.
                bool bSubscriber = (OnDebugTaskFinish != null);
                bool bRestartTask;
                // A task whose last action calls the task itself reruns through this loop instead
                // of recursing, so a self-repeating task does not grow the stack. task.Enabled is
                // read again on each pass, so a condition that turns false switches to the ELSE
                // list.
                do
                {
                    bRestartTask = false;
                    nCallLevel = nLevel;
                    if (objApp == null)
                    {
                        return;
                    }
                    // Example: a task with two IF actions and one ELSE action runs the two IF
                    // actions when Enabled is true and only the ELSE action otherwise. A null list
                    // runs nothing.
                    bool bConditionOK = task.Enabled;
                    if (bConditionOK)
                        actions = task.objActions;
                    else
                        actions = task.objActions2;

                    if (objApp.UseDebug)
                    {
                        string szLevel = "";
                        string eType = "NULL";
                        // One tab per nesting level, so a task called from within another task's
                        // action appears indented one tab deeper in the trace.
                        for (l = 0; l < nCallLevel; l++)
                        {
                            szLevel = szLevel + "\t";
                        }
                        oSubscriber = sender as IPerformer;
                        if (oSubscriber != null)
                        {
                            eType = oSubscriber.InstanceName;
                            // A known event name is appended after the instance name. An empty
                            // name falls back to the numeric event ID, and a null name adds
                            // nothing.
                            if (nEventID >= 0)
                            {
                                string ss = oSubscriber.getEventNameByID(nEventID);
                                if (ss != null)
                                {
                                    if (ss.Length > 0)
                                    {
                                        eType = eType + " - " + ss;
                                    }
                                    else
                                    {
                                        eType = eType + " - event: " + nEventID.ToString();
                                    }
                                }
                            }
                        }
                        else
                        {
                            eType = eType + " event: " + nEventID.ToString();
                        }
                        objApp.WriteTrace(szLevel + "Task begin: " + task.sTaskName + " fired by: " + eType);
                        if (bConditionOK)
                        {
                            if (actions == null)
                            {
                                objApp.WriteTrace(szLevel + "\tRun IF - Action count=0");
                            }
                            else
                            {
                                objApp.WriteTrace(szLevel + "\tRun IF - Action count=" + actions.Length.ToString());
                            }
                        }
                        else
                        {
                            if (actions == null)
                            {
                                objApp.WriteTrace(szLevel + "\tRun ELSE - Action count=0");
                            }
                            else
                            {
                                objApp.WriteTrace(szLevel + "\tRun ELSE - Action count=" + actions.Length.ToString());
                            }
                        }
                        BoolValue CT = task.GetController();
                        if (CT != null)
                        {
                            objApp.WriteTraceNoTime(szLevel + "\tTask Condition:" + CT.DebugInfo());
                        }
                        // Deeper calls made from inside this task's actions indent one level
                        // further; the matching decrement is after the restart loop.
                        nCallLevel++;
                    }
                    if (actions != null)
                    {
                        for (i = 0; i < actions.Length; i++)
                        {
                            // An action with method ID -100 stands for a nested task, as for
                            // ExecuteAction; one with a null objTask is skipped.
                            if (actions[i].nMethodID == -100)
                            {
                                if (actions[i].objTask != null)
                                {
                                    // Only a self-reference in the last position becomes a
                                    // restart. The same task referenced earlier in the list
                                    // recurses normally and then the remaining actions continue.
                                    if ((i == (actions.Length - 1)) && (actions[i].objTask.nTaskID == task.nTaskID))
                                    {
                                        bRestartTask = true;
                                        break;
                                    }
                                    ExecuteTask(actions[i].objTask, sender, e, nEventID, debugger);
                                }
                            }
                            else
                            {
                                // Stops the remaining actions once a previous action has started
                                // shutdown.
                                if (bExiting)
                                {
                                    break;
                                }
                                bool bDataOK = true;
                                //we do not want to change the original values
                                clsAction act = (clsAction)actions[i].Clone();
                                // Enabled evaluates the action's own condition. A disabled action
                                // is never sent to a performer; with debugging on, it is only
                                // traced in the else branch below.
                                if (act.Enabled)
                                {
                                    if (objApp != null && objApp.UseDebug)
                                    {
                                        BoolValue CT = act.GetController();
                                        if (CT != null)
                                        {
                                            string szLevel2 = "\t";
                                            for (l = 1; l < nCallLevel; l++)
                                            {
                                                szLevel2 = szLevel2 + "\t";
                                            }
                                            objApp.WriteTraceNoTime(szLevel2 + "Action Condition:" + CT.DebugInfo());
                                        }
                                        if (objTrace != null)
                                        {
                                            string szLevel2 = "\t";
                                            for (l = 1; l < nCallLevel; l++)
                                            {
                                                szLevel2 = szLevel2 + "\t";
                                            }
                                            objTrace.WriteLog(act.nID, szLevel2);
                                        }

                                    }
                                    bool bCreate = true;
                                    bool bAdd = true;
                                    // Decides whether findPerformer may load the target page when
                                    // it is not open. This applies to actions aimed at a page
                                    // itself (page -1, or a positive page with performer 0).
                                    // bCreate false forbids loading; bAdd is passed as
                                    // findPerformer's bShow, so method 21 loads the page without
                                    // showing it.
                                    if (act.nPageID == -1 || (act.nPageID > 0 && act.nPerformerID == 0))
                                    {
                                        if ((act.nMethodID == 0) || (act.nMethodID == 18))
                                        {
                                            //CloseProject, LoadProject,CloseApp ==> do not autoload
                                            bCreate = false;
                                        }
                                        else if (act.nMethodID == 21)
                                        {
                                            bAdd = false;
                                        }
                                        else if (act.nMethodID == 1)
                                        {
                                            //ShowForm, if Anchor then do not autoload
                                            clsPerformerProp performerProp = act.methodParams[0].getValue() as clsPerformerProp;
                                            // For method 1 the first parameter is read as a
                                            // performer property. When it is property 5 and the
                                            // second parameter converts to false, the page is not
                                            // loaded.
                                            if (performerProp != null)
                                            {
                                                if ((performerProp.PropertyID == 5) && (!clsProperty.ToBool(act.methodParams[1].getCoreValue())))
                                                {
                                                    bCreate = false;
                                                }
                                            }
                                        }
                                    }
                                    // A null result (page not found, not loaded, or control
                                    // missing) skips the action silently.
                                    IPerformer Act = findPerformer(act.nPageID, act.nPerformerID, bCreate, bAdd);
                                    if (Act != null)
                                    {
                                        // Logs the original action's name, not the clone's.
                                        if (logActs)
                                        {
                                            objApp.LogAct(sender, Act, actions[i].sName);
                                        }
                                        // Binds parameters on the clone. An event-data parameter
                                        // holds an index into the event's parameters: with index 1
                                        // and an event carrying 3 parameters, parameter 1's core
                                        // value is copied in, while an out-of-range index leaves
                                        // the parameter unchanged. A performer-property parameter
                                        // must report its data ready; the first one that does not
                                        // ends binding and suppresses the DO call.
                                        if (act.methodParams != null)
                                        {
                                            for (j = 0; j < act.methodParams.Length; j++)
                                            {
                                                clsPropEventData pp = act.methodParams[j] as clsPropEventData;
                                                if (pp != null)
                                                {
                                                    k = pp.ToInt32();
                                                    if ((k >= 0) && (k < e.getParameterCount()))
                                                    {
                                                        try
                                                        {
                                                            act.methodParams[j].setTypeAndValue(e.getParameterByIndex(k).getCoreValue());
                                                        }
                                                        catch (Exception x)
                                                        {
                                                            clsAppGlobals.NotifyException(this, x);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    clsPropPerformerProp ppp = act.methodParams[j] as clsPropPerformerProp;
                                                    if (ppp != null)
                                                    {
                                                        // bDataOK false also suppresses the DO call below
                                                        // and shows as "Data not ready" in the trace.
                                                        bDataOK = ppp.DataReady();
                                                        if (!bDataOK)
                                                        {
                                                            break;
                                                        }
                                                        Control ppctrl = ppp.Owner as Control;
                                                        if (ppctrl != null)
                                                        {
                                                            // When the property's owner sits inside a group, the
                                                            // property is re-pointed to the matching control of
                                                            // the group instance that raised the event (same
                                                            // GroupID, different ID). If the sender is not in
                                                            // that group, the group's CurrentItem instance is
                                                            // used instead; the match is by control ID through
                                                            // FindControlInGroup.
                                                            IEPUIDesigner actGroupOwner = ppp.Owner.GroupOwner;
                                                            if (actGroupOwner != null)
                                                            {
                                                                bool bMatch = false;
                                                                oSubscriber = sender as IPerformer;
                                                                if (oSubscriber != null)
                                                                {
                                                                    IEPUIDesigner subscriber = oSubscriber.GroupOwner;
                                                                    if (subscriber != null && subscriber.GroupID == actGroupOwner.GroupID)
                                                                    {
                                                                        bMatch = true;
                                                                        if (((Iepid)subscriber).ID != ((Iepid)actGroupOwner).ID)
                                                                        {
                                                                            IPerformer item = FindControlInGroup(subscriber, ((Iepid)ppp.Owner).ID);
                                                                            if (item != null)
                                                                            {
                                                                                ppp.ForceOwner(item);
                                                                            }
                                                                        }
                                                                    }

                                                                }
                                                                if (!bMatch)
                                                                {
                                                                    IEPUIDesigner ic = actGroupOwner.CurrentItem;
                                                                    if (ic != null)
                                                                    {
                                                                        if (((Iepid)ic).ID != ((Iepid)actGroupOwner).ID)
                                                                        {
                                                                            IPerformer item = FindControlInGroup(ic, ((Iepid)ppp.Owner).ID);
                                                                            if (item != null)
                                                                            {
                                                                                ppp.ForceOwner(item);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Per-action guard: an exception from tracing or DO is
                                        // reported and the loop goes on with the next action.
                                        try
                                        {
                                            if (objApp != null && objApp.UseDebug)
                                            {
                                                StringBuilder szLevel2 = new StringBuilder("\t");
                                                for (l = 1; l < nCallLevel; l++)
                                                {
                                                    szLevel2.Append("\t");
                                                }
                                                objApp.WriteTrace(szLevel2 + "Action " + (i + 1).ToString() + ": " + act.sName);
                                                clsMethod m = act.Method;
                                                objApp.WriteTraceNoTime(szLevel2 + "  " + Act.InstanceName + "." + m.MethodName);
                                                if (!act.Enabled)
                                                    objApp.WriteTraceNoTime(szLevel2 + "Disabled");
                                                if (!bDataOK)
                                                    objApp.WriteTraceNoTime(szLevel2 + "Data not ready");
                                                if (act.methodParams != null)
                                                {
                                                    // Traces one line per parameter the method declares.
                                                    // "NULL]" means the action supplies fewer parameters
                                                    // than the method has, and "null]" means the slot
                                                    // exists but is empty.
                                                    for (j = 0; j < m.ParamCount; j++)
                                                    {
                                                        string sParams = szLevel2 + "  p" + j.ToString() + ":[";
                                                        if (j < act.methodParams.Length)
                                                        {
                                                            clsProperty pm = act.methodParams[j];
                                                            if (pm != null)
                                                            {
                                                                sParams += pm.ToDispString() + "]=";
                                                                object pv = act.GetParameterValue(j);
                                                                if (pv != null)
                                                                {
                                                                    sParams += pv.ToString();
                                                                }
                                                                else
                                                                {
                                                                    sParams += "null\r\n";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                sParams += "null]\r\n";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            sParams += "NULL]\r\n";
                                                        }
                                                        objApp.WriteTraceNoTime(sParams);
                                                    }
                                                }
                                            }
                                            // The target itself is retargeted the same way. When
                                            // it belongs to a group with a positive GroupID and
                                            // the sender belongs to a different instance of the
                                            // same group, the matching control in the sender's
                                            // instance receives the call; if none matches, the
                                            // original target is kept.
                                            if (bDataOK)
                                            {
                                                IEPUIDesigner actGroupOwner = Act.GroupOwner;
                                                if (actGroupOwner != null)
                                                {
                                                    if (actGroupOwner.GroupID > 0)
                                                    {
                                                        oSubscriber = sender as IPerformer;
                                                        if (oSubscriber != null)
                                                        {
                                                            IEPUIDesigner subscriber = oSubscriber.GroupOwner;
                                                            if (subscriber != null)
                                                            {
                                                                if (actGroupOwner.GroupID == subscriber.GroupID)
                                                                {
                                                                    IPerformer pActGroup = actGroupOwner as IPerformer;
                                                                    IPerformer pSubscriberGroup = subscriber as IPerformer;
                                                                    if (pActGroup != null && pSubscriberGroup != null)
                                                                    {
                                                                        if (((Iepid)pActGroup).ID != ((Iepid)pSubscriberGroup).ID)
                                                                        {
                                                                            oSubscriber = FindControlInGroup(subscriber, ((Iepid)Act).ID);
                                                                            if (oSubscriber != null)
                                                                            {
                                                                                Act = oSubscriber;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // An action on the app (page 0, performer 0) with
                                                // method 23 ends this pass without calling DO;
                                                // bRestartTask stays false, so the task ends there.
                                                if (act.nPageID == 0 && act.nPerformerID == 0 && act.nMethodID == 23)
                                                {
                                                    break;
                                                }
                                                // DO may itself fire events that run other tasks,
                                                // which re-enter ExecuteTask with a deeper
                                                // nCallLevel.
                                                Act.DO(act, sender, e);
                                                if (bExiting)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        catch (Exception x)
                                        {
                                            clsAppGlobals.NotifyException(this, x);
                                        }
                                    }
                                }
                                else if (objApp != null && objApp.UseDebug)
                                {
                                    string szLevel2 = "\t";
                                    for (l = 1; l < nCallLevel; l++)
                                    {
                                        szLevel2 = szLevel2 + "\t";
                                    }
                                    objApp.WriteTrace(szLevel2 + "Action " + (i + 1).ToString() + ": " + act.sName);
                                    clsMethod m = act.Method;
                                    objApp.WriteTraceNoTime(szLevel2 + "  method:" + m.MethodName);
                                    objApp.WriteTraceNoTime(szLevel2 + "Disabled");
                                    BoolValue CT = act.GetController();
                                    if (CT != null)
                                    {
                                        objApp.WriteTraceNoTime(szLevel2 + "Condition:" + CT.DebugInfo());
                                    }
                                    if (objTrace != null)
                                    {
                                        objTrace.WriteLog(act.nID, szLevel2);
                                    }
                                    if (act.methodParams != null)
                                    {
                                        for (j = 0; j < m.ParamCount; j++)
                                        {
                                            string sParams = szLevel2 + "  p" + j.ToString() + ":[";
                                            bool bMethd = false;
                                            if (act.methodParams != null)
                                            {
                                                if (j < act.methodParams.Length)
                                                {
                                                    bMethd = true;
                                                }
                                            }
                                            if (bMethd)
                                            {
                                                clsProperty pm = act.methodParams[j];
                                                if (pm != null)
                                                {
                                                    sParams += pm.ToDispString() + "]=";
                                                    object pv = act.GetParameterValue(j);
                                                    if (pv != null)
                                                        sParams += pv.ToString();
                                                    else
                                                        sParams += "null\r\n";
                                                }
                                                else
                                                {
                                                    sParams += "null]\r\n";
                                                }
                                            }
                                            else
                                            {
                                                sParams += "NULL]\r\n";
                                            }
                                            objApp.WriteTraceNoTime(sParams);
                                        }
                                    }
                                }
                            }
                        }
                    }
                } while (bRestartTask);
                // After the last pass. objApp can become null during the task (CloseApp), and then
                // neither the debugger nor the trace is notified.
                if (objApp != null)
                {
                    if (OnDebugTaskFinish != null)
                    {
                        if (bSubscriber)
                        {
                            OnDebugTaskFinish(task);
                        }
                    }
                    if (objApp.UseDebug)
                    {
                        // Undoes the increment made when the task began, so the end line aligns
                        // with the begin line.
                        nCallLevel--;
                        string szLevel = "";
                        for (l = 0; l < nCallLevel; l++)
                        {
                            szLevel = szLevel + "\t";
                        }
                        objApp.WriteTrace(szLevel + "Task end: " + task.sTaskName);
                    }
                }
            }
            catch (Exception ex)
            {
                clsAppGlobals.NotifyException(this, ex);
            }
        }
        /// <summary>
        /// Linear search of the direct SubItems only, comparing Iepid IDs. Returns null when
        /// SubItems is null or nothing matches.
        /// </summary>
        public IPerformer FindControlInGroup(IEPUIDesigner ctrl, int ctrlID)
        {
            IPerformer ip;
            Control[] ss = ctrl.SubItems;
            if (ss != null)
            {
                for (int i = 0; i < ss.Length; i++)
                {
                    ip = ss[i] as IPerformer;
                    if (ip != null)
                    {
                        if (((Iepid)ip).ID == ctrlID)
                        {
                            return ip;
                        }
                    }
                }
            }
            return null;
        }

        #endregion methods

        #region designer

        public void AddPerformers(Object sender, EventArgs e)
		{
		}
        public void AddLanguage(Object sender, EventArgs e)
		{
		}
		public void showTasks(object sender, EventArgs e)
		{
		}
		public void ShowPageMap(object sender, EventArgs e)
		{
		}
		public void showMap(object sender, EventArgs e)
		{
		}
		public void showUserList(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// Creates the timers on the components container, so Dispose releases them, and sets the
        /// window borderless, maximized and almost client-less. timer1 keeps the default 100 ms
        /// interval until a scheduler sets one; ScheduleRestart, ScheduleFailureShutdown and
        /// OnClosing reuse whatever interval was set last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.tmAds = new System.Windows.Forms.Timer(this.components);
            this.tmDeltaReceiver = new System.Windows.Forms.Timer(this.components);
            this.tmApplyDelta = new System.Windows.Forms.Timer(this.components);
            this.tmKiosk = new System.Windows.Forms.Timer(this.components);
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // tmAds
            // 
            this.tmAds.Interval = 6000;
            this.tmAds.Tick += new System.EventHandler(this.tmAds_Tick);
            // 
            // tmDeltaReceiver
            // 
            this.tmDeltaReceiver.Interval = 60000;
            this.tmDeltaReceiver.Tick += new System.EventHandler(this.tmDeltaReceiver_Tick);
            // 
            // tmApplyDelta
            // 
            this.tmApplyDelta.Interval = 1000;
            this.tmApplyDelta.Tick += new System.EventHandler(this.tmApplyDelta_Tick);
            // 
            // tmKiosk
            // 
            this.tmKiosk.Interval = 3000;
            this.tmKiosk.Tick += new System.EventHandler(this.tmKiosk_Tick);
            // 
            // frmMain
            // 
            this.AllowDrop = true;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.CadetBlue;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(31, 18);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.Text = "Limnor";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;

        }
        #endregion designer

        /// <summary>
        /// Same as OpenShowPage(nPageID, true).
        /// </summary>
        public EPForm OpenShowPage(int nPageID)
        {
            return OpenShowPage(nPageID, true);
        }
		/// <summary>
		/// Returns null before the start event has fired, during shutdown, or without a project,
		/// and returns the current page for ID -1. A freshly loaded page is first shown at Left =
		/// -Width, off the left edge, with Application.DoEvents so it finishes creating. It is then
		/// sized and placed, or hidden when it should not be visible. In run mode a page that fails
		/// the permission check is closed and null is returned.
		/// </summary>
		public EPForm OpenShowPage(int nPageID, bool bShow)
		{
            if (!clsAppGlobals.bOnStartedFired)
            {
                //onStart event has not fired
                return null;
            }
            if (bExiting)
            {
                return null;
            }
            if (objPrj == null)
            {
                return null;
            }
            if (nPageID == -1)
            {
                return objPageRing.GetCurPage();
            }
            enumLoadPageSource ls;

            EPForm frm = objPrj.LoadPage(nPageID, out ls);
            if (frm != null)
			{
				// Only a page loaded just now goes through the setup below. A page that was
				// already loaded is just shown again through ShowNonModule when bShow is set.
				if(ls==enumLoadPageSource.NewLoading)
				{
					bool bDirty=frm.bDirty;
					// Page property 5 decides whether the page stays visible right after loading.
					bool bOnLoad=clsProperty.ToBool(((IProperties)frm).GetDescObject(5).objProperty.getCoreValue());

					bool bPageOK=true;
                    if (clsAppGlobals.RunMode)
                    {
                        bPageOK = this.HasPagePermission(frm);
                    }

					frm.bLoaded=false;//avoid firing resize event
                    frm.Left = -frm.Width;
                    frm.Show();
					Application.DoEvents();
					if(bPageOK)
					{
						if(bShow)
						{
							if(bOnLoad)
							{
                                frm.ClientSize = new Size(frm.nWidth, frm.nHeight);
                                // In run mode even a visible page stays left of the screen at this
                                // point, at its stored top; OnBeforeShow and StartOnShow run after
                                // setup.
                                if (clsAppGlobals.RunMode)
                                {
                                    frm.Location = new Point(-frm.Width, frm.nTop);
                                }
                                else
                                {
                                    frm.Location = new Point(frm.nLeft, frm.nTop);
                                }
                                for (int i = 0; i < frm.Controls.Count; i++)
                                {
                                    EPForm.setControlSize(frm.Controls[i]);
                                }
							}
						}
					}
					// A page that is hidden but permitted still receives its stored size, position
					// and control sizes, so a later show uses them. A page that failed the
					// permission check is left as it is before being closed.
					if( (!bOnLoad) || (!bShow) || (!bPageOK))	
					{
						frm.Hide();
						if(bPageOK)
						{
							frm.ClientSize = new Size(frm.nWidth, frm.nHeight);
							frm.Location = new Point(frm.nLeft, frm.nTop);
                            for (int i = 0; i < frm.Controls.Count; i++)
                            {
                                EPForm.setControlSize(frm.Controls[i]);
                            }
						}
					}
					else
						frm.BringToFront();
					frm.bLoaded=true;
					frm.OnDeserialize2();
					frm.SetRansColor();
					frm.Changed=false;

                    if (clsAppGlobals.RunMode)
                    {
                        if (!bPageOK)
                        {
                            frm.Close();
                            return null;
                        }
                        else
                        {
                            frm.OnBeforeShow();
                            frm.StartOnShow();
                        }
                    }
				}
				else if(bShow)
				{
                    clsAppGlobals.ShowNonModule(frm);
				}
			}
			return frm;
		}
        /// <summary>
        /// Has an effect only for kiosk apps in run mode: it enters the kiosk state and starts
        /// tmKiosk, which closes Task Manager windows on each tick.
        /// </summary>
        public void SetKioskMode(object sender, EventArgs e)
        {
            if (clsAppGlobals.RunMode && objApp.AppType == enumAppTypes.Kiosk)
            {
                WinUtil.Enterkiosk();
                tmKiosk.Enabled = true;
            }
        }
        public void OnTranslate(clsUIMenuitem menuItem)
        {
        }
        public bool OnPageMove(object sender)
        {
            return true;
        }
        //permissions
        public int PrjPermissionCount
        {
            get
            {
                if (objUser != null)
                {
                    if (objUser.prjPermissions != null)
                    {
                        return objUser.prjPermissions.Length;
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// Bit 0x1 of AccRights is the admin flag throughout this class. This needs a logged-in
        /// user and i below PrjPermissionCount.
        /// </summary>
        public bool HasAdminPrjPermission(int i)
        {
            return (objUser.prjPermissions[i].permissions.AccRights & 0x1) != 0;
        }
        public int PrjPermissionPrjID(int i)
        {
            return objUser.prjPermissions[i].prjID;
        }
		public int FindOnePrjIDAsAdmin()
		{
			if(objUser!=null)
				return objUser.isAdmin();
			return -1;
		}
		public bool SameUser(int AccID)
		{
			if((objUser!=null) && (objUser.AccID==AccID))
				return true;
			return false;
		}
		/// <summary>
		/// Reloads the logged-in user when the edited account is that user, so permission checks
		/// use the new rights; edits to other accounts are ignored.
		/// </summary>
		public void CheckUserChange(int AccID)
		{
			if((objUser!=null) && (objUser.AccID==AccID))
			{
				objUser=objPrj.ReadUser(AccID, true);
			}
		}
		public void CheckUserChangeByGroup(int GroupID)
		{
			if((objUser!=null) && (objUser.GroupID==GroupID))
			{
				objUser=objPrj.ReadUser(objUser.AccID, true);
			}
		}
		/// <summary>
		/// Always false when nobody is logged in; otherwise objPrj.coverAllPrjs decides for the
		/// given account and group.
		/// </summary>
		public bool IsUserAdmin(int AccID,int GroupID)
		{
			bool bOk=false;
			if(objUser!=null)
			{
				bOk=objPrj.coverAllPrjs(AccID,GroupID);
			}
			return bOk;
		}
		public bool IsAppAdmin()
		{
			bool bOk=false;
			if(objUser!=null)
			{
				if((objUser.permissions.AccRights & 0x1) != 0)
				{
					bOk=true;
				}
			}
			return bOk;
		}
		public bool isPrjDesiner(int prjID)
		{
			if(objUser!=null)
				return objUser.isPrjDesiner(prjID);
			else
				return false;
		}
		/// <summary>
		/// True for an app-level admin (bit 0x1 on the user), or for a user with the admin bit on
		/// prjID itself or on a project of which prjID is a child. Example: admin rights on project
		/// 3, where 7 is a child of 3, make IsPrjAdmin(7) true. With login true and nobody logged
		/// in, a login prompt is shown first.
		/// </summary>
		public bool IsPrjAdmin(int prjID, bool login)
		{
			bool bOk=false;
			if(objUser==null)
			{
				if(login)
                    objUser = objPrj.login("A project administrator is needed to carry out the operation.", null);
			}
			if(objUser!=null)
			{
				if((objUser.permissions.AccRights & 0x1) != 0)
				{
					bOk=true;
				}
				else
				{
					if(objUser.prjPermissions!=null)
					{
						for(int i=0;i<objUser.prjPermissions.Length;i++)
						{
							if((objUser.prjPermissions[i].permissions.AccRights & 0x1) != 0)
							{
								if(objUser.prjPermissions[i].prjID==prjID)
								{
									//current user is the designer of the given project
									bOk=true;
									break;
								}
								else if(objPrj.IsChild(objUser.prjPermissions[i].prjID,prjID))//this prj is the parent of the given prj
								{
									bOk=true;
									break;
								}
							}
						}
					}
				}
			}
			return bOk;
		}
		/// <summary>
		/// When the app's security is None, every request is allowed even without a logged-in user;
		/// otherwise a user is required.
		/// </summary>
		public bool hasPermissions(int PrjID, int pageTemplateID,enumPermission permission)
		{
			if(objApp.security==enumSecurityTypes.None)
			{
				//everyone can do anything
				return true;
			}
			bool bOk=false;
			if(objUser!=null)
			{
				bOk=objUser.hasPermissions(PrjID,pageTemplateID,permission);
			}
			return bOk;
		}
		/// <summary>
		/// A positive PrjID asks for project-level admin rights through IsPrjAdmin; any other value
		/// asks for app-level admin rights. lock(this) serializes the check and the login prompt
		/// across threads, so two callers cannot both prompt.
		/// </summary>
		public bool HasAdminPermission(int PrjID, bool login, Form dlgOwner)
		{
			if(objApp.security==enumSecurityTypes.None)
			{
				//everyone can do anything
				return true;
			}
			bool bOk=false;
			if(PrjID>0)
			{
				//a project admin
				bOk=IsPrjAdmin(PrjID,login);
			}
			else
			{
				lock(this)
				{
					if(objUser==null)
					{
						if(login)
							objUser=objPrj.login("An administrator is needed to carry out the operation",dlgOwner);
					}
					if(objUser!=null)
					{
						bOk=((objUser.permissions.AccRights & 0x1) !=0);
					}
				}
			}
			return bOk;
		}
		public bool HasAppPermission()
		{
			if(objApp.security==enumSecurityTypes.None)
			{
				//everyone can do anything
				return true;
			}
			if(objUser!=null)
				return objUser.CanDoConfig();
			return false;
		}
        /// <summary>
        /// Registered as clsAppGlobals.CheckPagePermission. Senders that are not pages are allowed.
        /// </summary>
        public bool hasPagePermission(object sender)
        {
            EPForm page=sender as EPForm;
            if (page == null)
                return true;
            return HasPagePermission(page);
        }
        /// <summary>
        /// Maps the page's security to the permission required. None and unknown values are
        /// allowed. Designer pages are allowed in run mode and need Designer rights in design mode.
        /// Viewer pages need Viewer rights in run mode and Designer rights in design mode. In run
        /// mode with nobody logged in, a login prompt (message 31) is shown first; in design mode a
        /// missing user means false.
        /// </summary>
        public bool HasPagePermission(EPForm page)
        {
            bool bOk = false;
            enumPermission permission=enumPermission.Admin;
            if (page.security == enumSecurityTypes.None)
            {
                return true;
            }
            else if (page.security == enumSecurityTypes.Designer)
            {
                if (clsAppGlobals.RunMode)
                {
                    return true;
                }
                permission = enumPermission.Designer;
            }
            else if (page.security == enumSecurityTypes.Viewer)
            {
                if (clsAppGlobals.RunMode)
                {
                    permission = enumPermission.Viewer;
                }
                else
                {
                    permission = enumPermission.Designer;
                }
            }
            else
            {
                return true;
            }
            if (objUser == null && clsAppGlobals.RunMode)
            {
                string msg = objUIText.GetText(clsUIep.objMainMsg, (ushort)31);
                objUser = objPrj.login(msg, null);
            }
            if (objUser != null)
            {
                bOk = objUser.hasPermissions(page.PrjID, page.ID, permission);
            }
            return bOk;
        }
        /// <summary>
        /// In design mode only, each page is passed through clsAppGlobals.CheckPagePermission,
        /// which is hasPagePermission unless replaced.
        /// </summary>
        private void onRsetPagePropReadOnlyBySec(EPForm page)
        {
            if (!clsAppGlobals.RunMode)
            {
                clsAppGlobals.CheckPagePermission(page);
            }
        }
		/// <summary>
		/// Called after logging on or off, so the app and every open page re-apply property
		/// read-only states for the current user.
		/// </summary>
		public void RetPropertyReadOnlyBySecurity()
		{
			objApp.RetPropertyReadOnlyBySecurity();
            objPageRing.ActOnAllPages(new fnPageWork(this.onRsetPagePropReadOnlyBySec));
		}
		private static string VersionLic
		{
			get
			{
				switch(byVersion)
				{
					case 3:
						//standard
						return v1;
					case 6:
						//professional
						return v2;
					case 8:
						//kiosk
						return v3;
					case 9:
						//web
						return v4;
					case 18:
						//enterprise
						return v5;
					default:
						return v0;
				}
			}
		}
		/// <summary>
		/// Clears the ring and reopens the saved page IDs from last to first, so the page saved
		/// first is opened, and brought forward, last. Pages that fail to open or are already
		/// disposed are skipped, and the list is set to null so a second call does nothing.
		/// </summary>
		public void restoreDesignPages()
		{
            objPageRing.ClearPages();
            if (anDesignPages != null)
            {
                lock (anDesignPages)
                {
                    for (int i = anDesignPages.Length - 1; i >= 0; i--)
                    {
                        EPForm page = OpenShowPage(anDesignPages[i]);
                        if (page != null)
                        {
                            if (!page.IsDisposed)
                            {
                                page.bOpenForDesign = true;
                                clsAppGlobals.ShowNonModule(page);
                            }
                        }
                    }
                    anDesignPages = null;
                }
            }
		}
		public void restoreDesignItems(clsPrjDB prj)
		{
			if(findActivePage())
			{
				prj.RemoveOriginalAppFlag();
			}
		}
		public void restoreDesignActions(clsPrjDB prj)
		{
			if(objPrj.IsOriginalApp())
			{
				prj.CreateBasePrj0(objWin);
			}
		}
		/// <summary>
		/// Returns true when the current registration does not cover what the app uses.
		/// SetDesignMode then enables the advertisement timer. In run-only mode both
		/// findAppActivePages and findActivePages must report true. When the result is false and
		/// the project database is newer than 1.1, per-component licence records are also checked,
		/// and declining the licence dialog turns the result to true.
		/// </summary>
		private bool findActivePage()
		{
            bool b1;
            if (clsAppGlobals.bRunOnly)
            {
                if (findAppActivePages())
                {
                    b1 = findActivePages();
                }
                else
                {
                    b1 = false;
                }
            }
            else
			    b1 = findActivePages();
			if((!b1) && (objPrj.GetDBVersion()>1.1))
			{
				ObjectRec[] objs=objPrj.GetObjectRecs();
				if(objs != null)
				{
					int i;
					int j=objs.Length;
					// A single null record counts as restricted at once.
					if((j==1)&& (objs[0]==null))
					{
						return true;
					}
					// Removes in place every record with status ValueOK whose data checks out, by
					// shifting the later records left. j holds the live count and i steps back, so
					// the shifted record is examined too. Example: A, B, C where B passes become
					// A, C with j = 2. ValueOK records that fail the check get their data reset to
					// 0 and stay.
					for(i=0;i<j;i++)
					{
						if(objs[i].RegStatus==enumLicRegStatus.ValueOK)
						{
							int k;
							ObjectRec obj=objs[i];
                            if (obj.CheckRecData(out k))
							{
								for(int m=i+1;m<j;m++)
								{
									objs[m-1]=objs[m];
								}
								j--;
								i--;
							}
							else
							{
                                objs[i].SetData(0);
							}
						}
					}
					if(j>0)
					{
						for(i=0;i<j;i++)
						{
							if(objs[i].CheckTime())
							{
								SaveObjRec(objs[i]);
							}
						}
                        dlgLic3 dlgl3 = new dlgLic3();
						dlgl3.LoadData(objs,j);
                        if (clsAppGlobals.ShowModule(dlgl3, null) != DialogResult.OK)
						b1=true;
					}
				}
			}
			return b1;
		}
		/// <summary>
		/// The project file may be read-only. The flag is cleared for the write and set again
		/// afterwards; a file that was not read-only is left as it was.
		/// </summary>
		public void SaveObjRec(ObjectRec obj)
		{
			FileInfo fInfo=new FileInfo(sPrjFile);
			bool bIsReadOnly = ((fInfo.Attributes & FileAttributes.ReadOnly) != 0);
			if(bIsReadOnly)
				fInfo.Attributes=FileAttributes.Normal;
            objPrj.SetAppData2(obj.Data, obj.OwnerID, obj.AppID);
			if(bIsReadOnly)
				fInfo.Attributes=FileAttributes.ReadOnly;
		}
		/// <summary>
		/// Applies the thresholds of findActivePages (3, 6, 8, 18) to the byte value returned by
		/// objPrj.ActionCount(). The cast keeps only the low 8 bits, so 258 becomes 2. Values below
		/// 3 are restricted, below 6 restricted when a database is used, and kiosk apps are
		/// restricted unless the value is 8 or 18.
		/// </summary>
		private bool findAppActivePages()
		{
            byte actionList = (byte)objPrj.ActionCount();

            if (actionList < 3)
                return true;
			if(actionList<6)
			{
                if (objConfig.bUseDatabase)
                {
                    return true;
                }
			}
            if (actionList != 8)
            {
                if (actionList != 18)
                {
                    if (objApp.AppType == enumAppTypes.Kiosk)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
		/// <summary>
		/// True (restricted) when not registered, when an edition below 6 uses a database, or when
		/// a kiosk app runs under an edition other than 8 or 18. Example: byVersion 6 with no
		/// database and a non-kiosk app gives false; byVersion 3 with a database gives true.
		/// </summary>
		private bool findActivePages()
		{
			if(!bRegOK)
			{
				return true;
			}
			if(byVersion<6 && objConfig.bUseDatabase)
			{
				return true;
			}
			if(byVersion!=8 && byVersion!=18 && objApp.AppType==enumAppTypes.Kiosk)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Writes into byte 44, the slot resetX reads: byVersion for the original app and 102
		/// otherwise. The array must hold at least 45 bytes.
		/// </summary>
		public void ActionCount(ref byte[] actionList)
		{
			if(objPrj.IsOriginalApp())
			{
				actionList[44]=byVersion;
			}
			else
			{
				actionList[44]=102;
			}
		}
		/// <summary>
		/// Keeps only the records whose status is not ValueOK, compacting them the same way as
		/// findActivePage, and shows them in dlgUnregLics. Returns the dialog's nRet, or 0 when
		/// there are none. In run mode, when the dialog returns fewer than were listed, frmAds.nMax
		/// is set to 1 and tmAds starts. Example: 3 listed and nRet 1 starts the timer, which then
		/// exits or switches mode on its next acting tick.
		/// </summary>
		public int ShowUnreg()
		{
			int n=0;
			if(objPrj.GetDBVersion()>1.1)
			{
				ObjectRec[] objs2=objPrj.GetObjectRecs();
				if(objs2 != null)
				{
					int j;
					n=objs2.Length;
					for(int i=0;i<n;i++)
					{
						if(objs2[i].RegStatus != enumLicRegStatus.ValueOK)
						{
							for(j=i+1;j<n;j++)
							{
								objs2[j-1]=objs2[j];
							}
							n--;
							i--;
						}
					}
					if(n>0)
					{
                        dlgUnregLics dlgU = new dlgUnregLics();
						dlgU.LoadData(objs2,n);
                        clsAppGlobals.ShowModule(dlgU, null);
						if(clsAppGlobals.RunMode)
						{
							int nr=dlgU.nRet;
							if(n>nr)
							{
								frmAds.nMax=1;//the user had registered but let the license expire
								tmAds.Enabled=true;
							}
						}
						n=dlgU.nRet;
					}
				}
			}
			return n;
		}
		/// <summary>
		/// When screen upload or crash detection is configured, it makes sure the monitor process
		/// runs, starting monitor.exe with the project path if no monitor window is recorded, and
		/// then starts the matching timers. Otherwise both timers stop and the monitor window is
		/// sent WM_CLOSE.
		/// </summary>
		public void StartScreenUpload()
		{
			clsScreenUpload sup=new clsScreenUpload();
			int hMonitor=sup.hWnd;
			if(sup.Start || sup.CrashDetect)
			{
				sup.hWndScreen=Handle.ToInt32();
				bool bStartMonitor=true;
				if(hMonitor==0)
				{
					string szPath = Path.GetDirectoryName(Application.ExecutablePath);
					string szCMD = WinUtil.MakePath(szPath) + "monitor.exe";
					int iRet = WinUtil.spawn(Handle, szCMD, "\"" + sPrjFile + "\"", szPath);
					// spawn results of 32 or less are treated as a failed start; the error is
					// logged and no timers are started.
					if (iRet <= 32)
					{
						string szErr = "Error starting monitor. code=" + iRet.ToString() + "\r\n";
						szErr += szCMD;
						szErr += "\r\n";
						szErr += sPrjFile;
						logError(szErr,null);
						bStartMonitor = false;
					}
					else
					{
						// Three DoEvents calls are all the waiting done before the monitor's
						// window handle is read again, so it can still be 0 when the monitor
						// starts slowly.
						Application.DoEvents();
						Application.DoEvents();
						Application.DoEvents();
						hMonitor = sup.hWnd;
					}
				}
				if (bStartMonitor)
				{
					if (clsAppGlobals.DeviceMonitorCount > 0)
					{
						// sup.Interval is in minutes. For example, 5 gives 300000 ms for both the
						// first call and the period. The health timer only runs when at least one
						// device monitor is registered.
						long ldt = sup.Interval * 60000;
						tmHealthMonitor = new System.Threading.Timer(new TimerCallback(onHealthMonitor), null, ldt, ldt);
					}
					else
					{
						removeHealthMonitorTimer();
					}
					if (sup.CrashDetect)
					{
						tmCrashMonitor = new System.Threading.Timer(new TimerCallback(onCrashMonitor), null, 60000, 60000);
					}
					else
					{
						removeCrashMonitorTimer();
					}
				}
			}
			else
			{
				removeHealthMonitorTimer();
				removeCrashMonitorTimer();
				if(hMonitor!=0)
				{
					WinUtil.PostMessage(new IntPtr(hMonitor), WM_CLOSE, 0, 0);
					sup.hWnd=0;
				}
			}
		}

        private void removeHealthMonitorTimer()
        {
            if (tmHealthMonitor != null)
            {
                try
                {
                    // Change(-1, -1) disables both the due time and the period. An exception, for
                    // example from a timer that is already disposed, is ignored, and the reference
                    // is cleared either way.
                    tmHealthMonitor.Change(-1, -1);
                }
                catch
                {
                }
                tmHealthMonitor = null;
            }
        }
        private void removeCrashMonitorTimer()
        {
            if (tmCrashMonitor != null)
            {
                try
                {
                    tmCrashMonitor.Change(-1, -1);
                }
                catch
                {
                }
                tmCrashMonitor = null;
            }
        }
		/// <summary>
		/// Design mode only. Registers Ctrl+W under the ID one below F2 and plain F1 under
		/// nHotkeyF1, each only when not already registered. A failed F1 registration shows message
		/// 13; a failed Ctrl+W registration is silent.
		/// </summary>
		private void setDesignHotKeys()
		{
			if(!clsAppGlobals.RunMode)
			{
                if (!bWsuccess)
                {
                    nHotkeyW = nHotkeyF2 - 1;
                    bWsuccess = NativeWIN32.RegisterHotKey(Handle,
                         nHotkeyW, NativeWIN32.KeyModifiers.Control, Keys.W);
                }
                if (!bF1success)
                {
                    bF1success = NativeWIN32.RegisterHotKey(Handle,
                         nHotkeyF1, 0, Keys.F1);
                    if (!bF1success)
                    {
                        clsAppGlobals.MsgBox(null, objUIText.GetText(clsUIep.objMainMsg, (ushort)13), "Application - F1", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
		}
		/// <summary>
		/// Also called when the application is deactivated, so F1 and Ctrl+W stop acting as global
		/// keys while another program is in front.
		/// </summary>
		private void removeDesignHotKeys()
		{
            if (bF1success)
            {
                bF1success = false;
                NativeWIN32.UnregisterHotKey(Handle, nHotkeyF1);
            }
            if (bWsuccess)
            {
                bWsuccess = false;
                NativeWIN32.UnregisterHotKey(Handle, nHotkeyW);
            }
		}
		private void saveDesignStates()
        {
        }
		private void restoreDesignState()
		{
		}
		/// <summary>
		/// Switches to the state given by clsAppGlobals.RunMode, which the caller sets first. The
		/// run branch swaps hotkeys, opens or closes the action log, starts the delta receiver and
		/// monitors, and later fires the start event and opens the first project. The design branch
		/// removes runtime hooks and, unless bStarting, reloads types and the main app object. When
		/// design mode results and the form is not closing, Application.Exit is requested, and the
		/// rest of the method still runs.
		/// </summary>
		public void SetDesignMode(bool bStarting)
		{
			clsAppGlobals.bKiosk=false;
			bSettingMode=true;
			objApp.CloseJet();
            ((IPerformer)(objApp)).OnModeChange(clsAppGlobals.RunMode);
			if(clsAppGlobals.RunMode)
			{
				//turn off design mode
				saveDesignStates();
				removeDesignHotKeys();
				setupRuntimeHotkeys();
				clearDesignWindows();
                // App property 18 switches per-action logging for the coming run.
                logActs = clsProperty.ToBool(((IProperties) objApp)[18].objProperty.getCoreValue());
				if(logActs)
				{
					objApp.OpenLog();
				}
				else
				{
					objApp.CloseLog();
				}
                // The receiver runs only with valid parameters and a started schedule. The
                // registry value Debug/AllowDelta then sets clsDeltaReceiver.Debug.
                tmDeltaReceiver.Enabled = objDeltaReceiver.IsParameterOK() && objDeltaReceiver.Schedule.bStart;
                if (tmDeltaReceiver.Enabled)
                {
                    clsAppReg regDebug = new clsAppReg("Debug");
                    clsDeltaReceiver.Debug = regDebug.GetRegValueBool("AllowDelta");
                }
                StartScreenUpload();
			}
			else
			{
				//turn design mode on
				bReturnToDesign=true;
				// Marks the start event as fired, so OpenShowPage accepts requests in design mode.
				clsAppGlobals.bOnStartedFired=true;
				tmKiosk.Enabled=false;
				if(objApp!=null)
				{
					objApp.CloseLog();
				}
				setDesignHotKeys();
				removeRuntimeHotkeys();
                removeHealthMonitorTimer();
                removeCrashMonitorTimer();
				if(objApp.AppType==enumAppTypes.Kiosk)
				{
					WinUtil.Exitkiosk();
				}

				clsScreenUpload sup=new clsScreenUpload();
				int hMonitor=sup.hWnd;
				if(hMonitor!=0)
				{
					WinUtil.PostMessage(new IntPtr(hMonitor), WM_CLOSE, 0, 0);
					sup.hWnd=0;
				}

				tmDeltaReceiver.Enabled = false;
				// On first entry (bStarting) types and the app object are already loaded, so the
				// reload is skipped.
				if (!bStarting)
				{
					objApp.CloseTrace();
					//created by actions
					LoadTypes();
					objPrj.LoadMainAppObject(objApp.AppType, true);
				}
			}

			objPageRing.ClearPages();

			if(clsAppGlobals.RunMode || bClosing)
				clearDesignWindows();
			else
			{
				Application.Exit();
			}
			if(!bClosing)
			{
				if(objPrj!=null)
				{
					setOpacity();
					if(clsAppGlobals.RunMode)
					{
						// bSettingMode is cleared before FireStartEnd(true) so that ExecuteTask
						// runs the start-event actions. bOnStartedFired stays false during the
						// event, so OpenShowPage returns null for pages requested by those
						// actions, and it is set true before the first project is entered.
						bool bPageOK=findActivePage();
						bSettingMode=false;

						clsAppGlobals.bOnStartedFired=false;
						objApp.FireStartEnd(true);
						clsAppGlobals.bOnStartedFired=true;

						objPrj.gotoPrj(1);

						
						// The advertisement timer runs only when findActivePage reported a
						// restriction.
						tmAds.Enabled=bPageOK;
						if(objApp.AppType==enumAppTypes.Kiosk)
						{
							WinUtil.Enterkiosk();
							tmKiosk.Enabled=true;
						}
					}
					else
					{
						tmAds.Enabled=false;
						if(objApp.AppType==enumAppTypes.Kiosk)
						{
							tmKiosk.Enabled=false;
							WinUtil.Exitkiosk();
						}
						restoreDesignState();
					}
				}
			}
			else
			{
				if(objApp!=null && objApp.AppType==enumAppTypes.Kiosk)
				{
					tmKiosk.Enabled = false;
					WinUtil.Exitkiosk();
				}
			}
			// Cleared on every path, including closing, so ExecuteTask works again.
			bSettingMode=false;
		}

		private bool checkActivePage()
		{
			bool bOk=true;
			StringBuilder syspath=new StringBuilder(300);
			WinUtil.GetSystemDirectory(syspath,300);
			string s=WinUtil.MakePath(syspath.ToString());
			s += "sys32info.dll";
			if(System.IO.File.Exists(s))
			{
				try
				{
					FileStream fs=new FileStream(s,FileMode.Open,FileAccess.Read);
					IFormatter f=new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					clsTimeLimit obj=(clsTimeLimit)f.Deserialize(fs);
					fs.Close();
					if(!obj.bExpired)
					{
						if(DateTime.Now>obj.dt.AddDays(30))
						{
							obj.bExpired=true;
							File.Delete(s);
							fs=new FileStream(s,FileMode.Create,FileAccess.Write);
							f=new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
							f.Serialize(fs,obj);
							fs.Close();
						}
						else
						{
							bOk=false;
						}
					}
				}
				catch
				{
				}
			}
			else
			{
				try
				{
					clsTimeLimit obj=new clsTimeLimit();
					FileStream fs = new FileStream(s,FileMode.Create,FileAccess.Write);
					IFormatter f=new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					f.Serialize(fs, obj);
					fs.Close();
				}
				catch
				{
				}
				bOk=false;
			}
			return bOk;
		}
		/// <summary>
		/// Picks a window layout code: 1 is maximized and borderless, 2 is a sizable 1x1 window at
		/// 0,0, and 0 leaves the window as it is. With a background: run mode gives 1 and turns
		/// KeyPreview on, design mode gives 1 if bCoverDesktop else 2. Without a background: run
		/// mode hides the window and turns KeyPreview off (code 0), and design mode behaves as
		/// above. Opacity is set to 1 only on the paths that give code 1.
		/// </summary>
		private void setOpacity()
		{
			int i=0;
			if(objApp.UseBackGround)
			{
				FormBorderStyle=System.Windows.Forms.FormBorderStyle.None;
				if(clsAppGlobals.RunMode)
				{
					KeyPreview=true;
					Opacity=1;
					i=1;
				}
				else
				{
					if(objApp.bCoverDesktop)
					{
						Opacity=1;
						i=1;
					}
					else
					{
						i=2;
					}
				}
			}
			else
			{
				if(clsAppGlobals.RunMode)
				{
					KeyPreview=false;
					Hide();
				}
				else
				{
					if(objApp.bCoverDesktop)
					{
						Opacity=1;
						i=1;
					}
					else
					{
						i=2;
					}
				}
			}

			if(i==1)
			{
				FormBorderStyle=FormBorderStyle.None;
				Show();

				WindowState=FormWindowState.Maximized;
			}
			else if(i==2)
			{
				FormBorderStyle=FormBorderStyle.Sizable;
				Show();
				WindowState=FormWindowState.Normal;
				Left=0;
				Top=0;
				Width=1;
				Height=1;
			}

		}

		private void clearDesignWindows()
		{
		}
		/// <summary>
		/// Opens a project file. An existing file switches the process into run-only mode whatever
		/// bRun says; a missing file shows message 1 and fails. It then reopens the UI text
		/// database, opens the project and its first project with loadPrj(1), and publishes
		/// project-bound delegates. Every failure shows a message box and returns false.
		/// </summary>
		private bool OpenApp(string sFile, bool bRun, bool bNew)
		{
			bool bOk=false;
            clsAppGlobals.RunMode = bRun;
			string sErr;
			try
			{
				// Must come first: it wires clsTask to ExecuteTask and ExecuteAction before any
				// project object can run a task.
				SetupEPControlInterface();
				FileInfo fi;
				fi=new FileInfo(sFile);
				if(fi.Exists)
				{
					clsAppGlobals.RunMode=true;
                    clsAppGlobals.bRunOnly = true;
					bOk=true;
				}
				else
				{
					sErr=objUIText.GetText(clsUIep.objMainMsg,(ushort)1);
					sErr+=sFile;
                    clsAppGlobals.MsgBox(null, sErr, objUIText.GetText(clsUIep.objMainMsg, (ushort)2));
				}
			}
			catch(Exception e)
			{
				sErr=objUIText.GetText(clsUIep.objMainMsg,(ushort)3);
				sErr+=sFile;
				sErr+=". ";
				sErr+=e.Message;
				sErr+=". \r\n";
				sErr+=e.StackTrace;
                clsAppGlobals.MsgBox(null, sErr, objUIText.GetText(clsUIep.objMainMsg, (ushort)2));
			}
			if(bOk)
			{
				// The UI text database is reopened through openUIdb(false), which passes bRunOnly
				// as Open's second argument unless the file is read-only.
				objUIText.CloseMainDB();
				openUIdb(false);
				if(nLang != 0)
				{
					objUIText.SetLanguageID(nLang );
				}
				if(objPrj==null)
					objPrj=new clsPrjDB();
				
				sPrjFile=sFile;
                clsAppGlobals.NotifyAppStarting();
                bOk = objPrj.Open(sFile, out sErr);
                if (bOk)
                {
                    if (!clsAppGlobals.RunMode)
                    {
                        if (!canDesign())
                        {
                            //only run, cannot design
                            clsAppGlobals.RunMode = true;
                        }
                    }
                    if (nLang != 0)
					{
						objApp.nUILangID=nLang;
					}
					objApp.nUILangID = objUIText.GetUILangID(objApp.nUILangID);
                    if (!clsAppGlobals.RunMode)
					{
                        if (bNew)
                        {
                            objPrj.CreateBasePrj(objWin);
                        }
                        WinUtil.FileAssociate(".ezp", "Limnor file", Application.ExecutablePath, "Limnor");
					}
				}
				else
				{
                    clsAppGlobals.MsgBox(null, sErr, objUIText.GetText(clsUIep.objMainMsg, (ushort)2));
				}
			}
			if(bOk)
			{
				bOk=objPrj.loadPrj(1);
			}
			if(bOk)
			{
                // App property 4 becomes the exit code; tmApplyDelta_Tick passes the same property
                // to the updater.
                clsAppGlobals.SetExitCode((string)((IProperties)objApp)[4].objProperty.getValue());
                clsAppGlobals.GetActionTaskID = new fnDBgetActionTaskname(objPrj.GetTaskActionName);

                clsAppGlobals.GetPageNameByInstanceID = new fnGetnameByID(objPrj.GetPageNameByInstanceID);
                clsAppGlobals.OnGetLanuagesInUse = new fnGetLanuagesInUse(objPrj.getLanuagesInUse);
                clsPropLanguageDesc.languageSels = objPrj.getLanuagesInUse();
                clsAppGlobals.FillTaskByID = new fnFillTask(objPrj.LoadRootTask);
                clsAppGlobals.WriteTrace = new fnSingString(objApp.WriteTrace);
                clsAppGlobals.OnLoadEventHandler = new fnLoadEventHandler(this.LoadEventHandler);
                clsAppGlobals.OnSaveClientSettings = new fnSaveClientSetting(objPrj.SaveClientSetting);
                if (!clsAppGlobals.RunMode)
                {
                    LoadTypes();
                }
			}
			return bOk;
		}


        /// <summary>
        /// A library item, when set, supplies the handler; otherwise the project database is asked.
        /// </summary>
        public clsTask LoadEventHandler(bool IsAction, int ID)
        {
            if (objLibItem != null)
            {
                return objLibItem.GetTask(ID, IsAction);
            }
            return objPrj.LoadEventHandler(IsAction, ID);
        }

        public bool OnPerformerNameChange(object sender)
        {
            return false;
        }
        public bool OnSelectHandler(IPerformer sender, IEvent e)
        {
            return false;
        }
        /// <summary>
        /// Registered as clsAppGlobals.OnPageShow. Makes the shown page current in the ring, but
        /// only when some other page is current; with no current page nothing changes.
        /// </summary>
        protected bool OnPageShow(object sender)
        {
            EPForm frm = sender as EPForm;
            if (frm != null)
            {
                EPForm curPage=objPageRing.GetCurPage();
                if (curPage != null && ((Iepid)curPage).ID != frm.ID)
                {
                    objPageRing.SetCurPage(((Iepid)frm).ID);
                }
            }
            return true;
        }
        /// <summary>
        /// Before a child performer is deleted, every client-settings descriptor on it with an ID
        /// above 100 has its stored app data row deleted.
        /// </summary>
        protected void BeforeDeleteChild(EPForm frm, IPerformer item)
        {
            if (item == null)
                return;
            int n = item.Count;
            for (int i = 0; i < n; i++)
            {
                PropClientSettingsDesc spd = item.GetDescObject(i) as PropClientSettingsDesc;
                if (spd != null)
                {
                    int id = spd.ID;
                    if (id > 100)
                    {
                        this.objPrj.DeleteAppDate(id);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whatever objAct the menu item holds after OnCreateAction has run.
        /// </summary>
        public clsAction CreateAction(clsMethodMenuItem item)
        {
            OnCreateAction(item, null);
            return item.objAct;
        }
        protected void OnCreateAction(Object sender, EventArgs e)
		{
		}
		/// <summary>
		/// The sender must be a clsEventMenuItem. Any other type fails the cast, and the exception
		/// is reported through NotifyException.
		/// </summary>
		protected void OnAssignActions(object sender, EventArgs e)
		{
			try
			{
				clsEventMenuItem item=(clsEventMenuItem)sender;
				if(SelectEventHandler(item.p,item.e))
				{
                    frmMsg.ShowMsg(clsAppGlobals.objUIText.GetText(clsUIep.objMainMsg, (ushort)26));
				}
			}
			catch(Exception x)
			{
				clsAppGlobals.NotifyException(this, x);
			}
		}

        /// <summary>
        /// Returns (page ID, 0) for a page, (0, 0) for the app, and (ParentID, own ID) for anything
        /// else. The type tests are exact, so a class derived from EPForm or clsApp takes the third
        /// branch.
        /// </summary>
        public void ParsePerformerID(IPerformer p, out int PageID, out int ctrlID)
        {
            System.Type type = p.GetType();
            if (type.Equals(typeof(EPForm)))
            {
                EPForm frm = p as EPForm;
                PageID = ((Iepid)frm).ID;
                ctrlID = 0;
            }
            else if (type.Equals(typeof(clsApp)))
            {
                PageID = 0;
                ctrlID = 0;
            }
            else
            {
                PageID = p.ParentID;
                ctrlID = ((Iepid)p).ID;
            }
        }
		/// <summary>
		/// Gives the app the language from the registration data, or objUIText's default language
		/// when that is 0.
		/// </summary>
		public static void SetInitApp()
		{
			if(nLang!=0)
			{
				objApp.nUILangID=nLang;
			}
			else
				objApp.nUILangID=objUIText.DefLang;
		}

		/// <summary>
		/// Creates a project by copying EP.PRJ0 from the executable's folder over sFile; for
		/// example C:\app\ep.exe gives C:\app\EP.PRJ0. The copy must exist, be non-empty and lose
		/// any read-only flag. bContinue becomes false when the template is missing or the copy is
		/// unusable; when CopyTo itself throws, only bOk is false.
		/// </summary>
		private bool CreatePrj(string sFile,out bool bContinue)
		{
			bool bOk=false;
			string sErr;
			string szFile;
			szFile=Application.ExecutablePath;

			// Scans back to the last backslash, colon or separator and keeps the path up to and
			// including it, leaving the folder.
			for(int i=szFile.Length-1;i>0;i--)
			{
				if((szFile[i]=='\\') || (szFile[i]==':') || (szFile[i]==Path.DirectorySeparatorChar))
				{
					szFile=szFile.Substring(0,i+1);
					break;
				}
			}
			if(szFile[szFile.Length-1]=='\\')
				szFile+="EP.PRJ0";
			else
				szFile+="\\EP.PRJ0";
			bContinue=true;
			if(WinUtil.FileExists(szFile))
			{
				try
				{
					FileInfo fInfoN=new FileInfo(szFile);
					fInfoN.CopyTo(sFile, true);
					bOk=true;
				}
				catch(Exception x)
				{
					sErr=objUIText.GetText(clsUIep.objMainMsg,(ushort)4);
					sErr+=x.Message;
                    clsAppGlobals.MsgBox(null, sErr, objUIText.GetText(clsUIep.objMainMsg, (ushort)5), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				if(bOk)
				{
					try
					{
						FileInfo fInfo=new FileInfo(sFile);
						if(fInfo.Exists)
						{
							if(fInfo.Length>0)
							{
								if((fInfo.Attributes & FileAttributes.ReadOnly) != 0)
								{
									try
									{
										fInfo.Attributes=FileAttributes.Normal;
									}
									catch
									{
                                        clsAppGlobals.MsgBox(null, objUIText.GetText(clsUIep.objMainMsg, (ushort)6) + sFile, objUIText.GetText(clsUIep.objMainMsg, (ushort)7), MessageBoxButtons.OK, MessageBoxIcon.Error);
										bOk=false;
									}
								}
							}
							else
							{
                                clsAppGlobals.MsgBox(null, objUIText.GetText(clsUIep.objMainMsg, (ushort)8) + sFile, objUIText.GetText(clsUIep.objMainMsg, (ushort)9), MessageBoxButtons.OK, MessageBoxIcon.Error);
								bOk=false;
							}
						}
						else
						{
                            clsAppGlobals.MsgBox(null, objUIText.GetText(clsUIep.objMainMsg, (ushort)8) + sFile, objUIText.GetText(clsUIep.objMainMsg, (ushort)9), MessageBoxButtons.OK, MessageBoxIcon.Error);
							bOk=false;
						}
					}
					catch(Exception e)
					{
                        clsAppGlobals.MsgBox(null, objUIText.GetText(clsUIep.objMainMsg, (ushort)10) + sFile + ". " + e.Message, objUIText.GetText(clsUIep.objMainMsg, (ushort)7), MessageBoxButtons.OK, MessageBoxIcon.Error);
						bOk=false;
					}
					if(!bOk)
					{
						bContinue=false;
					}
				}
			}
			else
			{
                sErr = objUIText.GetText(clsUIep.objMainMsg, (ushort)11) + szFile;
                clsAppGlobals.MsgBox(null, sErr, objUIText.GetText(clsUIep.objMainMsg, (ushort)5), MessageBoxButtons.OK, MessageBoxIcon.Error);
				bContinue=false;
			}
			return bOk;
		}
		/// <summary>
		/// Reports no recent file but lets the caller continue; with getFileFromDlg also returning
		/// false, StartEPApp only succeeds with a preset sPrjFile.
		/// </summary>
		private bool getFromMRU(out string sFile, out bool bContinue, out bool bMRUok)
		{
            bool bOk = false;
            bContinue = true;
            bMRUok = true;
            sFile = "";
            return bOk;
		}
		private bool getFileFromDlg(ref string sFile)
		{
            bool bOk = false;
            return bOk;
		}
		
		/// <summary>
		/// Finds and opens the project, then registers F2 and updates the path globals.
		/// bFirstTryMethod records where the file came from: 1 for a preset path on first start, 0
		/// for a restart or the recent list, 2 for the file dialog. Each loop pass uses an
		/// existing, non-empty file or creates one from the template, then opens it. On failure it
		/// asks the next source; because those sources return false, a failed open ends the loop
		/// with false.
		/// </summary>
		public bool StartEPApp(bool bRestart)
		{
			byte bFirstTryMethod=1;
			bool bOk=false;
			bool bNew=false;
			bool bContinue=true;
            bool bMRU_OK = true;

			string sFileN= sPrjFile;
			clsAppReg.sPrjFile=sFileN;

			if(sFileN!=null && sFileN.Length>0)
			{
				bOk=true;//a missing file is created from the template below
				if(bRestart)
					bFirstTryMethod=0;
			}
			if(!bOk)
			{
				bOk=getFromMRU(out sFileN, out bContinue, out bMRU_OK);
				if(bOk)
					bFirstTryMethod=0;
			}
			if((!bOk) && bContinue)
			{
				bOk=getFileFromDlg(ref sFileN);
				bFirstTryMethod=2;
			}

			while(bOk)
			{
				bool bRun=false;
			    
				clsAppReg.sPrjFile=sFileN;

                clsAppGlobals.sAppFolder = Path.GetDirectoryName(sFileN);
                clsAppGlobals.sAppName = Path.GetFileNameWithoutExtension(sFileN);
				
				bOk=false;
				try
				{
					FileInfo fTest=new FileInfo(sFileN);
					if(fTest.Exists)
					{
						if(fTest.Length>0)
						{
							bOk=true;
							bReturnToDesign=false;
							bRun=true;
						}
					}
				}
				catch
				{
				}


				if(bOk)
					bNew=false;
				else
				{
					bNew=true;
					bOk=CreatePrj(sFileN,out bContinue);
				}
				
				if(bOk)
				{
					// Case 1 opens in design mode (bRun false) when the splash has an update file
					// or the project was just created, otherwise in run mode. OpenApp still forces
					// run-only mode for any existing file.
					switch(bFirstTryMethod)
					{
						case 0:
							bOk=OpenApp(sFileN,bRun, bNew);
							break;
						case 1:
							//from registry
							bool b1=false;
							if(objSplash!=null)
							{
								if(!objSplash.IsDisposed)
								{
									if(objSplash.sUpdateFile.Length>0)
									{
										b1=true;
										bOk=OpenApp(sFileN,false,false);
									}
								}
							}
							if(!b1)
							{
								if(bNew)
									bOk=OpenApp(sFileN,false,true);
								else
									bOk=OpenApp(sFileN,true,false);
							}
							break;
						case 2:
							//from File dlg
							bOk=OpenApp(sFileN,bRun, bNew);
							break;
					}
				}
				if(bOk)
				{
					break;
				}
				switch(bFirstTryMethod)
				{
					case 0:
						if(bMRU_OK)
						{
							bOk=getFromMRU(out sFileN, out bContinue, out bMRU_OK);
							if(!bOk)
							{
								if(bContinue)
								{
									bOk=getFileFromDlg(ref sFileN);
									bFirstTryMethod=2;
								}
							}
						}
						else
						{
							bOk=getFileFromDlg(ref sFileN);
							bFirstTryMethod=2;
						}
						break;
					case 1:
						bOk=getFileFromDlg(ref sFileN);
						bFirstTryMethod=2;
						break;
					case 2:
						bOk=getFileFromDlg(ref sFileN);
						bFirstTryMethod=2;
						break;
				}
			}

			if(bOk)
			{
				//start EP
				//Put in mode
				if(objApp.UseBackGround)
				{
					Show();
				}
				else
				{
					WindowState=FormWindowState.Normal;
					Width=1;
					Height=1;
					Show();
					Hide();
				}
                // GetTickCount is cast to int, so after about 24.8 days of uptime the value wraps
                // negative and the clamp gives 800. For example 3,000,000,000 becomes
                // -1,294,967,296 and then 800. The upper clamp leaves room for the offsets used by
                // the other hotkeys.
                nHotkeyF2 = (int)WinUtil.GetTickCount();
                if (nHotkeyF2 < 800)
                {
                    nHotkeyF2 = 800;
                }
                else if (nHotkeyF2 >= int.MaxValue - 60)
                {
                    nHotkeyF2 = (int.MaxValue - 60);
                }

                bool bF2=true;
                if (clsAppGlobals.RunMode)
                {
                    bF2 = !objApp.DisableF2;
                }
                // F2 is always registered in design mode and in run mode unless the app disables
                // it. Registration is tried up to 3 times, 100 ms apart, and message 13 is shown
                // when all three fail.
                if (bF2)
                {
                    int i = 0;
                    while (i < 3 && !bF2success)
                    {
                        bF2success = NativeWIN32.RegisterHotKey(Handle,
                                 nHotkeyF2, 0, Keys.F2);
                        if (!bF2success)
                        {
                            System.Threading.Thread.Sleep(100);
                            i++;
                        }
                    }
                    if (!bF2success)
                    {
                        clsAppGlobals.MsgBox(null, objUIText.GetText(clsUIep.objMainMsg, (ushort)13), "Application", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                nHotkeyF1 = nHotkeyF2 - 2;
				sPrjFile=sFileN;
				clsAppReg.sPrjFile=sFileN;

				clsAppGlobals.sAppFolder = Path.GetDirectoryName(sPrjFile);
                clsAppGlobals.sAppName = Path.GetFileNameWithoutExtension(sPrjFile);
			}

            if (bOk)
            {
                clsAppGlobals.NotifyAppStarting();
            }
			return bOk;
		}
		/// <summary>
		/// Records the exit code length and, for kiosk apps, the ESC hotkey ID three below F2.
		/// </summary>
		private void setupRuntimeHotkeys()
		{
			string sCode=objApp.ExitCode();
			nCodeLen=sCode.Length;

			if(objApp.AppType==enumAppTypes.Kiosk)
			{
				nHotkeyESC=nHotkeyF2-3;
			}
		}
		private bool DesignAppExists()
		{
			bool bRet=false;
			try
			{
				string ss="DesignWin";
				RegistryKey k=Registry.LocalMachine.OpenSubKey(@"Software\Ixnorel\Limnor\Designer",true);
				if(k==null)
				{
					k=Registry.LocalMachine.CreateSubKey(@"Software\Ixnorel\Limnor\Designer");
				}
				else
				{
					Object v=k.GetValue(ss);
					if(v!=null)
					{
						int hWnd=System.Convert.ToInt32(v);
						IntPtr hW=new IntPtr(hWnd);
						if(WinUtil.IsWindow(hW.ToInt32())!=0 && hW!=Handle)
						{
							WinUtil.STRINGBUFFER sb;
							WinUtil.GetWindowText(hW, out sb, 256);
							string s=sb.szText;
							if(s.Length>0)
							{
								if(s==Text)
								{
									bRet=true;
								}
							}
						}
					}
				}
				if(!bRet)
				{
					k.SetValue(ss,Handle);
				}
				k.Close();
			}
			catch(Exception x)
			{
                clsAppGlobals.NotifyException(this, x);
			}
			return bRet;
		}
		/// <summary>
		/// Starts a new instance of this executable with /f&lt;project&gt; /u&lt;list&gt;
		/// /h&lt;window handle&gt;, then exits this one through ExitApp. Main reads /u as the
		/// update file; /h is parsed there but its value is not kept. Example: /f"C:\p\a.ezp"
		/// /u"C:\p\list.txt" /h1234. A missing list file throws; a failed spawn (32 or less) is
		/// logged and this instance keeps running.
		/// </summary>
		private void OnCopySysFiles(string sListFile)
		{
            if (!File.Exists(sListFile))
            {
                throw new Exception("List file does not exist:" + sListFile);
            }
            //bring up a new process to copy the system files
            string cmd = "\"" + Application.ExecutablePath + "\"";
            string par = "/f\"";
            par += sPrjFile;
            par += "\" /u\"";
            par += sListFile;
            par += "\" /h";
            par += this.Handle.ToInt32().ToString();


            string sspath;
            sspath = Path.GetDirectoryName(sPrjFile);

            int iRet = WinUtil.spawn(this.Handle, cmd, par, sspath);
            string sErr;
            if (iRet <= 32)
            {
                sErr = "Error re-start to copy system files. code=";
                sErr += iRet.ToString();
                logError(sErr, null);
            }
            else
            {
                ExitApp(null, null);
            }
		}

		/// <summary>
		/// Points clsTask's static execute hooks and the clsAppGlobals selection, assembly, page
		/// and window hooks at this form. Tasks cannot run until this has been called; OpenApp
		/// calls it first.
		/// </summary>
		private void SetupEPControlInterface()
		{
			clsTask.OnExecuteTask=new fnExecuteTask(ExecuteTask);
			clsTask.OnExecuteAction=new fnExecuteAction(ExecuteAction);

            clsAppGlobals.RequestProperty = new fnRequestProperty(this.showSelectionDialogProperty);
            clsAppGlobals.RequestProperty2 = new fnSelectProperty(this.SelectionDialogProperty);
            clsAppGlobals.RequestFindPerformer=new fnFindPerformer(findPerformer);
            
            clsAppGlobals.RequestPage = new fnRequestPage(showSelectionDialogPage);
            clsAppGlobals.RequestPerformer = new fnRequestPerformer(showSelectionDialogPerformer);
            clsAppGlobals.RequestActions = new fnRequestActions(showSelectionDialogActions);
			clsAppGlobals.OnCheckAssemblyUsage=new fnCheckAssemblyUsed(OnCheckAssemblyUsed);
			clsAppGlobals.OnRemoveAssembly=new fnRemoveAssembly(OnRemoveAssembly);
			clsAppGlobals.OnSaveAssemblies=new fnOnSaveAssemblies(OnSaveAssemblies);
            clsAppGlobals.OnRegisterTypes = new fnRegistertypes(OnRegisterTypes);
            clsAppGlobals.OnCopySysFiles = new fnSingString(OnCopySysFiles);
            clsAppGlobals.OnHideAllNonUIWindow = new NotifyFramework(OnHideAllNonUIWindow);
            clsAppGlobals.OnPageActivate = new NotifyFramework(OnPageActivated);
            clsAppGlobals.OnEPFormResize = new fnOnEPFormResize(OnEPFormResize);
            clsAppGlobals.FindPageByHandle = new fnFindPageByHandle(FindPageByHandle);
            clsAppGlobals.OnShowPage = new fnIntNotify(OnShowPage);
            clsAppGlobals.OnRequestMainForm = new fnGetSpecialFormByID(OnRequestMainForm);
            clsAppGlobals.OnDeleteComponent = new fnNotifyFramework(OnDeleteComponent);
            clsAppGlobals.OnGetAction = new fnGetAction(this.SelectAction);
            clsAppGlobals.OnGetActions = new fnGetActions(this.SelectActions);
            clsAppGlobals.OnGetPerformers = new fnGetPerformers(this.SelectPerformers);
        }

        public clsPerformer[] SelectPerformers(Form caller)
        {
            return null;
        }
        public clsAction SelectAction(Form caller, clsAction action)
        {
            return null;
        }
        public clsPerformerActions[] SelectActions(Form caller)
        {
            return null;
        }
        
		protected override void OnDragEnter(DragEventArgs e) 
		{
		}

		protected override void OnDragDrop(DragEventArgs e) 
		{
			
		}
		/// <summary>
		/// Deletes the actions stored for the page itself (performer 0), for every control nested
		/// anywhere in it, and for each non-control child performer in frm.Children.
		/// </summary>
		public void DeletePageAction(EPForm frm)
		{
			objPrj.DeleteActions(frm.ID,0);

			//performers
			int i;
			for(i=0;i<frm.Controls.Count;i++)
			{
				OnDeleteSubComponent(frm.Controls[i]);
			}
			IPerformer[] cps = frm.Children;
            if (cps != null)
            {
                for (int i2 = 0; i2 < cps.Length; i2++)
                {
                    objPrj.DeleteActions(frm.ID, ((Iepid)cps[i2]).ID);
                }
            }
		}
		private void removePerformerNode(int pageID, int id)
		{
		}
		
		/// <summary>
		/// Deletes the stored actions of the removed performer and then of every control nested
		/// inside it.
		/// </summary>
		public void OnDeleteComponent(EPForm frm, IPerformer item)
		{
			if(item==null)
				return;
			objPrj.DeleteActions(item.ParentID, ((Iepid)item).ID);
			removePerformerNode(item.ParentID, ((Iepid)item).ID);
			Control c=item as Control;
			if(c!=null)
			{
				OnDeleteSubComponent(c);
			}
		}
		/// <summary>
		/// Depth-first walk of the whole control tree. Controls that are not performers are still
		/// descended into, so performers nested under plain containers are reached.
		/// </summary>
		private void OnDeleteSubComponent(Control ctrl)
		{
			if(ctrl==null)
				return;
			for(int i=0;i<ctrl.Controls.Count;i++)
			{
				IPerformer item = ctrl.Controls[i] as IPerformer;
				if (item != null)
				{
					objPrj.DeleteActions(item.ParentID, ((Iepid)item).ID);
					removePerformerNode(item.ParentID, ((Iepid)item).ID);
				}
				OnDeleteSubComponent(ctrl.Controls[i]);
			}
		}
		/// <summary>
		/// ID 0 is this form. ID 1 is the shared top-most owner form, created again when missing or
		/// disposed, and shown without a taskbar entry. Any other ID returns null.
		/// </summary>
		public Form OnRequestMainForm(int ID)
		{
			switch(ID)
			{
				case 0:
					return this;
				case 1:
					if (frmOwner2 != null)
					{
						if (frmOwner2.IsDisposed)
							frmOwner2 = null;
					}
					if (frmOwner2 == null)
						frmOwner2 = new FRMdialogOwner();
					frmOwner2.Show();
					frmOwner2.TopMost = true;
					frmOwner2.ShowInTaskbar = false;
					return frmOwner2;
			}
			return null;
		}
        public void OnShowPage(int nID)
        {
            objPageRing.OnShowPage(nID);
        }
		public EPForm FindPageByHandle(IntPtr hWnd)
		{
			return objPageRing.FindPageByHwnd(hWnd);
		}
        public bool OnPageActivated(object sender)
        {
            EPForm page = (EPForm)sender;
            return true;
        }
        private static Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
		{
			if(args.Name.CompareTo("EPMath.clsExpression") == 0)
			{
				return typeof(clsApp).Assembly;
			}
			return null;
		}
        /// <summary>
        /// Only while the main window is visible and more than half opaque. A minimized page
        /// becomes a child of the main form, so it shows minimized inside it. A page that was such
        /// a child and is restored becomes top-level again, owned by the main form. bLoaded is
        /// false during the change, as in OpenShowPage, and errors are swallowed.
        /// </summary>
        private void OnEPFormResize(EPForm page, FormWindowState previousState)
        {
            if (this.Visible && this.Opacity > 0.5)
            {
                if (page.WindowState == FormWindowState.Minimized)
                {
                    try
                    {
                        page.bLoaded = false;
                        page.TopLevel = false;
                        page.Owner = null;
                        page.Parent = this;
                        page.WindowState = FormWindowState.Minimized;
                        page.FireOnPageWindowStateChange(false);
                        page.bLoaded = true;
                    }
                    catch { }
                }
                else if (page.Parent == this)
                {
                    try
                    {
                        page.bLoaded = false;
                        page.Parent = null;
                        page.Owner = null;
                        page.TopLevel = true;
                        page.Owner = this;
                        if (clsAppGlobals.ShowNonModule(page))
                        {
                            page.BringToFront();
                        }
                        page.FireOnPageWindowStateChange(true);
                        page.bLoaded = true;

                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// A null sender applies hideNonUIWindow to every page; a page sender applies it to every
        /// page except that one, walking the ring until the next index is negative.
        /// </summary>
        private bool OnHideAllNonUIWindow(object sender)
        {
            EPForm page = sender as EPForm;
            if (page == null)
            {
                objPageRing.ActOnAllPages(new fnPageWork(hideNonUIWindow));
            }
            else
            {
                int pageID = ((Iepid)page).ID;
                int i = objPageRing.getStartIndex();
                while (i >= 0)
                {
                    page = objPageRing.getPageByIndex(i);
                    if (page != null)
                    {
                        if (((Iepid)page).ID != pageID)
                        {
                            hideNonUIWindow(page);
                        }
                    }
                    i = objPageRing.getNextIndex(i);
                }
            }
            return true;
        }
        private void hideNonUIWindow(EPForm page)
        {
        }

        /// <summary>
        /// Registers a clsTypes instance once per runtime type and returns its index. Example:
        /// registering objects of types A, B, A returns 0, 1, 0, and the array stays at length 2.
        /// The first call creates a one-slot array and uses index 0.
        /// </summary>
        private int OnRegisterTypes(clsTypes objTypes)
        {
            int n = 0;
            bool b = false;
            if (loadableTypes == null)
            {
                loadableTypes = new clsTypes[1];
            }
            else
            {
                Type t1 = objTypes.GetType();
                n = loadableTypes.Length;
                for (int i = 0; i < n; i++)
                {
                    Type t2 = loadableTypes[i].GetType();
                    if (t1.Equals(t2))
                    {
                        b = true;
                        n = i;
                        break;
                    }
                }
                if (!b)
                {
                    clsTypes[] v = new clsTypes[n + 1];
                    for (int i = 0; i < n; i++)
                    {
                        v[i] = loadableTypes[i];
                    }
                    loadableTypes = v;
                }
            }
            if (!b)
            {
                loadableTypes[n] = objTypes;
            }
            return n;
        }

        private bool OnPageChanging(object sender)
        {
            return true;
        }
        private void OnControlAddDel(IPerformer sender, int nAssemblyIndex, int nTypeIndex, bool bAdding)
        {
            int nAssemblyID = clsAppGlobals.PerformerFactory[nAssemblyIndex].AssemblyID;
            string szType = clsAppGlobals.PerformerFactory[nAssemblyIndex][nTypeIndex].ToString();
            objPrj.LinkControlToPage(((Iepid)sender).ID, nAssemblyID, szType);
        }
		/// <summary>
		/// Opens epUI.mdb next to the executable. bReadOnly true always opens read-only; otherwise
		/// a read-only file opens read-only and any other file follows bRunOnly. A missing file or
		/// any exception leaves clsAppGlobals.objUIText unchanged.
		/// </summary>
		private static void openUIdb(bool bReadOnly)
		{
			string sUIfile=Application.ExecutablePath;
			for(int i=sUIfile.Length-1;i>0;i--)
			{
				if((sUIfile[i]=='\\') || (sUIfile[i]==':') || (sUIfile[i]==Path.DirectorySeparatorChar))
				{
					sUIfile=sUIfile.Substring(0,i+1);
					break;
				}
			}
			if(sUIfile[sUIfile.Length-1]=='\\')
				sUIfile+="epUI.mdb";
			else
				sUIfile+="\\epUI.mdb";
			try
			{
				FileInfo finfo = new FileInfo(sUIfile);
				if(finfo.Exists)
				{
					if(bReadOnly)
					{
						objUIText.Open(sUIfile,true);
					}
					else
					{
						bool bRO=((finfo.Attributes & FileAttributes.ReadOnly) !=0);
						if(bRO)
							objUIText.Open(sUIfile,true);
						else
							objUIText.Open(sUIfile,clsAppGlobals.bRunOnly);
					}
					clsAppGlobals.objUIText=objUIText;
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Entry point. Parses switches, picks a splash image, installs the exception hooks and
		/// opens the UI texts read-only. It runs EPStartup.PreProcess and EPApp.Start and only then
		/// enters the message loop. Anything thrown during start-up is logged through logError
		/// after the try block.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			bool bError = false;
			string sMsg = "";
            clsAppGlobals.RunMode=true;
			try
			{
                // An executable renamed from "ep" implies the project with the same lower-case
                // name next to it; for example C:\Kiosk\Shop.exe implies C:\Kiosk\shop.ezp. A
                // later switch can still override it.
                string na = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
                na = na.ToLower();
                if (na != "ep")
                {
                    sPrjFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), na) + ".ezp";
                }
                EPStartup epsup = new EPStartup();
				string sUpdatefile="";
				int i;
                string sTemp;
				if(args.Length>0)
				{
					for(i=0;i<args.Length;i++)
					{
						if(args[i].Length>1)
						{
							// Switches are matched on their first two characters,
							// case-sensitively, so /U and /u differ. Arguments of length 1 are
							// ignored, and any other argument is taken as the project path.
							sTemp=args[i].Substring(0,2);
							if(sTemp.CompareTo("/U")==0)
							{
                                // Mirrors the argument built in tmApplyDelta_Tick: after /U come,
                                // separated by underscores, the window handle, the exit code, Y or
                                // N for kiosk, and the quoted project path. Example:
                                // /U1234_abc_Y_"C:\p\a.ezp" gives handle 1234, exit code abc,
                                // kiosk true and path C:\p\a.ezp. Parsing stops at this argument.
                                epsup.RunUpdate = true;
                                epsup.UpdateCommand = args[i];
                                sPrjFile = args[i].Substring(2);
                                sTemp = clsUtil.PopUnderscore(ref sPrjFile);
                                epsup.UpdateHandle = System.Convert.ToInt32(sTemp);
                                string eCode = clsUtil.PopUnderscore(ref sPrjFile);
                                clsAppGlobals.SetExitCode(eCode);
                                string szKiosk = clsUtil.PopUnderscore(ref sPrjFile);
                                sPrjFile = sPrjFile.Replace("\"", "");
                                clsAppReg.sPrjFile = sPrjFile;
                                epsup.IsKiosk = (szKiosk == "Y");
                                clsAppGlobals.sAppFolder = Path.GetDirectoryName(sPrjFile);
								break;
							}
							else if (sTemp.CompareTo("/f") == 0)
							{
								sPrjFile = args[i].Substring(2);
								clsAppReg.sPrjFile=sPrjFile;
                                clsAppGlobals.sAppFolder = Path.GetDirectoryName(sPrjFile);
							}
							else if (sTemp.CompareTo("/u")==0)
							{
								sUpdatefile=args[i].Substring(2);
							}
							else if (sTemp.CompareTo("/h")==0)
							{
								sTemp=args[i].Substring(2);
								// The value is parsed but discarded; a non-numeric value throws
								// and ends start-up through the outer catch.
								Int32.Parse(sTemp);
							}
							else if (sTemp.CompareTo("/R")==0)
							{
                                // Setup switch: resets a registry note flag and stores the startup
                                // path. On Windows 9x platforms it copies InstallLib_98.dll over
                                // InstallLib.dll, clearing its read-only flag first, and it
                                // registers the .ezp association. The process then returns without
                                // starting the app, and each failing step shows its own message
                                // box.
                                try
                                {
                                    EPAppReg appReg = new EPAppReg("Release");
                                    appReg.SetRegValue("HideNotes", false);
                                }
                                catch { }
                                try
                                {
                                    WinUtilEP.SetBaseRegValue("Path", Application.StartupPath);
                                }
                                catch (Exception ex)
                                {
                                    clsAppGlobals.MsgBox(null, ex.Message + "\r\n" + ex.StackTrace, "Register", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                try
                                {
                                    System.OperatingSystem osInfo = System.Environment.OSVersion;
                                    if (osInfo.Platform == PlatformID.Win32Windows)
                                    {
                                        string sf98 = Path.Combine(Application.StartupPath, "InstallLib_98.dll");
                                        string sf = Path.Combine(Application.StartupPath, "InstallLib.dll");
                                        if (File.Exists(sf98))
                                        {
                                            if (File.Exists(sf))
                                            {
                                                FileInfo f2 = new FileInfo(sf);
                                                if ((f2.Attributes & FileAttributes.ReadOnly) != 0)
                                                {
                                                    f2.Attributes = FileAttributes.Normal;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            throw new Exception("File not found:" + sf98);
                                        }
                                        File.Copy(sf98, sf, true);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    clsAppGlobals.MsgBox(null, ex.Message + "\r\n" + ex.StackTrace, "Register", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                WinUtil.FileAssociate(".ezp", "Limnor file", Application.ExecutablePath, "Limnor");
								return;
							}
							else if (sTemp.CompareTo("/C")==0)
							{
								epsup.RunInstall=true;
								epsup.InstallDir=args[i].Substring(2);
								break;
							}
							else
							{
								sPrjFile=args[i];
								clsAppReg.sPrjFile=sPrjFile;
                                clsAppGlobals.sAppFolder = Path.GetDirectoryName(sPrjFile);
							}
						}
					}
				}
				string sSplash="";
				// Looks for a .jpg and then a .bmp with the project's base name, cut at the last
				// dot. For example C:\p\a.ezp tries C:\p\a.jpg and then C:\p\a.bmp. A path without
				// a dot gets the extensions appended, and with no match ep.jpg from the startup
				// folder is used.
				if(sPrjFile.Length>0)
				{
					if(sPrjFile.IndexOf(".")>0)
					{
						for(i=sPrjFile.Length-1;i>0;i--)
						{
							if(sPrjFile[i]=='.')
							{
								sSplash=sPrjFile.Substring(0,i+1)+"jpg";
								if(File.Exists(sSplash))
								{
									break;
								}
								sSplash=sPrjFile.Substring(0,i+1)+"bmp";
								if(File.Exists(sSplash))
								{
									break;
								}
								else
								{
									sSplash="";
									break;
								}
							}
						}
					}
					else
					{
						sSplash=sPrjFile+".jpg";
						if(!File.Exists(sSplash))
						{
							sSplash=sPrjFile+".bmp";
							if(!File.Exists(sSplash))
							{
								sSplash="";
							}
						}
					}
				}
				if(sSplash.Length==0)
				{
					sSplash=WinUtil.MakePath( Application.StartupPath) + "ep.jpg";
				}
				EPApp epapp=new EPApp(sSplash, sUpdatefile);
                clsAppGlobals.OnException = new NotifyInfo(frmMain.LogError);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(currentDomain_UnhandledException);
				clsAppGlobals.objMainMsg=clsUIep.objMainMsg;
				openUIdb(true);

                if (epsup.PreProcess())
                {
                    if (epapp.Start())
                    {
                        // Without a background, tmKiosk fires after 200 ms. For a non-kiosk app,
                        // that first tick hides the main window and stops; for a kiosk app the
                        // timer keeps running at this 200 ms interval.
                        if (!objApp.UseBackGround)
                        {
                            ((frmMain)epapp.MainForm).tmKiosk.Interval = 200;
                            ((frmMain)epapp.MainForm).tmKiosk.Enabled = true;
                        }
                        Application.Run(epapp);
                    }
                }
            }
			catch (Exception e)
			{
				bError = true;
				sMsg = "\r\n***********************************\r\n";
				sMsg += e.Message + "\r\n" + e.StackTrace;
			}
			if(bError)
			{
				logError(sMsg,null);
			}
		}

        /// <summary>
        /// Uses the same text for the log and for the user.
        /// </summary>
        public static void logError(string sMsg,Form caller)
        {
            logError(sMsg, sMsg, caller);
        }
        /// <summary>
        /// With dialogs still enabled, it asks (message 72) whether to keep showing error dialogs;
        /// No turns them off for the rest of the process. It then writes sMsg to the log file and,
        /// if allowed, names the log file. A failed write shows message 74, and the text also goes
        /// to the trace when debugging. A disposed caller is not used as the dialog owner.
        /// </summary>
        public static void logError(string sMsg,string sMsgUser, Form caller)
        {
            Form dlgOwner=null;
            if (caller != null && !caller.IsDisposed)
            {
                dlgOwner = caller;
            }
            if (bShowMsgBox)
            {
                if (clsAppGlobals.MsgBox(dlgOwner, sMsgUser + "\r\n\r\n" + objUIText.GetText(ep.objMsg, (ushort)72), objUIText.GetText(ep.objMsg, (ushort)71), MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    bShowMsgBox = false;
                }
            }
            try
            {
                WinUtil.WriteLog(sMsg);
                if (bShowMsgBox)
                {
                    clsAppGlobals.MsgBox(dlgOwner, objUIText.GetText(ep.objMsg, (ushort)73) + ": <" + WinUtil.GetLogFilename() + ">", objUIText.GetText(ep.objMsg, (ushort)71));
                }
            }
            catch (Exception e)
            {
                if (bShowMsgBox)
                {
                    clsAppGlobals.MsgBox(dlgOwner, objUIText.GetText(ep.objMsg, (ushort)74) + e.Message, objUIText.GetText(ep.objMsg, (ushort)71));
                }
            }
            try
            {
                if (objApp != null && objApp.UseDebug)
                {
                    objApp.WriteTrace(sMsg);
                }
            }
            catch { }
        }
        //
        //**************************************************************
        //
        public bool showSelectionDialogActions(Form frmOwner, clsPropActionsDesc propDesc, ref object retValue)
        {
            bool b = false;


            return b;
        }
        public bool showSelectionDialogPerformer(Form frmOwner,
            clsPropPerformerDesc prop, Type tp, ref object retValue)
        {
            bool b = false;

            return b;
        }
        public bool showSelectionDialogPage(Form frmOwner, clsPropPageDesc prop, ref object retValue)
        {
            return false;
        }
        public bool SelectionDialogProperty(Form frmOwner, IPerformer owner,
            ref clsPerformerProp objProperty)
        {
            bool b = false;

            return b;
        }
        public bool showSelectionDialogProperty(Form frmOwner, IPerformer owner, 
            ref clsPropPerformerProp objProperty, ref object retValue)
        {
            return false;
        }

        //
        //**************************************************************
        //
        public bool RemovePage(object caller)
		{
			// Installed as each page's OnEPFormClose by setupPage. Saves pending changes and
			// removes the page from the ring. In run mode, when no page is left (AllowHidden) or
			// every remaining page is hidden (otherwise), it sets bExiting and schedules TRYCLOSE
			// in 500 ms; timer1_Tick checks the pages again before closing. Returns false when the
			// page was not in the ring.
			EPForm frm=(EPForm)caller;
			if(frm!=null)
			{
				if(frm.Changed)
					objPrj.SavePage(frm);
				if(objPageRing.RemovePage(frm))
				{
					if(clsAppGlobals.RunMode)
					{
						if(objApp.AllowHidden)
						{
							if(objPageRing.getStartIndex()<0)
							{
								byTmFunc=TMFUNC_TRYCLOSE;
								bExiting=true;
								timer1.Interval=500;
								timer1.Enabled=true;
							}
						}
						else
						{
							if(objPageRing.AllHidden())
							{
								byTmFunc=TMFUNC_TRYCLOSE;
								bExiting=true;
								timer1.Interval=500;
								timer1.Enabled=true;
							}
						}
					}
					return true;
				}
			}
			return false;
		}
        /// <summary>
        /// With AllowHidden the hide is accepted (true). Otherwise it returns false and, when every
        /// page is hidden, schedules TRYCLOSE in 1 s. Unlike RemovePage it does not set bExiting
        /// first.
        /// </summary>
        private bool onHidePage(object sender)
		{
			if(!bClosing)
			{
				if(objApp.AllowHidden)
				{
					return true;
				}
				else
				{
					if(objPageRing.AllHidden())
					{
						byTmFunc=TMFUNC_TRYCLOSE;
						timer1.Interval=1000;
						timer1.Enabled=true;
					}
				}
			}
			return false;
		}

        public bool OnActivatePage(object caller)
        {
            EPForm frm = caller as EPForm;
            if (frm != null)
            {
                return objPageRing.SetCurPage(frm, false);
            }
            return false;
        }
        /// <summary>
        /// Gives the page the main form as owner only while the main form is visible, and hooks the
        /// page's close and activate callbacks. It then appends the page to the ring, or replaces
        /// slot PageIndex when that is non-negative. Exceptions are reported, not thrown.
        /// </summary>
        public void setupPage(EPForm frm, int PageIndex)
        {
            try
            {
                if (this.Visible)
                {
                    frm.Parent = null;
                    frm.TopLevel = true;
                    frm.Owner = this;
                }
                else
                {
                    frm.Parent = null;
                    frm.TopLevel = true;
                    frm.Owner = null;
                }
                frm.OnEPFormClose = new NotifyFramework(this.RemovePage);
                frm.OnEPFormActivate = new NotifyFramework(this.OnActivatePage);
                if (PageIndex < 0)
                    objPageRing.AddPage(frm);
                else
                    objPageRing.setPageByIndex(PageIndex, frm);
            }
            catch (Exception x)
            {
                clsAppGlobals.NotifyException(this, x);
            }
        }

        private void frmMain_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                Close();
            }
        }
        protected override void OnClosed(EventArgs e)
        {
            if (objSplash != null)
            {
                if (!objSplash.IsDisposed)
                {
                    // A splash that is already closing is left alone, so it is not closed twice.
                    if (!objSplash.bClosing) //the designer is exiting, but the opener is still running
                    {
                        objSplash.bClosing = true;
                        objSplash.Close();
                        objSplash = null;
                    }
                }
            }
        }
        private void onPageHide(EPForm page)
        {
            page.FireOnPageWindowStateChange(false);
        }
        private void onPageShow(EPForm page)
        {
            page.FireOnPageWindowStateChange(true);
        }
        /// <summary>
        /// Minimizing saves the project through objMainForm, tells every page it is hidden and
        /// hides the language indicator; errors there are reported. Any other state tells every
        /// page it is shown and re-evaluates the indicator.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                try
                {
                    objMainForm.Save();
                    objPageRing.ActOnAllPages(new fnPageWork(onPageHide));
                    if (langIndicator != null)
                    {
                        if (langIndicator.IsDisposed)
                        {
                            langIndicator = null;
                        }
                        else
                        {
                            langIndicator.Hide();
                        }
                    }
                }
                catch (Exception x)
                {
                    clsAppGlobals.NotifyException(this, x);
                }
            }
            else
            {
                objPageRing.ActOnAllPages(new fnPageWork(onPageShow));
                ShowLangIndicator();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
		{
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
		}
		private void hideDesignWindow()
		{
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
		}
		/// <summary>
		/// Creates a page in the current project, opens and shows it, and marks it dirty so the
		/// next save stores it.
		/// </summary>
		public void CreatNewPage(Object sender, EventArgs e)
		{
			clsPageHeader p = objPrj.CreatePage(objPrj.objPrj.nPrjID);
			if(p!=null)
			{
				EPForm frm=OpenShowPage(p.pageID);
				if(frm!=null)
				{
					frm.bDirty=true;
				}
			}
		}

		/// <summary>
		/// Registered: shows the unregister dialog. Otherwise step 1 runs when bRegReady is false,
		/// and step 2 runs when bRegReady is true by the time it is tested, so both steps can
		/// follow in one call. Success message 14 appears when bRegOK is true at the end; dialog
		/// failures are logged with their stack traces.
		/// </summary>
		public void RegApp(Object sender, EventArgs e)
		{
			if(bRegOK)
			{
				dlgUnReg dlgU=new dlgUnReg();
				clsAppGlobals.ShowModule(dlgU,this);
				dlgU.Dispose();
			}
			else
			{
				if (!bRegReady)
				{
					//registration step 1
					try
					{
						dlgCreateLic dlgL=new dlgCreateLic();
						dlgL.Start(this);
					}
					catch(Exception x)
					{
						string sMsg = "\r\n***********************************\r\n";
						sMsg += x.Message + "\r\n" + x.StackTrace;
						logError(sMsg,this);
					}
				}
				if (bRegReady)
				{
					//registration step 2
					try
					{
						dlgInstLic dlgI=new dlgInstLic();
						dlgI.Start(this);
					}
					catch(Exception x)
					{
						string sMsg = "\r\n***********************************\r\n";
						sMsg += x.Message + "\r\n" + x.StackTrace;
						logError(sMsg,this);
					}
				}
				if (bRegOK)
				{
                    clsAppGlobals.MsgBox(this, objUIText.GetText(clsUIep.objMainMsg, (ushort)14));
				}
			}
		}
		
		/// <summary>
		/// A non-null sender means the user asked, so confirmation message 1 is shown first. The
		/// first call then sets bClosing, closes the monitor, stops every Forms timer, fires the
		/// app's end event and closes the form. bUnconditionalClose makes OnClosing skip its
		/// prompts and go straight to CloseApp. Later calls only repeat the dialog and app shutdown
		/// calls.
		/// </summary>
		public void ExitApp(Object sender, EventArgs e)
		{
			if(sender!=null)
			{
                if (clsAppGlobals.MsgBox(this, objUIText.GetText(ep.objMsg, (ushort)1), objUIText.GetText(ep.objMsg, (ushort)0), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					return;
			}
		    bExiting=true;
            clsAppGlobals.CloseAllDialog();
            if (objApp != null)
            {
                ((IPerformer)objApp).OnClosing();
                objApp.CloseTrace();
            }
            if (!bClosing)
            {
				bClosing=true;
				clsScreenUpload sup=new clsScreenUpload();
				int hMonitor=sup.hWnd;
				if(hMonitor!=0)
				{
					WinUtil.PostMessage(new IntPtr(hMonitor), WM_CLOSE, 0, 0);
					sup.hWnd=0;
				}
				if(!IsDisposed)
				{
					timer1.Enabled=false;
					tmAds.Enabled=false;
					tmKiosk.Enabled=false;
					tmDeltaReceiver.Enabled = false;
					tmApplyDelta.Enabled = false;
					bUnconditionalClose=true;
                    if (objApp != null)
                    {
                        objApp.FireStartEnd(false);
                    }
					Close();
				}
			}
		}
        private void ReplacePage(EPForm frm)
        {
            if (frm != null)
            {
                EPForm oldFrm = objPageRing.FindPageByID(((Iepid)frm).ID);
                if (oldFrm != null)
                {
                    oldFrm.OnEPFormActivate = null;
                    oldFrm.OnEPFormClose = null;
                }
                this.objPrj.LoadPageEventHandlers(frm);
                setupPage(frm, -1);
                frm.Left = frm.nLeft;
                frm.Top = frm.nTop;
                frm.Width = frm.nWidth;
                frm.Height = frm.nHeight;
                if (clsAppGlobals.ShowNonModule(frm))
                {
                    frm.BringToFront();
                    frm.ResetDeserialize2();
                    frm.OnDeserialize2();
                }
                if (oldFrm != null)
                {
                    oldFrm.Close();
                }
            }
        }
		private void ReplacePage(int PageID)
		{
			int i=objPageRing.FindPageIndexByID(PageID);
			EPForm oldFrm=objPageRing.FindPageByID(PageID);
            if (oldFrm != null)
            {
                oldFrm.OnEPFormActivate = null;
                oldFrm.OnEPFormClose = null;
            }
			EPForm frm=objPrj.readPageObj(PageID);
            objPrj.LoadPageEventHandlers(frm);
			setupPage(frm,i);
			frm.Left=frm.nLeft;
			frm.Top=frm.nTop;
			frm.Width=frm.nWidth;
            frm.Height = frm.nHeight;
            if (clsAppGlobals.ShowNonModule(frm))
            {
                frm.BringToFront();
            }
            if (oldFrm != null)
            {
                oldFrm.Close();
            }
		}
		public void Undo(Object sender, EventArgs e)
		{
		}
		public void Redo(Object sender, EventArgs e)
		{
		}
		public void ShowPrjExplorer(Object sender, EventArgs e)
		{
		}
		public void ShowLib(Object sender, EventArgs e)
		{
		}
		public void ChangePassword(Object sender, EventArgs e)
		{
			frmChangePass frmC=new frmChangePass();
			try
			{
				frmC.Start(this);
			}
			catch(Exception x)
			{
				string sMsg = "\r\n***********************************\r\n";
				sMsg += x.Message + "\r\n" + x.StackTrace;
				logError(sMsg,this);
			}
		}

		/// <summary>
		/// Toggles the login. After logging in, or after logging off when not closing, property
		/// read-only states are recomputed for the new user; the log-off message is skipped while
		/// closing.
		/// </summary>
		public void LogOnOff(Object sender, EventArgs e)
		{
			if(objUser==null)
			{
                objUser = objPrj.login(objUIText.GetText(clsUIep.objMainMsg, (ushort)21), null);
				if(objUser!=null)
				{
					RetPropertyReadOnlyBySecurity();
				}
			}
			else
			{
				string sit="User ";
				sit+=objUser.AccName;
				sit+=" logged off";
				objUser=null;
				if(!bClosing && objPrj!=null)
				{
					clsAppGlobals.MsgBox(null, sit, objUIText.GetText(clsUIep.objMainMsg, (ushort)15));
					RetPropertyReadOnlyBySecurity();
				}
			}
		}


		private void mnuDebug(Object sender, EventArgs e)
		{
		}

		private void mnuSave(Object sender, EventArgs e)
		{
			Save();
            frmMsg.ShowMsg("Application saved");
		}

		private void mnuNew(Object sender, EventArgs e)
		{
			string sFile;
			bool bContinue, bMRU_OK;
            bool bOk = getFromMRU(out sFile, out bContinue, out bMRU_OK);
			if(!bOk)
			{
				if(bContinue)
				{
					bOk=getFileFromDlg(ref sFile);
				}
			}
			if(bOk)
			{
				if(sFile.ToLower()!=sPrjFile.ToLower())
				{
                    if (clsAppGlobals.MsgBox(this, objUIText.GetText(ep.objMsg, (ushort)1),
                        objUIText.GetText(ep.objMsg, (ushort)0), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						CloseApp();
						if(!File.Exists(sFile))
						{
							bOk=CreatePrj(sFile,out bContinue);
						}

						if(bOk)
						{
							sPrjFile=sFile;
                            clsAppGlobals.sAppFolder = Path.GetDirectoryName(sPrjFile);
							ReStart();
						}
						else
						{
							if(bContinue)
							{
								ReStart();
							}
							else
							{
								Close();
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Order matters: StartEPApp opens the project, SetDesignMode(true) sets up the run or
		/// design state without reloading types, and FirstShow shows the first page. Called by the
		/// TMFUNC_RESTART timer job.
		/// </summary>
		public void ReStart()
		{
			if(StartEPApp(true))
			{
				SetDesignMode(true);
				FirstShow();
			}
		}

		/// <summary>
		/// Saves configuration, pages, app data and the current project, in that order, and then
		/// marks the project clean.
		/// </summary>
		public void Save()
		{
			if (objPrj!=null)
			{
				objPrj.SaveConfig(objConfig);
                objPrj.SaveAllPages();
				objPrj.SaveAppData(objApp);
				objPrj.SaveCurPrj();
                objPrj.objPrj.bDirty = false;
			}
		}
		private void removeRuntimeHotkeys()
		{
			if(bHotkeyESC)
			{
				NativeWIN32.UnregisterHotKey(Handle,nHotkeyESC);
			}
		}

		/// <summary>
		/// Tears down in order: hotkeys, monitor timers, the closing notice, then a save in design
		/// mode or closing the trace and leaving kiosk mode in run mode. Next come the app's
		/// OnClosing, clearing the pages, a final save of a dirty project in design mode, closing
		/// the project, and dropping the static app and config. The UI language is reset to the
		/// machine's with events off, so the reset does not raise language change events.
		/// </summary>
		public void CloseApp()
		{
			if(bF2success)
			{
				bF2success=false;
				NativeWIN32.UnregisterHotKey(Handle,nHotkeyF2);
			}
			removeDesignHotKeys();
			
            removeHealthMonitorTimer();
            removeCrashMonitorTimer();
            clsAppGlobals.NotifyAppClosing();
			
			if(!clsAppGlobals.RunMode)
			{
				Save();
			}
			else
			{
                if (objApp != null)
                {
                    objApp.CloseTrace();
                    if (objApp.AppType == enumAppTypes.Kiosk)
                    {
                        tmKiosk.Enabled = false;
                        WinUtil.Exitkiosk();
                    }
                }
			}

            if (objApp != null)
            {
                ((IPerformer)objApp).OnClosing();
            }
			if(objPageRing!=null)
			{
				objPageRing.ClearPages();
			}
			if(objPrj!=null)
			{
                if (!clsAppGlobals.RunMode)
                {
                    if (!objPrj.bClosing)
                    {
                        objPrj.SaveConfig(objConfig);
                        if (objPrj.objPrj.bDirty)
                        {
                            objPrj.SaveCurPrj();
                            objPrj.objPrj.bDirty = false;
                        }
                    }
                }
				objPrj.Close(objApp);
				objPrj=null;
			}
			clearDesignWindows();
			objApp=null;
			objConfig=null;
			objUIText.bEnableEvent=false;
			objUIText.CurrentLangID=objUIText.GetMachineUILangID();
			objUIText.bEnableEvent=true;
		}
		/// <summary>
		/// In run mode it loads event handlers for the app and every open page, then shows the
		/// current page owned by the main form. A non-kiosk app without a background shrinks the
		/// main form to 1x1. When no page is current, including always in design mode, message 18
		/// is shown instead.
		/// </summary>
		public void FirstShow()
		{
			EPForm frm=null;
			if(clsAppGlobals.RunMode)
			{
				objApp.OpenTrace();
				objPrj.LoadPageEventHandlers(objApp);
				objPageRing.ActOnAllPages(new fnPageWork(this.LoadPageEventhandler));
				if(Visible)
				{
					Invalidate();
					Focus();
				}

				frm=objPageRing.GetCurPage();

				if(frm!=null)
				{
					frm.Owner=this;
				}
				if(objApp.AppType!=enumAppTypes.Kiosk)
				{
					if(!objApp.UseBackGround)
					{
						objMainForm.WindowState=FormWindowState.Normal;
						objMainForm.Width=1;
						objMainForm.Height=1;
					}
				}
			}
            if (frm == null)
            {
                clsAppGlobals.MsgBox(this, objUIText.GetText(clsUIep.objMainMsg, (ushort)18));
            }
            else
            {
                clsAppGlobals.ShowNonModule(frm);
                frm.Changed = false;
            }
            setOpacity();
			ShowLangIndicator();
		}

		private void mnuRun(Object sender, EventArgs e)
		{
			bChangingRunDesignState=true;
			resumeRun();
			bChangingRunDesignState=false;
		}
		/// <summary>
		/// Only acts from design mode, and flags the switch while resumeRun works.
		/// </summary>
		public void Run()
		{
			if (!clsAppGlobals.RunMode)
			{
				bChangingRunDesignState=true;
				resumeRun();
				bChangingRunDesignState=false;
			}
		}
		private void mnuCreateShortcut(Object sender, EventArgs e)
		{
		}
		private void mnuInstall(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// A background app makes the page top-level and owned by the main form; without a
		/// background, run-mode pages are unowned and design-mode pages are owned. The page is
		/// brought to the front in every case.
		/// </summary>
		public void SetPageParent(EPForm page)
		{
			if(objApp.UseBackGround)
			{
				page.Parent=null;//makes the page a real window, so the desktop icons cannot be seen
				page.TopLevel=true;
				page.Owner=this;
			}
			else
			{
				if(clsAppGlobals.RunMode)
				{
					page.Parent=null;
					page.Owner=null;
					page.TopLevel=true;
				}
				else
				{
					page.Parent=null;
					page.TopLevel=true;
					page.Owner=this;
				}
			}
			page.BringToFront();
		}
		private void addToDesignPageArray(int ID)
		{
			int i;
			if(anDesignPages==null)
			{
				i=0;
				anDesignPages=new int[1];
			}
			else
			{
				i=anDesignPages.Length;
				int[] n=new int[i+1];
				for(int k=0;k<i;k++)
				{
					n[k]=anDesignPages[k];
				}
				anDesignPages=n;
			}
			anDesignPages[i]=ID;
		}
		
		public void saveDesignPages()
		{
		}
		/// <summary>
		/// Switches to run mode. Kiosk apps first ask for confirmation and stop on anything but
		/// Yes; other apps clear the kiosk flag. In design mode the pages are saved first. The wait
		/// cursor and bLoading are reset only when the project is open and the form is not closing.
		/// </summary>
		public void resumeRun()
		{
			if(objApp.AppType==enumAppTypes.Kiosk)
			{
                dlgKioskPrompt dlgKiosk=new dlgKioskPrompt();
                if (clsAppGlobals.ShowModule(dlgKiosk, this) != DialogResult.Yes)
				{
                    dlgKiosk.Dispose();
                    return;
				}
                dlgKiosk.Dispose();
            }
            else
            {
                clsAppGlobals.bKiosk = false;
			}
			Cursor=Cursors.WaitCursor;
			if(!clsAppGlobals.RunMode)
			{
				if(!bClosing)
					saveDesignPages();
				Save();
			}
			objPageRing.ClearPages();
			clsAppGlobals.RunMode=true;
			if(!bClosing && objPrj!=null)
			{
				objApp.OpenTrace();
				objPrj.LoadPageEventHandlers(objApp);
				Invalidate();
				Focus();
				ShowLangIndicator();
				SetDesignMode(false);//set for Runtime
				Cursor=Cursors.Default;
				bLoading=false;
			}
		}
        public void LoadPageEventhandler(EPForm page)
        {
            objPrj.LoadPageEventHandlers(page);
        }
		private void mnuRestart(Object sender, EventArgs e)
		{
			mnuRun(sender,e);
		}

		public void RefreshPage(EPForm page)
		{
			page.Refresh();
		}
        /// <summary>
        /// Registered as clsAppGlobals.OnSetDeltaSchedule and used by toggleDesignRun; both open
        /// the run settings dialog.
        /// </summary>
        private void OnScheduleDeltaUpdate(object sender, EventArgs e)
        {
            ShowConfig();
        }
		/// <summary>
		/// In run mode the dialog needs a user who may configure; if the current user cannot, a
		/// login (message 23) is offered once. When the dialog returns Abort the application
		/// closes; without permission, menu message 61 is shown.
		/// </summary>
		public void ShowConfig()
		{
			bool bOk=false;
			if(clsAppGlobals.RunMode)
			{
				if(objUser!=null && objUser.CanDoConfig())
				{
					bOk=true;
				}
				if(!bOk)
				{
                    objUser = objPrj.login(objUIText.GetText(clsUIep.objMainMsg, (ushort)23), null);
					if(objUser!=null)
					{
						bOk=objUser.CanDoConfig();
					}
				}
			}
			else
			{
				bOk=true;
			}
			if(bOk)
			{
                dlgRunMonitor dlgRun = new dlgRunMonitor();
                if (clsAppGlobals.ShowModule(dlgRun, this) == DialogResult.Abort)
				{
                    dlgRun.Dispose();
					Close();
				}
                else
                {
                    dlgRun.Dispose();
                }
			}
			else
			{
				clsAppGlobals.MsgBox(objUIText.GetText(objUIMenu,(ushort)61));
			}
		}
		private void OnDeltaDistribution(Object sender, EventArgs e)
		{
		}

		private void restoreDesignTools()
		{
		}
		private void OnDistribution(Object sender, EventArgs e)
		{
		}

		private void SetGrid(Object sender, EventArgs e) 
		{
		}
		private void HelpContents(Object sender, EventArgs e)
		{
		}
		private void showReference(string sFile)
		{
		}

		private void Reference(Object sender, EventArgs e)
		{
			showReference(null);
		}
		private void Tutorial(Object sender, EventArgs e)
		{
		}
		private void About(Object sender, EventArgs e)
		{
		}
        /// <summary>
        /// Reuses the given menu or creates an empty one.
        /// </summary>
        public ContextMenu createMainMenu(ContextMenu menu)
        {
            return (menu == null) ? new ContextMenu() : menu;
        }

		/// <summary>
		/// Saves the design page list, closes the pages and the database engine, so the connection
		/// dialog can change databases; FinishDBDesign reopens the pages.
		/// </summary>
		public void PrepareDBDesign()
		{
			objMainForm.saveDesignPages();
			objMainForm.objPageRing.ClearPages();
			objApp.CloseJet();
		}
		public void FinishDBDesign()
		{
			restoreDesignPages();
		}
		public void databases(Object sender, EventArgs e)
		{
			PrepareDBDesign();
			dlgConnect dlgCnn=new dlgConnect();
			dlgCnn.LoadConnections();
			dlgCnn.NoSelect();
            clsAppGlobals.ShowModule(dlgCnn, this);
            dlgCnn.Dispose();
			FinishDBDesign();
		}
		private void toggleDesktop(Object sender, EventArgs e)
		{
			objApp.bCoverDesktop=!objApp.bCoverDesktop;
			objApp.Changed=true;
			setOpacity();
		}
        /// <summary>
        /// The indicator appears only in design mode, with the option on and more than one language
        /// in use. It sits at the top right of the primary screen, is recreated when disposed or
        /// disposing, and shows the current language's name and image. In every other case it is
        /// closed and the reference dropped.
        /// </summary>
        public void ShowLangIndicator()
        {
            if (objConfig == null)
                return;
            if (objConfig.bShowLanguage && clsPropLanguageDesc.LanguageCount > 1 && !clsAppGlobals.RunMode)
            {
                if (langIndicator == null)
                {
                    langIndicator = new frmLang();
                    langIndicator.Show();
                    langIndicator.Top = 0;
                    langIndicator.Left = Screen.PrimaryScreen.Bounds.Width - langIndicator.Width;
                }
                else if (langIndicator.Disposing || langIndicator.IsDisposed)
                {
                    langIndicator = new frmLang();
                    langIndicator.Show();
                    langIndicator.Top = 0;
                    langIndicator.Left = Screen.PrimaryScreen.Bounds.Width - langIndicator.Width;
                }
                stPropertySelection stSel = clsPropLanguageDesc.GetCurrentLang();
                langIndicator.ShowLang(stSel.sName, stSel.Attributes as Image);
                langIndicator.TopMost = true;
                langIndicator.Show();
            }
            else
            {
                if (langIndicator != null)
                {
                    try
                    {
                        if (!langIndicator.Disposing)
                            langIndicator.Close();
                    }
                    catch { }
                    langIndicator = null;
                }
            }
        }
        private void toggleLangIndicator(Object sender, EventArgs e)
        {
            objConfig.bShowLanguage = !objConfig.bShowLanguage;
            objConfig.bDirty = true;
            ShowLangIndicator();
        }
        /// <summary>
        /// Creates an instance of each public concrete class that implements IUIText or
        /// IUIResource, matched by interface name, except clsUIMessages and clsUIMethodParam. Their
        /// texts are registered with objUIText as defaults. Classes without a usable parameterless
        /// constructor show a message and are skipped.
        /// </summary>
        private void loadAssemblyUIelements(Assembly ab)
        {
            Type[] ts = ab.GetExportedTypes();
            if (ts != null)
            {
                for (int i = 0; i < ts.Length; i++)
                {
                    if (ts[i].IsClass && (!ts[i].IsAbstract) && (!ts[i].IsArray) && (!ts[i].IsCOMObject))
                    {
                        Type t = ts[i].GetInterface("IUIText");
                        Type tr = ts[i].GetInterface("IUIResource");
                        if (t != null || tr != null)
                        {
                            if (!ts[i].Equals(typeof(clsUIMessages)))
                            {
                                if (!ts[i].Equals(typeof(clsUIMethodParam)))
                                {
                                    try
                                    {
                                        object obj = Activator.CreateInstance(ts[i]);
                                        IUIText it = obj as IUIText;
                                        if (it != null)
                                        {
                                            objUIText.CheckDefaultText(it.GetAllUI(), true);
                                        }
                                        IUIResource ir = obj as IUIResource;
                                        if (ir != null)
                                        {
                                            IUIText[] texts = ir.GetUITexts();
                                            if (texts != null)
                                            {
                                                objUIText.CheckDefaultText(texts, true);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        clsAppGlobals.MsgBox(this, ts[i].ToString() + "\r\n" + e.Message + "\r\n" + e.StackTrace);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
		private void loadAllUIelements(Object sender, EventArgs e)
		{
			Cursor=Cursors.WaitCursor;
            IUIText[] uil;
            Assembly[] objDomains = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < objDomains.Length; i++)
            {
                loadAssemblyUIelements(objDomains[i]);
			}
			uil=new IUIText[6];
			uil[0]=ep.objButtons;
			uil[1]=ep.objMsg;
			uil[2]=ep.objUIForms;
			uil[3]=clsUIep.objMainMsg;
			uil[4]=objUIMenu;
			uil[5]=ep.objMenus;
            try
            {
                objUIText.CheckDefaultText(uil, true);
            }
            catch (Exception x)
            {
                clsAppGlobals.MsgBox(this, x.Message + "\r\n" + x.StackTrace);
            }
			if(objLoadables!=null)
			{
				for(int i=0;i<objLoadables.Count;i++)
				{
                    loadAssemblyUIelements(objLoadables[i].LoadedAssembly);
				}
			}
			Cursor=Cursors.Default;
		}
		private void UISelLanguage(Object sender, EventArgs e)
		{
		}
        //copy
        public bool HasObjectsToCopy()
        {
            bool b = false;

            return b;
        }
        //paste
        public bool HasObjectsToPaste()
        {
            bool b = false;

            return b;
        }
        //
        public void mnuCopy(Object sender, EventArgs e)
        {
        }
        public EPForm CreatePageFromLib(EPForm page)
        {
            return null;
        }
        public void PastePage(PageData data)
        {
        }
        public void mnuPaste(Object sender, EventArgs e)
        {

        }
		/// <summary>
		/// In design mode a right click shows the page context menu at the cursor.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(!clsAppGlobals.RunMode)
			{
				if(e.Button==MouseButtons.Right)
				{
                    ContextMenu menu = createMainMenu(null);
                    addPageMenus(menu);
                    menu.Show(this, new Point(e.X, e.Y));

				}
			}
		}
        private void addPageMenus(ContextMenu menu)
        {
        }
		private void addPagesMenu(MenuItem menu,int PrjID,int nPrjLevel)
		{

		}
        private void addNewPageTemplate(object sender, EventArgs e)
        {
        }
        private void mnuOpenPage(object sender, EventArgs e)
        {
        }
        private void mnuShowAppProperties(object sender, EventArgs e)
        {
        }
		#region message
		/// <summary>
		/// While not closing: activation re-registers F2 if it is missing and allowed, and
		/// deactivation drops the design hotkeys and F2, except that F2 stays registered for a
		/// kiosk app in run mode. WM_HOTKEY is dispatched by ID only while active. base.WndProc
		/// runs for every message, closing or not, and exceptions are reported instead of escaping
		/// the message loop.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			try
			{
				if (!bClosing)
				{
					switch (m.Msg)
					{
					case WM_ACTIVATEAPP:
						if ((int)m.WParam != 0)
						{
							if (!bF2success && !objApp.DisableF2)
							{
								bF2success = NativeWIN32.RegisterHotKey(Handle,
											 nHotkeyF2, 0, Keys.F2);
							}
							bActivated = true;
						}
						else
						{
							bActivated = false;
							removeDesignHotKeys();
							if (bF2success &&
								!(clsAppGlobals.RunMode && objApp.AppType == enumAppTypes.Kiosk))
							{
								bF2success = false;
								NativeWIN32.UnregisterHotKey(Handle, nHotkeyF2);
							}
						}
						break;
					case WM_HOTKEY:
						if (bActivated)
						{
							if ((int)m.WParam == nHotkeyF2)
							{
								toggleDesignRun();
							}
							else if ((int)m.WParam == nHotkeyW)
							{
								showWindowList();
							}
							else if ((int)m.WParam == nHotkeyF1)
							{
								openHelp();
							}
						}
						break;
					}
				}
				base.WndProc(ref m);
			}
			catch (Exception x)
			{
				clsAppGlobals.NotifyException(null, x);
			}
		}
        #endregion

        private void onSwitchWindow(object sender, EventArgs e)
        {
        }
		/// <summary>
		/// F1 handler. Reads the current object's static type name with UseDefault on, so the
		/// default-language name is used, and falls back to "page".
		/// </summary>
		private void openHelp()
		{
			string sFile="page";
            Iepid page = clsAppGlobals.CurrentObject as Iepid;
            if (page != null)
			{
                clsUIText.UseDefault = true;
                sFile = page.StaticTypeName;
                clsUIText.UseDefault = false;
			}
			showReference(sFile);
		}
		private void showWindowList()
		{
		}
		#region Main window
		/// <summary>
		/// Closes the shared owner form. Unless the close is unconditional: a kiosk app in run mode
		/// asks for confirmation and cancels on anything but OK, and design mode cancels and
		/// schedules TMFUNC_ASKCLOSE so the prompt runs from timer1. Otherwise it marks closing and
		/// exiting and runs CloseApp.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
            if (frmOwner2 != null)
            {
                if (!frmOwner2.IsDisposed)
                {
                    frmOwner2.Close();
                }
                frmOwner2 = null;
            }
			if(objApp!=null && !bUnconditionalClose)
			{
				if(clsAppGlobals.RunMode)
				{
					if(objApp.AppType==enumAppTypes.Kiosk)
					{
                        dlgAskKiskExit dlg=new dlgAskKiskExit();
                        if (clsAppGlobals.ShowModule(dlg, null) != DialogResult.OK)
						{
							e.Cancel=true;
							return;
						}
                    }
				}
				else
				{
					byTmFunc=TMFUNC_ASKCLOSE;
					timer1.Enabled=true;
					e.Cancel=true;
					return;
				}
			}
			bClosing=true;
			bExiting=true;
			CloseApp();
		}
		/// <summary>
		/// Loads assemblies and types only once: while objLoadables is null, dlgAutoTask runs
		/// LoadAssemblies(object) with message 29 as its caption.
		/// </summary>
		private void LoadTypes()
		{
            if (objLoadables == null)
            {
                dlgAutoTask dlgA = new dlgAutoTask();
                dlgA.Start(clsAppGlobals.objUIText.GetText(clsUIep.objMainMsg, (ushort)29), new fpAutoTask(this.LoadAssemblies), null, this);
            }
		}
        #endregion

        public void OpenProperties(object sender, EventArgs e)
        {
        }

        private void checkNewName(object sender,NameEventArgs e, Form dlgOwner)
        {
            EPForm frm = sender as EPForm;
            e.bCancel = false;//default
            if (frm == null)
            {
                clsApp app = sender as clsApp;
                if (app != null)
                {
                    return;
                }
                clsPrj prj = sender as clsPrj;
                if (prj != null)
                {
                    if (!this.objPrj.CheckPrjNewName(prj.nPrjID, e.sNewName))
                    {
                        e.bCancel = true;
                        clsAppGlobals.MsgBox(dlgOwner, objUIText.GetText(clsUIep.objMainMsg, (ushort)19), objUIText.GetText(clsUIep.objMainMsg, (ushort)20));
                    }
                    return;
                }
                IPerformer p = sender as IPerformer;
                if (p != null)
                {
                    if (p.ParentID == 0)
                    {
                        e.bCancel = !objApp.CheckNewChildName(p, e.sNewName);
                    }
                    else
                    {
                        EPForm page = this.objPageRing.FindPageByID(p.ParentID);
                        if (page != null)
                        {
                            e.bCancel = !page.CheckNewChildName(p, e.sNewName);
                        }
                    }
                }
            }
            else
            {
                e.bCancel = !this.objPrj.CanChangeToNewPageName(((Iepid)frm).ID, e.sNewName);
            }
            if (e.bCancel)
            {
                clsAppGlobals.MsgBox(dlgOwner, objUIText.GetText(clsUIep.objMainMsg, (ushort)34), objUIText.GetText(clsUIep.objMainMsg, (ushort)33));
            }
        }
        /// <summary>
        /// Always false, so OpenApp keeps run mode and toggleDesignRun opens the settings dialog
        /// instead of switching to design.
        /// </summary>
        private bool canDesign()
        {
            return false;
        }
        /// <summary>
        /// F2 handler. In run-only mode, or when design is not allowed, it opens the run settings
        /// dialog. Otherwise, under lock(this) and the bLoading guard, it closes dialogs and pages
        /// and switches mode: from run it fires the end event and calls SetDesignMode(false), from
        /// design it calls resumeRun. TMFUNC_MODECHANGE then finishes 500 ms later.
        /// </summary>
        public void toggleDesignRun()
        {
            if (clsAppGlobals.bRunOnly)
            {
                OnScheduleDeltaUpdate(null, null);
                return;
            }
            if (clsAppGlobals.RunMode)
            {
                if (!canDesign())
                {
                    OnScheduleDeltaUpdate(null, null);
                    return;
                }
            }
            lock (this)
            {
                if (bLoading)
                    return;
                bLoading = true;
                
                bChangingRunDesignState = true;
                clsAppGlobals.CloseAllDialog();
                this.objPageRing.ClearPages();
                timer1.Interval = 500;
                if (clsAppGlobals.RunMode)
                {
                    objApp.FireStartEnd(false);
                    clsAppGlobals.RunMode = false;
                    SetDesignMode(false);
                }
                else
                {
                    bReturnToDesign = true;
                    resumeRun();
                }
                byTmFunc = TMFUNC_MODECHANGE;
                timer1.Enabled = true;
                bChangingRunDesignState = false;
            }
        }
		protected override void OnKeyUp(KeyEventArgs e)
		{
		}

		/// <summary>
		/// Uses whatever interval timer1 last had; the job shows the shutdown dialog.
		/// </summary>
		public void ScheduleFailureShutdown()
		{
			byTmFunc=TMFUNC_FAILSHUTDOWN;
			timer1.Enabled=true;
		}
		public void ScheduleRestart()
		{
			byTmFunc=TMFUNC_RESTART;
			timer1.Enabled=true;
		}
		/// <summary>
		/// Disables the timer first, so each scheduled job runs once per scheduling. A TRYCLOSE is
		/// dropped, and bExiting cleared, when a page became visible in the meantime. Kiosk apps
		/// ask before closing; when the user declines, the home page is reopened, or the whole
		/// project when it has already been closed. MODECHANGE finishes a mode switch and, in
		/// design mode, restores pages or falls back to the home page.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			timer1.Enabled=false;
			switch(byTmFunc)
			{
				case TMFUNC_ASKCLOSE:
					ExitApp(this, new EventArgs());
					break;
				case TMFUNC_TRYCLOSE:
				case TMFUNC_CLOSE:
					if(byTmFunc==TMFUNC_TRYCLOSE && !objPageRing.AllHidden())
					{
						bExiting=false;
						break;
					}
					if(objApp.AppType == enumAppTypes.Kiosk)
					{
                        dlgAskKiskExit dlg=new dlgAskKiskExit();
                        if (clsAppGlobals.ShowModule(dlg, null) == DialogResult.OK)
						{
							ExitApp(null,null);
						}
						else
						{
							bExiting=false;
							if(objPrj!=null)
							{
								OpenShowPage(objPrj.HomePageID);
							}
							else
							{
								if (!OpenApp(sPrjFile,true,false))
								{
									clsAppGlobals.NotifyException(this, new Exception("Re-start project failed"));
								}
							}
						}
					}
					else
					{
						ExitApp(null,null);
					}
					break;
				case TMFUNC_SHUTDOWN:
					ExitApp(null,null);
					break;
				case TMFUNC_FAILSHUTDOWN:
                    dlgShutdown dlgs=new dlgShutdown();
                    clsAppGlobals.ShowModule(dlgs, this);
                    dlgs.Dispose();
					break;
				case TMFUNC_RESTART:
					ReStart();
					break;
				case TMFUNC_MODECHANGE:
					if(Visible)
					{
						KeyPreview=true;
						this.Refresh();
					}
					bLoading=false;
					if(!clsAppGlobals.RunMode)
					{
						restoreDesignPages();
						if(objPageRing.getStartIndex()<0)
						{
							OpenShowPage(objPrj.objPrj.nHomePageID);
						}
					}
					break;
			}
		}
		// Interface Commands to Performers

		/*
		 * The following functions are designed for conditions and actions
		 * They are not right for Task to call
		 */
		
		public string GetEventName(int PageID, int CtrlID, int EventID)
		{
            // Loads the page without showing it when needed. Returns "" when the performer cannot
            // be found.
            IPerformer pObj = findPerformer(PageID, CtrlID, true, false);
			if(pObj != null)
			{
				return pObj.InstanceName + "." + pObj.getEventNameByID(EventID);
			}
			return "";
		}
		/// <summary>
		/// Resolves a performer by page and control ID. (0, 0) is always the app, even when a
		/// library item is set; (-1, n) means page n itself; page 0 searches the app's children by
		/// ID. For other pages the order is: the ring, the load buffer, objPrj.LastLoadedPage, and
		/// finally OpenShowPage when bCreate allows and not exiting. LastLoadedPage is used without
		/// comparing its ID with PageID. Control 0 returns the page; otherwise the page searches
		/// its components.
		/// </summary>
		public IPerformer findPerformer(int PageID,int ctrlID, bool bCreate, bool bShow)
		{
            if (PageID == 0 && ctrlID == 0)
            {
                return objApp;
            }
            if (objLibItem != null)
            {
                return objLibItem.findPerformer(PageID, ctrlID, bCreate, bShow);
            }
            if (PageID == -1)
			{
				//caller is the control itself
				PageID=ctrlID;
				ctrlID=0;
			}
			if(PageID<0 || ctrlID<0)
				return null;
			IPerformer findObj = null;			
			if(PageID==0) //global variable
			{
				if(ctrlID==0)
				{
					findObj=objApp;
				}
				else
				{
					for(int i = 0; i < objApp.ControlCount; i++)
					{
						if(((Iepid)objApp.GetChild(i)).ID == ctrlID)
						{
							findObj=objApp.GetChild(i);
							break;
						}
					}
				}
			}	
			else
			{
				EPForm vPage = objPageRing.FindPageByID(PageID);
                if (vPage == null)
                {
                    vPage = clsAppGlobals.pageLoadBuffer.GetPage(PageID);
                }
                if (vPage == null)
                {
                    vPage = objPrj.LastLoadedPage;
                }
                if (vPage == null)
                {
                    if (bCreate)
                    {
                        if (!bExiting)
                        {
                            vPage = OpenShowPage(PageID, bShow);
                        }
                    }
                }
				if(vPage!=null)
				{
					if(ctrlID==0)
					{
						findObj=vPage;
					}
					else
					{
                        findObj = vPage.FindComponentByID(ctrlID);
					}
				}
			}
			return findObj;
		}
		public void ResetTopMost()
		{
		}	
		private bool SelectEventHandler(IPerformer p, IEvent ev)
		{
            bool b = false;

			return b;
		}
		/// <summary>
		/// Renames the task or action in the app and in every open page, walking the ring until the
		/// next index is negative.
		/// </summary>
		public void UpdateActionName(int TaskID,string name, bool bIsAction)
		{
			clsAppGlobals.UpdateActionName(objApp,TaskID,name,bIsAction);
            EPForm page;
            int i = objPageRing.getStartIndex();
            while (i >= 0)
            {
                page = objPageRing.getPageByIndex(i);
                if (page != null)
                {
                    clsAppGlobals.UpdateActionName(page, TaskID, name, bIsAction);
                }
                i = objPageRing.getNextIndex(i);
            }
		}
		/// <summary>
		/// Inserts each assembly into the project, stores the new ID on its registration, records
		/// its interface name, and merges the batch into objLoadables, which must already exist.
		/// </summary>
		public void OnSaveAssemblies(clsTypeAssembly[] objAssemblies)
		{
			int nAssemblyID;
			int i;
			for(i=0;i<objAssemblies.Length;i++)
			{
				nAssemblyID=objPrj.InsertAssembly(objAssemblies[i].Filename,1);
				objAssemblies[i].AssemblyReg.AssemblyID=nAssemblyID;
				objPrj.InsertInterface(nAssemblyID,objAssemblies[i].InterfaceName());
			}
			objLoadables.MergeAssemblies(objAssemblies);
		}
		/// <summary>
		/// Removes the assembly from the project, from the loaded set and from every registered
		/// type list.
		/// </summary>
		public void OnRemoveAssembly(int AssemblyID)
		{
			objPrj.RemoveAssembly(AssemblyID);
			objLoadables.removeAssembly(AssemblyID);
			if(loadableTypes!=null)
			{
				for(int i=0;i<loadableTypes.Length;i++)
				{
					loadableTypes[i].RemoveAssembly(AssemblyID);
				}
			}
		}
        /// <summary>
        /// Finds where an assembly is used. FlagUsage is installed as the load hook, and then the
        /// app object and every page template are loaded (with event handlers when the template
        /// alone did not flag usage). Every load that touches the assembly adds "Application" or
        /// the page name. Progress is cnt / pageCount; 4 pages report 0.25, 0.5, 0.75 and 1.0.
        /// Returns null when nothing uses the assembly.
        /// </summary>
        public string[] OnCheckAssemblyUsed(clsTypeAssembly objFile, dlgDelType dlg)
        {
            string[] sPages=null;
            if (objLoadables != null)
            {
                int k = objLoadables.FindAssemblyByID(objFile.AssemblyID);
                if (k >= 0)
                {
                    clsAssemblyReg objA = objLoadables[k];
                    clsAppGlobals.OnLoadableLoad = new fnOnAssemblyUsed(objA.FlagUsage);
                    objA.bAssemblyUsed = false;
                    this.objPrj.LoadAppObject();
                    if (objA.bAssemblyUsed)
                    {
                        sPages = new string[1];
                        sPages[0] = "Application";
                    }
                    EPForm page;
                    int n = objPrj.GetPageCount();
                    if (n > 0)
                    {
                        double m = 1.0 / n;
                        int cnt = 1;
                        int i;
                        clsRec rs = objPrj.GetAllPageIDs();
                        while (rs.dr.Read())
                        {
                            dlg.SetCheckingProgress(cnt * m);
                            objA.bAssemblyUsed = false;
                            page = objPrj.LoadPageTemplate(rs.dr.GetInt32(0));
                            if (!objA.bAssemblyUsed)
                            {
                                this.objPrj.LoadPageEventHandlers(page);
                            }
                            if (objA.bAssemblyUsed)
                            {
                                if (sPages == null)
                                {
                                    sPages = new string[1];
                                    i = 0;
                                }
                                else
                                {
                                    i = sPages.Length;
                                    string[] vs = new string[i + 1];
                                    for (int h = 0; h < i; h++)
                                    {
                                        vs[h] = sPages[h];
                                    }
                                    sPages = vs;
                                }
                                sPages[i] = ((Iepid)page).InstanceName;
                            }
                            cnt++;
                        }
                        rs.Close();
                    }
                    clsAppGlobals.OnLoadableLoad = null;
                }
            }
            return sPages;
        }

        /// <summary>
        /// Only .dll files are considered. The path is lower-cased with forward slashes turned to
        /// backslashes before registration. Files that are not loadable assemblies
        /// (BadImageFormatException) are skipped; any other error is thrown again.
        /// </summary>
        private void LoadAssembly(string path)
        {
            if (clsFileUtil.GetFileExt(path) != "dll")
            {
                return;
            }
            path = path.ToLower();
            path = path.Replace("/", "\\");
            try
            {
                clsAssemblyReg objDLL = new clsAssemblyReg(1, path, 1);
                if (objDLL.LoadedAssembly != null)
                {
                    int nAssemblyID = objPrj.InsertAssembly(path, 1);
                    objDLL.AssemblyID = nAssemblyID;
                    objLoadables.AppendAssembly(objDLL);
                }
            }
            catch (BadImageFormatException)
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }
		/// <summary>
		/// Builds a new collection from every .dll in the base directory, letting the UI process
		/// messages between files.
		/// </summary>
		private void LoadAssemblies()
		{
            objLoadables = new clsAssemblies();
			int i = 0;
			string[] filenames = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll");
			for (i = 0; i < filenames.Length; i++)
			{
				LoadAssembly(filenames[i]);
				Application.DoEvents();
			}
		}
        /// <summary>
        /// Matches fpAutoTask for dlgAutoTask. Three phases: register each loadable interface found
        /// in the assemblies, offer every public concrete class not named "EPForm" to each type
        /// list through CheckAddType, and add the tools, showing a report of failed files with the
        /// splash hidden. Throws when no assembly supplies a loadable interface.
        /// </summary>
        public bool LoadAssemblies(Object param1)
        {
            LoadAssemblies();
            int i;
            int j;
            if (objLoadables != null)
            {
                for (i = 0; i < objLoadables.Count; i++)
                {
                    clsTypes[] vint = objLoadables[i].FindLoadableInterface();
                    if (vint != null)
                    {
                        for (j = 0; j < vint.Length; j++)
                        {
                            int ni = OnRegisterTypes(vint[j]);
                            if (loadableTypes == null)
                            {
                                throw new Exception("Registering types failed");
                            }
                            if (ni < 0 || ni >= loadableTypes.Length)
                            {
                                throw new Exception("idx mismatch loadableTypes");
                            }
                        }
                    }
                }
            }
            if (loadableTypes == null)
            {
                throw new Exception("extended interface is null");
            }
            if (objLoadables != null)
            {
                for (i = 0; i < objLoadables.Count; i++)
                {
                    Assembly ab = objLoadables[i].LoadedAssembly;
                    if (ab != null)
                    {
                        Type[] ts;
                        try
                        {
                            ts = ab.GetExportedTypes();
                        }
                        catch (Exception x)
                        {
                            ts = null;
                            clsAppGlobals.NotifyException(this, x);
                        }
                        if (ts != null)
                        {
                            for (j = 0; j < ts.Length; j++)
                            {
                                if (ts[j].IsClass)
                                {
                                    if (!ts[j].IsAbstract)
                                    {
                                        if (ts[j].Name.CompareTo("EPForm") != 0)
                                        {
                                            int n;
                                            for (n = 0; n < loadableTypes.Length; n++)
                                            {
                                                try
                                                {
                                                    loadableTypes[n].CheckAddType(ts[j], objLoadables[i]);
                                                }
                                                catch (Exception x)
                                                {
                                                    clsAppGlobals.NotifyException(this, x);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            clsToolList.dlgReport = new dlgLoadTypeFailed();
            clsToolList.dlgReport.onCheckFile = new NotifyFramework(this.onCheckFailedFile);
            clsToolList.AddTypes();
            if (clsToolList.dlgReport.FileCount> 0)
            {
                if (objSplash != null)
                {
                    if (!objSplash.IsDisposed)
                    {
                        objSplash.Visible = false;
                    }
                }
                clsAppGlobals.ShowModule(clsToolList.dlgReport, null);
                clsToolList.dlgReport.Dispose();
            }
            clsToolList.dlgReport = null;
            return true;
        }

        /// <summary>
        /// Returns whether a file should be checked again. The registry time is compared first with
        /// the file's last write time and then with that time cut to whole seconds, since the
        /// stored value has no milliseconds. Example: a file written at 10:00:00.750 with 10:00:00
        /// stored fails the first test, passes the second and is skipped. A newer file stores its
        /// time and returns true, and an error also returns true.
        /// </summary>
        private bool onCheckFailedFile(object sender)
        {
            bool checkAgain=true;
            if (sender == null)
                return false;
            try
            {
                WinUtilEP winReg = new WinUtilEP("TypeFiles");
                string sFile = sender.ToString();
                string fileName = Path.GetFileNameWithoutExtension(sFile);
                FileInfo f = new FileInfo(sFile);
                DateTime dt = winReg.GetRegValueDateTime(fileName);
                if (dt >= f.LastWriteTime)//GetRegValueDateTime: no milliseconds
                {//"Checking file be skipped:" + sFile;
                    checkAgain = false;
                }
                else
                {
                    DateTime dtf = new DateTime(f.LastWriteTime.Year, f.LastWriteTime.Month, f.LastWriteTime.Day
                        , f.LastWriteTime.Hour, f.LastWriteTime.Minute, f.LastWriteTime.Second, 0);
                    if (dt >= dtf) //SetRegValue: no millseconds
                    {//"Checking file be skipped:" + sFile;
                        checkAgain = false;
                    }
                    else
                    {
                        winReg.SetRegValue(fileName, f.LastWriteTime);
                    }
                }
            }
            catch (Exception ex)
            {
                clsAppGlobals.NotifyException(sender, ex);
            }
            return checkAgain;
        }
		/// <summary>
		/// Acts every fifth tick. When frmAds.nMax is positive (set by ShowUnreg after licences
		/// lapsed), run-only mode exits and otherwise the cursor is restored and the mode toggled.
		/// Otherwise it keeps one advertisement window open, creating a new one when the old one
		/// has been disposed.
		/// </summary>
		private void tmAds_Tick(object sender, System.EventArgs e)
		{
			nAdsTmCount++;
			if(nAdsTmCount<5)
				return;
			nAdsTmCount=0;
			if(frmAds.nMax>0)
			{
                if (clsAppGlobals.bRunOnly)
                {
                    ExitApp(null, null);
                }
                else
                {
                    WinUtil.ShowCursor(true); //true--> restore cursor since daemon will disable it
                    toggleDesignRun();
                }
                return;
			}
            if (objAds != null)
            {
                if (objAds.IsDisposed)
                {
                    objAds = null;
                }
            }
			if(objAds==null)
			{
				objAds=new frmAds();
				objAds.TopLevel=true;
				objAds.Show();
			}
		}
        #region delta
        /// <summary>
        /// Checks for delta releases and logs the result with a universal timestamp. A positive
        /// count schedules the apply prompt. On failure, n of -1 schedules the shutdown dialog and
        /// any other value shows the message for 10 s.
        /// </summary>
        private void tmDeltaReceiver_Tick(object sender, EventArgs e)
        {
            string sErr;
            int n;
            if (objDeltaReceiver.CheckReceive(out n, out sErr))
            {
                string szInfo = DateTime.Now.ToString("u") + " delta update applied:" + n.ToString();
                WinUtil.WriteLog(szInfo);
                if (n > 0)
                {
                    ScheduleApplyDelta();
                }
            }
            else
            {
                string szInfo = DateTime.Now.ToString("u") + " delta update failed. " + sErr;
                WinUtil.WriteLog(szInfo);
                if (n == -1)
                {
                    ScheduleFailureShutdown();
                }
                else
                {
                    frmInfo.ShowMessage(szInfo, 10000);
                }
            }
        }
        /// <summary>
        /// Adds the folder and starts a one-shot delete 1 s later. The array is replaced on each
        /// add, and one lock object guards it against a delete running at the same moment.
        /// </summary>
        public static void ScheduleDelDirs(string sDir)
        {
            int n;
            lock (objDelDirsLock)
            {
                if (sDirsToDelete == null)
                {
                    sDirsToDelete = new string[1];
                    n = 0;
                    sDirsToDelete[n] = sDir;
                }
                else
                {
                    string[] ss;
                    int nn;
                    n = sDirsToDelete.Length;
                    ss = new string[n + 1];
                    for (nn = 0; nn < n; nn++)
                    {
                        ss[nn] = sDirsToDelete[nn];
                    }
                    sDirsToDelete = ss;
                    sDirsToDelete[n] = sDir;
                }
            }
            // Each call starts a new one-shot timer 1 s ahead. onDelDir returns at once when the
            // list is already null, so an earlier timer firing after the list was processed does
            // nothing.
            tmDelDir = new System.Threading.Timer(new TimerCallback(onDelDir), null, 1000, -1);
        }
        /// <summary>
        /// Runs on a thread-pool thread. Deletes each pending directory recursively and marks it
        /// done with "", so a retry skips it. If a delete throws, the read-only flags of the
        /// remaining directories are cleared and the attempt repeats 100 ms later, until every
        /// directory is gone.
        /// </summary>
        private static void onDelDir(object state)
        {
            if (sDirsToDelete != null)
            {
                int i;
                lock (objDelDirsLock)
                {
                    bool b = true;
                    try
                    {
                        if (sDirsToDelete != null)
                        {
                            for (i = 0; i < sDirsToDelete.Length; i++)
                            {
                                if (sDirsToDelete[i].Length > 0)
                                {
                                    Directory.Delete(sDirsToDelete[i], true);
                                    sDirsToDelete[i] = "";
                                }
                            }
                            sDirsToDelete = null;
                        }
                        tmDelDir = null;
                    }
                    catch
                    {
                        b = false;
                    }
                    if (!b)
                    {
                        try
                        {
                            for (i = 0; i < sDirsToDelete.Length; i++)
                            {
                                if (sDirsToDelete[i].Length > 0)
                                {
                                    UtilFiles.RemoveReadOnly(sDirsToDelete[i]);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            clsAppGlobals.NotifyException(null, e);
                        }
                        tmDelDir = new System.Threading.Timer(new TimerCallback(onDelDir), null, 100, -1);
                    }
                }
            }
        }
        /// <summary>
        /// Posts WM_KIOSKMONITOR to the monitor window recorded by clsScreenUpload every minute
        /// while crash detection is on.
        /// </summary>
        private static void onCrashMonitor(object state)
        {
            clsScreenUpload sup = new clsScreenUpload();
            int hMonitor = sup.hWnd;
            WinUtil.PostMessage(new IntPtr(hMonitor), WM_KIOSKMONITOR, 0, 0);
        }
        /// <summary>
        /// Tells the monitor process that the configuration changed.
        /// </summary>
        public static void onConfigChange()
        {
            clsScreenUpload sup = new clsScreenUpload();
            int hMonitor = sup.hWnd;
            WinUtil.PostMessage(new IntPtr(hMonitor), WM_CONFIGCHANGE, 0, 0);
        }
        /// <summary>
        /// Builds one line per registered device monitor, "ID - info - universal time", and stores
        /// the text in clsScreenUpload.DevicesInfo for the monitor; null device entries are
        /// skipped.
        /// </summary>
        private static void onHealthMonitor(object state)
        {
            clsScreenUpload sup = new clsScreenUpload();
            int n = clsAppGlobals.DeviceMonitorCount;
            if (n > 0)
            {
                IHealthMonitor dev;
                string s = "";
                for (int i = 0; i < n; i++)
                {
                    dev = clsAppGlobals.GetDeviceMonitor(i);
                    if (dev != null)
                    {
                        string ss = dev.DeviceID() + " - " + dev.HealthInfo() + " - " + DateTime.Now.ToString("u") + "\r\n";
                        s += ss;
                    }
                    Application.DoEvents();
                }
                sup.DevicesInfo = s;
            }
        }
        public void ScheduleApplyDelta()
        {
            tmApplyDelta.Enabled = true;
        }
        /// <summary>
        /// param1 must be a clsDeltaReturn; it receives the release count and error text, and the
        /// return value is ProcessReleases' result.
        /// </summary>
        public static bool applyDelta(object param1)
        {
            bool b = false;
            int n;
            string err;
            clsDeltaReceiver dr = new clsDeltaReceiver();
            b = dr.ProcessReleases(out n, out err);
            clsDeltaReturn dlret = (clsDeltaReturn)param1;
            dlret.nCount = n;
            dlret.sErr = err;
            return b;
        }
        /// <summary>
        /// Disables itself first. While bCannotApplyDelta is set it retries on the next tick. On
        /// Yes it starts update.exe with a /U argument that Main parses back, and exits once the
        /// start succeeds; on No it asks again in 60 s. Example argument:
        /// /U1234_abc_N_"C:\p\a.ezp". A failed start (32 or less) is logged and the app keeps
        /// running.
        /// </summary>
        private void tmApplyDelta_Tick(object sender, EventArgs e)
        {
            tmApplyDelta.Enabled = false;
            if (bCannotApplyDelta)
            {
                tmApplyDelta.Enabled = true;
                return;
            }
            dlgAskApplyDelta dlga = new dlgAskApplyDelta();
            if (clsAppGlobals.ShowModule(dlga, this) == DialogResult.Yes)
            {
                dlga.Dispose();
                string ss, cmd, szCMD;
                int iRet;
                ss = Handle.ToInt32().ToString();
                cmd = "/U" + ss + "_" + ((IProperties)objApp).getProperty(4, null).ToString() + "_";
                if (objApp.AppType == enumAppTypes.Kiosk)
                {
                    cmd += "Y_\"";
                }
                else
                {
                    cmd += "N_\"";
                }
                cmd += sPrjFile;
                cmd += "\"";
                szCMD = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                szCMD = WinUtil.MakePath(szCMD) + "update.exe";

                iRet = WinUtil.ShellExecute(Handle, "open",
                    szCMD, cmd,
                    System.IO.Path.GetDirectoryName(sPrjFile),
                    WinUtil.SW_SHOW);
                if (iRet <= 32)
                {
                    string errMsg = "Error restarting...\r\n";
                    errMsg += Application.ExecutablePath;
                    errMsg += "\r\n";
                    errMsg += cmd;
                    logError(errMsg, this);
                }
                else
                {
                    ExitApp(null, null);
                }
            }
            else
            {
                dlga.Dispose();
                tmApplyDelta.Interval = 60000;
                tmApplyDelta.Enabled = true;
            }
        }
        #endregion delta
        /// <summary>
        /// Fills cnn from the current row and any following rows with the same connection ID. The
        /// main string may carry prefixes: "[AllowTop]=1[AllowNameSep]=1rest" gives AllowTop true,
        /// square-bracket delimiters and connection string "rest". A non-digit after
        /// [AllowNameSep]= is read as an enum name ending at '|'. Returns true with the reader on
        /// the next connection's first row, or false when the rows are exhausted.
        /// </summary>
        public bool ReadConnectionString(clsRec rs, EPConnectionString cnn)
        {
            cnn.ConnectionID = clsADODB.safeRecInt32(rs.dr, 0);
            cnn.Name = clsADODB.safeRecString(rs.dr, 1);
            cnn.ServerType = clsADODB.safeRecByte(rs.dr, 2);
            string sCnn = clsADODB.safeRecString(rs.dr, 3);
            sCnn = sCnn.Trim();
            if (sCnn.IndexOf("[AllowTop]=") == 0)
            {
                sCnn = sCnn.Substring(11);
                string s = sCnn.Substring(0, 1);
                cnn.AllowTop = (s == "1");
                sCnn = sCnn.Substring(1);
                if (sCnn.IndexOf("[AllowNameSep]=") == 0)
                {
                    sCnn = sCnn.Substring(15);
                    if (sCnn[0] == '0')
                    {
                        cnn.Delimeter = EnumQulifierDelimiter.None;
                        sCnn = sCnn.Substring(1);
                    }
                    else if (sCnn[0] == '1')
                    {
                        cnn.Delimeter = EnumQulifierDelimiter.SquareBrackets;
                        sCnn = sCnn.Substring(1);
                    }
                    else
                    {
                        int n = sCnn.IndexOf('|');
                        if (n > 0)
                        {
                            s = sCnn.Substring(0, n);
                            cnn.Delimeter = (EnumQulifierDelimiter)Enum.Parse(typeof(EnumQulifierDelimiter), s);
                            sCnn = sCnn.Substring(n + 1);
                        }
                    }
                }
            }
            cnn.SetString(0, sCnn);
            sCnn = clsADODB.safeRecString(rs.dr, 4);
            StringBuilder sb;
            sb = new StringBuilder(30);
            // User and database passwords are stored encrypted and decrypted with a fixed key into
            // a 30-character buffer.
            WinUtil.DecryptString("<ENCRYPTION_KEY>", sCnn, sb);
            cnn.SetUserPass(0, sb.ToString());
            sCnn = clsADODB.safeRecString(rs.dr, 5);
            sb = new StringBuilder(30);
            WinUtil.DecryptString("<ENCRYPTION_KEY>", sCnn, sb);
            cnn.SetDBPass(0, sb.ToString());
            int n1;
            // Column 6 gives an extra string index; only indices above 0 are stored, with their
            // own string and passwords. Example: rows (1, n1 0), (1, n1 2), (2, ...) give
            // connection 1 strings 0 and 2 and stop on the row of connection 2.
            do
            {
                n1 = clsADODB.safeRecInt32(rs.dr, 6);
                sCnn = clsADODB.safeRecString(rs.dr, 7);
                if (n1 > 0)
                {
                    cnn.SetString(n1, sCnn);
                    sCnn = clsADODB.safeRecString(rs.dr, 8);
                    sb = new StringBuilder(30);
                    WinUtil.DecryptString("<ENCRYPTION_KEY>", sCnn, sb);
                    cnn.SetUserPass(n1, sb.ToString());
                    sCnn = clsADODB.safeRecString(rs.dr, 9);
                    sb = new StringBuilder(30);
                    WinUtil.DecryptString("<ENCRYPTION_KEY>", sCnn, sb);
                    cnn.SetDBPass(n1, sb.ToString());
                }
                if (!rs.dr.Read())
                {
                    return false;
                }
                n1 = clsADODB.safeRecInt32(rs.dr, 0);
            } while (n1 == cnn.ConnectionID);
            return true;
        }
        /// <summary>
        /// Fills cnn in order: from the library item when set, else from the registry data source
        /// when it has keys and yields a non-empty string, else from the project database.
        /// </summary>
        public void LoadConnectionString(EPConnectionString cnn)
        {
            bool b = false;
            if (objLibItem != null)
            {
                EPConnectionString cn = objLibItem.GetDBConnection(cnn.ConnectionID);
                cnn.CopyConnection(cn);
                return;
            }
            RegDataSource dsReg = new RegDataSource(cnn);
            bool bKeys = dsReg.HasKey();
            if (bKeys)
            {
                dsReg.GetConnectionString();
                b = cnn.ConnectionString.Length > 0;
            }
            if (!b)
            {
                clsRec rs = objPrj.GetConnectionString(cnn.ConnectionID);
                if (rs.dr.Read())
                {
                    ReadConnectionString(rs, cnn);
                }
                rs.Close();
            }
        }
        /// <summary>
        /// Shows the connection dialog preselected on the given connection. On OK the chosen
        /// connection is returned in retValue and saved to the project.
        /// </summary>
        private bool ShowDialogConnectionString(Form frmOwner,ref object retValue)
        {
            EPConnectionString cnn = retValue as EPConnectionString;
            dlgConnect dlg = new dlgConnect();
            dlg.LoadConnections(this.objLibItem);
            if (cnn != null)
            {
                dlg.LoadData(cnn.ConnectionID);
            }
            if (clsAppGlobals.ShowModule(dlg, frmOwner) == DialogResult.OK)
            {
                retValue = dlg.cnnRet;
                objPrj.SaveConnectionStrings(dlg.cnnRet);
                dlg.Dispose();
                return true;
            }
            dlg.Dispose();
            return false;
        }
        /// <summary>
        /// Kiosk apps: every tick sends WM_CLOSE to each window titled "Task Manager" that can be
        /// found. Other apps: the first tick stops the timer and, without a background, hides the
        /// main form and detaches the current page from it.
        /// </summary>
        private void tmKiosk_Tick(object sender, EventArgs e)
        {
            if (objApp.AppType == enumAppTypes.Kiosk)
            {
                IntPtr hwnd = WinUtil.FindWindow(null, "Task Manager");
                if (hwnd != IntPtr.Zero)
                {
                    // A window that ignores the close is tried again on the next tick.
                    IntPtr hwndClosed = IntPtr.Zero;
                    while (hwnd != IntPtr.Zero && hwnd != hwndClosed)
                    {
                        WinUtil.SendMessage(hwnd, WM_CLOSE, 0, 0);
                        Application.DoEvents();
                        hwndClosed = hwnd;
                        hwnd = WinUtil.FindWindow(null, "Task Manager");
                    }
                }
            }
            else
            {
                tmKiosk.Enabled = false;
                if (objApp.UseBackGround)
                {
                    //nothing to do
                }
                else
                {
                    Hide();
                    EPForm page = objMainForm.objPageRing.GetCurPage();
                    if (page != null)
                    {
                        page.Owner = null;
                    }
                }
            }
        }

        /// <summary>
        /// Uses &lt;project path&gt;_actLog.mdb; for example C:\p\a.ezp gives
        /// C:\p\a.ezp_actLog.mdb. A missing file is copied from epActLog.mdb next to the
        /// executable. Returns "" after a message when neither exists.
        /// </summary>
        public string GetActLogFile()
        {
            string s = sPrjFile;
            s += "_actLog.mdb";
            if (!System.IO.File.Exists(s))
            {
                string sta = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                sta = WinUtil.MakePath(sta) + "epActLog.mdb";
                if (System.IO.File.Exists(sta))
                {
                    try
                    {
                        System.IO.File.Copy(sta, s, false);
                    }
                    catch (Exception x)
                    {
                        clsAppGlobals.NotifyException(this, x);
                    }
                }
            }
            if (System.IO.File.Exists(s))
                return s;
            clsAppGlobals.MsgBox(this, "Log database not found.");
            return "";
        }
        protected bool showMainDesignWin(object flag)
        {
            return false;
        }
        public void AskShowTutorial()
        {

        }


        #region screensaver support
        /// <summary>
        /// bCloseAll closes every page. Otherwise the pages not showing are marked so
        /// ExitScreenSaver can remove them and bring back the ones that were showing.
        /// </summary>
        private void SetupScreenSaver(bool bCloseAll)
        {
            // Hides the cursor and closes dialogs before the black screen covers everything.
            WinUtil.ShowCursor(false);
            clsAppGlobals.CloseAllDialog();
            Application.DoEvents();
            System.Threading.Thread.Sleep(0);
            this.BackColor = Color.Black;
            this.WindowState = FormWindowState.Maximized;
            this.Show();
            //covers the screen and the pages where no window manager maximizes
            this.Bounds = Screen.PrimaryScreen.Bounds;
            this.BringToFront();
            // With bCloseAll every page is closed; otherwise the visible pages are marked through
            // SetVisiblePagesAttr, so ExitScreenSaver can tell them apart.
            if (bCloseAll)
            {
                objPageRing.ClearPages();
            }
            else
            {
                objPageRing.SetVisiblePagesAttr();
            }
            // Re-enters the kiosk state when this is a kiosk app in run mode.
            this.SetKioskMode(null, null);
            clsAppGlobals.bScreenSaverMode = true;
        }
        /// <summary>
        /// Restores the cursor and background colour. The main window stays shown for kiosk apps
        /// (app property 3 or kiosk type in run mode) and in design mode; otherwise it is shown at
        /// 1x1, hidden, and set back to maximized for the next screen saver. In run mode pages
        /// marked 1 are removed; if pages remain their marks are reset, else the home page reopens
        /// alone, or the project reopens when it is already closed.
        /// </summary>
        private void ExitScreenSaver()
        {
            clsAppGlobals.CloseAllDialog();
            WinUtil.ShowCursor(true);
            bool bKiosk = clsProperty.ToBool(((IProperties)objApp)[3].objProperty.getCoreValue());
            if (!bKiosk)
            {
                bKiosk = objApp.AppType == enumAppTypes.Kiosk && clsAppGlobals.RunMode;
            }
            objApp.RefreshBKcolor();
            if (bKiosk || !clsAppGlobals.RunMode)
            {
                this.Show();
            }
            else
            {
                this.WindowState = FormWindowState.Normal;
                this.Width = 1;
                this.Height = 1;
                this.Show();
                this.Hide();
                this.WindowState = FormWindowState.Maximized;
            }
            if (clsAppGlobals.RunMode)
            {
                objPageRing.RemovePagesByAttrs(1);
                if (objPageRing.getStartIndex() >= 0)
                {
                    objPageRing.ResetVisiblePagesAttr();
                }
                else if (objPrj != null)
                {
                    OpenShowPage(objPrj.HomePageID);
                    objPageRing.ClearPages(objPrj.HomePageID);
                }
                else
                {
                    if (!OpenApp(sPrjFile, true, false))
                    {
                        clsAppGlobals.NotifyException(this, new Exception("Re-start project failed"));
                    }
                }
            }
            this.SetKioskMode(null, null);
            clsAppGlobals.bScreenSaverMode = false;
        }
        #endregion
        #region subitem support
        private void menuSubItem_Click(object sender, EventArgs e)
        {
            clsAppGlobals.MsgBox(this, objUIText.GetText(clsUIep.objMainMsg, (ushort)32));
        }
        #endregion
        private void createPerformerReference(object sender, EventArgs e)
        {

        }
        private void writeEventRef(StreamWriter sw, string ep, IEvent ev, IPerformer p)
        {
            sw.WriteLine("<tr>");
            sw.WriteLine("<td>");
            if (ep != null)
                sw.WriteLine(ep);
            sw.WriteLine("</td>");

            sw.WriteLine("<td>");
            sw.WriteLine(p.getEventNameByID(ev.ID));
            sw.WriteLine("</td>");

            sw.WriteLine("<td>");
            sw.WriteLine(p.getEventDescByID(ev.ID));
            sw.WriteLine("</td>");

            sw.WriteLine("</tr>");

            clsMultiEvent me = ev as clsMultiEvent;
            if (me != null)
            {
                for (int i = 0; i < me.Count; i++)
                {
                    writeEventRef(sw, p.getEventNameByID(ev.ID), me[i], p);
                }
            }
        }

        private void onMinimizeApp(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// Thread aborts are ignored. Other exceptions, and non-Exception objects wrapped as text,
        /// go to clsAppGlobals.NotifyException.
        /// </summary>
        private static void currentDomain_UnhandledException(object sender,
            UnhandledExceptionEventArgs e)
        {
            System.Exception ex = e.ExceptionObject as System.Exception;
            if (ex != null)
            {
                if (ex is System.Threading.ThreadAbortException)
                {
                    return;
                }
                clsAppGlobals.NotifyException(sender, ex);
            }
            else
            {
                string info = clsProperty.ToString(e.ExceptionObject);
                clsAppGlobals.NotifyException(sender,new Exception(info));
            }
        }
        private void map_Closing(object sender, CancelEventArgs e)
		{
		}
	}
}
