using System;
using System.Collections.Generic;
using System.Linq;
using TALDENOR.DataLayer;
using TALDENOR.CommonClasses;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using TALDENOR.ErrorHandling;
using System.Windows;
using System.IO;
using System.Runtime.InteropServices;

namespace TALDENOR.BusinessLayer
{
    /// <summary>
    /// Class for intracting with device.
    /// </summary>
    public class DeviceClass
    {
        #region Variables

        /// <summary>
        /// Both helpers are process-wide singletons shared with the rest of the application.
        /// </summary>
        DeviceIntraction DeviceIntractionInstance = DeviceIntraction.Instance;
        public bool boolIsFileTransferComplete;
        public bool boolIsFileTransferCanceled;
        public bool boolIsFileTransferErrornous;
        Conversion ConversionInstance = Conversion.Instance;
        public List<DeviceObject> _lstBolutoothDevices;
        static DeviceClass _Instance = new DeviceClass();
        /// <summary>
        /// Get instance for direct access of BusinessLayer.DeviceClass
        /// </summary>
        public static DeviceClass Instance
        {
            get
            {
                return _Instance;
            }
        }

        /// <summary>
        /// Used for Showing Proress in Dashboard of default total length.
        /// </summary>
        private double _dblProgressForDefaultTotalLength;
        /// <summary>
        /// Flag for handling default total length
        /// </summary>
        public bool boolDefaultTotalLengthHandling;

        /// <summary>
        /// Image Length while its in transit.
        /// </summary>
        private uint _uintLengthOfImageInTransit;

        /// <summary>
        /// Default Total Length Of File
        /// </summary>
        private uint _defaultTotalLengthOfFile = UInt32.MaxValue;

        /// <summary>
        /// Maximum Percentage Limit of Progress with default total length.
        /// </summary>
        private double _dblProgressLimit = 95;
        #endregion

        #region Public Delegates
        /// <summary>
        /// Update progress of Dashboard.
        /// </summary>
        public delegate void UpdateDashBoardProgressBarEventHandler(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo,
            FONEnumerators.TransferStatus transferStatus, FONEnumerators.ErrorState errorState, double currentProgress, uint fileSize, ref bool continueNotification, ref byte lpDataBuffer);

        /// <summary>
        /// Update device search list added with new device object.
        /// </summary>
        public delegate void UpdateSearchedDevicesListEventHandler(FONEnumerators.SearchOperation operation, DeviceObject deviceObject);

        /// <summary>
        /// Change progress bar visibility.
        /// </summary>
        public delegate void ChangeDashBoardProgressBarVisibilityEventHandler(bool makeVisible);

        /// <summary>
        /// Update Dashboard Device add/remove List on every device arrival and removal..
        /// </summary>
        public delegate void NotifyDashboardOfDeviceArrivalRemovalEventHandler(FONEnumerators.SearchOperation operation, DeviceObject device);

        /// <summary>
        /// Delegate to update control Progrss Bar
        /// </summary>
        public delegate void UpdateAutoSyncControlProgressBarEventHandler(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo,
            FONEnumerators.TransferStatus transferStatus, FONEnumerators.ErrorState errorState, double currentProgress, uint fileSize,
            ref bool continueNotification, ref byte lpDataBuffer, ref bool cancelSynchronization);

        /// <summary>
        /// Delegate to Verify Pairing Key
        /// </summary>
        public delegate void VerifyPairingKeyEventHandler(DeviceObject pairingDevice, out string pairingCode, out bool boolcontinue);

        /// <summary>
        /// Delegate to enable dashboard.
        /// </summary>
        public delegate void EnableDashboardEventHandler(bool setEnabled);

        /// <summary>
        /// Delegate to show tranfer in progress
        /// </summary>
        public delegate void NotifyDashboardTransferInProgressEventHandler();
        /// <summary>
        /// Delegate to hide pre-loader in dsab board.
        /// </summary>
        /// 
        public delegate void NotifyDashboardHidePreloaderEventHandler(List<DeviceFileObject> lstFiles, bool disconnectMobile, COMException comExcep);
        #endregion

