/*
 * Declares the managed COM bindings for an engine that enumerates and monitors devices, manages
 * plugins and creates or loads OBEX profiles, along with the enums and the union struct passed
 * across that boundary. The ComImport classes carry extern InternalCall members, so each call goes
 * to the registered COM object named by the class Guid and not to managed code. Each interface
 * repeats its class's DispIds, so late-bound and direct calls reach the same member. Events travel
 * the other way: the engine calls a sink helper's method, which forwards to the delegate it holds
 * and drops the event while that delegate is null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace AMSEng {
	/// <summary>
	/// With ClassInterfaceType.None, COM sees only the _IAMSDeviceEnumEvents members of this sink,
	/// and FHidden keeps the type out of type-library browsers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IAMSDeviceEnumEvents_SinkHelper : _IAMSDeviceEnumEvents {
		/// <summary>
		/// OnDeviceEvent invokes this delegate; while it is null, every device event reaching this
		/// sink is discarded without error.
		/// </summary>
		public _IAMSDeviceEnumEvents_OnDeviceEventEventHandler m_OnDeviceEventDelegate;

		/// <summary>
		/// Starts at 0 in the constructor, and no member of this class changes it, so it holds
		/// whatever value outside code assigns.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// Passes the event type and device through unchanged, so a handler receives exactly the
		/// objects the engine supplied.
		/// </summary>
		public void OnDeviceEvent(EVENTTYPE EVENTTYPE, AMSDevice pDevice) {
			if (m_OnDeviceEventDelegate != null) {
				m_OnDeviceEventDelegate(EVENTTYPE, pDevice);
				return;
			}
		}

		/// <summary>
		/// Internal, so only code in this assembly can create a sink; both fields start empty until
		/// a handler and cookie are assigned.
		/// </summary>
		internal _IAMSDeviceEnumEvents_SinkHelper() {
			m_dwCookie = 0;
			m_OnDeviceEventDelegate = null;
		}
	}

	[TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
	public sealed class _IObexDeviceEvents_SinkHelper : _IObexDeviceEvents {
		/// <summary>
		/// Invoked for each OnNotify call; events carrying EVENTTYPE values are dropped while this
		/// is null.
		/// </summary>
		public _IObexDeviceEvents_OnNotifyEventHandler m_OnNotifyDelegate;

		/// <summary>
		/// Invoked by OnAuthenticate; while null, the key and continue flag go back to the engine
		/// unchanged.
		/// </summary>
		public _IObexDeviceEvents_OnAuthenticateEventHandler m_OnAuthenticateDelegate;

		/// <summary>
		/// Starts at 0 and is never changed inside this class.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// bContinue is passed by ref so a handler can write a flag back to the engine. lpDataBuffer
		/// is a single byte by ref, not an array.
		/// </summary>
		public void OnNotify(EVENTTYPE EVENTTYPE, string szSourceFile, string szTargetFile, ref byte lpDataBuffer, uint dwCurLength, uint dwTotalLength, ref bool bContinue) {
			if (m_OnNotifyDelegate != null) {
				m_OnNotifyDelegate(EVENTTYPE, szSourceFile, szTargetFile, ref lpDataBuffer, dwCurLength, dwTotalLength, ref bContinue);
				return;
			}
		}

		/// <summary>
		/// The COM side passes szKey and bContinue by ref, but the handler declares them out, so any
		/// handler must assign both. With no handler, both keep the values the engine passed in.
		/// </summary>
		public void OnAuthenticate(ObexDevice pDevice, ref string szKey, ref bool bContinue) {
			if (m_OnAuthenticateDelegate != null) {
				m_OnAuthenticateDelegate(pDevice, out szKey, out bContinue);
				return;
			}
		}

		/// <summary>
		/// Clears both handlers, so a new sink forwards nothing until at least one delegate is set.
		/// </summary>
		internal _IObexDeviceEvents_SinkHelper() {
			m_dwCookie = 0;
			m_OnNotifyDelegate = null;
			m_OnAuthenticateDelegate = null;
		}
	}

	/// <summary>
	/// Count is declared only on this class, not on IAMSDeviceCollection, so code that holds just
	/// the interface cannot read it.
	/// </summary>
	[ComImport, Guid("93811B5E-C2E3-46B9-A95B-F9AF712CCC73"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class AMSDeviceCollectionClass : IAMSDeviceCollection, AMSDeviceCollection {
		/// <summary>
		/// The index is a uint, so a negative value cannot be passed; any range check happens
		/// inside the COM object.
		/// </summary>
		[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern AMSDevice GetDevice([In] uint index);

		[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddDevice([In, MarshalAs(UnmanagedType.Interface)] AMSDevice pItem);

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Clear();

		public virtual extern uint Count { get; }
	}

	/// <summary>
	/// FDual with FDispatchable allows both IDispatch calls by DispId and direct interface calls,
	/// and FNonExtensible means no members beyond these are added at run time.
	/// </summary>
	[ComImport, Guid("FF3C14A4-F1CD-4ED7-97FC-D5D13EB94F81"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	public interface IAMSDeviceCollection {
		[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AMSDevice GetDevice([In] uint index);

		[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
		void AddDevice([In, MarshalAs(UnmanagedType.Interface)] AMSDevice pItem);

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		void Clear();
	}

	[ComImport, Guid("60EC911A-A6A3-4F36-A558-D4BD2639B450"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	public interface IAMSDeviceEnum {
		[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AMSDeviceCollection EnumDevice();

		[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
		void StartMonitor();

		/// <summary>
		/// StopMonitor takes a wait value while ForceStopMonitor takes none; the two share no
		/// DispId.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
		void StopMonitor([In] uint dwTimeToWait);

		/// <summary>
		/// As a COM interface method with no MarshalAs, this bool return is marshaled as
		/// VARIANT_BOOL by default, as are the other bool members here.
		/// </summary>
		[DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
		bool IsDeviceOn();
		[DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
		bool IsDeviceAvailable();

		[MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
		void SwitchOnOrOff([In] bool bOn);

		[DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
		void ForceStopMonitor();
	}

	/// <summary>
	/// ComSourceInterfaces names _IAMSDeviceEnumEvents as the outgoing interface, and the double
	/// null ends that list; the OnDeviceEvent event is how managed handlers subscribe to it.
	/// </summary>
	[ComImport, ComSourceInterfaces("AMSEng._IAMSDeviceEnumEvents\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("867CBFBE-D638-431D-A743-B79194143219"), ClassInterface(ClassInterfaceType.None)]
	public class AMSDeviceEnumClass : IAMSDeviceEnum, AMSDeviceEnum, _IAMSDeviceEnumEvents_Event {
		[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern AMSDeviceCollection EnumDevice();

		[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void StartMonitor();

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void StopMonitor([In] uint dwTimeToWait);

		[DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool IsDeviceOn();

		[DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool IsDeviceAvailable();

		[DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SwitchOnOrOff([In] bool bOn);

		[DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ForceStopMonitor();

		/// <summary>
		/// Plugin exists only on the class, not on IAMSDeviceEnum, so reading or setting it needs
		/// an AMSDeviceEnumClass reference.
		/// </summary>
		public virtual extern AMSPluginInfo Plugin { [return: MarshalAs(UnmanagedType.Interface)] get; [param: In, MarshalAs(UnmanagedType.Interface)] set; }

		public virtual extern event _IAMSDeviceEnumEvents_OnDeviceEventEventHandler OnDeviceEvent;
	}

	[ComImport, Guid("F60E6A60-2FBD-424A-90FD-90A35A0E8325"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	public interface IAMSEngApp {
		/// <summary>
		/// Takes one AMSPLUGINTYPE; PLUGIN_ALLTYPE is -1 and sits apart from the 0 to 3 values of
		/// the single types.
		/// </summary>
		[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AMSPluginCollection EnumPlugins([In] AMSPLUGINTYPE Type);

		[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ObexProfile CreateProfile([In, MarshalAs(UnmanagedType.BStr)] string profileid);

		[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ObexProfile LoadProfile([In, MarshalAs(UnmanagedType.BStr)] string profileid);

		[MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
		void DeleteProfile([In, MarshalAs(UnmanagedType.BStr)] string profileid);
		/// <summary>
		/// Despite its name, profileid is an output BStr filled in by the engine, not an identifier
		/// passed in.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
		void GetProfilePath([MarshalAs(UnmanagedType.BStr)] out string profileid);

		/// <summary>
		/// Width and height are uint, so negative sizes cannot be expressed; the source and
		/// destination paths are marshaled as BStr.
		/// </summary>
		[DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
		void ResizeImage([In, MarshalAs(UnmanagedType.BStr)] string strSourceImage, [In, MarshalAs(UnmanagedType.BStr)] string strDstImage, [In] uint w, [In] uint h);
	}

	[ComImport, Guid("57EFB150-741C-42C6-9651-9DAA266B2F1F"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	public interface IAMSPluginCollection {
		[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
		void AddPlugin([In, MarshalAs(UnmanagedType.Interface)] AMSPluginInfo pPluginInfo);

		[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		AMSPluginInfo GetPlugin([In] uint index);

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		void Clear();
	}

	/// <summary>
	/// Every field sits at offset 0, so the struct is a union: writing any field overwrites the
	/// others, and reading a field other than the one written reinterprets the same bits.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Pack = 4)]
	public struct DEVICEMINORTYPE {
		[FieldOffset(0)]
		public UNCLASSIFIED_MINOR UNCLASSIFIED_MINOR;

		[FieldOffset(0)]
		public COMPUTER_MINOR ComputerMinor;

		[FieldOffset(0)]
		public PHONE_MINOR PhoneMinor;

		[FieldOffset(0)]
		public AUDIO_MINOR AudioMinor;

		[FieldOffset(0)]
		public PERIPHERAL_MINOR PeripheralMinor;

		[FieldOffset(0)]
		public IMAGING_MINOR ImagingMinor;
	}

	/// <summary>
	/// CreatePlugin takes a name string, and Type and SubType have getters only, so managed code
	/// cannot set them.
	/// </summary>
	[ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("7F990E69-6E20-4068-93EE-D23D806ED33C")]
	public class AMSPluginInfoClass : IAMSPluginInfo, AMSPluginInfo {
		[DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void CreatePlugin([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

		public virtual extern AMSPLUGINTYPE Type { get; }

		public virtual extern AMSPLUGINSUBTYPE SubType { get; }
	}

	/// <summary>
	/// PLUGIN_ALLTYPE is the only negative member; -1 has all 32 bits set, which no single plugin
	/// type uses.
	/// </summary>
	public enum AMSPLUGINTYPE {
		PLUGIN_UNKNOWN,
		PLUGIN_DEVICE,
		PLUGIN_PROTOCOL,
		PLUGIN_TRANSCODE,
		PLUGIN_ALLTYPE = -1
	}

	public enum AMSPLUGINSUBTYPE {
		PLUGIN_SUB_UNKNOWN,
		PLUGIN_SUB_BLUETOOTH,
		PLUGIN_SUB_WIFI,
		PLUGIN_SUB_USB,
		PLUGIN_SUB_IP,
		/// <summary>
		/// These two values lie far above the transport subtypes 1 to 4, so a switch over subtypes
		/// cannot treat the range as contiguous.
		/// </summary>
		PLUGIN_SUB_OBEX = 268435457,
		PLUGIN_SUB_MP3 = 536870913,
		PLUGIN_SUB_ALLTYPE = -1
	}

	[ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("889A94FA-36D2-4F9A-9D08-446CB4B5F865"), ClassInterface(ClassInterfaceType.None)]
	public class AMSEngAppClass : IAMSEngApp, AMSEngApp {
		[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern AMSPluginCollection EnumPlugins([In] AMSPLUGINTYPE Type);

		[DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern ObexProfile CreateProfile([In, MarshalAs(UnmanagedType.BStr)] string profileid);

		[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern ObexProfile LoadProfile([In, MarshalAs(UnmanagedType.BStr)] string profileid);

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void DeleteProfile([In, MarshalAs(UnmanagedType.BStr)] string profileid);

		[DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetProfilePath([MarshalAs(UnmanagedType.BStr)] out string profileid);

		[DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ResizeImage([In, MarshalAs(UnmanagedType.BStr)] string strSourceImage, [In, MarshalAs(UnmanagedType.BStr)] string strDstImage, [In] uint w, [In] uint h);
	}

	[Guid("3F7233AC-4E20-49F4-BF40-183BC2565B78"), ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class AMSPluginCollectionClass : IAMSPluginCollection, AMSPluginCollection {
		[DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void AddPlugin([In, MarshalAs(UnmanagedType.Interface)] AMSPluginInfo pPluginInfo);

		[DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern AMSPluginInfo GetPlugin([In] uint index);

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Clear();

		public virtual extern uint Count { get; }
	}

	/// <summary>
	/// Numbered 0 to 6 in declaration order; COMPUTER_MINOR_HANDHELP is the name as declared.
	/// </summary>
	public enum COMPUTER_MINOR {
		COMPUTER_MINOR_UNCLASSIFIED,
		COMPUTER_MINOR_DESKTOP,
		COMPUTER_MINOR_SERVER,
		COMPUTER_MINOR_LAPTOP,
		COMPUTER_MINOR_HANDHELP,
		COMPUTER_MINOR_PALM,
		COMPUTER_MINOR_WEARABLE
	}

	/// <summary>
	/// UNCLASSIFIED jumps to 31, so 7 to 30 have no name here; casting such a value still yields an
	/// enum whose ToString is just the number.
	/// </summary>
	public enum DEVICEMAJORTYPE {
		MISCELLANEOUS,
		COMPUTER,
		PHONE,
		LAN_ACCESS,
		AUDIO,
		PERIPHERAL,
		IMAGING,
		UNCLASSIFIED = 31
	}

	/// <summary>
	/// The device enumerator events and the OBEX notify events both take this type, so one switch
	/// can cover both sources.
	/// </summary>
	public enum EVENTTYPE {
		DEVICE_ARRIVAL,
		DEVICE_REMOVAL,
		DEVICE_AUTHENTICATE,
		FILE_BEGIN_PROCESS,
		FILE_PROCESS,
		FILE_END_PROCESS
	}

	public enum AUDIO_MINOR {
		AUDIO_MINOR_UNCLASSIFIED,
		AUDIO_MINOR_HEADSET,
		AUDIO_MINOR_HANDS_FREE,
		AUDIO_MINOR_HEADSET_HANDS_FREE,
		AUDIO_MINOR_MICROPHONE,
		AUDIO_MINOR_LOUDSPEAKER,
		AUDIO_MINOR_HEADPHONES,
		AUDIO_MINOR_PORTABLE_AUDIO,
		AUDIO_MINOR_CAR_AUDIO,
		AUDIO_MINOR_SET_TOP_BOX,
		AUDIO_MINOR_HIFI_AUDIO,
		AUDIO_MINOR_VCR,
		AUDIO_MINOR_VIDEO_CAMERA,
		AUDIO_MINOR_CAMCORDER,
		AUDIO_MINOR_VIDEO_MONITOR,
		AUDIO_MINOR_VIDEO_DISPLAY_LOUDSPEAKER,
		AUDIO_MINOR_VIDEO_DISPLAY_CONFERENCING,
		/// <summary>
		/// The value jumps from 16 to 18, so 17 has no name and prints as a bare number.
		/// </summary>
		AUDIO_MINOR_GAMING_TOY = 18
	}
}
