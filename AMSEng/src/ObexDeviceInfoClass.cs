/*
 * Gives managed code access to the engine's device-information object. Each member is an extern
 * call the runtime forwards to the registered engine object, so the attributes, DispIds and member
 * order must match the engine's type library.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng
{
    /// <summary>
    /// COM coclass wrapper for device information; members forward to the registered engine object.
    /// </summary>
    [ComImport]
    [Guid("47d78949-4eaa-4ed0-be7b-4eea48f50bda")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ObexDeviceInfoClass : IObexDeviceInfo, ObexDeviceInfo
    {
        /// <summary>
        /// pUnk is passed as a raw IUnknown pointer, so any COM object can be given; the engine
        /// decides what it reads from it.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetDeviceInfo([In][MarshalAs(UnmanagedType.IUnknown)] object pUnk);
        
        /// <summary>
        /// Both the major and the minor type are returned through out parameters.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetDeviceType(out DEVICEMAJORTYPE majorType, out DEVICEMINORTYPE minorType);

        public virtual extern ulong Address { get; }

        public virtual extern bool Authenticated { get; }

        public virtual extern bool Connected { get; }

        public virtual extern string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

        public virtual extern uint ClassOfDevice { get; }

        /// <summary>
        /// DateTime values come across COM as the OLE DATE type and are converted by the interop
        /// marshaller on each read.
        /// </summary>
        public virtual extern DateTime LastSeen { get; }

        public virtual extern DateTime LastUsed { get; }

        public virtual extern bool Remembered { get; }

        public virtual extern string PhoneNumber { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