        #region Events
        public event UpdateSearchedDevicesListEventHandler UpdateSearchedDevices;
        public event UpdateDashBoardProgressBarEventHandler UpdateDashBoardProgressBar;
        public event ChangeDashBoardProgressBarVisibilityEventHandler ChangeDashBoardProgressBarVisibility;
        public event NotifyDashboardOfDeviceArrivalRemovalEventHandler NotifyDashboardOfDeviceArrivalRemoval;
        public event UpdateAutoSyncControlProgressBarEventHandler UpdateAutoSynchControlProgressBar;
        public event VerifyPairingKeyEventHandler VerifyPairingKey;
        public event EnableDashboardEventHandler EnableDashboard;
        public event NotifyDashboardTransferInProgressEventHandler NotifyDashboardTransferInProgress;
        public event NotifyDashboardHidePreloaderEventHandler NotifyDashboardHidePreloader;
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Private constructor for the singleton. The handlers are attached exactly once here for
        /// the lifetime of the process.
        /// </summary>
        private DeviceClass()
        {
            DeviceIntractionInstance.NotifyTransferProgress += new DeviceIntraction.NotifyTransferProgressEventHandler(objDeviceIntraction_NotifyTransferProgress);
            DeviceIntractionInstance.NotifyTransferComplete += new DeviceIntraction.NotifyTransferCompleteEventHandler(objDeviceIntraction_NotifyTransferComplete);
            DeviceIntractionInstance.NotifyTransferCanceled += new DeviceIntraction.NotifyTransferCanceledEventHandler(objDeviceIntraction_NotifyTransferCanceled);
            DeviceIntractionInstance.NotifyTransferError += new DeviceIntraction.FileTransferErrorEventHandler(objDeviceIntraction_NotifyTransferError);
            DeviceIntractionInstance.NotifyAddRemoveDevice += new DeviceIntraction.AddRemoveDeviceEventHandler(objDeviceIntraction_NotifyAddRemoveDevice);
            DeviceIntractionInstance.NotifyOnAuthenticate += new DeviceIntraction.AuthenticateDeviceEventHandler(DeviceIntractionInstance_NotifyOnAuthenticate);
            DeviceIntractionInstance.NotifyTransferAlreadyInProgress += new DeviceIntraction.NotifyTransferAlreadyInProgressEventHandler(DeviceIntractionInstance_NotifyTransferAlreadyInProgress);
            DeviceIntractionInstance.NotifyDashboardHidePreloader += new DeviceIntraction.NotifyDashboardHidePreloaderEventHandler(DeviceIntractionInstance_NotifyDashboardHidePreloader);
            _lstBolutoothDevices = new List<DeviceObject>();
        }
        #endregion

        #region private Methods

        /// <summary>
        /// hide preloader in dashboard.
        /// </summary>
        /// <param name="lstCameraFiles">Files fetched from the device.</param>
        /// <param name="disconnectMobile">Whether the mobile has to be disconnected.</param>
        /// <param name="comExcep">Exception raised by the API, if any.</param>
        private void DeviceIntractionInstance_NotifyDashboardHidePreloader(List<DeviceFileObject> lstCameraFiles, bool disconnectMobile, COMException comExcep)
        {
            if (NotifyDashboardHidePreloader != null)
            {
                NotifyDashboardHidePreloader(lstCameraFiles, disconnectMobile, comExcep);
            }
        }

        /// <summary>
        /// Event to notify if transfer is already in progress, then hide preloader.
        /// </summary>
        private void DeviceIntractionInstance_NotifyTransferAlreadyInProgress()
        {
            if (NotifyDashboardTransferInProgress != null)
            {
                NotifyDashboardTransferInProgress();
            }
        }

