/*
 * Defines the COM contract for a label-printing web component: a main IDispatch-style interface, a
 * record-by-record file access interface, their enums, an IDispatch event source, a COM-visible
 * exception interface, and an imported IObjectSafety. Script callers bind by DispId, not by name.
 * So each number is part of the contract. Properties of the main interface use 1 to 26, its
 * methods 51 to 86, and events 101 to 106. Enum values are implicit and follow declaration order,
 * so clients see plain integers starting at 0.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLWebComponent
{
	//	Common definition.
	public enum EnumComponentType
	{
		/// <summary>
		/// Values run 0 to 3 in declaration order, so inserting or reordering members changes the
		/// stored numbers.
		/// </summary>
		MLWatch,
		MLComponent,
		MLPreviewComponent,
		MLWebComponent,
	};

	//	ML-WebComponent definition.
	
	[ComVisible(true)]
	[Guid("63526766-419C-4BC7-91D0-C1CE22CC74D6")]
	public interface IMLWebComponent
	{
		/// <summary>
		/// Late-bound callers look up members by these DispIds, so renumbering or reusing one
		/// breaks callers that were written against the old number.
		/// </summary>
		[DispId(1)]
		string Setting { get; set; }
		[DispId(2)]
		Protocols Protocol { get; set; }
		[DispId(3)]
		Int32 Timeout { get; set; }
		[DispId(4)]
		bool ExOutputAckCheck { get; set; }
		
		[DispId(5)]
		Int32 StatusID { get; set; }
		[DispId(6)]
		string JobName { get; set; }
		[DispId(7)]
		string LayoutFile { get; set; }
		[DispId(8)]
		string PrnData { get; set; }
		[DispId(9)]
		PrnDataTypes PrnDataType { get; set; }
		[DispId(10)]
		string Darkness { get; set; }
		[DispId(11)]
		string Speed { get; set; }
		[DispId(12)]
		string Offset { get; set; }
		[DispId(13)]
		Int32 MultiCut { get; set; }
		[DispId(14)]
		bool SortMark { get; set; }
		[DispId(15)]
		bool EjectCut { get; set; }
		[DispId(16)]
		bool HeaderTailSetting { get; set;}
		/// <summary>
		/// HeaderFile and TailFile have only getters, so COM clients can read them but cannot
		/// assign them.
		/// </summary>
		[DispId(17)]
		string HeaderFile { get; }
		[DispId(18)]
		string TailFile { get; }
		[DispId(19)]
		FormoverlayTypes Formoverlay { get; set; }
		[DispId(20)]
		string LayoutNameCaption { get; set; }
		[DispId(21)]
		Int32 TotalQtyCaption { get; set; }
		[DispId(22)]
		String TaxRate { get; set; }
		[DispId(23)]
		string Version { get; }
		[DispId(24)]
		Int32 OutBufferCount { get; }
        [DispId(25)]
        OutCutTypes OutCut { get; set; }
        [DispId(26)]
        bool Siwake { get; set; }

		/// <summary>
		/// Methods start at 51, leaving room after the property range; most report their outcome
		/// through the returned Int32.
		/// </summary>
		[DispId(51)]
		Int32 OpenPort(Int32 SyncMode);
		[DispId(52)]
		Int32 ClosePort();
		[DispId(53)]
		Int32 Output();
		[DispId(54)]
		Int32 OutputHeader();
		[DispId(55)]
		Int32 OutputTail();
		[DispId(56)]
		Int32 ExOutput(string Command);
		/// <summary>
		/// Command is passed by reference, so the implementation can replace the array that the
		/// caller holds afterwards.
		/// </summary>
		[DispId(57)]
		Int32 ExOutputB(ref byte[] Command);
		[DispId(58)]
		object ExInput(Int32 Type, Int32 Length);
		[DispId(59)]
		Int32 ExInputCount();
		[DispId(60)]
		object SendStringData(Int32 Type, string Command, Int32 Length, string EndChar);
		[DispId(61)]
		object SendRawData(Int32 Type, ref byte[] Command, Int32 Length, string EndChar);
		[DispId(62)]
		string GetStatus();
		[DispId(63)]
		Int32 Cut();
		[DispId(64)]
		Int32 SendCancel();
		[DispId(65)]
		Int32 GetFile(string Url, string LocalPath, Int32 Param);
		[DispId(66)]
		string GetPrinter();
		[DispId(67)]
		bool IsColorPrinter();
		/// <summary>
		/// The layout path comes back through the ref argument, while the Int32 return is left free
		/// for a result code.
		/// </summary>
		[DispId(68)]
		Int32 GetHeaderLayoutFile(ref String HeadLayout);
		[DispId(69)]
		Int32 GetTailLayoutFile(ref String TailLayout);
		[DispId(70)]
		string GetLayoutFileProperty();
		[DispId(71)]
		int GetInputCount();
		[DispId(72)]
		string GetInputFields(int Index);
		[DispId(73)]
		int SetPrnDataField(string Name, string Data);
		[DispId(74)]
		int GetPrnDataRowCount();
		[DispId(75)]
		string GetPrnDataRow(int Index);
		[DispId(76)]
		int SetPrnDataRow(string Data);

		[DispId(77)]
		string GetDriverNameList(int Param);
		[DispId(78)]
		Int32 ClearPrintJob(string DriverName);
        [DispId(79)]
        int Authenticate(string Key, string LocalPath);
		[DispId(80)]
		object EnumerateBluetoothDevices(Int32 Timeout);
		[DispId(81)]
		Int32 AuthenticateBluetoothDevice(string Address, string PIN, Int32 Timeout);
        [DispId(82)]
		Int32 GetFileCredential(string Url, string UserName, string Password, string Domain, string LocalPath, Int32 Param);
        [DispId(83)]
        Int32 SetProxyCredential(string UserName, string Password, string Domain);
        [DispId(84)]
        Int32 SetClientCertificate(string SubjectName, string IssuerName, bool IsMultiErr);
        [DispId(85)]
        Int32 GetClientCertCount();
        [DispId(86)]
        string GetClientCertInfo(int Index);
	}

	/// <summary>
	/// This interface has its own DispId space, so its numbers only need to be unique within it and
	/// may repeat those of IMLWebComponent.
	/// </summary>
	[Guid("2BD5957D-D2DE-40A3-B192-C1CFEC2A316A")]
	[ComVisible(true)]
	public interface IFileAccessComponent
	{
		[DispId(1)]
		string FilePath { get; set; }
		[DispId(2)]
		FileDataType FileDataType { get; set; }
		[DispId(3)]
		Int32 CacheSize { get; set; }
		[DispId(4)]
		Int32 RecordCount { get; }
		[DispId(5)]
		string RowData { get; }
		[DispId(6)]
		Int32 RowPosition { get; set; }
		[DispId(7)]
		bool BOF { get; }
		[DispId(8)]
		bool EOF { get; }
		[DispId(9)]
		string Version { get; }
		
		[DispId(51)]
		Int32 OpenFile();
		[DispId(52)]
		Int32 CloseFile();
		[DispId(53)]
		Int32 RemoveFile();
		[DispId(54)]
		Int32 Move(Int32 NumRecords);
		[DispId(55)]
		Int32 MoveNext();
		[DispId(56)]
		Int32 MovePrevious();
		[DispId(57)]
		Int32 MoveFirst();
		[DispId(58)]
		Int32 MoveLast();
	}

	// Enums.
	//
	[ComVisible(true)]
	public enum Protocols
	{
		/// <summary>
		/// Status3 is 0 and Status4 is 1.
		/// </summary>
		Status3,
		Status4
	};

	[ComVisible(true)]
	public enum PrnDataTypes
	{
		/// <summary>
		/// PrnDataTypes and FileDataType have the same names in the same order but are separate
		/// types: converting needs a cast, and the values match only while both orders stay the
		/// same.
		/// </summary>
		Tsv,
		Csv,
		Prn
	};

    [ComVisible(true)]
    public enum OutCutTypes
    {
        /// <summary>
        /// None is 2, not 0, so a default or unset OutCutTypes is Off.
        /// </summary>
        Off,
        On,
        None
    };

	[ComVisible(true)]
	public enum FormoverlayTypes
	{
		/// <summary>
		/// None is 0 here, so an unset FormoverlayTypes means None.
		/// </summary>
		None,
		Save,
		Load,
		Auto
	};

	[ComVisible(true)]
	public enum FileDataType
	{
		Tsv,
		Csv,
		Prn
	};



	// For Event.
	[ComVisible(true)]
	[Guid("179E4BFF-2C2A-4546-8540-2ED6ED4A1B6C")]
	[InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMLWebComponentEvent
	{
		/// <summary>
		/// The interface is marked InterfaceIsIDispatch, so event sinks are called by these DispIds
		/// (101 onward) and not through a vtable.
		/// </summary>
		[DispId(101)]
		void OutputStatus(Int32 StatusID, string JobName, Int32 Result);
		[DispId(102)]
		void ExOutputStatus(Int32 Result);
		[DispId(103)]
		void SendDataStatus(Int32 Result, object InputData);
		[DispId(104)]
		void RecvStatus(string Status, Int32 Result);
		[DispId(105)]
		void CutStatus(Int32 Result);
		[DispId(106)]
		void CancelStatus(Int32 Result);
	}

	// Class extention.
	[ComVisible(true)]
	[Guid("D1A16D14-16C2-44C5-8666-44C5E8130C4E")]
	public interface IMLWebComponentException : _Exception
	{
		/// <summary>
		/// Inherits _Exception, so COM clients get the standard exception members together with
		/// Number.
		/// </summary>
		[DispId(1)]
		Int32 Number { get; }
	}

	// For "ObjectForScripting".
	[ComImport()]
	[Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
	[InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
	public interface IObjectSafety
	{
		/// <summary>
		/// With InterfaceIsIUnknown, calls go through the vtable in declaration order, so these two
		/// methods must keep their order; PreserveSig returns the raw HRESULT as uint instead of
		/// the runtime turning failures into exceptions.
		/// </summary>
		[DispId(10001)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint GetInterfaceSafetyOptions(ref System.Guid riid,
			[MarshalAs(UnmanagedType.U4)] ref int pdwSupportedOptions,
			[MarshalAs(UnmanagedType.U4)] ref int pdwEnabledOptions);

		/// <summary>
		/// The mask selects which option bits are being set, and dwEnabledOptions gives their new
		/// values.
		/// </summary>
		[DispId(10002)]
		[MethodImpl(MethodImplOptions.PreserveSig)]
		uint SetInterfaceSafetyOptions(ref System.Guid riid, 
			[MarshalAs(UnmanagedType.U4)] int dwOptionSetMask,
			[MarshalAs(UnmanagedType.U4)] int dwEnabledOptions);
	}
}
