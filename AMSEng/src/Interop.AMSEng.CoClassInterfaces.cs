using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AMSEng {
	/// <summary>
	/// Coclass interface of ObexDeviceClass: the engine's device object with its events.
	/// </summary>
	[ComImport, Guid("10842941-784B-4B17-9BA4-133576634744"), CoClass(typeof(ObexDeviceClass))]
	public interface ObexDevice : IObexDevice, _IObexDeviceEvents_Event {
		ObexDeviceInfo DeviceInfo { [return: MarshalAs(UnmanagedType.Interface)] get; }

		string PhotoPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

		string MusicPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

		string VideoPath { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
	}

	[ComImport, Guid("D71D72E2-52FA-472D-ABAC-48FDA30C2CFB"), CoClass(typeof(ObexDeviceInfoClass))]
	public interface ObexDeviceInfo : IObexDeviceInfo {
		ulong Address { get; }

		bool Authenticated { get; }

		bool Connected { get; }

		string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

		uint ClassOfDevice { get; }

		DateTime LastSeen { get; }

		DateTime LastUsed { get; }

		bool Remembered { get; }

		string PhoneNumber { [return: MarshalAs(UnmanagedType.BStr)] get; }
	}

	[ComImport, Guid("09BFD9B3-D3A6-4EEF-A1B4-5D719A959DD8"), CoClass(typeof(ObexFileItemClass))]
	public interface ObexFileItem : IObexFileItem {
	}

	[ComImport, Guid("6C7FE283-641B-4253-BD56-452DBA69FA27"), CoClass(typeof(ObexFileItemCollectionClass))]
	public interface ObexFileItemCollection : IObexFileItemCollection {
		uint Count { get; }
	}

	[ComImport, Guid("4FD222C8-CE5A-44FB-A13A-D3B0F09A0094"), CoClass(typeof(ObexServiceCollectionClass))]
	public interface ObexServiceCollection : IObexServiceCollection {
		uint Count { get; }
	}

	[ComImport, Guid("6C6756D4-52E4-4967-A844-F945AE01F90E"), CoClass(typeof(ObexServiceInfoClass))]
	public interface ObexServiceInfo : IObexServiceInfo {
		/// <summary>
		/// The service class UUID in its string form, compared with CommonClass.UUIDObexFTP.
		/// </summary>
		string Uuid { [return: MarshalAs(UnmanagedType.BStr)] get; }
	}

	[ComImport, Guid("1C45D76E-AA3C-4C6B-A906-B10DD48FF253"), CoClass(typeof(AMSPluginInfoClass))]
	public interface AMSPluginInfo : IAMSPluginInfo {
		AMSPLUGINTYPE Type { get; }

		AMSPLUGINSUBTYPE SubType { get; }
	}

	[ComImport, Guid("57EFB150-741C-42C6-9651-9DAA266B2F1F"), CoClass(typeof(AMSPluginCollectionClass))]
	public interface AMSPluginCollection : IAMSPluginCollection {
		uint Count { get; }
	}

	[ComImport, Guid("FF3C14A4-F1CD-4ED7-97FC-D5D13EB94F81"), CoClass(typeof(AMSDeviceCollectionClass))]
	public interface AMSDeviceCollection : IAMSDeviceCollection {
		uint Count { get; }
	}

	[ComImport, Guid("60EC911A-A6A3-4F36-A558-D4BD2639B450"), CoClass(typeof(AMSDeviceEnumClass))]
	public interface AMSDeviceEnum : IAMSDeviceEnum, _IAMSDeviceEnumEvents_Event {
		/// <summary>
		/// The device plugin (Bluetooth, USB...) whose devices this enumerator reports.
		/// </summary>
		AMSPluginInfo Plugin { [return: MarshalAs(UnmanagedType.Interface)] get; [param: In, MarshalAs(UnmanagedType.Interface)] set; }
	}

	[ComImport, Guid("F60E6A60-2FBD-424A-90FD-90A35A0E8325"), CoClass(typeof(AMSEngAppClass))]
	public interface AMSEngApp : IAMSEngApp {
	}

	/// <summary>
	/// A device the enumerator reports; an OBEX phone is also an ObexDevice.
	/// </summary>
	[ComImport, Guid("5B0C3F4E-2A61-4C1D-9E0B-7D3A8F6C2E41"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface AMSDevice {
	}

	/// <summary>
	/// A saved OBEX profile, handed back by CreateProfile and LoadProfile.
	/// </summary>
	[ComImport, Guid("8E2D4A17-6C3B-4F5A-B1D9-0A7E5C3F9B62"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ObexProfile {
	}

	[ComVisible(false)]
	public delegate void _IObexDeviceEvents_OnNotifyEventHandler([In] EVENTTYPE EVENTTYPE, [In, MarshalAs(UnmanagedType.BStr)] string szSourceFile, [In, MarshalAs(UnmanagedType.BStr)] string szTargetFile, [In] ref byte lpDataBuffer, [In] uint dwCurLength, [In] uint dwTotalLength, [In, Out] ref bool bContinue);

	[ComVisible(false)]
	public delegate void _IAMSDeviceEnumEvents_OnDeviceEventEventHandler([In] EVENTTYPE EVENTTYPE, [In, MarshalAs(UnmanagedType.Interface)] AMSDevice pDevice);

	[ComEventInterface(typeof(_IObexDeviceEvents), typeof(_IObexDeviceEvents_EventProvider)), ComVisible(false)]
	public interface _IObexDeviceEvents_Event {
		event _IObexDeviceEvents_OnNotifyEventHandler OnNotify;

		event _IObexDeviceEvents_OnAuthenticateEventHandler OnAuthenticate;
	}

	[ComEventInterface(typeof(_IAMSDeviceEnumEvents), typeof(_IAMSDeviceEnumEvents_EventProvider)), ComVisible(false)]
	public interface _IAMSDeviceEnumEvents_Event {
		event _IAMSDeviceEnumEvents_OnDeviceEventEventHandler OnDeviceEvent;
	}
}
