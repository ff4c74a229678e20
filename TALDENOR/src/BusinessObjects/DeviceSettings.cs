/*
 * Holds one device's settings as plain properties over private fields: its numeric address, its
 * reported and custom names, sync and auto-connect flags, a sync path and whether a dashboard cue
 * is shown. Nothing is validated, so any value, including null strings, is stored as given.
 */
using System;

namespace TALDENOR.BusinessObjects
{
    public class DeviceSettings : ICloneable
    {
        private ulong _deviceAddress;
        private string _deviceName;
        private string _customDeviceName;
        private bool _isAutoSync;
        private bool _autoConnect;
        private string _syncPath;
        private bool _isDashboardVisualCue;

        public DeviceSettings() { }

        public ulong DeviceAddress
        {
            get { return _deviceAddress; }
            set { _deviceAddress = value; }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; }
        }

        public string CustomDeviceName
        {
            get { return _customDeviceName; }
            set { _customDeviceName = value; }
        }

        public bool IsAutoSync
        {
            get { return _isAutoSync; }
            set { _isAutoSync = value; }
        }

        public bool IsAutoConnect
        {
            get { return _autoConnect; }
            set { _autoConnect = value; }
        }

        public string SyncPath
        {
            get { return _syncPath; }
            set { _syncPath = value; }
        }
        public bool ShowDashboardVisualCue
        {
            get { return _isDashboardVisualCue; }
            set { _isDashboardVisualCue = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone gives a shallow copy, but every field is a value type or an immutable
        /// string, so setting properties on the copy leaves the original unchanged.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
