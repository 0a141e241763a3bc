/*
 * Declares the delegate types of the hooks in clsAppGlobals: the library calls a hook and the
 * application supplies the method. A hook therefore stays null until it is assigned. The shown
 * callers, MsgBox, ShowModule and NotifyException, test a hook for null before calling it.
 */
using System;
using System.Windows.Forms;

namespace EPControl
{
	// Call-back types through which the performer library reaches the application (clsAppGlobals hooks).
	public delegate bool NotifyFramework(object sender);
	public delegate void fnNotifyFramework(EPForm frm, IPerformer item);
	public delegate void CallFramework(object sender, EventArgs e);
	/// <summary>
	/// NotifyException passes sInfo as the sender's type name, message and stack trace, and
	/// sMsgUser as the bare message.
	/// </summary>
	public delegate void NotifyInfo(object sender, string sInfo, string sMsgUser);
	public delegate bool SelectHandler(IPerformer sender, IEvent e);
	/// <summary>
	/// Used for WriteLog, WriteTrace and OnCopySysFiles.
	/// </summary>
	public delegate void fnSingString(string s);
	public delegate void fnBoolNotify(bool b);
	public delegate void fnSimpleNotify();
	public delegate void fnIntNotify(int n);
	public delegate void fnPageWork(EPForm page);
	public delegate void fnLoadConnectionString(EPConnectionString cnn);
	/// <summary>
	/// This and the request delegates return a bool and pass their value back through a ref
	/// parameter, which the caller reads after the call.
	/// </summary>
	public delegate bool fnShowDialogConnectionString(Form frmOwner, ref object retValue);
	public delegate EPForm fnGetPageByID(int nPageID);
	public delegate EPForm fnFindPageByHandle(IntPtr hWnd);
	/// <summary>
	/// Gives back the page and control IDs of a performer through its out parameters.
	/// </summary>
	public delegate void fnFindPerformerID(IPerformer p, out int PageID, out int ctrlID);
	public delegate IPerformer fnFindPerformer(int PageID, int ctrlID, bool bCreate, bool bShow);
	public delegate void fnTranslate(clsUIMenuitem menuItem);
	public delegate void fnAddPageMenus(ContextMenu menu);
	public delegate ContextMenu fnCreateMenu(ContextMenu menu);
	public delegate void fnGetWindowsStates(DesignWindowsStates stt);
	/// <summary>
	/// The debugger argument is an ActionNotify, which takes the clsAction concerned.
	/// </summary>
	public delegate void fnExecuteTask(clsTask task, object sender, EPSTDEventArgs e, int nEventID, ActionNotify debugger);
	public delegate void fnExecuteAction(clsAction act, object sender, EPSTDEventArgs e, int nEventID);
	public delegate clsTask fnLoadEventHandler(bool IsAction, int ID);
	public delegate clsTask fnFillTask(int taskID);
	public delegate bool fnRequestProperty(Form frmOwner, IPerformer owner, ref clsPropPerformerProp objProperty, ref object retValue);
	public delegate bool fnSelectProperty(Form frmOwner, IPerformer owner, ref clsPerformerProp objProperty);
	public delegate bool fnRequestPage(Form frmOwner, clsPropPageDesc prop, ref object retValue);
	public delegate bool fnRequestPerformer(Form frmOwner, clsPropPerformerDesc prop, Type tp, ref object retValue);
	public delegate bool fnRequestActions(Form frmOwner, clsPropActionsDesc propDesc, ref object retValue);
	public delegate string[] fnCheckAssemblyUsed(clsTypeAssembly objFile, dlgDelType dlg);
	public delegate void fnRemoveAssembly(int AssemblyID);
	public delegate void fnOnSaveAssemblies(clsTypeAssembly[] objAssemblies);
	public delegate int fnRegistertypes(clsTypes objTypes);
	public delegate void fnOnEPFormResize(EPForm page, FormWindowState previousState);
	/// <summary>
	/// OnRequestMainForm has this type; MsgBox and ShowModule call it with 1 to find an owner.
	/// </summary>
	public delegate Form fnGetSpecialFormByID(int ID);
	public delegate clsAction fnGetAction(Form caller, clsAction action);
	public delegate clsPerformerActions[] fnGetActions(Form caller);
	public delegate clsPerformer[] fnGetPerformers(Form caller);
	public delegate stPropertySelection[] fnGetLanuagesInUse();
	public delegate string fnDBgetActionTaskname(int ID, bool IsAction);
	public delegate string fnGetnameByID(int ID);
	public delegate void fnSaveClientSetting(int ID, string data);
	public delegate void fnOnAssemblyUsed(System.Reflection.Assembly a);
	public delegate void ActionNotify(clsAction act);
}
