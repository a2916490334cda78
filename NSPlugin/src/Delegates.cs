using System;

namespace NSPlugin
{
	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method GetItemInfo.
	/// </summary>
	public delegate int GetItemInfo(string itemID, out int GroupLinkCounter, out int GroupActiveLinkCounter, 
		out int AppHandle, out int ScanRate, out int SamplingRate, out System.Type DataType);

	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method AddItem.
	/// </summary>
	public delegate int AddItem(int AppItemHandle, string ItemId, int AccessRights, object InitValue, short quality, System.DateTime timestamp, int scanRate);

	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method DeleteItem.
	/// </summary>
	public delegate int DeleteItem(int AppItemHandle);

	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method SetItemValue.
	/// </summary>
	public delegate int SetItemValue(int AppItemHandle, object newValue, short quality, System.DateTime timestamp);

	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method SetServerState.
	/// </summary>
	public delegate void SetServerState(int state);

	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method ShutDownRequest.
	/// </summary>
	public delegate void ShutDownRequest(string reason);

	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method getRefreshNeed.
	/// </summary>
	public delegate int GetRefreshNeed( int mode, int maxAge, out int numHandles, out IntPtr AppItemHandles);

	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method getServerInfo.
	/// </summary>
	public delegate int GetServerInfo( out int state, out int instanceCount, out IntPtr groupCount );

	/// <summary>
	/// Delegate definition for Server Plug-in Interface Method getServerInstanceInfo.
	/// </summary>
	public delegate int GetServerInstanceInfo( int handle, out int num, out IntPtr info );
}
