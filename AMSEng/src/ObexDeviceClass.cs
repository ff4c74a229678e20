/*
 * Binds a managed class to an external COM object for OBEX device work. Creating it by CLSID gives
 * an object whose members the runtime forwards through COM, since none of them has a managed body.
 * Most operations report their status through an out int marshalled as an error code instead of a
 * return value, so callers must check it after each call. Paths, file transfer, folder browsing,
 * sync-path lists and options all act on that one object. Handlers added to OnNotify or
 * OnAuthenticate receive the callbacks it raises through _IObexDeviceEvents.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng
{
    /// <summary>
    /// ComImport with this Guid makes new ObexDeviceClass() create the COM object registered under
    /// that CLSID. The ComSourceInterfaces string is a null-separated list of event interface names
    /// ending in a double null, and the runtime uses it to find the callback interface behind the
    /// events below.
    /// </summary>
    [ComImport]
    [Guid("19fcb946-4406-4fd3-9b26-26570cdacb62")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("AMSEng._IObexDeviceEvents\0\0")]
    public class ObexDeviceClass : IObexDevice, ObexDevice, _IObexDeviceEvents_Event
    {
        /// <summary>
        /// Each DispId identifies its member to late-bound callers and must match the COM type
        /// library. pResult is marshalled as an error code, so a failed operation can come back as
        /// a value here. A failing HRESULT from the call itself is still turned into an exception
        /// by the runtime, because PreserveSig is not set.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Connect([MarshalAs(UnmanagedType.Error)] out int pResult);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Close();

        /// <summary>
        /// Returns the entries under szPath as a collection, read through its Count and
        /// GetFileItem; the status arrives separately in pResult.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ObexFileItemCollection GetFileList([In][MarshalAs(UnmanagedType.BStr)] string szPath, [MarshalAs(UnmanagedType.Error)] out int pResult);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Delete([In][MarshalAs(UnmanagedType.BStr)] string szPath, [In][MarshalAs(UnmanagedType.BStr)] string szFileName, [MarshalAs(UnmanagedType.Error)] out int pResult);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void CreateFolder([In][MarshalAs(UnmanagedType.BStr)] string szPath, [In][MarshalAs(UnmanagedType.BStr)] string szFolderName, [MarshalAs(UnmanagedType.Error)] out int pResult);

        /// <summary>
        /// hWnd travels as a 32-bit int tagged OLE_HANDLE, and szKey as a BSTR.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Authenticate([In][ComAliasName("stdole.OLE_HANDLE")] int hWnd, [In][MarshalAs(UnmanagedType.BStr)] string szKey, [MarshalAs(UnmanagedType.Error)] out int pResult);

        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Unauthenticate([MarshalAs(UnmanagedType.Error)] out int pResult);
        
        /// <summary>
        /// Takes any object and passes it as its IUnknown pointer, so the engine receives the raw
        /// COM identity rather than a typed interface.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetDevice([In][MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ObexServiceCollection EnumServices();
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetProtocol([In][MarshalAs(UnmanagedType.Interface)] AMSPluginInfo pPlugin);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SyncFromMobile([MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SyncFromPc([MarshalAs(UnmanagedType.Error)] out int pResult);
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetPcSyncPath([In][MarshalAs(UnmanagedType.BStr)] string szPath);
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void AddSyncPath([In][MarshalAs(UnmanagedType.BStr)] string szPath);
        
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void RemoveSyncPath([In][MarshalAs(UnmanagedType.BStr)] string szPath);
        
        /// <summary>
        /// Returns an int typed as OLE_HANDLE, not a path. It is the same type that GetNextSyncPath
        /// takes as hHandle, and GetNextSyncPath returns a path string.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: ComAliasName("stdole.OLE_HANDLE")]
        public virtual extern int GetFirstSyncPath();
        
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetNextSyncPath([In][ComAliasName("stdole.OLE_HANDLE")] int hHandle);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void RemoveAllSyncPath();

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void UpdateDeviceInfo();

        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetFile([In][MarshalAs(UnmanagedType.BStr)] string szPath, [In][MarshalAs(UnmanagedType.BStr)]  string szFileName, [In][MarshalAs(UnmanagedType.BStr)] string szTargetName, [MarshalAs(UnmanagedType.Error)] out int pResult);

        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void PutFile([In][MarshalAs(UnmanagedType.BStr)] string szSourceFile, [In][MarshalAs(UnmanagedType.BStr)] string szPath, [In][MarshalAs(UnmanagedType.BStr)] string szFileName, [MarshalAs(UnmanagedType.Error)] out int pResult);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GoParentFolder([MarshalAs(UnmanagedType.Error)] out int pResult);

        /// <summary>
        /// Free space arrives as a 32-bit unsigned value, from 0 to 4,294,967,295.
        /// </summary>
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetAvaildSpace([In][MarshalAs(UnmanagedType.BStr)] string szPath, out uint pSpaceLen, [MarshalAs(UnmanagedType.Error)] out int pResult);

        /// <summary>
        /// optValue is marshalled as a VARIANT, so a boxed value the runtime can convert, such as
        /// an int or a string, can be passed. GetOption hands back the same kind of VARIANT as an
        /// object.
        /// </summary>
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetOption([In]OBEXDEVICEOPTION optLevel, [In][MarshalAs(UnmanagedType.Struct)] object optValue);

        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetOption([In]OBEXDEVICEOPTION opeLevel);

        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPcSyncPath();

        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void PushFile([In][MarshalAs(UnmanagedType.BStr)] string szFileName, [MarshalAs(UnmanagedType.Error)] out int pResult);

        public virtual extern ObexDeviceInfo DeviceInfo { [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Each path property is a BSTR that is read and written straight through to the COM
        /// object.
        /// </summary>
        public virtual extern string PhotoPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        public virtual extern string MusicPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        public virtual extern string VideoPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// Adding a handler goes through _IObexDeviceEvents_Event, which the runtime implements by
        /// connecting a sink for _IObexDeviceEvents to the COM object. The handler then runs when
        /// the object raises the matching callback.
        /// </summary>
        public virtual extern event _IObexDeviceEvents_OnNotifyEventHandler OnNotify;

        public virtual extern event _IObexDeviceEvents_OnAuthenticateEventHandler OnAuthenticate;
    }
}
