/*
 * Here szKey and bContinue are out parameters, so every handler must assign both before it
 * returns.
 */
using System.Runtime.InteropServices;

namespace AMSEng
{
    [ComVisible(false)]
    public delegate void _IObexDeviceEvents_OnAuthenticateEventHandler([In][MarshalAs(UnmanagedType.Interface)] ObexDevice pDevice, [Out][MarshalAs(UnmanagedType.BStr)] out string szKey, out bool bContinue);
}
