/*
 * Callback interface, dispatched through IDispatch, that the COM engine calls with an EVENTTYPE
 * and the AMSDevice it concerns. A handler implements OnDeviceEvent, which is invoked by DispId 1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng
{
    [ComImport]
    [Guid("7407f07c-a48e-4378-8740-6d8b55717627")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IAMSDeviceEnumEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void OnDeviceEvent([In] EVENTTYPE EVENTTYPE, [In][MarshalAs(UnmanagedType.Interface)] AMSDevice pDevice);
    }
}
