/*
 * Holds the service entries that EnumServices on ObexDeviceClass returns, each one an
 * ObexServiceInfo. AddService and Clear change the contents, GetService reads one entry by an
 * unsigned index, and Count gives how many there are. Every member forwards to the COM object
 * registered under the Guid.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("c21baf99-58f3-4b9e-b10f-2707007d4f6f")]
    public class ObexServiceCollectionClass : IObexServiceCollection, ObexServiceCollection
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void AddService([In][MarshalAs(UnmanagedType.Interface)] ObexServiceInfo pSvrInfo);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Clear();

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ObexServiceInfo GetService([In]uint index);

        public virtual extern uint Count { get; }
    }
}
