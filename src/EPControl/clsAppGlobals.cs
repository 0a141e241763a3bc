/*
 * Shares library-wide state between the EP library and the application: mode flags, folder and
 * name, UI text, the page load buffer, the performer factory, an exit code, device health monitors
 * and the modal dialogs now open. The application assigns the delegate fields so the library can
 * call back into it. ShowModule records each modal dialog while it runs so that CloseAllDialog can
 * end them. Every MsgBox overload ends in the five-argument one, which finds an owner through
 * OnRequestMainForm.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// The library's shared state and the call-back hooks through which it reaches the application.
	/// </summary>
	public static class clsAppGlobals
	{
		public static bool RunMode;
		public static bool bRunOnly;
		public static bool bOnStartedFired;
		public static bool bKiosk;
		public static bool bScreenSaverMode;
		public static string sAppFolder = "";
		public static string sAppName = "";
		public static clsUIText objUIText;
		public static clsUIMessages objMainMsg;
		public static clsPageBuffer pageLoadBuffer = new clsPageBuffer();
		public static clsAssemblies PerformerFactory = new clsAssemblies();
		public static object CurrentObject;
		/// <summary>
		/// Never null: it starts empty and SetExitCode stores null as an empty string.
		/// </summary>
		private static string sExitCode = "";
		/// <summary>
		/// Filled by AddDeviceMonitor with no check for duplicates, and emptied only by
		/// NotifyAppClosing.
		/// </summary>
		private static List<IHealthMonitor> devices = new List<IHealthMonitor>();
		/// <summary>
		/// Modal dialogs in the order shown; every access holds a lock on the list.
		/// </summary>
		private static List<Form> dialogs = new List<Form>();

		/// <summary>
		/// Each hook is null until the application assigns it.
		/// </summary>
		public static fnLoadConnectionString LoadConnectionString;
		public static fnGetPageByID GetPageByID;
		public static fnBoolNotify SetupScreenSaver;
		public static fnSimpleNotify ExitScreenSaver;
		public static fnFindPerformerID ParsePerformerID;
		public static EventHandler hfnOpenPropertyWindow;
		public static fnTranslate OnTranslate;
		public static CallFramework OnSetDeltaSchedule;
		public static EventHandler OnCreateAction;
		public static EventHandler OnAssignActions;
		public static fnAddPageMenus OnAddPageMenus;
		public static fnNotifyFramework BeforeDeleteChild;
		public static fnCreateMenu CreateMainMenu;
		public static NotifyFramework OnHidePage;
		public static fnShowDialogConnectionString ShowDialogConnectionString;
		public static fnSingString WriteLog;
		public static CallFramework SetKioskMode;
		public static NotifyFramework OnPageShow;
		public static NotifyFramework CheckPagePermission;
		public static NotifyFramework ShowMainDesignWindow;
		public static SelectHandler OnSetHandler;
		public static NotifyFramework onPerformerNameChange;
		public static EventHandler DoCopy;
		public static EventHandler DoPaste;
		public static EventHandler OnShowPageMap;
		public static fnGetWindowsStates OnGetWindowsStates;
		public static fnDBgetActionTaskname GetActionTaskID;
		public static fnGetnameByID GetPageNameByInstanceID;
		public static fnGetLanuagesInUse OnGetLanuagesInUse;
		public static fnFillTask FillTaskByID;
		public static fnSingString WriteTrace;
		public static fnLoadEventHandler OnLoadEventHandler;
		public static fnSaveClientSetting OnSaveClientSettings;
		public static NotifyInfo OnException;
		public static fnRequestProperty RequestProperty;
		public static fnSelectProperty RequestProperty2;
		public static fnFindPerformer RequestFindPerformer;
		public static fnRequestPage RequestPage;
		public static fnRequestPerformer RequestPerformer;
		public static fnRequestActions RequestActions;
		public static fnCheckAssemblyUsed OnCheckAssemblyUsage;
		public static fnRemoveAssembly OnRemoveAssembly;
		public static fnOnSaveAssemblies OnSaveAssemblies;
		public static fnRegistertypes OnRegisterTypes;
		public static fnSingString OnCopySysFiles;
		public static NotifyFramework OnHideAllNonUIWindow;
		public static NotifyFramework OnPageActivate;
		public static fnOnEPFormResize OnEPFormResize;
		public static fnFindPageByHandle FindPageByHandle;
		public static fnIntNotify OnShowPage;
		public static fnGetSpecialFormByID OnRequestMainForm;
		public static fnNotifyFramework OnDeleteComponent;
		public static fnGetAction OnGetAction;
		public static fnGetActions OnGetActions;
		public static fnGetPerformers OnGetPerformers;
		public static fnOnAssemblyUsed OnLoadableLoad;

		public static int DeviceMonitorCount
		{
			get { return devices.Count; }
		}
		public static IHealthMonitor GetDeviceMonitor(int index)
		{
			// index must lie from 0 to DeviceMonitorCount - 1, or the list throws
			// ArgumentOutOfRangeException.
			return devices[index];
		}
		public static void AddDeviceMonitor(IHealthMonitor dev)
		{
			devices.Add(dev);
		}
		public static void SetExitCode(string code)
		{
			sExitCode = code == null ? "" : code;
		}
		public static string GetExitCode()
		{
			return sExitCode;
		}
		/// <summary>
		/// A new application is being opened: pages the previous one was loading are dropped.
		/// </summary>
		public static void NotifyAppStarting()
		{
			pageLoadBuffer.Clear();
		}
		public static void NotifyAppClosing()
		{
			// Dialogs close first, answered Cancel, before the page buffer and monitors are
			// cleared.
			CloseAllDialog();
			pageLoadBuffer.Clear();
			devices.Clear();
		}
		/// <summary>
		/// Gives the handlers of the owner's events that run the task or action the new name.
		/// </summary>
		public static void UpdateActionName(IPerformer owner, int taskID, string name, bool isAction)
		{
			clsMultiEvent ev;
			// Events are read from 0 until GetEvent returns null, so an owner must return null
			// past its last event, as EPButton does after 0 and EPGroupItem does at once.
			for (int i = 0; (ev = owner.GetEvent(i)) != null; i++)
			{
				for (int j = 0; j < ev.Count; j++)
				{
					// Every handler is cast to clsTask; any other type throws
					// InvalidCastException.
					clsTask t = (clsTask)ev[j];
					// Renaming action 4 changes only tasks wrapping a single action with nID 4;
					// renaming task 4 changes only tasks with no single action and nTaskID 4.
					if (isAction && t.SingleAction != null && t.SingleAction.nID == taskID)
						t.SingleAction.sName = name;
					else if (!isAction && t.SingleAction == null && t.nTaskID == taskID)
						t.sTaskName = name;
				}
			}
		}
		public static void NotifyException(object sender, Exception e)
		{
			string sMsg = e.Message + "\r\n" + e.StackTrace;
			// The type name goes first, as "EPButton: message", followed by the stack trace.
			if (sender != null)
				sMsg = sender.GetType().Name + ": " + sMsg;
			// Without an OnException hook the exception is not reported anywhere.
			if (OnException != null)
				OnException(sender, sMsg, e.Message);
		}
		public static DialogResult MsgBox(string text)
		{
			return MsgBox(null, text, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		public static DialogResult MsgBox(Form owner, string text)
		{
			return MsgBox(owner, text, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		public static DialogResult MsgBox(Form owner, string text, string caption)
		{
			return MsgBox(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		/// <summary>
		/// Without an owner the box is owned by the application's top-most owner window.
		/// </summary>
		public static DialogResult MsgBox(Form owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			if (owner == null && OnRequestMainForm != null)
				owner = OnRequestMainForm(1);
			// With no hook, or a hook that returns null, the box has no owner.
			if (owner == null)
				return MessageBox.Show(text, caption, buttons, icon);
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
		/// <summary>
		/// The look of EP's dialogs: a fixed frame with the text given, centred on the screen (the
		/// main window may be hidden), without minimize and maximize boxes, not in the task bar.
		/// </summary>
		public static void SetDialogStyle(Form dlg, string text, int width, int height)
		{
			dlg.Text = text;
			dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
			dlg.StartPosition = FormStartPosition.CenterScreen;
			dlg.MinimizeBox = false;
			dlg.MaximizeBox = false;
			dlg.ShowInTaskbar = false;
			// ClientSize sets the inner area, so the frame adds to the width and height given.
			dlg.ClientSize = new System.Drawing.Size(width, height);
		}
		/// <summary>
		/// Shows the dialog modally and keeps it for CloseAllDialog while it is open.
		/// </summary>
		public static DialogResult ShowModule(Form dlg, Form owner)
		{
			// The dialog is listed before ShowDialog, so CloseAllDialog can reach it while it
			// runs.
			lock (dialogs)
				dialogs.Add(dlg);
			try
			{
				if (owner == null && OnRequestMainForm != null)
					owner = OnRequestMainForm(1);
				return owner == null ? dlg.ShowDialog() : dlg.ShowDialog(owner);
			}
			finally
			{
				// The finally removes the dialog even when ShowDialog throws, so the list holds
				// only dialogs being shown.
				lock (dialogs)
					dialogs.Remove(dlg);
			}
		}
		public static bool ShowNonModule(Form page)
		{
			page.Show();
			return page.Visible;
		}
		public static void CloseAllDialog()
		{
			Form[] v;
			lock (dialogs)
				v = dialogs.ToArray();
			// Walking backwards closes the newest dialog first, so a dialog opened from another
			// closes before its owner.
			for (int i = v.Length - 1; i >= 0; i--)
			{
				if (!v[i].IsDisposed)
				{
					// Cancel makes closing handlers such as dlgConnect's and dlgRunMonitor's treat
					// the close as cancelled and store nothing.
					v[i].DialogResult = DialogResult.Cancel;
					v[i].Close();
				}
			}
		}
	}
}
