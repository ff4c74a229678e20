using System;
using TALDENOR.Common;

namespace TALDENOR.BusinessObjects
{
    /// <summary>
    /// Holds one folder or file of the device as the application shows it.
    /// </summary>
    public class DeviceFileObject
    {
        public string Name { get; set; }

        public uint Size { get; set; }

        public FONEnumerators.FileType Type { get; set; }

        public FONEnumerators.FolderPermission ReadWritePermission { get; set; }

        public DateTime Modified { get; set; }

        public string Label { get; set; }

        public string MemType { get; set; }
    }
}