        /// <summary>
        /// Notification on Device Added/Removed from bluetooth devices list.
        /// </summary>
        /// <param name="device">Device Added/Removed</param>
        /// <param name="action">1 : Arrive, 0 : Depart</param>
        void objDeviceIntraction_NotifyAddRemoveDevice(DeviceObject device, int action)
        {
            try
            {
                FONEnumerators.SearchOperation operation = FONEnumerators.SearchOperation.None;
                if (action == 1)
                {
                    // Arrivals are added without a duplicate check, so the same device can appear
                    // more than once if it arrives twice.
                    _lstBolutoothDevices.Add(device);
                    operation = FONEnumerators.SearchOperation.DeviceArrival;
                }
                else if (action == 0)
                {
                    // A departure for a device not in the list leaves operation as None.
                    // Subscribers are still called with None.
                    if (_lstBolutoothDevices.Contains(device))
                    {
                        _lstBolutoothDevices.Remove(device);
                        operation = FONEnumerators.SearchOperation.DeviceRemoval;
                    }
                }
                if (UpdateSearchedDevices != null)
                {
                    UpdateSearchedDevices(operation, device);
                }
                if (NotifyDashboardOfDeviceArrivalRemoval != null)
                {
                    NotifyDashboardOfDeviceArrivalRemoval(operation, device);
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Authenticate device event returning Pairing code and boolean for continue.
        /// </summary>
        /// <param name="pDevice">Device for which authentication has to be searched.</param>
        /// <param name="pKey">Key to be entered.</param>
        /// <param name="bContinue">Boolean indicating to continue.</param>
        void DeviceIntractionInstance_NotifyOnAuthenticate(DeviceObject pDevice, out string pKey, out bool bContinue)
        {
            if (VerifyPairingKey != null)
            {
                // With no subscriber, pairing is refused with an empty key. Out parameters must be
                // assigned on every path.
                VerifyPairingKey(pDevice, out pKey, out bContinue);
            }
            else
            {
                pKey = string.Empty;
                bContinue = false;
            }
        }

        /// <summary>
        /// Notification when error occur during transfer in installed API.
        /// </summary>
        /// <param name="filePath">Image path.</param>
        /// <param name="transferredTo">EFileTransferDestination Enum</param>
        /// <param name="transferStatus">EFileTransferStatus Enum</param>
        void objDeviceIntraction_NotifyTransferError(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, FONEnumerators.TransferStatus transferStatus,
                FONEnumerators.ErrorState errorState, FONEnumerators.ProgressNotifier notifier, ref bool cancelSynchronization)
        {
            try
            {
                if (notifier == FONEnumerators.ProgressNotifier.Dashboard)
                {
                    if (UpdateDashBoardProgressBar != null)
                    {
                        // Dashboard transfers never request a sync cancel, so the ref flag is
                        // forced to false. Only the auto-sync handler may set it.
                        cancelSynchronization = false;
                        // Error, cancel and completion all report a final state of 100 percent
                        // with placeholder size values. The real outcome travels in transferStatus
                        // and errorState.
                        double dblCurrentProgress = 100;
                        uint uintFileSize = 100;
                        bool continueNotification = false;
                        byte lpDataBuffer = 0;
                        if (errorState.Equals(FONEnumerators.ErrorState.Unknown))
                        {
                            // Unknown errors carry no detail in the event arguments, so the
                            // exception captured by the data layer is logged instead.
                            ExceptionLogger.AppendToLog(DeviceIntractionInstance.excepUnhandledDuringTransfer);
                        }
                        UpdateDashBoardProgressBar(filePath, fileName, transferredTo, transferStatus, errorState, dblCurrentProgress, uintFileSize, ref continueNotification, ref lpDataBuffer);
                        _dblProgressForDefaultTotalLength = 0;
                        boolDefaultTotalLengthHandling = false;
                        if (EnableDashboard != null)
                        {
                            EnableDashboard(true);
                        }
                    }
                }
                else if (notifier == FONEnumerators.ProgressNotifier.AutoSync)
                {
                    if (UpdateAutoSynchControlProgressBar != null)
                    {
                        string strSourceFilePath = string.Empty;
                        string strFileName = string.Empty;
                        double dblCurrentProgress = 100;
                        uint uintFileSize = 100;
                        bool continueNotification = false;
                        byte lpDataBuffer = 0;
                        if (errorState.Equals(FONEnumerators.ErrorState.Unknown))
                        {
                            ExceptionLogger.AppendToLog(DeviceIntractionInstance.excepUnhandledDuringTransfer);
                        }
                        // Auto-sync receives no path or name, and the destination is always
                        // reported as Machine, whatever the actual direction.
                        UpdateAutoSynchControlProgressBar(strSourceFilePath, strFileName, FONEnumerators.TransferredTo.Machine, transferStatus, errorState, dblCurrentProgress, uintFileSize, ref continueNotification, ref lpDataBuffer, ref cancelSynchronization);
                    }
                }
            }
            catch (Exception excep)
            {
                ExceptionLogger.AppendToLog(excep);
            }
        }

        /// <summary>
        /// Notification when image Transfer Cancel by User.
        /// </summary>
        /// <param name="filePath">Image path.</param>
        /// <param name="transferredTo">EFileTransferDestination Enum</param>
        /// <param name="transferStatus">EFileTransferStatus Enum</param>
        void objDeviceIntraction_NotifyTransferCanceled(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, FONEnumerators.TransferStatus transferStatus,
            FONEnumerators.ErrorState errorState, FONEnumerators.ProgressNotifier notifier, ref bool cancelSynchronization)
        {
            try
            {
                if (notifier == FONEnumerators.ProgressNotifier.Dashboard)
                {
                    if (UpdateDashBoardProgressBar != null)
                    {
                        cancelSynchronization = false;
                        double dblCurrentProgress = 100;
                        uint uintFileSize = 100;
                        bool continueNotification = false;
                        byte lpDataBuffer = 0;
                        UpdateDashBoardProgressBar(filePath, fileName, transferredTo, transferStatus, errorState, dblCurrentProgress, uintFileSize, ref continueNotification, ref lpDataBuffer);
                        _dblProgressForDefaultTotalLength = 0;
                        boolDefaultTotalLengthHandling = false;
                        if (EnableDashboard != null)
                        {
                            EnableDashboard(true);
                        }
                    }
                }
                else if (notifier == FONEnumerators.ProgressNotifier.AutoSync)
                {
                    if (UpdateAutoSynchControlProgressBar != null)
                    {
                        string strSourceFilePath = string.Empty;
                        string strFileName = string.Empty;
                        double dblCurrentProgress = 100;
                        uint uintFileSize = 100;
                        bool continueNotification = false;
                        byte lpDataBuffer = 0;
                        UpdateAutoSynchControlProgressBar(strSourceFilePath, strFileName, FONEnumerators.TransferredTo.Machine, transferStatus, errorState, dblCurrentProgress, uintFileSize, ref continueNotification, ref lpDataBuffer, ref cancelSynchronization);
                    }
                }
            }
            catch (Exception excep)
            {
                ExceptionLogger.AppendToLog(excep);
            }
        }

        /// <summary>
        /// Notification when image Transfer Complete.
        /// </summary>
        /// <param name="filePath">Image path.</param>
        /// <param name="transferredTo">EFileTransferDestination Enum</param>
        /// <param name="transferStatus">EFileTransferStatus Enum</param>
        void objDeviceIntraction_NotifyTransferComplete(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, FONEnumerators.TransferStatus transferStatus,
                FONEnumerators.ErrorState errorState, FONEnumerators.ProgressNotifier notifier, ref bool cancelSynchronization)
        {
            try
            {
                if (notifier == FONEnumerators.ProgressNotifier.Dashboard)
                {
                    if (UpdateDashBoardProgressBar != null)
                    {
                        cancelSynchronization = false;
                        // FileInfo is built before the existence check. A null or malformed path
                        // throws here and is only logged, so the dashboard is not updated.
                        FileInfo fi = new FileInfo(filePath);
                        double dblCurrentProgress = 100.0;
                        uint uintFileSize =  0;
                        if (transferredTo == FONEnumerators.TransferredTo.Mobile)
                        {
                            // For transfers to the mobile, the size reported is the last total
                            // length seen in a progress notification. This can be UInt32.MaxValue
                            // if the size was unknown.
                            uintFileSize = this._uintLengthOfImageInTransit;
                        }
                        else if (File.Exists(filePath))
                        {
                            // Convert.ToUInt32 throws OverflowException for local files of 4 GB or
                            // more. The catch below then logs it, and the dashboard never receives
                            // the completion update.
                            uintFileSize = System.Convert.ToUInt32(fi.Length);    
                        }
                        
                        bool continueNotification = false;
                        byte lpDataBuffer = 0;
                        UpdateDashBoardProgressBar(filePath, fileName, transferredTo, transferStatus, errorState, dblCurrentProgress, uintFileSize, ref continueNotification, ref lpDataBuffer);
                        // The simulated-progress state is reset at the end of every dashboard
                        // transfer, so the next unknown-size transfer starts again from 50.
                        _dblProgressForDefaultTotalLength = 0;
                        boolDefaultTotalLengthHandling = false;
                        if (EnableDashboard != null)
                        {
                            EnableDashboard(true);
                        }
                    }
                }
                else if (notifier == FONEnumerators.ProgressNotifier.AutoSync)
                {
                    if (UpdateAutoSynchControlProgressBar != null)
                    {
                        string strSourceFilePath = string.Empty;
                        string strFileName = string.Empty;
                        double dblCurrentProgress = 100.0;
                        uint uintFileSize = 0;
                        bool continueNotification = false;
                        byte lpDataBuffer = 0;
                        UpdateAutoSynchControlProgressBar(strSourceFilePath, strFileName, FONEnumerators.TransferredTo.Machine, transferStatus, errorState, dblCurrentProgress, uintFileSize, ref continueNotification, ref lpDataBuffer, ref cancelSynchronization);
                    }
                }
            }
            catch (Exception excep)
            {
                ExceptionLogger.AppendToLog(excep);
            }
        }

        /// <summary>
        /// Notification for indicating current Transfer.
        /// </summary>
        /// <param name="notificationType">USD defind AMSEngAPI Enum</param>
        /// <param name="sourceFile">File to be Transfered</param>
        /// <param name="targetFile">Target File.</param>
        /// <param name="transportedLength">Transferred till now.</param>
        /// <param name="totalLengthToTransport">Total Length to Transfer.</param>
        /// <param name="continueNotification">Bollean value for sending request to continue or Stop.</param>
        /// <param name="lpDataBuffer">Unused Variable.</param>
        /// <param name="transferStatus">EFileTransferStatus Enum</param>
        void objDeviceIntraction_NotifyTransferProgress(AMSEng.EVENTTYPE notificationType, string sourceFile, string targetFile, uint transportedLength,
                            uint totalLengthToTransport, ref bool continueNotification, ref byte lpDataBuffer, FONEnumerators.TransferStatus transferStatus,
                            FONEnumerators.ErrorState errorState, FONEnumerators.ProgressNotifier notifier, ref bool cancelSynchronization)
        {
            try
            {
                // Progress is routed to exactly one screen, chosen by notifier. Other notifier
                // values are silently ignored.
                if (notifier == FONEnumerators.ProgressNotifier.Dashboard)
                {
                    cancelSynchronization = false;
                    // Visibility is raised on every progress notification, not just the first.
                    if (ChangeDashBoardProgressBarVisibility != null)
                    {
                        ////when invoked first time
                        ChangeDashBoardProgressBarVisibility(true);
                    }
                    if (UpdateDashBoardProgressBar != null)
                    {
                        string sourceFilePath = string.Empty;
                        string filename = string.Empty;

                        // A zero total is skipped entirely, which also keeps the division below
                        // from dividing by zero. No progress event is raised for it.
                        if (totalLengthToTransport > 0)
                        {
                            // The last known total is kept so the completion handler can report
                            // the file size of an upload to the mobile. For uploads no local file
                            // is measured at completion.
                            this._uintLengthOfImageInTransit = totalLengthToTransport;
                            double progress;
                            // A total length equal to UInt32.MaxValue means the real size is
                            // unknown. In that case progress is simulated rather than computed: it
                            // starts at 50 and rises by 5 per notification (50, 55, ... 95). It
                            // then stays at _dblProgressLimit until the completion handler resets
                            // it to 0.
                            if (totalLengthToTransport.Equals(_defaultTotalLengthOfFile))
                            {
                                boolDefaultTotalLengthHandling = true;
                                // The stop check needs exact equality with the limit, so the start
                                // value and step must keep landing on it. Starting at 50 with
                                // steps of 5 reaches 95 exactly. A start or step that skips 95
                                // would let progress climb past 100.
                                if (!_dblProgressForDefaultTotalLength.Equals(_dblProgressLimit))
                                {
                                    if (_dblProgressForDefaultTotalLength.Equals(0))
                                    {
                                        _dblProgressForDefaultTotalLength = 50;
                                    }
                                    else
                                    {
                                        _dblProgressForDefaultTotalLength = _dblProgressForDefaultTotalLength + 5;
                                    }
                                }
                                progress = _dblProgressForDefaultTotalLength;
                            }
                            else
                            {
                                // The widening to ulong keeps transportedLength * 100 from
                                // overflowing uint on files above about 42 MB. The division is
                                // integer division, so progress is whole percent: 1234 of 5000
                                // bytes gives 123400 / 5000 = 24, not 24.68.
                                progress = System.Convert.ToDouble(((ulong)transportedLength * 100) / totalLengthToTransport);
                            }
                            UpdateDashBoardProgressBar(sourceFilePath, filename, FONEnumerators.TransferredTo.Machine, transferStatus, errorState, progress, totalLengthToTransport, ref continueNotification, ref lpDataBuffer);
                        }
                    }
                }
                else if (notifier == FONEnumerators.ProgressNotifier.AutoSync)
                {
                    if (UpdateAutoSynchControlProgressBar != null)
                    {
                        string sourceFilePath = string.Empty;
                        string filename = string.Empty;

                        // Auto-sync progress has no unknown-length handling. A total of
                        // UInt32.MaxValue yields roughly 0 percent throughout the transfer.
                        if (totalLengthToTransport > 0)
                        {
                            double progress = System.Convert.ToDouble(((ulong)transportedLength * 100) / totalLengthToTransport);
                            UpdateAutoSynchControlProgressBar(sourceFilePath, filename, FONEnumerators.TransferredTo.Machine, transferStatus, errorState, progress, totalLengthToTransport, ref continueNotification, ref lpDataBuffer, ref cancelSynchronization);
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                ExceptionLogger.AppendToLog(excep);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initialize AlvoLia API
        /// </summary>
        public void InitApi()
        {
            DeviceIntractionInstance.InitializeAPI();
        }

        /// <summary>
        /// Invokes method to switch On bluetooth adapter.
        /// </summary>
        public void SwitchOnBluetoothAdapter()
        {
            DeviceIntractionInstance.SwitchOnBluetoothAdapter();
        }

        /// <summary>
        /// Invokes method for monitoring devices.
        /// </summary>
        public void MonitorDevices()
        {
            // The handler is taken off first, so it stays attached once however often this is called.
            DeviceIntractionInstance.NotifyAddRemoveDevice -= new DeviceIntraction.AddRemoveDeviceEventHandler(objDeviceIntraction_NotifyAddRemoveDevice);
            DeviceIntractionInstance.NotifyAddRemoveDevice += new DeviceIntraction.AddRemoveDeviceEventHandler(objDeviceIntraction_NotifyAddRemoveDevice);
            DeviceIntractionInstance.MonitorDevices();
        }

        /// <summary>
        /// Invoke Stop Device Search...
        /// </summary>
        public void StopDeviceSearch()
        {
            ////Remove event handler to ensure that again not invoked while search is stopped.
            DeviceIntractionInstance.NotifyAddRemoveDevice -= new DeviceIntraction.AddRemoveDeviceEventHandler(objDeviceIntraction_NotifyAddRemoveDevice);
            DeviceIntractionInstance.StopDeviceSearch();
        }

        /// <summary>
        /// Method for connection of device i.e Bluetooth connection.
        /// </summary>
        /// <param name="objDevice">Mobile Phone selected for connection., </param>
        /// <param name="intResultConnect">Bollean value for Connected or not.</param>
        public void ConnectDevice(DeviceObject objDevice, out int intResultConnect)
        {
            DeviceIntractionInstance.ConnectDevice(objDevice, out intResultConnect);
        }

        /// <summary>
        /// Method for Disconnecting device.
        /// </summary>
        public void DisconnectDevice(bool isDeviceAutoConnect)
        {
            DeviceIntractionInstance.DisconnectDevice(isDeviceAutoConnect);
        }

        /// <summary>
        /// Requests the list of images on the device.
        /// </summary>
        public void GetDeviceFiles()
        {
            DeviceIntractionInstance.GetFileFromDevice();
        }

        /// <summary>
        /// Returns Device File objects - the list of Folders and file and folder content
        /// </summary>
        /// <returns>List of images on the device.</returns>
        public List<DeviceFileObject> GetDeviceFolders()
        {
            return DeviceIntractionInstance.GetFolderFromDevice();
        }

        /// <summary>
        /// Authenticate current device for accessing data in its Camera folder.
        /// </summary>
        /// <param name="objDevice">Device to be authenticated with pass Code.</param>
        /// <param name="strPasscode">Pass Code of Device.</param>
        public void AuthenticateDevice(DeviceObject objDevice, string strPasscode)
        {
            DeviceIntractionInstance.AuthenticateDevice(objDevice, strPasscode);
        }

        /// <summary>
        /// UnAuthenticate current device.
        /// </summary>
        public void UnAuthenticateDevice()
        {
            DeviceIntractionInstance.UnAuthenticateDevice();
        }

        /// <summary>
        /// Sends a file from the the IXDAVIA Machine to the object device
        /// </summary>
        /// <param name="imageSource">Image path to be Transfered.</param>
        /// <param name="imageDestination">Target Location to transfer imge to.</param>
        /// <param name="imageName">Destination Image Name.</param>
        public void SendFileToDevice(string imageSource, string imageDestination, string imageName)
        {
            DeviceIntractionInstance.SendFileToDevice(imageSource, imageDestination, imageName);
        }

        /// <summary>
        /// Sends a file from the Object device to the IXDAVIA Machine
        /// </summary>
        /// <param name="imageSource">Image path to be Transfered.</param>
        /// <param name="imageName">Destination Image Name.</param>
        /// <param name="imageDestination">Target Location to transfer image to.</param>
        public void SendFileFromDevice(string imageSource, string imageName, string imageDestination)
        {
            DeviceIntractionInstance.SendFileFromDevice(imageSource, imageName, imageDestination);
        }
        /// <summary>
        /// Synchronize Mobile with IXDAVIA.
        /// </summary>
        /// <param name="objDevice">Device to be synched with IXDAVIA</param>
        public void SynchronizeMobilePhoneWithIXDAVIA(DeviceObject objDevice)
        {
            DeviceIntractionInstance.SynchronizeMobilePhoneWithIXDAVIA(objDevice);
        }

        /// <summary>
        /// Delete the file location filepath from client.
        /// </summary>
        /// <param name="filePath">Source of File to be deleted.</param>
        /// <param name="fileName">Name of File to be deleted.</param>
        public void DeleteFileFromMobileDevice(string filePath, string fileName)
        {
            DeviceIntractionInstance.DeleteFileFromMobileDevice(filePath, fileName);
        }

        /// <summary>
        /// Get Folder Size
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public long GetFolderSize(string folderPath)
        {
            return DeviceIntractionInstance.GetFolderSize(folderPath);
        }
        
        /// <summary>
        /// Get Connected Status.
        /// </summary>
        /// <returns></returns>
        public bool GetConnectedStatus()
        {
            return DeviceIntractionInstance.GetConnectedStatus();
        }

        /// <summary>
        /// Returns List of DeviceSettings - Profiles list
        /// </summary>
        /// <returns></returns>
        public List<DeviceSettings> GetProfilesList()
        {
            return DeviceIntractionInstance.GetDeviceProfiles();
        }

        /// <summary>
        /// Fetch thumbail from device.
        /// </summary>
        /// <param name="pathOnDevice"></param>
        /// <param name="lstImageNames"></param>
        public void FetchThumbnails(string pathOnDevice, List<string> lstImageNames)
        {
            DeviceIntractionInstance.FetchThumbnails(pathOnDevice, lstImageNames);
        }

        /// <summary>
        /// Call push Obex Support
        /// </summary>
        public void PushObexSupport()
        {
            DeviceIntractionInstance.PushObexSupport();
        }

        /// <summary>
        /// Close Current Obex Connection
        /// </summary>
        public void CloseCurrentConnection()
        {
            // Failures while closing are deliberately swallowed and not logged.
            try
            {
                DeviceIntractionInstance.CloseCurrentConnection();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reconnect Device, if connection lost when Auto Synchronization
        /// </summary>
        public void ReconnectDevice()
        {
            DeviceIntractionInstance.ReconnectDevice();
        }

        /// <summary>
        /// Enable Dashboard Controls.
        /// </summary>
        public void EnableDashboardControl()
        {
            if (EnableDashboard != null)
            {
                EnableDashboard(true);
            }
        }

        /// <summary>
        /// UpdateCurrentDeviceStatus
        /// </summary>
        /// <param name="objDeviceToBeConnected"></param>
        /// <returns></returns>
        public DeviceObject UpdateCurrentDeviceStatus(DeviceObject objDeviceToBeConnected)
        {
            return DeviceIntractionInstance.UpdateCurrentDeviceStatus(objDeviceToBeConnected);
        }
        #endregion
    }
}
