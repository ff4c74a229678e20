/*
 * Holds the list of file entries that GetFileList on ObexDeviceClass returns. Items are read by
 * index through GetFileItem, with Count giving the number held, and AddFileItem and Clear change
 * the contents. Both the index and Count are unsigned 32-bit values, so a uint loop variable
 * avoids casts.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("557a94a9-f927-4e59-87ca-de5fd1c622aa")]
    public class ObexFileItemCollectionClass : IObexFileItemCollection, ObexFileItemCollection
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AddFileItem([In][MarshalAs(UnmanagedType.Interface)] ObexFileItem pItem);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ObexFileItem GetFileItem([In]uint dwIndex);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Clear();

        public virtual extern uint Count { get; }
    }
}
