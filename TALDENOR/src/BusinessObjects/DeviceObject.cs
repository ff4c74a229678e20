using System;
using TALDENOR.Common;

namespace TALDENOR.BusinessObjects
{
    /// <summary>
    /// Holds one Bluetooth device as found by the search, with the settings of its profile.
    /// Two objects with the same address are the same device, so a clone is found in a list by
    /// Contains and Remove.
    /// </summary>
    public class DeviceObject : ICloneable
    {
        public ulong Address { get; set; }

        public string Name { get; set; }

        public string CustomName { get; set; }

        public string SyncPath { get; set; }

        public string ThumbnailPath { get; set; }

        public string PhotoPath { get; set; }

        public bool IsAuthenticated { get; set; }

        public bool IsConnected { get; set; }

        public bool IsAutoConnect { get; set; }

        public bool IsAutoSync { get; set; }

        public bool IsProfiledDevice { get; set; }

        public bool ShowDashboardVisualCue { get; set; }

        public uint ClassOfDevice { get; set; }

        public DateTime LastSeen { get; set; }

        public DateTime LastUsed { get; set; }

        public bool Remembered { get; set; }

        public string PhoneNumber { get; set; }

        public AMSEng.ObexDevice ObexDevice { get; set; }

        public AlvoLia.AMSEngHelper AMSEngHelper { get; set; }

        public FONEnumerators.WindowsMobileSuspectFor WindowsMobileSuspectFor { get; set; }

        #region Equality

        /// <summary>
        /// Devices are equal when their addresses are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            DeviceObject objDevice = obj as DeviceObject;
            return objDevice != null && objDevice.Address == Address;
        }

        public override int GetHashCode()
        {
            return Address.GetHashCode();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The copy is shallow: the clone shares the engine's device and helper with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
