/*
 * Callback interface, dispatched through IDispatch, through which the COM device object reports
 * file progress and asks for credentials. ObexDeviceClass names it as its event source, so its
 * OnNotify and OnAuthenticate events map onto these two methods.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("d9969690-ee8d-4d7b-a943-e99d6a7378d6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IObexDeviceEvents
    {
        /// <summary>
        /// bContinue is in/out, so the handler can send a value back. The two lengths accompany
        /// lpDataBuffer, which is passed by reference as its first byte.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void OnNotify([In]EVENTTYPE EVENTTYPE, [In][MarshalAs(UnmanagedType.BStr)]  string szSourceFile, [In][MarshalAs(UnmanagedType.BStr)] string szTargetFile, [In] ref byte lpDataBuffer, [In]uint dwCurLength, [In]uint dwTotalLength, [In][Out] ref bool bContinue);

        /// <summary>
        /// The engine passes the key and bContinue by ref; the handler supplies both back to it.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void OnAuthenticate([In][MarshalAs(UnmanagedType.Interface)] ObexDevice pDevice, [In][Out][MarshalAs(UnmanagedType.BStr)] ref string szKey, [In][Out] ref bool bContinue);
    }
}
