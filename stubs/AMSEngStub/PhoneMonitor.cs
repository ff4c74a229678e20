// Stands in for the native engine's Bluetooth device enumerator (AMSDeviceEnum, AMSDeviceCollection): each phone folder under a root folder is a phone in range.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AMSEng;

namespace AMSEngStub
{
    /// <summary>
    /// The Bluetooth adapter: present while its root folder exists; a phone is in range while its
    /// folder (one holding the settings file) is under the root.
    /// </summary>
    public class PhoneMonitor : AMSDeviceEnum
    {
        #region Fields

        private string _strRootFolder;
        private bool _boolOn;
        private Thread _Thread;
        private ManualResetEvent _eventStop;

        /// <summary>
        /// Phones met so far, kept across monitor runs so a phone keeps its pairing.
        /// </summary>
        private Dictionary<string, PhoneDevice> _dictPhones = new Dictionary<string, PhoneDevice>();

        #endregion

        public PhoneMonitor(string strRootFolder)
        {
            _strRootFolder = strRootFolder;
        }

        #region Members the program calls

        public AMSPluginInfo Plugin { get; set; }

        public event _IAMSDeviceEnumEvents_OnDeviceEventEventHandler OnDeviceEvent;

        public bool IsDeviceAvailable()
        {
            return Directory.Exists(_strRootFolder);
        }

        public bool IsDeviceOn()
        {
            return _boolOn;
        }

        public void SwitchOnOrOff(bool bOn)
        {
            _boolOn = bOn;
        }

        /// <summary>
        /// Reports every phone in range as arrived, then arrivals and removals as phone folders
        /// come and go, until stopped.
        /// </summary>
        public void StartMonitor()
        {
            if (_Thread != null) return;
            ManualResetEvent eventStop = new ManualResetEvent(false);
            _eventStop = eventStop;
            _Thread = new Thread(delegate() { MonitorThread(eventStop); });
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        /// <summary>
        /// Stops monitoring, waiting up to dwTimeToWait milliseconds for the last report.
        /// </summary>
        public void StopMonitor(uint dwTimeToWait)
        {
            if (_Thread == null) return;
            _eventStop.Set();
            _Thread.Join((int)Math.Min(dwTimeToWait, Int32.MaxValue));
            _Thread = null;
        }

        public void ForceStopMonitor()
        {
            StopMonitor(0);
        }

        public AMSDeviceCollection EnumDevice()
        {
            PhoneCollection objDevices = new PhoneCollection();
            foreach (string strFolder in PhoneFolders())
                objDevices.AddDevice(GetPhone(strFolder));
            return objDevices;
        }

        #endregion

        #region Private methods

        private List<string> PhoneFolders()
        {
            List<string> lstFolders = new List<string>();
            if (Directory.Exists(_strRootFolder))
            {
                foreach (string strFolder in Directory.GetDirectories(_strRootFolder))
                {
                    if (File.Exists(Path.Combine(strFolder, PhoneDevice.SettingsFile)))
                        lstFolders.Add(strFolder);
                }
            }
            return lstFolders;
        }

        private PhoneDevice GetPhone(string strFolder)
        {
            lock (_dictPhones)
            {
                PhoneDevice objPhone;
                if (_dictPhones.TryGetValue(strFolder, out objPhone))
                    objPhone.UpdateDeviceInfo();
                else
                    _dictPhones[strFolder] = objPhone = new PhoneDevice(strFolder);
                return objPhone;
            }
        }

        /// <summary>
        /// Looks at the root folder every 200 ms until eventStop is set.
        /// </summary>
        private void MonitorThread(ManualResetEvent eventStop)
        {
            List<string> lstReported = new List<string>();
            do
            {
                List<string> lstFolders = PhoneFolders();
                foreach (string strFolder in lstFolders)
                {
                    if (lstReported.Contains(strFolder)) continue;
                    lstReported.Add(strFolder);
                    Raise(EVENTTYPE.DEVICE_ARRIVAL, GetPhone(strFolder));
                }
                foreach (string strFolder in lstReported.ToArray())
                {
                    if (lstFolders.Contains(strFolder)) continue;
                    lstReported.Remove(strFolder);
                    PhoneDevice objPhone;
                    lock (_dictPhones)
                    {
                        objPhone = _dictPhones[strFolder];
                        _dictPhones.Remove(strFolder);
                    }
                    Raise(EVENTTYPE.DEVICE_REMOVAL, objPhone);
                }
            } while (!eventStop.WaitOne(200));
        }

        /// <summary>
        /// A handler's failure is only traced, as the engine ignores a failing sink.
        /// </summary>
        private void Raise(EVENTTYPE type, PhoneDevice objPhone)
        {
            _IAMSDeviceEnumEvents_OnDeviceEventEventHandler handler = OnDeviceEvent;
            if (handler == null) return;
            try
            {
                handler(type, objPhone);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("error:" + ex.ToString());
            }
        }

        #endregion
    }

    public class PhoneCollection : List<AMSDevice>, AMSDeviceCollection
    {
        public new uint Count { get { return (uint)base.Count; } }

        public void AddDevice(AMSDevice pItem) { Add(pItem); }

        public AMSDevice GetDevice(uint index) { return this[(int)index]; }
    }
}
