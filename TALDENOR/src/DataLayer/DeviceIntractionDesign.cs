using System;
using System.Collections.Generic;
using System.Linq;
using TALDENOR.BusinessObjects;

namespace TALDENOR.DataLayer
{
    /// <summary>
    /// Class controling the entire communication with the device.
    /// </summary>
    public abstract class DeviceIntractionDesign
    {
        #region Methods
        /// <summary>
        /// Initialize the API for connection to Device.
        /// </summary>
        public abstract void InitializeAPI();

        /// <summary>
        /// Switch on Bluetooth Adapter if its switched off.
        /// </summary>
        public abstract void SwitchOnBluetoothAdapter();
        
        /// <summary>
        /// Monitor device for adding and removing device bluetooth list
        /// </summary>
        public abstract void MonitorDevices();

        /// <summary>
        /// Search Device again.
        /// </summary>
        public abstract void SearchDevicesAgain();

        /// <summary>
        /// Invoke Stop Device Search...
        /// </summary>
        public abstract void StopDeviceSearch();
        
        /// <summary>
        /// Authenticate current device for accessing data in its Camera folder.
        /// </summary>
        /// <param name="objDevice">Device to be authenticated with pass Code.</param>
        /// <param name="strPasscode">Pass Code of Device.</param>
        public abstract void AuthenticateDevice(DeviceObject objDevice, string strPasscode);

        /// <summary>
        /// UnAuthenticate current device.
        /// </summary>
        public abstract void UnAuthenticateDevice();

        /// <summary>
        /// Connect to the Device
        /// </summary>
        /// <param name="objObexDevice">Device to connect to.</param>
        /// <param name="intResultConnect">int variable used to indicatebluetooth connected or not.</param>
        public abstract void ConnectDevice(DeviceObject objObexDevice, out int intResultConnect);

        /// <summary>
        /// Disconnect the Device
        /// </summary>
        public abstract void DisconnectDevice(bool isDeviceAutoConnect);

        /// <summary>
        /// Requests the list of images on the device.
        /// </summary>
        public abstract void GetFileFromDevice();

        /// <summary>
        /// Returns Device File objects - the list of Folders and file and folder content
        /// </summary>
        /// <returns>List of images on the device.</returns>
        public abstract List<DeviceFileObject> GetFolderFromDevice();

        /// <summary>
        /// Sends a file from the the IXDAVIA Machine to the object device
        /// </summary>
        /// <param name="imageSource">Machine image path to be sent</param>
        /// <param name="imageDestination">Mobile device location were the file is to be saved</param>
        public abstract void SendFileToDevice(string imageSource, string imageDestination, string ImageName);

        /// <summary>
        /// Sends a file from the Object device to the IXDAVIA Machine
        /// </summary>
        /// <param name="imageSource">Object device image path</param>
        /// <param name="imageDestination">IXDAVIA Machine location to save the file</param>
        public abstract void SendFileFromDevice(string imageSource, string imageName, string imageDestination);

        /// <summary>
        /// Brows Device folder for displaying availabe image.
        /// </summary>
        public abstract void BrowseDeviceFolder();

        /// <summary>
        /// Synchornize Current Device Folder with given folder Path with some Custom name.
        /// </summary>
        /// <param name="syncPathOfDevice"></param>
        /// <param name="DeviceCustomName"></param>
        public abstract void SynchronizeMobileWithIXDAVIA(string syncPathOfDevice, string DeviceCustomName);

        /// <summary>
        /// Synchronizes IXDAVIA machine with the mobile device
        /// </summary>
        /// <param name="ObjDeviceToSync">Device object for it to synchronize</param>
        public abstract void SynchronizeMobilePhoneWithIXDAVIA(DeviceObject ObjDeviceToSync);

        /// <summary>
        /// Deletes a file from the mobile device
        /// </summary>
        /// <param name="filePath">Devices File source path.</param>
        /// <param name="fileName">Name of the file to be Deleted.</param>
        public abstract void DeleteFileFromMobileDevice(string filePath, string fileName);

        #endregion
    }
}
