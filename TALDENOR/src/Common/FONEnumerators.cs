namespace TALDENOR.Common
{
    /// <summary>
    /// Enumerators shared by the business, data and UI layers.
    /// </summary>
    public class FONEnumerators
    {
        #region Enumerators

        /// <summary>
        /// Error met while connecting to or transferring with a device, or while working on the machine's files.
        /// </summary>
        public enum ErrorState
        {
            None,
            Unknown,
            UnknownError,
            Error,
            AccessDenied,
            AuthenticationFailed,
            BluetoothConnectionLost,
            BluetoothDeviceInitializationFailure,
            BluetoothNA,
            BluetoothNotActive,
            BluetoothPinCodeError,
            BluetoothServiceDead,
            BluetoothSwitchOn,
            CannotDelete,
            CannotOperateDeviceErr,
            CannotRename,
            CoWaitForMultipleHandles,
            ConectionInProcess,
            ConnectionFailure,
            ConnectionNotEstablished,
            CustomPairingRemoved,
            DashBoardTimeout,
            DashboardAccessDenied,
            DashboardStopped,
            DestinationInvalid,
            DestinationOutofMemory,
            DeviceNotFound,
            DeviceNotSupported,
            DeviceOutsideVicinity,
            DeviceUnavailable,
            Device_Connected,
            FileExists,
            FileFormatNotSupported,
            FileInUse,
            FileOpen,
            FileOpenDenied,
            FileRenameError,
            InvalidConnectProfile,
            InvalidFile,
            InvalidPath,
            MobileDriveIssue,
            NoDeviceFound,
            NoMatchingMappingFound,
            NotFound,
            OBEXConnectionSetupFailure,
            ObexProtocolNotSupported,
            PairingFailed,
            Rejected,
            RestartBluetooth,
            ServicesDiscoveryApiFailed,
            StatusDeviceAlreadyPaired,
            TimeOut,
            Timeout_Exception,
            TransferRejected
        }

        /// <summary>
        /// State of a file transfer.
        /// </summary>
        public enum TransferStatus
        {
            None,
            InProgress,
            Notify,
            Successful,
            Cancel,
            Cancelled,
            UserCancelled,
            Stop,
            Error,
            Failed,
            Failure,
            ExceptionOccured,
            MobileDisconnected,
            NoTransfer
        }

        /// <summary>
        /// Destination of a file transfer.
        /// </summary>
        public enum TransferredTo
        {
            Machine,
            Mobile
        }

        /// <summary>
        /// Screen that receives the transfer notifications.
        /// </summary>
        public enum ProgressNotifier
        {
            Dashboard,
            AutoSync
        }

        /// <summary>
        /// Change in the list of devices found by the search.
        /// </summary>
        public enum SearchOperation
        {
            None,
            DeviceArrival,
            DeviceRemoval
        }

        /// <summary>
        /// Kind of an item shown in the file lists.
        /// </summary>
        public enum FileType
        {
            Image,
            Folder,
            Drive
        }

        /// <summary>
        /// Icon of an item shown in the file lists.
        /// </summary>
        public enum FolderIcon
        {
            Images,
            Filled,
            Empty
        }

        /// <summary>
        /// Permission of a folder on the device.
        /// </summary>
        public enum FolderPermission
        {
            ReadOnly,
            ReadWrite,
            FullControl,
            Unknown
        }

        /// <summary>
        /// Control asked for (Homepage ... LargeLayout) and the control LargeLayout loads for it
        /// (UserProfileControl ... VisualCue); CommonClass.LoadControlObjParam maps the one to the other.
        /// </summary>
        public enum LoadControl
        {
            Homepage,
            Dashboard,
            MobileSetting,
            Cancel,
            Settings,
            AutoSynch,
            LargeLayout,
            UserProfileControl,
            DashboardControl,
            SearchDevicesControl,
            CancelPage,
            SettingScreenn,
            VisualCue
        }

        /// <summary>
        /// What a Windows Mobile device is suspected to lack.
        /// </summary>
        public enum WindowsMobileSuspectFor
        {
            MobileFTPRegistry,
            ThumbnailPath
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Converts the type of an item on the device to the application's file type: a folder stays a folder, any other item is an image.
        /// </summary>
        /// <param name="obexFileItemType">Type of the item given by the API.</param>
        /// <returns>FileType of the item.</returns>
        public static FileType ConvertToFileType(AMSEng.OBEXFILEITEMTYPE obexFileItemType)
        {
            if (obexFileItemType == AMSEng.OBEXFILEITEMTYPE.OBEXFILE_FOLDER)
            {
                return FileType.Folder;
            }
            return FileType.Image;
        }

        #endregion
    }
}
