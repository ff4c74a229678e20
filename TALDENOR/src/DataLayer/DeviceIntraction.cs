using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Xml;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AMSEng;
using AlvoLia;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using System.Runtime.InteropServices;
using TALDENOR.CommonClasses;
using Microsoft.Win32;
using TALDENOR.ErrorHandling;

namespace TALDENOR.DataLayer
{
    /// <summary>
    /// Device Interaction class.
    /// </summary>
    public partial class DeviceIntraction : DeviceIntractionDesign
    {
        #region "Singleton Member"
        /// <summary>
        /// Singleton variable for Device Interaction class.
        /// </summary>
        static DeviceIntraction deviceInteraction = new DeviceIntraction();

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceIntraction"/> class.
        /// </summary>
        private DeviceIntraction()
        {
            _lstDoWorkEventArgsForTansferToMobile = new List<List<object>>();
            _lstDoWorkEventArgsForTansferToMachine = new List<List<object>>();
            _workerFileTransferToDevice = new BackgroundWorker();
            _workerFileTransferToDevice.WorkerSupportsCancellation = true;
            _workerFileTransferToDevice.DoWork += new DoWorkEventHandler(_workerFileTransferToDevice_DoWork);
            _workerFileTransferToDevice.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerFileTransferToDevice_RunWorkerCompleted);

            _workerFileTransferToMachine = new BackgroundWorker();
            _workerFileTransferToMachine.WorkerSupportsCancellation = true;
            _workerFileTransferToMachine.DoWork += new DoWorkEventHandler(_workerFileTransferToMachine_DoWork);
            _workerFileTransferToMachine.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerFileTransferToMachine_RunWorkerCompleted);

