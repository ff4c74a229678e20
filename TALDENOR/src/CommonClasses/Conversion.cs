using System;
using System.Windows;
using System.IO;
using System.Security.Cryptography;
using BusinessObjects = TALDENOR.BusinessObjects;
using Common = TALDENOR.Common;
using System.Security;

namespace TALDENOR.CommonClasses
{
    public class Conversion
    {
        /// <summary>
        /// Get instance of TALDENOR.CommonClasses.Conversion class and use code for message codes.
        /// </summary>
        /// <returns></returns>
        public static Conversion Instance
        {
            get
            {
                return _conversion;
            }
        }

        private static Conversion _conversion = new Conversion();

        /// <summary>
        /// Converts bluetooth device aquired from the API to TALDENOR's DeviceObject object.
        /// </summary>
        /// <param name="obexBluetoothDevice">Device sent by API</param>
        /// <returns>DeviceObject Object</returns>
        public BusinessObjects.DeviceObject ConvertToDeviceObject(AMSEng.ObexDevice obexBluetoothDevice)
        {
            BusinessObjects.DeviceObject objDevice = new BusinessObjects.DeviceObject();
            objDevice.Address = obexBluetoothDevice.DeviceInfo.Address;
            objDevice.IsAuthenticated = obexBluetoothDevice.DeviceInfo.Authenticated;
            objDevice.ClassOfDevice = obexBluetoothDevice.DeviceInfo.ClassOfDevice;
            objDevice.IsConnected = obexBluetoothDevice.DeviceInfo.Connected;
            objDevice.LastSeen = obexBluetoothDevice.DeviceInfo.LastSeen;
            objDevice.LastUsed = obexBluetoothDevice.DeviceInfo.LastUsed;
            objDevice.Name = obexBluetoothDevice.DeviceInfo.Name;
            objDevice.Remembered = obexBluetoothDevice.DeviceInfo.Remembered;
            objDevice.PhotoPath = obexBluetoothDevice.PhotoPath;
            objDevice.PhoneNumber = obexBluetoothDevice.DeviceInfo.PhoneNumber;
            // Thumbnails go to a per-device folder under the temp path, named after the hex form
            // of the Bluetooth address. For example, address 0x1A2B gives "1A2B" appended to the
            // temp path. Path.GetTempPath ends with a separator, so plain concatenation is valid.
            objDevice.ThumbnailPath = Path.GetTempPath() + obexBluetoothDevice.DeviceInfo.Address.ToString("X");
            objDevice.ObexDevice = obexBluetoothDevice;
            objDevice.AMSEngHelper = new AlvoLia.AMSEngHelper(obexBluetoothDevice, objDevice.ThumbnailPath);
            return objDevice;
        }

        /// <summary>
        /// Converts Device Folder/File aquired from the API to TALDENOR's DeviceFile object.
        /// </summary>
        /// <param name="ObexFileItem">OBexFileItem returned by AlvoLia API in form of its enumerators </param>
        /// <returns>TALDENOR.BusinessObjects.DeviceFileObject DeviceFile Object</returns>
        public BusinessObjects.DeviceFileObject ConvertToDeviceFile(AMSEng.ObexFileItem ObexFileItem)
        {
            BusinessObjects.DeviceFileObject objFile = new BusinessObjects.DeviceFileObject();
            objFile.Label = ObexFileItem.Label;
            objFile.MemType = ObexFileItem.MemType;
            objFile.Modified = ObexFileItem.Modified;
            objFile.Name = ObexFileItem.Name;
            objFile.Size = ObexFileItem.Size;
            objFile.Type = Common.FONEnumerators.ConvertToFileType(ObexFileItem.Type);
            // Only folders carry meaningful device permissions. Files are always marked read-only.
            if (objFile.Type == Common.FONEnumerators.FileType.Folder)
            {
                objFile.ReadWritePermission = ConvertToApplicationFolderPermission(ObexFileItem.UserPerm.ToString());
            }
            else
            {
                objFile.ReadWritePermission = Common.FONEnumerators.FolderPermission.ReadOnly;
            }
            return objFile;
        }

        /// <summary>
        /// Converts Folder Permissions from device to our application permissions.
        /// </summary>
        /// <param name="Permission"> string form device for read write permissions </param>
        /// <returns> Common.FONEnumerators.FolderPermission enum for permission which defines our application folder permission requirement </returns>
        public Common.FONEnumerators.FolderPermission ConvertToApplicationFolderPermission(string Permission)
        {
            Common.FONEnumerators.FolderPermission readWritePermission = Common.FONEnumerators.FolderPermission.ReadOnly;
            // Matching ignores case, so "RW" and "rw" both map to ReadWrite. Any other string,
            // including an empty one, maps to Unknown. A null string throws here.
            switch (Permission.ToLowerInvariant())
            {
                case "r":
                    readWritePermission = Common.FONEnumerators.FolderPermission.ReadOnly;
                    break;
                case "rw":
                    readWritePermission = Common.FONEnumerators.FolderPermission.ReadWrite;
                    break;
                case "rwd":
                    readWritePermission = Common.FONEnumerators.FolderPermission.FullControl;
                    break;
                default:
                    readWritePermission = Common.FONEnumerators.FolderPermission.Unknown;
                    break;
            }
            return readWritePermission;
        }

        /// <summary>
        /// This returns the raw exception text; no message code lookup is performed.
        /// </summary>
        public string ConvertToUserFriendlyMessageCode(Exception exception)
        {
            return exception.Message;
        }
    }
}
