using System;

namespace NSPlugin
{
	/// <summary>
	/// ClientUpdateHandlingMode - Mode of handling client OnDataChange updates.
	/// </summary>
	public enum ClientUpdateHandlingMode
	{
		/// <summary>
		/// Order of the members sets their numeric values, 0 and 1.
		/// </summary>
		ManyChanges, ManyItems		
	}


	/// <summary>
	/// WriteCacheUpdateHandlingMode - Mode of handling client cache WriteRequest updates.
	/// </summary>
	public enum WriteCacheUpdateHandlingMode
	{
		GenericServer,
		Custom
	}

	/// <summary>
	///  Type of synchronisation between Client and Server for WriteCache Operation.
	/// </summary>
	public enum SyncMode
	{
		PLCDominant,
		PCDominant,
		BothDominant
	}

	/// <summary>
	///  Mode of Activation for DataBus and Server connection.
	/// </summary>
	public enum ExeStartMode
	{
		Partial,
		Full
	}

	/// <summary>
	///  Lookup mode for a server - determines which method is called when a
	/// client calls this function.
	/// </summary>
	public enum LookupMode
	{
		Generic,
		GenericNoUpdate,
		PluginHandled
	}

	/// <summary>
	///  Validation mode for a server - determines which method is called when a
	/// client calls this function. When writing with the CacheApi, the setting
	/// of "Always" is used so that the correct writeItemEx is called on the
	/// plugin.
	/// </summary>
	public enum ValidateMode
	{
		UnknownItems,
		Never,
		Always
	}

	/// <summary>
	///  Validation reason - used for setting the validation weight.
	/// </summary>
	public enum ValidateReason
	{
		ValidateItems,
		AddItems,
		Read,
		Write,
		QueryAvailableProperties,
		GetItemProperties,
		GetPropertiesV3,
		LookupItemIDs
	}

	/// <summary>
	/// The values mirror the OPC signal-type enumeration. INOUT is INP | OUT, and INTERN
	/// additionally sets bit 0x4.
	/// </summary>
	public enum SignalType : System.Int16//	typedef enum tagOPCSIGNALTYPE 
	{
		INP =	0x0001,		//	input signal
		OUT =	0x0002,		//	output signal
		INOUT = 0x0003,		//	for now a temporary mix in not possible	
		INTERN = 0x7,		//	internal signal
	}//OPCSIGNALTYPE;

	/// <summary>
	/// Event type
	/// </summary>
	[Flags()]
	public enum EventType : int//typedef enum tagOPCEVENTTYPE {
	{
		/// <summary>
		/// Flag values that can be combined; All is the OR of the three event types.
		/// </summary>
		SimpleEvent		= (int)0x1,		//	One-time, automatic event
		TrackingEvent	= (int)0x2,
		ConditionEvent	= (int)0x4,		//	Performs the Enable, Ack, and Disable callback
		//these operations for each subcondition monitored by specified category
		All				= (int)0x7	//	This value can be used with Enable, Ack, and Disable
	}//OPCEVENTTYPE;

	/// <summary>
	/// Enables, Activates or Acknowledges a condition.
	/// </summary>
	[Flags()]
	public enum ConditionState : int{
		Enabled			= 0x1,	//	Enables the object
		Active			= 0x2,	//	Activates the object
		Acked			= 0x4	//	Acknowledges the object	
	}//OPCCONDITIONSTATE;

	/// <summary>
	/// Each bit marks one changed field of an event notification, so several may be set at once.
	/// </summary>
	[Flags()]
	public enum EventChangeMask  : int{
		ActiveState		=	0x1,	//Set if ActiveState has changed 
		AckState		=	0x2,	//Set if AckState has changed 
		EnableState		=	0x4,	//Set if EnableState has changed 
		Quality			=	0x8,	//Set if SOURCE Quality has changed 
		Severity		=	0x10,	//Set if SEVERITY has changed 
		SubCondition	=	0x20,	//Set if sub condition has changed 
		Message			=	0x40,	//Set if MESSAGE has changed 
		Attribute		=	0x80	//Set if an attribute value has changed 

	}//OPCEVENTCHANGEMASK;

