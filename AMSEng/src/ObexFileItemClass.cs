/*
 * Wraps one file entry from the COM engine as a read-only object. SetFileItem hands it an
 * underlying object as an IUnknown, and the properties then read name, type, size, modification
 * time, label, memory type and permission strings back from COM. Size is a 32-bit unsigned count,
 * and Modified is converted from the COM DATE type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("a6a7caa2-0633-4a76-9792-830278178e25")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ObexFileItemClass : IObexFileItem, ObexFileItem
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetFileItem([In][MarshalAs(UnmanagedType.IUnknown)] object pUnk);

        public virtual extern string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

        public virtual extern OBEXFILEITEMTYPE Type { get; }

        public virtual extern uint Size { get; }

        public virtual extern DateTime Modified { get; }

        public virtual extern string Label { [return: MarshalAs(UnmanagedType.BStr)] get; }

        public virtual extern string MemType { [return: MarshalAs(UnmanagedType.BStr)] get; }

        public virtual extern string UserPerm { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
