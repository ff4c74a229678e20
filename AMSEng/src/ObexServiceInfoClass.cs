/*
 * Wraps a single OBEX service entry. SetServiceInfo hands it an underlying object as an IUnknown,
 * and Uuid then reads that service's identifier back from COM as a string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng
{
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("b6a4102d-489e-46d9-8962-a5cca6917612")]
    public class ObexServiceInfoClass : IObexServiceInfo, ObexServiceInfo
    {
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void SetServiceInfo([In][MarshalAs(UnmanagedType.IUnknown)] object pUnk);

        public virtual extern string Uuid { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