	/// <summary>
	/// Filter bits can be combined to apply several criteria at once.
	/// </summary>
	[Flags()]
	public enum EventFilter : int{
		ByEvent			=	0x1,
		ByCategory		=	0x2,
		BySeverity		=	0x4,
		ByArea			=	0x8,
		BySource		=	0x10,
	}//OPCEVENTFILTER;

	/// <summary>
	/// Minimum and Low share the value 1, so converting 1 to its name can return either. The levels
	/// split the 1 to 1000 range into bands that start at 1, 201, 401, 601 and 801.
	/// </summary>
	public enum OpcSeverityLevel
	{
		Minimum = 1,
		Maximum = 1000,
		Low = 1,
		MediumLow = 201,
		Medium = 401,
		MediumHigh = 601,
		High = 801//typedef enum tagOPCEVENTSEVERITY
	}//OPCEVENTSEVERITY;

	/// <summary>
	/// Numbering starts at 1 to match the OPC server-state codes.
	/// </summary>
	public enum OpcServerState 
	{	OPC_STATUS_RUNNING = 1,
		OPC_STATUS_FAILED = 2,
		OPC_STATUS_NOCONFIG = 3,
		OPC_STATUS_SUSPENDED = 4,
		OPC_STATUS_TEST = 5,
		OPC_STATUS_COMM_FAULT = 6}//	OPCSERVERSTATE;

	//	tagOPCBROWSEDIRECTION //this has been obseleted in v3.00 spec
	public enum OPCBROWSEDIRECTION
	{	OPC_BROWSE_UP = 1,
		OPC_BROWSE_DOWN = 2,
		OPC_BROWSE_TO = 3 }// OPCBROWSEDIRECTION;
	
	public enum OPCBROWSETYPE 
	{	OPC_BRANCH = 1,
		OPC_LEAF = 2,
		OPC_FLAT = 3}	// OPCBROWSETYPE;

	public enum EventBrowseType 
	{	Area = 1,
		Source = 2}	// OPCEVENTBROWSETYPE;

	//v3 browsing
	public enum OPCV3BrowseType 
	{	OPC_BROWSE_FILTER_ALL      = 1,
		OPC_BROWSE_FILTER_BRANCHES = 2,
		OPC_BROWSE_FILTER_ITEMS    = 3}

	public enum OPCV3NodeType 
	{	OPC_BROWSE_HASCHILDREN = 1,
		OPC_BROWSE_ISITEM      = 2}

	public enum  BROWSEMODE 
	{	// Returns all available data items (provided to clients in a tag tree structure).
		REAL = 0,
		// Returns a list of data items specified in the server-specific configuration file.
		VIRTUAL = 2 } ;

	/// <summary>
	/// The bit patterns follow the OPC DA quality byte: 0x00 to 0x1C are bad substatuses, 0x40 to
	/// 0x58 are uncertain, and 0xC0 and above are good. LOCAL_OVERRIDE, 0xD8, lies in the good
	/// range. The value 0xC0 fits in a short, so a cast to short keeps 192.
	/// </summary>
	public enum OPCQuality : short
	{	BAD = 0x00,
		CONFIG_ERROR = 0x04,
		NOT_CONNECTED = 0x08,
		DEVICE_FAILURE = 0x0C,
		SENSOR_FAILURE = 0x10,
		LAST_KNOWN = 0x14,
		COMM_FAILURE = 0x18,
		OUT_OF_SERVICE = 0x1C,
		UNCERTAIN = 0x40,
		LAST_USABLE = 0x44,
		SENSOR_CAL = 0x50,
		EGU_EXCEEDED = 0x54,
		SUB_NORMAL = 0x58,
		LOCAL_OVERRIDE = 0xD8,
		GOOD = 0xC0,}

	/// <summary>
	/// AddItem is passed the raw value 3, which equals READWRITEABLE.
	/// </summary>
	public enum OPCAccess : System.Int16//	typedef enum tagOPCACCESS
	{	READABLE = 1,	//	Can read item value
		WRITEABLE = 2,	//	Can write item value
		READWRITEABLE = 3}	//OPCACCESS;

	public struct SrvRegDef
	{	public string ClsidServer;
		public string ClsidApp;
		public string PrgidServer;
		public string PrgidCurrServer;
		public string NameServer;
		public string NameCurrServer;
		public string CompanyName;
	}
}
