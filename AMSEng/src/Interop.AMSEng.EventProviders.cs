using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ComTypes = System.Runtime.InteropServices.ComTypes;

#pragma warning disable 108


namespace AMSEng
{
	internal sealed partial class _IAMSDeviceEnumEvents_EventProvider : _IAMSDeviceEnumEvents_Event, IDisposable
	{
		/// <summary>
		/// Must implement the ComTypes IConnectionPointContainer interface, or the constructor's
		/// cast throws InvalidCastException.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;

		private ArrayList m_aEventSinkHelpers;

		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			ComTypes.IConnectionPoint connectionPoint = null;
			// Interface ID of the events interface this provider connects to. The Guid(byte[])
			// constructor needs exactly 16 bytes.
			Guid eventsInterfaceId = new Guid(new byte[16]
			{
				124, 240, 7, 116, 142, 164, 120, 67, 135, 64,
				109, 139, 85, 113, 118, 39
			});
			// If the container has no such connection point, this throws a COMException. The
			// fields stay unchanged, so a later add tries Init again.
			m_ConnectionPointContainer.FindConnectionPoint(ref eventsInterfaceId, out connectionPoint);
			m_ConnectionPoint = connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}

		public event _IAMSDeviceEnumEvents_OnDeviceEventEventHandler OnDeviceEvent
		{
			add
			{
				// Locks this provider so add, remove and the lazy Init never run at the same time.
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						// Runs on the first add, and again after the last handler is removed and
						// the connection point is released.
						Init();
					}
					_IAMSDeviceEnumEvents_SinkHelper iAMSDeviceEnumEvents_SinkHelper = new _IAMSDeviceEnumEvents_SinkHelper();
					int pdwCookie = 0;
					// Each handler gets its own sink and cookie, so removing one handler unadvises
					// only that sink.
					m_ConnectionPoint.Advise(iAMSDeviceEnumEvents_SinkHelper, out pdwCookie);
					iAMSDeviceEnumEvents_SinkHelper.m_dwCookie = pdwCookie;
					iAMSDeviceEnumEvents_SinkHelper.m_OnDeviceEventDelegate = value;
					m_aEventSinkHelpers.Add(iAMSDeviceEnumEvents_SinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					// Null means no handler was ever added, or the last one was already removed.
					// Removing then does nothing.
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					int index = 0;
					int visited = 0;
					if (0 >= count)
					{
						return;
					}
					while (true)
					{
						_IAMSDeviceEnumEvents_SinkHelper iAMSDeviceEnumEvents_SinkHelper = (_IAMSDeviceEnumEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Matches by delegate equality. Only the first match is removed, and an
						// unknown handler is ignored.
						if (iAMSDeviceEnumEvents_SinkHelper.m_OnDeviceEventDelegate != null && iAMSDeviceEnumEvents_SinkHelper.m_OnDeviceEventDelegate.Equals(value))
						{
							break;
						}
						index++;
						visited++;
						if (visited >= count)
						{
							return;
						}
					}
					_IAMSDeviceEnumEvents_SinkHelper matchedSinkHelper = (_IAMSDeviceEnumEvents_SinkHelper)m_aEventSinkHelpers[index];
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(matchedSinkHelper.m_dwCookie);
					// count was read before RemoveAt, so a value of 1 means the list is now empty.
					if (count <= 1)
					{
						// Releases the connection point and drops the list, so the next add starts
						// from Init.
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		public _IAMSDeviceEnumEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}

		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}
	internal sealed partial class _IObexDeviceEvents_EventProvider : _IObexDeviceEvents_Event, IDisposable
	{
		private IConnectionPointContainer m_ConnectionPointContainer;

		private ArrayList m_aEventSinkHelpers;

		private IConnectionPoint m_ConnectionPoint;

		private void Init()
		{
			ComTypes.IConnectionPoint connectionPoint = null;
			Guid eventsInterfaceId = new Guid(new byte[16]
			{
				144, 150, 150, 217, 141, 238, 123, 77, 169, 67,
				233, 157, 106, 115, 120, 214
			});
			m_ConnectionPointContainer.FindConnectionPoint(ref eventsInterfaceId, out connectionPoint);
			m_ConnectionPoint = connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// OnNotify and OnAuthenticate sinks share one list and one connection point.
		/// </summary>
		public event _IObexDeviceEvents_OnNotifyEventHandler OnNotify
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_IObexDeviceEvents_SinkHelper iObexDeviceEvents_SinkHelper = new _IObexDeviceEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(iObexDeviceEvents_SinkHelper, out pdwCookie);
					iObexDeviceEvents_SinkHelper.m_dwCookie = pdwCookie;
					iObexDeviceEvents_SinkHelper.m_OnNotifyDelegate = value;
					m_aEventSinkHelpers.Add(iObexDeviceEvents_SinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					int index = 0;
					int visited = 0;
					if (0 >= count)
					{
						return;
					}
					while (true)
					{
						_IObexDeviceEvents_SinkHelper iObexDeviceEvents_SinkHelper = (_IObexDeviceEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Sinks added for OnAuthenticate have a null notify delegate, so this
						// search skips them.
						if (iObexDeviceEvents_SinkHelper.m_OnNotifyDelegate != null && iObexDeviceEvents_SinkHelper.m_OnNotifyDelegate.Equals(value))
						{
							break;
						}
						index++;
						visited++;
						if (visited >= count)
						{
							return;
						}
					}
					_IObexDeviceEvents_SinkHelper matchedSinkHelper = (_IObexDeviceEvents_SinkHelper)m_aEventSinkHelpers[index];
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(matchedSinkHelper.m_dwCookie);
					// count covers both kinds of sink. The shared connection point is released
					// only when this removal leaves the list empty.
					if (count <= 1)
					{
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		public event _IObexDeviceEvents_OnAuthenticateEventHandler OnAuthenticate
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
					{
						Init();
					}
					_IObexDeviceEvents_SinkHelper iObexDeviceEvents_SinkHelper = new _IObexDeviceEvents_SinkHelper();
					int pdwCookie = 0;
					m_ConnectionPoint.Advise(iObexDeviceEvents_SinkHelper, out pdwCookie);
					iObexDeviceEvents_SinkHelper.m_dwCookie = pdwCookie;
					iObexDeviceEvents_SinkHelper.m_OnAuthenticateDelegate = value;
					m_aEventSinkHelpers.Add(iObexDeviceEvents_SinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
					{
						return;
					}
					int count = m_aEventSinkHelpers.Count;
					int index = 0;
					int visited = 0;
					if (0 >= count)
					{
						return;
					}
					while (true)
					{
						_IObexDeviceEvents_SinkHelper iObexDeviceEvents_SinkHelper = (_IObexDeviceEvents_SinkHelper)m_aEventSinkHelpers[index];
						if (iObexDeviceEvents_SinkHelper.m_OnAuthenticateDelegate != null && iObexDeviceEvents_SinkHelper.m_OnAuthenticateDelegate.Equals(value))
						{
							break;
						}
						index++;
						visited++;
						if (visited >= count)
						{
							return;
						}
					}
					_IObexDeviceEvents_SinkHelper matchedSinkHelper = (_IObexDeviceEvents_SinkHelper)m_aEventSinkHelpers[index];
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(matchedSinkHelper.m_dwCookie);
					if (count <= 1)
					{
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		public _IObexDeviceEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}

		public void Dispose()
		{
			Finalize();
			GC.SuppressFinalize(this);
		}
	}
}