            _workerAutoSynchMobile = new BackgroundWorker();
            _workerAutoSynchMobile.WorkerSupportsCancellation = true;
            _workerAutoSynchMobile.DoWork += new DoWorkEventHandler(_workerAutoSynchMobile_DoWork);
            _workerAutoSynchMobile.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerAutoSynchMobile_RunWorkerCompleted);

            _workerGetMobileImages = new BackgroundWorker();
            _workerGetMobileImages.WorkerSupportsCancellation = true;
            _workerGetMobileImages.DoWork += new DoWorkEventHandler(_workerGetMobileImages_DoWork);
            _workerGetMobileImages.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerGetMobileImages_RunWorkerCompleted);

            _workerDisconnectDevice = new BackgroundWorker();
            _workerDisconnectDevice.WorkerSupportsCancellation = true;
            _workerDisconnectDevice.DoWork += new DoWorkEventHandler(_workerDisconnectDevice_DoWork);
            _workerDisconnectDevice.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerDisconnectDevice_RunWorkerCompleted);
        }

        /// <summary>
        /// Gets the singleton instance of the Device Interaction class.
        /// </summary>
        public static DeviceIntraction Instance
        {
            get
            {
                return deviceInteraction;
            }
        }

        /// <summary>
        /// Notifies the dashboard once the mobile has been disconnected from the machine.
        /// </summary>
        void _workerDisconnectDevice_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (NotifyDashboardHidePreloader != null)
            {
                // The stored exception is cleared only when a subscriber exists. Without one, a
                // stale exception can reach the next notification.
                NotifyDashboardHidePreloader(null, true, _excepWorkerExceptionForDashboard);

                _excepWorkerExceptionForDashboard = null;
            }
        }

        /// <summary>
        /// Disconnects Mobile from the machine.
        /// Pairing is removed unless the device is set to auto-connect.
        /// </summary>
        void _workerDisconnectDevice_DoWork(object sender, DoWorkEventArgs e)
        {
            // Close runs before Unauthenticate, so the connection is released whether or not
            // pairing is kept.
            try
            {
                if (_AMSEngHelpInstance != null)
                {
                    _AMSEngHelpInstance.Close();
                }

                Int32 outParam;

                // The worker argument is the auto-connect flag. A false value removes pairing, and
                // a true value keeps it for later reconnection.
                if (Convert.ToBoolean(e.Argument).Equals(false))
                {
                    // This has no null check, so with no current helper it throws
                    // NullReferenceException. That exception is logged and not reported to the
                    // dashboard.
                    _AMSEngHelpInstance.Unauthenticate(out outParam);
                }

                // The browse path is reset to the root, so the next device starts at its top
                // folder.
                CommonClass.NavigationPathOfMobile = Path.DirectorySeparatorChar.ToString();
            }
            catch (System.Runtime.InteropServices.COMException Ex)
            {
                // A COMException is stored and passed to the completed handler, which runs on the
                // UI thread. Other exceptions are only logged.
                _excepWorkerExceptionForDashboard = new COMException(Ex.Message, Ex.InnerException);
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        #endregion


        #region "Initializations"

        /// <summary>
        /// AMSEngApp Instance.
        /// This class object provides information about Plugin classes and their Type objects.
        /// </summary>
        AMSEngApp _AMSEngAppInstance;

        /// <summary>
        /// Collection of AMS Devices.
        /// </summary>
        public System.Collections.Generic.List<AMSDeviceEnum> lstAMSDevices;

        /// <summary>
        /// AMS Device Enumerator's array.
        /// This collection will have both Bluetooth and USB controllers's plugins.
        /// </summary>
        public AMSDeviceEnum[] arrAMSDeviceEnums;

        /// <summary>
        /// AMS Device Enumerator from which the controller response will be retrieved.
        /// </summary>
        public AMSDeviceEnum synchronizedAMSDevice;

        /// <summary>
        /// AMS Plugin that will help to create Bluetooth radio device.
        /// </summary>
        public AMSPluginInfo synchronizedAMSPlugin;

        /// <summary>
        /// AMS List of device protocols supported by current operating system.
        /// This collection will have both Bluetooth and USB controllers's devices.
        /// </summary>
        AMSEng.AMSPluginCollection _collAMSPluginDevices;

        /// <summary>
        /// AMS List of device protocols supported by current operating system.
        /// This collection will have both Bluetooth and USB controllers's devices.
        /// </summary>
        AMSEng.AMSPluginCollection _collAMSPluginProtocols;

        /// <summary>
        /// File transfer background worker.
        /// </summary>
        BackgroundWorker _workerFileTransferToDevice;

        /// <summary>
        /// File transfer background worker.
        /// </summary>
        BackgroundWorker _workerFileTransferToMachine;

        /// <summary>
        /// Auto-synchronization background worker instance.
        /// </summary>
        BackgroundWorker _workerAutoSynchMobile;

        /// <summary>
        /// Obtain images from device background thread instance.
        /// </summary>
        BackgroundWorker _workerGetMobileImages;

        /// <summary>
        /// Disconnect device background thread instance.
        /// </summary>
        BackgroundWorker _workerDisconnectDevice;

        /// <summary>
        /// Helper instance of the currently connected device.
        /// </summary>
        AlvoLia.AMSEngHelper _AMSEngHelpInstance;
        
        #endregion

        #region "Events and background threads"

        /// <summary>
        /// Event handler notify progress event handler
        /// </summary>
        /// <param name="notificationType">The notification type.</param>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="targetFile">The target file.</param>
        /// <param name="transportedLength">The transported length.</param>
        /// <param name="totalLengthToTransport">The total length to transport.</param>
        /// <param name="continueNotification">if set to <c>true</c> [continue notification].</param>
        /// <param name="lpDataBuffer">The lp data buffer.</param>
        /// <param name="transferState">transfer state</param>
        /// <param name="error">State</param>
        /// <param name="notifier">Caller function notifier</param>
        /// <param name="cancelSynchronization">Cancel transfer</param>
        public delegate void NotifyTransferProgressEventHandler(AMSEng.EVENTTYPE notificationType, string sourceFile, string targetFile, uint transportedLength, uint totalLengthToTransport, ref bool continueNotification, ref byte lpDataBuffer,FONEnumerators.TransferStatus transferStatus,FONEnumerators.ErrorState fileError,FONEnumerators.ProgressNotifier notifier, ref bool cancelSynchronization);

        /// <summary>
        /// Event handler for file transfer complete
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="transferredTo">The transferred to.</param>
        /// <param name="transferState">transfer state</param>
        /// <param name="error">State</param>
        /// <param name="notifier">Caller function notifier</param>
        /// <param name="cancelSynchronization">Cancel transfer</param>
        public delegate void NotifyTransferCompleteEventHandler(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, FONEnumerators.TransferStatus transferStatus, FONEnumerators.ErrorState fileError, FONEnumerators.ProgressNotifier notifier, ref bool cancelSynchronization);
        
        /// <summary>
        /// Event handler for file transfer canceled event
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="transferredTo">The transferred to.</param>
        /// <param name="transferState">transfer state</param>
        /// <param name="error">State</param>
        /// <param name="notifier">Caller function notifier</param>
        /// <param name="cancelSynchronization">Cancel transfer</param>
        public delegate void NotifyTransferCanceledEventHandler(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, FONEnumerators.TransferStatus transferStatus, FONEnumerators.ErrorState fileError, FONEnumerators.ProgressNotifier notifier, ref bool cancelSynchronization);

        /// <summary>
        /// Event handler for add or remove device
        /// </summary>
        /// <param name="device">The device.DeviceObject</param>
        /// <param name="action">0-remove,1-add</param>
        public delegate void AddRemoveDeviceEventHandler(DeviceObject device, int action);

        /// <summary>
        /// Transfer error connection error code
        /// </summary>
        /// <param name="filePath">The path of the file.</param>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="transferredTo">The transferred to.</param>
        /// <param name="transferState">transfer state</param>
        /// <param name="error">State</param>
        /// <param name="notifier">Caller function notifier</param>
        /// <param name="cancelSynchronization">Cancel transfer</param>
        public delegate void FileTransferErrorEventHandler(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, FONEnumerators.TransferStatus transferStatus, FONEnumerators.ErrorState fileError, FONEnumerators.ProgressNotifier notifier, ref bool cancelSynchronization);

        /// <summary>
        /// Device pairing request
        /// </summary>
        /// <param name="pairingDevice">The pairing device.DeviceObject</param>
        /// <param name="pairingCode">pairing code</param>
        /// <param name="boolContinue">continue pairing flag</param>
        public delegate void AuthenticateDeviceEventHandler(DeviceObject pairingDevice, out string pairingCode, out bool boolContinue);

        /// <summary>
        /// Notifies if file transfer in progress
        /// </summary>
        public delegate void NotifyTransferAlreadyInProgressEventHandler();

        /// <summary>
        /// Notifies Dashboard to hide Preloader.
        /// Is fired:
        /// for all device connection activities (certain profiled and non-profiled devices)
        /// unprofiled device successfully authenticate, obtain images and disconnect.
        /// Also if any of the occurs:
        /// - Was not able to successfully authenticate.
        /// - Was not able to obtain images.
        /// - Was not able to disconnect from device.
        /// </summary>
        public delegate void NotifyDashboardHidePreloaderEventHandler(List<DeviceFileObject> lstFiles, bool disconnectMobile, COMException comExcep);

        /// <summary>
        /// Public event to notify Transfer progress
        /// </summary>
        public event NotifyTransferProgressEventHandler NotifyTransferProgress;

        /// <summary>
        /// Public event to notify Transfer completion
        /// </summary>
        public event NotifyTransferCompleteEventHandler NotifyTransferComplete;

        /// <summary>
        /// Public event to notify Transfer cancel
        /// </summary>
        public event NotifyTransferCanceledEventHandler NotifyTransferCanceled;

        /// <summary>
        /// Public event to notify Add or remove device
        /// </summary>
        public event AddRemoveDeviceEventHandler NotifyAddRemoveDevice;

        /// <summary>
        /// Public event to notify file transfer error event
        /// </summary>
        public event FileTransferErrorEventHandler NotifyTransferError;

        /// <summary>
        /// Public event to notify device pairing
        /// </summary>
        public event AuthenticateDeviceEventHandler NotifyOnAuthenticate;

        /// <summary>
        /// Public event to notify transfer progress
        /// </summary>
        public event NotifyTransferAlreadyInProgressEventHandler NotifyTransferAlreadyInProgress;

        /// <summary>
        /// Public event to notify dashboard to hide mobile processing preloader
        /// </summary>
        public event NotifyDashboardHidePreloaderEventHandler NotifyDashboardHidePreloader;
        
        /// <summary>
        /// Wait time of 10000. Given its name, this is likely in milliseconds, which would be 10
        /// seconds.
        /// </summary>
        private uint _timeToWait = 10000;

        /// <summary>
        /// List of instances of file transfer from device objects
        /// </summary>
        private List<List<object>> _lstDoWorkEventArgsForTansferToMobile;

        /// <summary>
        /// List of instances of file transfer to device objects
        /// </summary>
        private List<List<object>> _lstDoWorkEventArgsForTansferToMachine;

        /// <summary>
        /// Transferred file name
        /// </summary>
        string _strTransferredFileName;

        /// <summary>
        /// Transferred file path
        /// </summary>
        string _strTransferredFilePath;

        /// <summary>
        /// Flag indicate if file transfer has error state
        /// </summary>
        bool _boolIsFileTransferInErrorState;

        /// <summary>
        /// Flag indicate of file transfer is cancelled
        /// </summary>
        bool _boolIsFileTransferCancelled;

        /// <summary>
        /// Flag indicate if file transfer (for multiple nos of files) has error state
        /// </summary>
        bool _boolIsTransferAllInErrorState;

        /// <summary>
        /// Flag indicate if file transfer (for multiple nos of files) is cancelled
        /// </summary>
        bool _boolIsTransferAllCancelled;

        /// <summary>
        /// Enumerator for transfer status
        /// </summary>
        FONEnumerators.TransferStatus _enumTransferStatus;

        /// <summary>
        /// Enumerator for exception error state
        /// </summary>
        FONEnumerators.ErrorState _enumErrorState;

        /// <summary>
        /// Transfer direction recorded for the cancel notification
        /// </summary>
        FONEnumerators.TransferredTo _enumCancelNotificationTransferredTo;

        Conversion ConversionInstance = Conversion.Instance;

        DataIntraction DataIntractionInstance = DataIntraction.Instance;

        /// <summary>
        /// Flag indicates whether the authentication initiated from mobile has timed out.
        /// </summary>
        bool _boolMobileInitiatedAuthenticationTimedOut = true;

        /// <summary>
        /// Represents Unhandled exceptions occuring while transferring data to/from device.
        /// </summary>
        public Exception excepUnhandledDuringTransfer;
        bool boolCancelSynchronization = false;
        
        /// <summary>
        /// Represents a flag value of whether the pairing/unpairing action is done due to mobile phone action.
        /// </summary>
        bool _boolHasAuthenticationInitiatedFromMobile = false;

        /// <summary>
        /// Represents a flag value of whether the technology is attempted to connect or paired again.
        /// </summary>
        bool _boolIsDeviceBeingReconnected = false;
        
        /// <summary>
        /// Represents a list of device files obtained from the mobile device
        /// </summary>
        private List<DeviceFileObject> _lstDeviceFile;

        COMException _excepWorkerExceptionForDashboard;

        /// <summary>
        /// Handles arrival or removal of a phone device and notifies subscribers.
        /// </summary>
        /// <param name="type">The event type.</param>
        /// <param name="device">The arrived or removed device.</param>
        private void OnDeviceArrivalRemovalEvent(AMSEng.EVENTTYPE type, AMSEng.AMSDevice device)
        {
            DEVICEMAJORTYPE majorType;
            DEVICEMINORTYPE minorType;
            // This cast assumes every arriving device is an ObexDevice. Any other type gives null,
            // and the next call throws.
            ObexDevice obexDevice = device as ObexDevice;
            obexDevice.DeviceInfo.GetDeviceType(out majorType, out minorType);

            // Only phone devices are handled.
            if (!majorType.Equals(DEVICEMAJORTYPE.PHONE))
            {
                return;
            }

            // Action codes follow the handler contract: 1 means arrival and 0 means removal.
            int action = 0;
            if (type == EVENTTYPE.DEVICE_ARRIVAL)
            {
                action = 1;
            }

            DeviceObject objDeviceObject = ConversionInstance.ConvertToDeviceObject(obexDevice);
            DeviceObject objProfiledDevice = UpdateDeviceForProfileProperties(objDeviceObject);

            // A removed device leaves the list; an arrived one is added when absent. Contains and
            // Remove match devices by address.
            if (action == 0)
            {
                CommonClass.LstBluetoothDevices.Remove(objProfiledDevice);
            }
            else if (!CommonClass.LstBluetoothDevices.Contains(objProfiledDevice))
            {
                CommonClass.LstBluetoothDevices.Add(objProfiledDevice);
            }

            if (NotifyAddRemoveDevice != null)
            {
                NotifyAddRemoveDevice(objProfiledDevice, action);
            }
        }

        /// <summary>
        /// Transfer notification callback; always continues the transfer.
        /// </summary>
        private void OnTransferNotify(AMSEng.EVENTTYPE eventType, string szSourceFile, string szTargetFile, ref byte lpDataBuffer, uint dwCurLength, uint dwTotalLength, ref bool bContinue)
        {
            // Always asking to continue means no transfer is stopped from this callback.
            bContinue = true;
        }

        /// <summary>
        /// Notifies the dashboard with the files obtained from the mobile.
        /// </summary>
        void _workerGetMobileImages_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (NotifyDashboardHidePreloader != null)
            {
                // _lstDeviceFile is replaced at the start of each run, so subscribers get that
                // run's list, or an empty list if no helper was connected.
                NotifyDashboardHidePreloader(_lstDeviceFile, false, _excepWorkerExceptionForDashboard);

                _excepWorkerExceptionForDashboard = null;
            }
        }

        /// <summary>
        /// Obtains folders and image files of the current mobile path.
        /// </summary>
        void _workerGetMobileImages_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ObexFileItem Fileitem = null;
                _lstDeviceFile = new List<DeviceFileObject>();
                DeviceFileObject objDeviceFile = null;
                Conversion Conversioninstance = new Conversion();
                if (_AMSEngHelpInstance != null)
                {
                    Int32 outParam;
                    ObexFileItemCollection collFileItems = _AMSEngHelpInstance.GetFileList(CommonClass.NavigationPathOfMobile, out outParam);
                    if (collFileItems != null)
                    {
                        for (uint i = 0; i < collFileItems.Count; i++)
                        {
                            Fileitem = collFileItems.GetFileItem(i);
                            // Items of the enum's default type are skipped.
                            if (Fileitem.Type != default(OBEXFILEITEMTYPE))
                            {
                                // Files other than images are not listed.
                                if (Fileitem.Type != OBEXFILEITEMTYPE.OBEXFILE_FILE || CommonClass.IsImageFile(Fileitem))
                                {
                                    objDeviceFile = Conversioninstance.ConvertToDeviceFile(Fileitem);
                                    _lstDeviceFile.Add(objDeviceFile);
                                    // Listed items, including folders, are also queued on the
                                    // shared thumbnail list, which is never cleared here.
                                    CommonClass.LstFilesForThumbnailGeneration.Add(objDeviceFile);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException Ex)
            {
                _excepWorkerExceptionForDashboard = new COMException(Ex.Message, Ex.InnerException);
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        #endregion

        #region "Mobile connectivity settings"

        /// <summary>
        /// Initialize driver api and gets all the driver objects supporting obex ftp.
        /// </summary>
        public override void InitializeAPI()
        {
            uint pluginCount = 0;
           
            _AMSEngAppInstance = new AMSEngAppClass();
            
            _collAMSPluginProtocols = _AMSEngAppInstance.EnumPlugins(AMSPLUGINTYPE.PLUGIN_PROTOCOL);
            pluginCount = _collAMSPluginProtocols.Count;

            for (uint i = 0; i < pluginCount; ++i)
            {
                AMSPluginInfo objAMSPluginInfo = _collAMSPluginProtocols.GetPlugin(i);
                // The protocol plugin is picked by its OBEX subtype. Only the first match
                // is kept.
                if (objAMSPluginInfo.Type == AMSPLUGINTYPE.PLUGIN_PROTOCOL && objAMSPluginInfo.SubType == AMSPLUGINSUBTYPE.PLUGIN_SUB_OBEX)
                {
                    // The new instance is overwritten at once by the enumerated plugin. Only the
                    // enumerated object is used.
                    synchronizedAMSPlugin = new AMSPluginInfoClass();
                    synchronizedAMSPlugin = objAMSPluginInfo;
                    break;
                }
            }
            
            // Without a matching protocol plugin, no later step can work, so initialisation stops
            // with a custom COMException.
            if (synchronizedAMSPlugin == null)
            {

                COMException exceptionObexFTPMissing = new COMException("Obex FTP Protocol Missing ! {HRESULT:0x22222222CUSTOMOBEXUNSUPPORTED}");
                throw exceptionObexFTPMissing;
            }
            
            _collAMSPluginDevices = _AMSEngAppInstance.EnumPlugins(AMSPLUGINTYPE.PLUGIN_DEVICE);
            pluginCount = _collAMSPluginDevices.Count;
            arrAMSDeviceEnums = new AMSDeviceEnum[pluginCount];
            lstAMSDevices = new List<AMSDeviceEnum>();

            for (uint i = 0; i < pluginCount; ++i)
            {
                AMSPluginInfo objAMSPluginInfo = new AMSPluginInfoClass();
                objAMSPluginInfo = _collAMSPluginDevices.GetPlugin(i);
                if (objAMSPluginInfo.Type == AMSPLUGINTYPE.PLUGIN_DEVICE && objAMSPluginInfo.SubType.Equals(AMSPLUGINSUBTYPE.PLUGIN_SUB_BLUETOOTH))
                {
                    // The first Bluetooth device plugin becomes the device enumerator used by
                    // SwitchOnBluetoothAdapter.
                    synchronizedAMSDevice = new AMSDeviceEnumClass();
                    synchronizedAMSDevice.Plugin = objAMSPluginInfo;
                    break;
                }
            }
            // Bluetooth device plugin missing. The message repeats the OBEX FTP text, so callers
            // cannot tell the two failures apart by message.
            if (synchronizedAMSDevice == null)
            {
                COMException exceptionBTMissing = new COMException("Obex FTP Protocol Missing ! {HRESULT:0x22222222CUSTOMOBEXUNSUPPORTED}");
                throw exceptionBTMissing;
            }
        }

        /// <summary>
        /// Switch on the Bluetooth adapter.
        /// </summary>
        public override void SwitchOnBluetoothAdapter()
        {
            // Missing hardware is reported before any attempt to switch the radio on. That check
            // sits outside the try, so its exception is not replaced.
            if (!synchronizedAMSDevice.IsDeviceAvailable())
            {
                COMException exceptionBtNotPresent = new COMException("Bluetooth Hardware Missing! {HRESULT:0x44444444CUSTOMBTUNAVAILABLE}");
                throw exceptionBtNotPresent;
            }
            try
            {
                if (!synchronizedAMSDevice.IsDeviceOn())
                {
                    synchronizedAMSDevice.SwitchOnOrOff(true);
                }
            }
            catch (Exception)
            {
                COMException exceptionBtSwitOnOffIssue = new COMException("Bluetooth On-Off Malfunction! {HRESULT:0x44444444CUSTOMBTSWITCHON}");
                throw exceptionBtSwitOnOffIssue;
            }
        }

        /// <summary>
        /// Event handler responsible for device authentication if passkey is needed for device pairing.
        /// </summary>
        /// <param name="objDevice">DeviceObject instance of device to be authenticated.</param>
        /// <param name="strPasscode">Pass-key in hexadecimal string.</param>
        public override void AuthenticateDevice(DeviceObject objDevice, string strPasscode)
        {
            Int32 flags = 0;
            objDevice.AMSEngHelper.Authenticate(flags, strPasscode, out flags);
            
        }

        /// <summary>
        /// Un-authenticate a device (un-pair)
        /// </summary>
        public override void UnAuthenticateDevice()
        {
            Int32 outParam;
           
            _AMSEngHelpInstance.Unauthenticate(out outParam);
           
        }

        /// <summary>
        /// Forcefully stops all parallel asynchronous background worker threads instance.
        /// </summary>
        private void ForceClosure()
        {
            try
            {
                // Cancellation is only requested. The workers stop when their DoWork code checks
                // CancellationPending, so this does not wait for them.
                if (_workerAutoSynchMobile.IsBusy && !_workerAutoSynchMobile.CancellationPending)
                {
                    _workerAutoSynchMobile.CancelAsync();
                }

                if (_workerFileTransferToDevice.IsBusy && !_workerFileTransferToDevice.CancellationPending)
                {
                    _workerFileTransferToDevice.CancelAsync();
                }

                if (_workerFileTransferToMachine.IsBusy && !_workerFileTransferToMachine.CancellationPending)
                {
                    _workerFileTransferToMachine.CancelAsync();
                }

            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        /// <summary>
        /// Pairing request raised by the phone. While a reconnect is in progress, the request is
        /// refused once and the reconnect flag is cleared.
        /// </summary>
        private void ObexDevice_OnAuthenticate(AMSEng.ObexDevice pairingDevice, out string szKey, out bool bContinue)
        {
            if (!_boolIsDeviceBeingReconnected)
            {
                DeviceObject objDeviceObject = ConversionInstance.ConvertToDeviceObject(pairingDevice);

                if (NotifyOnAuthenticate != null)
                {
                    // The flag is set before the handler runs, so it is already true while the
                    // subscriber shows its pairing prompt.
                    _boolHasAuthenticationInitiatedFromMobile = true;
                    NotifyOnAuthenticate(objDeviceObject, out szKey, out bContinue);
                    // This is reached only after the subscriber returns, so the timeout flag stays
                    // true if the handler throws.
                    _boolMobileInitiatedAuthenticationTimedOut = false;
                }
                else
                {
                    // With no subscriber there is no way to get a passkey, so pairing is refused.
                    szKey = string.Empty;
                    bContinue = false;
                }
            }
            else
            {
                szKey = string.Empty;
                bContinue = false;
                _boolIsDeviceBeingReconnected = false;
            }
        }

        /// <summary>
        /// Checks whether the photo path is set and is not the root path.
        /// </summary>
        /// <param name="photoPath">The photo path on the device.</param>
        /// <returns></returns>
        bool DoesDeviceHasValidPhotoPath(string photoPath)
        {
            bool boolResult = false;

            if (!string.IsNullOrEmpty(photoPath))
            {
                if (!photoPath.Equals((Path.DirectorySeparatorChar).ToString()))
                {
                    boolResult = true;
                }
            }

            return boolResult;
        }

        /// <summary>
        /// Does the device supports Obex FTP profile?
        /// </summary>
        /// <returns>boolean</returns>
        bool DoesDeviceSupportObexFTP(AlvoLia.AMSEngHelper objAMSEngHelper)
        {
            ObexServiceCollection obexServiceCollection = null;
            ObexServiceInfo obexInfoEntry = null;
            uint entries = 0;

            bool boolIsObexFTPEnabled = false;

            try
            {
                obexServiceCollection = objAMSEngHelper.EnumServices();
            }
            catch (System.Runtime.InteropServices.COMException exceptionFetchService)
            {

                // When the service query fails with this error code, the caller receives a
                // substitute COMException with its own code in the message. Any other COMException
                // is logged and rethrown.
                if (exceptionFetchService.Message.ToLowerInvariant().Contains("0x8007277c"))
                {
                    System.Runtime.InteropServices.COMException fetchService = new COMException("Fetch Service Failed ! {HRESULT:0x80072750}");
                    throw fetchService;

                }
                else
                {
                    ExceptionLogger.AppendToLog(exceptionFetchService);
                    throw exceptionFetchService;
                }

            }

            // With no services or an empty collection, the result is false. The first service
            // whose UUID matches the OBEX FTP UUID gives true.
            if (obexServiceCollection != null && obexServiceCollection.Count > 0)
            {
                entries = obexServiceCollection.Count;
                
                for (uint i = 0; i < entries; ++i)
                {
                    obexInfoEntry = obexServiceCollection.GetService(i);
                    if (obexInfoEntry.Uuid.Equals(CommonClass.UUIDObexFTP))
                    {
                        return true;
                    }
                }
            }
            
            return boolIsObexFTPEnabled;
        }
        #endregion

        #region "File transfer handling"

        /// <summary>
        /// Disconnects the mobile device.
        /// </summary>
        public override void DisconnectDevice(bool isDeviceAutoConnect)
        {
            // A call made while a disconnect is already running is dropped without notice.
            if (!_workerDisconnectDevice.IsBusy)
            {
                _workerDisconnectDevice.RunWorkerAsync(isDeviceAutoConnect);
            }

        }

        /// <summary>
        /// Get the file from device
        /// </summary>
        public override void GetFileFromDevice()
        {

            // A request made while a listing is running is dropped. The caller then gets only the
            // running listing's result.
            if (!_workerGetMobileImages.IsBusy)
            {
                _workerGetMobileImages.RunWorkerAsync();
            }
        }

        /// <summary>
        ///  Browse from device
        /// </summary>
        public override List<DeviceFileObject> GetFolderFromDevice()
        {
            ObexFileItem Fileitem = null;
            List<DeviceFileObject> lstDeviceFile = new List<DeviceFileObject>();
            DeviceFileObject objDeviceFile = null;
            Conversion Conversioninstance = new Conversion();
            if (_AMSEngHelpInstance != null)
            {
                Int32 errorInt32;
                ObexFileItemCollection collFileItems = _AMSEngHelpInstance.GetFolderListOnly(CommonClass.NavigationPathOfMobile, out errorInt32);
                if (collFileItems != null)
                {
                    for (uint i = 0; i < collFileItems.Count; i++)
                    {
                        Fileitem = collFileItems.GetFileItem(i);
                        objDeviceFile = Conversioninstance.ConvertToDeviceFile(Fileitem);

                        lstDeviceFile.Add(objDeviceFile);
                    }
                }
            }
            return lstDeviceFile;
        }

        /// <summary>
        /// This method will initiate the file transfer to a profiled device.
        /// Message display binded to Dashboard.
        /// </summary>
        /// <param name="imageSource">The image source.Machine file</param>
        /// <param name="imageDestination">The image destination.Destination on device</param>
        /// <param name="imageName">Name of the image.File name</param>
        public override void SendFileToDevice(string imageSource, string imageDestination, string imageName)
        {
            // With no connected device helper, the request is ignored and no notification is sent.
            if (_AMSEngHelpInstance != null)
            {
                List<Object> objDoWorkEventArgsForTansferToMobile = new List<object>();
                
                objDoWorkEventArgsForTansferToMobile.Add(imageSource);
                objDoWorkEventArgsForTansferToMobile.Add(imageDestination);
                objDoWorkEventArgsForTansferToMobile.Add(imageName);
                
                // A pending cancellation counts as busy, so a new transfer cannot start until the
                // cancelled one has fully finished.
                if (!_workerFileTransferToDevice.IsBusy && !_workerFileTransferToDevice.CancellationPending)
                {
                    _workerFileTransferToDevice.RunWorkerAsync(objDoWorkEventArgsForTansferToMobile);
                }
                else
                {
                    if (NotifyTransferAlreadyInProgress != null)
                    {
                        NotifyTransferAlreadyInProgress();
                    }
                }
            }
        }

        /// <summary>
        /// This method will initiate the file transfer from a profiled device.
        /// Message display binded to Dashboard.
        /// </summary>
        /// <param name="imageSource">The image source of device from where the files should be copied.</param>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="imageDestination">The image destination where device files should be copied to.</param>
        public override void SendFileFromDevice(string imageSource, string imageName, string imageDestination)
        {
            if (_AMSEngHelpInstance != null)
            {
                List<Object> objDoWorkEventArgsForTansferToMachine = new List<object>();

                objDoWorkEventArgsForTansferToMachine.Add(imageSource);
                // The destination is stored second and the name third, the reverse of this
                // method's parameter order. The worker reads the arguments by position.
                objDoWorkEventArgsForTansferToMachine.Add(imageDestination);
                objDoWorkEventArgsForTansferToMachine.Add(imageName);
                
                if (!_workerFileTransferToMachine.IsBusy && !_workerFileTransferToMachine.CancellationPending)
                {
                    _workerFileTransferToMachine.RunWorkerAsync(objDoWorkEventArgsForTansferToMachine);
                }
                else
                {
                    if (NotifyTransferAlreadyInProgress != null)
                    {
                        NotifyTransferAlreadyInProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Browsing the device folder performs no action.
        /// </summary>
        public override void BrowseDeviceFolder()
        {
        }

        /// <summary>
        /// Synchronization by sync path performs no action.
        /// </summary>
        /// <param name="syncPathOfDevice">The sync path.</param>
        /// <param name="DeviceCustomName">The custom name of the device.</param>
        public override void SynchronizeMobileWithIXDAVIA(string syncPathOfDevice, string DeviceCustomName)
        {
        }

        /// <summary>
        /// The synchronization starts with auto synchronization.
        /// </summary>
        /// <param name="ObjDeviceToSync">The device to synchronize.</param>
        public override void SynchronizeMobilePhoneWithIXDAVIA(DeviceObject ObjDeviceToSync)
        {
            if (!_workerAutoSynchMobile.IsBusy)
            {
                _workerAutoSynchMobile.RunWorkerAsync(ObjDeviceToSync);
            }
        }

        /// <summary>
        /// One completion or error notification is sent for the whole auto-sync run, using the last
        /// file name and path recorded. The error state is then reset for the next run.
        /// </summary>
        void _workerAutoSynchMobile_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool cancelSynchronization = false;

            // The error flag set during the run decides which event fires. It is cleared
            // afterwards, so it never carries over to the next sync.
            if (!_boolIsTransferAllInErrorState)
            {
                _enumErrorState = FONEnumerators.ErrorState.None;
                _enumTransferStatus = FONEnumerators.TransferStatus.Successful;

                if (NotifyTransferComplete != null)
                {
                    NotifyTransferComplete(_strTransferredFilePath, _strTransferredFileName, FONEnumerators.TransferredTo.Mobile, _enumTransferStatus, _enumErrorState, FONEnumerators.ProgressNotifier.AutoSync, ref cancelSynchronization);
                }
            }
            else
            {
                if (NotifyTransferError != null)
                {
                    NotifyTransferError(_strTransferredFilePath, _strTransferredFileName, FONEnumerators.TransferredTo.Mobile, _enumTransferStatus, _enumErrorState, FONEnumerators.ProgressNotifier.AutoSync, ref cancelSynchronization);
                }
            }

            _enumErrorState = FONEnumerators.ErrorState.None;
            _enumTransferStatus = FONEnumerators.TransferStatus.None;
            _boolIsTransferAllInErrorState = false;
        }

        /// <summary>
        /// Deletes the file from the mobile device
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileName">The file name.</param>
        public override void DeleteFileFromMobileDevice(string filePath, string fileName)
        {
            Int32 outParam;
            _AMSEngHelpInstance.Delete(filePath, fileName, out outParam);

        }

        /// <summary>
        /// The folder size in mobile phone
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        public long GetFolderSize(string folderPath)
        {
            ObexFileItem Fileitem = null;
            long nSizeUsed = 0;
            Int32 outParam;
            ObexFileItemCollection collFileItems = _AMSEngHelpInstance.GetFileList(folderPath, out outParam);
            if (collFileItems != null)
            {
                for (uint i = 0; i < collFileItems.Count; ++i)
                {
                    Fileitem = collFileItems.GetFileItem(i);
                    // Other item types are not counted, and folders add whatever size the device
                    // reports for them.
                    if (Fileitem.Type == OBEXFILEITEMTYPE.OBEXFILE_FILE || Fileitem.Type == OBEXFILEITEMTYPE.OBEXFILE_FOLDER)
                    {
                        nSizeUsed += Fileitem.Size;
                    }
                }
            }

            return nSizeUsed;
        }
        
        /// <summary>
        /// Fetch thumbnails
        /// </summary>
        internal void FetchThumbnails(string pathOnDevice, List<string> lstImageNames)
        {
            _AMSEngHelpInstance.StartGetThumbnail(pathOnDevice, lstImageNames);
        }

        /// <summary>
        /// Pushes the obex support on mobile, if missing.
        /// </summary>
        internal void PushObexSupport()
        {
            // The device info is refreshed first so Connected reflects the current state. An open
            // connection is closed before pushing the setup file.
            _AMSEngHelpInstance.UpdateDeviceInfo();
            if (_AMSEngHelpInstance.DeviceInfo.Connected)
            {
                _AMSEngHelpInstance.Close();
            }
            Int32 outParam;
            _AMSEngHelpInstance.PushFile(CommonClass.ObexFTPSetupPath, out outParam);

        }

        /// <summary>
        /// closes the current connection device object.
        /// </summary>
        internal void CloseCurrentConnection()
        {
            if (_AMSEngHelpInstance != null)
            {
                _AMSEngHelpInstance.Close();
            }
        }

        /// <summary>
        /// Gets the connected status of device
        /// true - Device is available
        /// false - Device is not available.
        /// </summary>
        /// <returns>true/false</returns>
        public bool GetConnectedStatus()
        {
            try
            {
                Int32 outParam;
                // A root listing is used as a probe, and any exception, including a null helper,
                // means not connected.
                _AMSEngHelpInstance.GetFileList("\\", out outParam);
            }
            catch (Exception)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Device Profiled properties.
        /// </summary>
        public List<DeviceSettings> GetDeviceProfiles()
        {
            DeviceSettings objDeviceSettings = null;
            List<DeviceSettings> lstDeviceSettings = new List<DeviceSettings>();
            XmlDocument XmlDevicesListdoc = TALDENOR.DataLayer.CacheFactory.XmlDevicesListDocument;
            if (XmlDevicesListdoc.DocumentElement != null)
            {
                XmlElement RootNode = XmlDevicesListdoc.DocumentElement;

                XmlNodeList DeviceNodes = XmlDevicesListdoc.SelectNodes("DataRoot/Device");
                // Despite its name, the flag is true while the data is sound and becomes false
                // when an entry lacks a required attribute.
                bool boolCorrupted = true;
                if (DeviceNodes != null)
                {
                    lstDeviceSettings = new List<DeviceSettings>();
                    for (int i = 0; i < DeviceNodes.Count; ++i)
                    {
                        objDeviceSettings = new DeviceSettings();
                        // The cast gives null for a node that is not an element, and the next line
                        // would then throw.
                        XmlElement DeviceEntry = DeviceNodes.Item(i) as XmlElement;
                        if (DeviceEntry.HasAttribute("CustomName"))
                        {
                            objDeviceSettings.CustomDeviceName = DeviceEntry.GetAttribute("CustomName");
                        }
                        else
                        {
                            // The first entry missing an attribute stops the scan. Entries already
                            // read are discarded when the exception below is thrown.
                            boolCorrupted = false;
                            break;
                        }

                        if (DeviceEntry.HasAttribute("Name"))
                        {
                            objDeviceSettings.DeviceName = DeviceEntry.GetAttribute("Name");
                        }
                        else
                        {
                            boolCorrupted = false;
                            break;
                        }

                        if (DeviceEntry.HasAttribute("Address"))
                        {
                            // Convert.ToUInt64 throws FormatException or OverflowException on a
                            // malformed address. That exception leaves without the file being
                            // deleted.
                            objDeviceSettings.DeviceAddress = Convert.ToUInt64(DeviceEntry.GetAttribute("Address"));
                        }
                        else
                        {
                            boolCorrupted = false;
                            break;
                        }

                        if (DeviceEntry.HasAttribute("IsAutoConnect"))
                        {
                            objDeviceSettings.IsAutoConnect = Convert.ToBoolean(DeviceEntry.GetAttribute("IsAutoConnect"));
                        }
                        else
                        {
                            boolCorrupted = false;
                            break;
                        }

                        if (DeviceEntry.HasAttribute("SyncPath"))
                        {
                            objDeviceSettings.SyncPath = DeviceEntry.GetAttribute("SyncPath");
                        }
                        else
                        {
                            boolCorrupted = false;
                            break;
                        }

                        if (DeviceEntry.HasAttribute("IsAutoSync"))
                        {
                            objDeviceSettings.IsAutoSync = Convert.ToBoolean(DeviceEntry.GetAttribute("IsAutoSync"));
                        }
                        else
                        {
                            boolCorrupted = false;
                            break;
                        }

                        if (DeviceEntry.HasAttribute("DashboardVisualCue"))
                        {
                            objDeviceSettings.ShowDashboardVisualCue = Convert.ToBoolean(DeviceEntry.GetAttribute("DashboardVisualCue"));
                        }
                        else
                        {
                            boolCorrupted = false;
                            break;
                        }
                        
                        lstDeviceSettings.Add(objDeviceSettings);                        
                    }

                    if (!boolCorrupted)
                    {
                        // The device store file is deleted before the exception is thrown, so
                        // every saved profile is lost, not only the faulty entry.
                        File.Delete(CommonDataFunctions.DeviceFile);
                        Exception exception = new Exception("Corrupted data source.");
                        throw exception;
                    }
                }
            }

            return lstDeviceSettings;
        }

        /// <summary>
        /// Gets a value indicating whether this is a new installation.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this is a new installation; otherwise, <c>false</c>.
        /// </value>
        public bool IsNewInstallation()
        {
            bool boolIsNewInstallation = false;

            XmlDocument XmlDevicesListdoc = CacheFactory.XmlDevicesListDocument;

            // This blocks the calling thread, polling once a second, until the cached document has
            // a root element. If the store never loads, the loop never ends.
            while (XmlDevicesListdoc.DocumentElement == null)
            {
                Thread.Sleep(1000);
                XmlDevicesListdoc = CacheFactory.XmlDevicesListDocument;
            }

            // After the wait loop this test is always true, so the else branch is never reached.
            if (XmlDevicesListdoc.DocumentElement != null)
            {
                XmlElement RootNode = XmlDevicesListdoc.DocumentElement;

                // if no device node exists in the device list, then it's a new installation.
                if (RootNode.ChildNodes.Count == 0)
                {
                    boolIsNewInstallation = true;
                }
            }
            else
            {
                boolIsNewInstallation = false;
            }

            return boolIsNewInstallation;
        }

        /// <summary>
        /// Update the archived profiled devices which are currently in proximity.
        /// </summary>
        /// <param name="device">DeviceObject</param>
        /// <returns>
        /// profiled device with configured settings.
        /// </returns>
        private DeviceObject UpdateDeviceForProfileProperties(DeviceObject device)
        {
            XmlDocument XmlDevicesListdoc = CacheFactory.XmlDevicesListDocument;

            // Same wait as in IsNewInstallation. It runs inside the device arrival handler, so
            // arrival notifications are held back until the store has loaded.
            while (XmlDevicesListdoc.DocumentElement == null)
            {
                Thread.Sleep(1000);
                XmlDevicesListdoc = CacheFactory.XmlDevicesListDocument;
            }

            if (XmlDevicesListdoc.DocumentElement != null)
            {
                XmlElement RootNode = XmlDevicesListdoc.DocumentElement;

                // The address is placed straight into single quotes. This is safe only because a
                // device address, as used here, holds no quote character.
                XmlElement DeviceEntry = (XmlElement)XmlDevicesListdoc.SelectSingleNode("DataRoot/Device[@Address='" + device.Address+"']");
                
                if (DeviceEntry != null)
                {
                    // A matched entry must carry all four attributes. A missing boolean attribute
                    // reads as an empty string, and Convert.ToBoolean throws on it.
                    device.CustomName = DeviceEntry.GetAttribute("CustomName");
                    device.IsAutoConnect = Convert.ToBoolean(DeviceEntry.GetAttribute("IsAutoConnect"));
                    device.SyncPath = DeviceEntry.GetAttribute("SyncPath");
                    device.IsAutoSync = Convert.ToBoolean(DeviceEntry.GetAttribute("IsAutoSync"));
                    device.IsProfiledDevice = true;
                    device.ShowDashboardVisualCue = Convert.ToBoolean(DeviceEntry.GetAttribute("DashboardVisualCue"));

                    
                }
            }

            return device;
        }
        
        /// <summary>
        /// Does the given profile name already exists?
        /// If yes, display error. Avoid different profiles for same device.
        /// </summary>
        /// <param name="profileName">The proposed profile name to check unnique reccurance.</param>
        /// <returns>boolean.Duplicate found or not.</returns>
        public bool DoesProfileNameExists(string profileName)
        {
            bool boolProfileFound = false;
            XmlDocument XmlDevicesListdoc = CacheFactory.XmlDevicesListDocument;
            
            // The name goes through ToXPathLiteral, so quotes in a profile name cannot break the
            // XPath expression.
            XmlElement DeviceEntry = (XmlElement)XmlDevicesListdoc.SelectSingleNode("DataRoot/Device[@CustomName=" + ToXPathLiteral(profileName) + "]");
            if (DeviceEntry != null)
            {
                boolProfileFound = true;
            }

            return boolProfileFound;
        }

        /// <summary>
        /// Builds an XPath string literal for the given value, quoting it safely.
        /// </summary>
        /// <param name="value">The value to quote.</param>
        /// <returns>XPath string literal.</returns>
        private static string ToXPathLiteral(string value)
        {
            // A null value becomes the empty literal, so the query matches only an empty
            // attribute.
            if (value == null)
            {
                return "''";
            }

            // No single quote means the value can sit inside single quotes unchanged.
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }

            // It holds a single quote but no double quote, so double quotes can wrap it.
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }

            // When the value holds both quote kinds, each single quote closes the current literal
            // and is emitted as a double-quoted piece. For example, a'b"c becomes
            // concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Updates the device status based on the current connection settings.
        /// </summary>
        /// <param name="objDeviceToBeConnected">The device to be connected.</param>
        /// <returns>Device with updated internal connection properties.</returns>
        internal DeviceObject UpdateCurrentDeviceStatus(DeviceObject objDeviceToBeConnected)
        {
            DeviceObject updatedDevice = objDeviceToBeConnected;
            // This must be set before UnAuthenticateDevice, which acts on _AMSEngHelpInstance and
            // not on the passed device.
            _AMSEngHelpInstance = objDeviceToBeConnected.AMSEngHelper;

            // True? Attempting to authenticate again. No need to set data layer properties.
            if (updatedDevice.IsAutoConnect != objDeviceToBeConnected.AMSEngHelper.DeviceInfo.Authenticated)
            {
                if (!objDeviceToBeConnected.IsAutoConnect)
                {
                    try
                    {
                        // An unpairing failure is only logged, and the device then keeps its
                        // previous authenticated and connected flags.
                        UnAuthenticateDevice();

                        updatedDevice.IsAuthenticated = false;
                        updatedDevice.IsConnected = false;
                    }
                    catch (Exception Ex)
                    {
                        ExceptionLogger.AppendToLog(Ex);
                    }
                }
            }

            return updatedDevice;
        }

        /// <summary>
        /// rename files or folders in PC
        /// </summary>
        /// <param name="_strOldFileName"> old name of file or folder</param>
        /// <param name="_strNewFileName"> new name of file or folder</param>
        /// <returns>true/false</returns> 
        public bool File_rename(string _strOldFileName, string _strNewFileName)
        {
            bool boolIsRenamed = false;

            // Both info objects are built from the same path. A file is tried first, then a
            // folder. A missing path returns false.
            FileInfo fileInfo = new FileInfo(_strOldFileName);
            DirectoryInfo folderInfo = new DirectoryInfo(_strOldFileName);
            try
            {
                // Check if the old filename and path exists or not in PC
                if (fileInfo.Exists)
                {
                    //renaming the file
                    fileInfo.MoveTo(_strNewFileName);
                    boolIsRenamed = true;
                }
                else if (folderInfo.Exists)
                {
                    //renaming the folder
                    folderInfo.MoveTo(_strNewFileName);
                    boolIsRenamed = true;
                }
            }
            catch (IOException ex)
            {
                throw ex;
            }
            catch (Exception)
            {
                // Catching unknown exceptions
                boolIsRenamed = false;
            }
            return boolIsRenamed;
        }

        #endregion
    }
}
