/*
 * Declares COM interop interfaces and enums through which .NET code drives an OBEX device engine.
 * A device object connects, lists folders as file-item collections, moves files both ways, keeps a
 * set of sync paths and enumerates services. Each interface is ComImport with a fixed Guid and
 * dual, dispatchable flags, so the runtime binds it to an existing COM object rather than
 * implementing it. Many device calls report an engine status in an out int marked as an error
 * code, separate from the method's own HRESULT.
 */
namespace AMSEng {
    using global::System.Runtime.InteropServices;
    using global::System;
    
    
    /// <summary>
    ///*****************************
    ///*       CLASS METHODS
    ///*****************************
    /// </summary>
    [Guid("1C45D76E-AA3C-4C6B-A906-B10DD48FF253")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IAMSPluginInfo {
        
        /// <summary>
        /// The name travels as a BSTR, and late-bound callers find the method by DispId 8, so that
        /// number must not change.
        /// </summary>
        [DispId(8)]
        void CreatePlugin([In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
    }
    
    /// <summary>
    ///*****************************
    ///*       CLASS METHODS
    ///*****************************
    /// </summary>
    [Guid("4FD222C8-CE5A-44FB-A13A-D3B0F09A0094")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IObexServiceCollection {
        
        /// <summary>
        /// Members of a ComImport interface map to vtable slots in declaration order, so inserting
        /// or reordering them would send early-bound calls to the wrong method. DispIds 1, 2 and 4
        /// serve late-bound callers.
        /// </summary>
        [DispId(1)]
        void AddService([In()] [MarshalAs(UnmanagedType.Interface)] ObexServiceInfo pSvrInfo);
        
        [DispId(2)]
        void Clear();
        
        /// <summary>
        /// The index is unsigned, so a negative index cannot be passed. What happens past the end
        /// is up to the COM object.
        /// </summary>
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObexServiceInfo GetService([In()] uint index);
    }
    
    /// <summary>
    ///*****************************
    ///*       CLASS METHODS
    ///*****************************
    /// </summary>
    [Guid("6C7FE283-641B-4253-BD56-452DBA69FA27")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IObexFileItemCollection {
        
        [DispId(1)]
        void AddFileItem([In()] [MarshalAs(UnmanagedType.Interface)] ObexFileItem pItem);
        
        /// <summary>
        /// Here GetFileItem takes DispId 2 and Clear takes DispId 4, the reverse of the service
        /// collection's numbering.
        /// </summary>
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObexFileItem GetFileItem([In()] uint dwIndex);
        
        [DispId(4)]
        void Clear();
    }
    
    /// <summary>
    ///*****************************
    ///*       CLASS METHODS
    ///*****************************
    /// </summary>
    [Guid("6C6756D4-52E4-4967-A844-F945AE01F90E")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IObexServiceInfo {
        
        [DispId(5)]
        void SetServiceInfo([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnk);
    }
    
    /// <summary>
    ///*****************************
    ///*       CLASS METHODS
    ///*****************************
    /// </summary>
    [Guid("09BFD9B3-D3A6-4EEF-A1B4-5D719A959DD8")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IObexFileItem {
        
        [DispId(1)]
        void SetFileItem([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        
        /// <summary>
        /// These properties carry no DispId and take vtable slots after SetFileItem in declared
        /// order, so their sequence must match the COM object's layout.
        /// </summary>
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        
        OBEXFILEITEMTYPE Type { get; }
        
        uint Size { get; }
        
        /// <summary>
        /// Under default interop marshaling, DateTime travels as an OLE Automation DATE value.
        /// </summary>
        DateTime Modified { get; }
        
        string Label { [return: MarshalAs(UnmanagedType.BStr)] get; }
        
        string MemType { [return: MarshalAs(UnmanagedType.BStr)] get; }
        
        /// <summary>
        /// The user's rights on the item as the engine spells them: r, rw or rwd.
        /// </summary>
        string UserPerm { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
    
    /// <summary>
    ///*****************************
    ///*       CLASS METHODS
    ///*****************************
    /// </summary>
    [Guid("D71D72E2-52FA-472D-ABAC-48FDA30C2CFB")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IObexDeviceInfo {
        
        [DispId(9)]
        void SetDeviceInfo([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        
        /// <summary>
        /// Both values come back through out parameters and are set only when the call returns
        /// without throwing.
        /// </summary>
        [DispId(10)]
        void GetDeviceType(out DEVICEMAJORTYPE majorType, out DEVICEMINORTYPE minorType);
    }
    
    /// <summary>
    ///*****************************
    ///*       CLASS METHODS
    ///*****************************
    /// </summary>
    [Guid("10842941-784B-4B17-9BA4-133576634744")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IObexDevice {
        
        /// <summary>
        /// With default signature handling, a failing HRESULT from the call itself throws
        /// COMException, while pResult carries a separate engine status that the caller must test.
        /// Both paths need handling.
        /// </summary>
        [DispId(2)]
        void Connect([MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(3)]
        void Close();
        
        /// <summary>
        /// Delivers the listing for szPath as a collection object alongside a status in pResult.
        /// Items are then read by index through GetFileItem.
        /// </summary>
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObexFileItemCollection GetFileList([In()] [MarshalAs(UnmanagedType.BStr)] string szPath, [MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(5)]
        void Delete([In()] [MarshalAs(UnmanagedType.BStr)] string szPath, [In()] [MarshalAs(UnmanagedType.BStr)] string szFileName, [MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(6)]
        void CreateFolder([In()] [MarshalAs(UnmanagedType.BStr)] string szPath, [In()] [MarshalAs(UnmanagedType.BStr)] string szFolderName, [MarshalAs(UnmanagedType.Error)] out int pResult);
        
        /// <summary>
        /// The window handle travels as a 32-bit int under the stdole OLE_HANDLE alias, and the key
        /// travels as a BSTR.
        /// </summary>
        [DispId(7)]
        void Authenticate([In()] [ComAliasName("stdole.OLE_HANDLE")] int hWnd, [In()] [MarshalAs(UnmanagedType.BStr)] string szKey, [MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(8)]
        void Unauthenticate([MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(9)]
        void SetDevice([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ObexServiceCollection EnumServices();
        
        [DispId(11)]
        void SetProtocol([In()] [MarshalAs(UnmanagedType.Interface)] AMSPluginInfo pPlugin);
        
        [DispId(12)]
        void SyncFromMobile([MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(13)]
        void SyncFromPc([MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(14)]
        void SetPcSyncPath([In()] [MarshalAs(UnmanagedType.BStr)] string szPath);
        
        [DispId(15)]
        void AddSyncPath([In()] [MarshalAs(UnmanagedType.BStr)] string szPath);
        
        [DispId(16)]
        void RemoveSyncPath([In()] [MarshalAs(UnmanagedType.BStr)] string szPath);
        
        /// <summary>
        /// Returns an int handle that is passed to GetNextSyncPath, which yields one path string
        /// per call. Together the pair works as a cursor over the sync paths.
        /// </summary>
        [DispId(17)]
        [return: ComAliasName("stdole.OLE_HANDLE")]
        int GetFirstSyncPath();
        
        [DispId(18)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNextSyncPath([In()] [ComAliasName("stdole.OLE_HANDLE")] int hHandle);
        
        [DispId(19)]
        void RemoveAllSyncPath();
        
        [DispId(20)]
        void UpdateDeviceInfo();
        
        [DispId(21)]
        void GetFile([In()] [MarshalAs(UnmanagedType.BStr)] string szPath, [In()] [MarshalAs(UnmanagedType.BStr)] string szFileName, [In()] [MarshalAs(UnmanagedType.BStr)] string szTargetName, [MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(22)]
        void PutFile([In()] [MarshalAs(UnmanagedType.BStr)] string szSourceFile, [In()] [MarshalAs(UnmanagedType.BStr)] string szPath, [In()] [MarshalAs(UnmanagedType.BStr)] string szFileName, [MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(23)]
        void GoParentFolder([MarshalAs(UnmanagedType.Error)] out int pResult);
        
        /// <summary>
        /// Reports the free space for szPath in a uint, which caps the reported value at
        /// 4,294,967,295.
        /// </summary>
        [DispId(24)]
        void GetAvaildSpace([In()] [MarshalAs(UnmanagedType.BStr)] string szPath, out uint pSpaceLen, [MarshalAs(UnmanagedType.Error)] out int pResult);
        
        /// <summary>
        /// optValue is marshaled as a VARIANT, so a boxed value of any VARIANT-compatible type can
        /// be passed. OPTION_FILE_UPDATE is the only level the enum defines.
        /// </summary>
        [DispId(28)]
        void SetOption([In()] OBEXDEVICEOPTION optLevel, [In()] [MarshalAs(UnmanagedType.Struct)] object optValue);
        
        [DispId(29)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetOption([In()] OBEXDEVICEOPTION opeLevel);
        
        [DispId(30)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPcSyncPath();
        
        [DispId(31)]
        void PushFile([In()] [MarshalAs(UnmanagedType.BStr)] string szFileName, [MarshalAs(UnmanagedType.Error)] out int pResult);
    }
    
    /// <summary>
    /// *****************************
    /// *       ENUM
    /// *****************************
    /// </summary>
    public enum OBEXFILEITEMTYPE {
        
        /// <summary>
        /// Zero is the default for an enum field, so an item whose type was never set reads as
        /// OBEXFILE_UNKNOWN.
        /// </summary>
        OBEXFILE_UNKNOWN = 0,
        
        OBEXFILE_FOLDER = 1,
        
        OBEXFILE_FILE = 2,
    }
    
    /// <summary>
    /// *****************************
    /// *       ENUM
    /// *****************************
    /// </summary>
    public enum IMAGING_MINOR {
        
        /// <summary>
        /// Each value is a single distinct bit (4 is 0b100, 8 is 0b1000). A combined value such as
        /// 12 therefore tests true for both the display and camera masks with bitwise AND, and bits
        /// 1 and 2 stay unused.
        /// </summary>
        IMAGING_MINOR_DISPLAY_MASK = 4,
        
        IMAGING_MINOR_CAMERA_MASK = 8,
        
        IMAGING_MINOR_SCANNER_MASK = 16,
        
        IMAGING_MINOR_PRINTER_MASK = 32,
    }
    
    /// <summary>
    /// *****************************
    /// *       ENUM
    /// *****************************
    /// </summary>
    public enum OBEXDEVICEOPTION {
        
        OPTION_FILE_UPDATE = 1,
    }
}
