using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data.SqlClient;
using WindowsUtility;

namespace EP
{
	public enum enmDistMethod { NONE=0, LAN=1, FTP=2, EMAIL=3 };

	public enum enumAppTypes
	{
		Desktop = 0,
		Kiosk = 1,
		WebSite = 2
	}
	/// <summary>
	/// The values are single bits, so one permission set can combine several roles, e.g. Admin |
	/// Viewer = 5.
	/// </summary>
	public enum enumPermission
	{
		None = 0x00,	
		Admin = 0x01,
		Designer = 0x02,
		Viewer = 0x04
	}
	public enum enumLoadPageSource
	{
		LoadingBuffer = 0,
		PageRing = 1,
		NewLoading = 2
	}

	/// <summary>
	/// The values are implicit positions starting at 0, so inserting or reordering members shifts
	/// every later icon index.
	/// </summary>
	public enum enumProjectIcons
	{
		Events, 
		Event,
		EventHasHandler,
		Methods,
		Method,
		MethodHasAction,
		Action,
		EventAction,
		Tasks,
		Task ,
		Properties,
		Property,
		Project,
		PageTemplates,
		PageTemplate,
		Database,
		MultiPropDialog,
		MultiPropList,
		Property_Readonly,
		Property_event,
		Property_method,
		Property_performer,
		Property_performer_readOnly
	};

	public struct stPermissions	//New Permission
	{
		public int AccRights;
		public int AccRights2;
		public int AccRights3;
	};
	/// <summary>
	///This interface is used by <see cref="EPControl.IPerformer">IPerformer</see> and provides an IPerformer object's base data
	/// </summary>
	public interface INodeType
	{
		/// <summary>
		/// Property which should return a <see cref="EPControl.IPerformer">IPerformer</see> interface.
		/// </summary>
		EPControl.IPerformer OwnerPerformer{get;}		
	}

	/// <summary>
	/// This interface is used to support manageing images for different nodes on node tree.
	/// </summary>
	public interface IImageListMan
	{
		int GetImageIndex(EPControl.IPerformer p);
		bool UseDefaultIcon{get;}
		int StandardImage(enumProjectIcons ico);
		EPControl.LibItemData GetLibItem();
		EPControl.enumChildCreation CreationType{get;}
	}
	/// <summary>
	/// The values start at 1, so 0 does not name any upload method.
	/// </summary>
	public enum enumUploadMethod
	{
		Email = 1,
		FTP = 2
	}
	/// <summary>
	/// The handler sets Cancel to true to ask the running operation to stop.
	/// </summary>
	public delegate void fnOnProgress(string sInfo, out bool Cancel);
	public delegate bool fpAutoTask(object param);

}
