using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using TALDENOR.ErrorHandling;

namespace TALDENOR.CommonClasses
{
    /// <summary>
    /// State shared by the screens, and the events through which a screen asks the layout to load,
    /// unload or show another control. Each event is raised by the method of the matching name.
    /// No static field here is of a WPF type: the business layer loads this class without WPF.
    /// </summary>
    public static class CommonClass
    {
        #region Delegates

        // The signatures the screens' handlers declare.
        public delegate void UnloadControlEventHandler(DeviceSettings objDeviceSetting, UserControl sender);
        public delegate void LoadControlEventHandler(DeviceObject objDeviceObject, FONEnumerators.LoadControl objLoadControl);
        public delegate void DeviceObjectEventHandler(DeviceObject objDevice);
        public delegate void LoadUserProfileControlEventHandler();
        public delegate void UnLoadSettingScreenEventHandler(DeviceSettings objectDeviceSettings);
        public delegate void ShowEnumeratorErrorControlEventHandler(FONEnumerators.ErrorState errorState, FONEnumerators.TransferStatus transferStatus, object sender, bool showOkay);
        public delegate void ShowExceptionErrorControlYesNoEventHandler(Exception exception, string message, object sender, bool showYes, bool showNo);
        public delegate void ShowExceptionErrorControlOkEventHandler(Exception exception, string message, object sender, bool showOkay);
        public delegate void ShowConnectDeviceExceptionEventHandler(FONEnumerators.ErrorState errorState, object sender, bool showOkay);
        public delegate void ShowAutoSyncControlEventHandler(object sender);
        public delegate void UnloadAutoSynchControlEventHandler(object sender, bool boolHasTansferCancelled);
        public delegate void PreloaderVisibilityChangeEventHandler(Visibility visibility);
        public delegate void MobilePreloaderVisibilityChangeEventhandler(Visibility visibility);
        public delegate void NotifyDashboardVisualCueUnloadEventHandler(DeviceSettings objDeviceSettings);
        public delegate void NotifyFileTransferCanceledEventHandler();
        public delegate void ErrorMessageOKHandler(object sender);
        public delegate void ErrorMessageYESHandler(object sender, string exceptionHRESULT);
        public delegate void ErrorMessageNOHandler(object sender);
        public delegate void NavigateToLargeViewEventHandler();
        public delegate void ReconnecDashboardDeviceEventHandler();

        #endregion

        #region Events

        public static event UnloadControlEventHandler onUnloadControl;
        public static event LoadControlEventHandler onLoadControlWithDeviceObjectParam;
        public static event DeviceObjectEventHandler OnLoadSearchDevicesControl;
        public static event DeviceObjectEventHandler OnLoadDashboardControl;
        public static event LoadUserProfileControlEventHandler OnLoadUserProfileControl;
        public static event UnLoadSettingScreenEventHandler OnUnLoadSettingScreen;
        public static event ShowEnumeratorErrorControlEventHandler ShowErrorControlWithEnumerator;
        public static event ShowExceptionErrorControlYesNoEventHandler ShowErrorControlWithExceptionYesNo;
        public static event ShowExceptionErrorControlOkEventHandler ShowErrorControlWithExceptionOk;
        public static event ShowConnectDeviceExceptionEventHandler ShowErrorControlWithConnectDeviceException;
        public static event ShowAutoSyncControlEventHandler ShowAutoSyncControl;
        public static event DeviceObjectEventHandler AddAutoSyncDeviceToControl;
        public static event UnloadAutoSynchControlEventHandler onUnloadAutoSynchControl;
        public static event PreloaderVisibilityChangeEventHandler OnPreloaderVisibilityChange;
        public static event MobilePreloaderVisibilityChangeEventhandler OnMobilePreloaderVisibilityChange;
        public static event NotifyDashboardVisualCueUnloadEventHandler onNotifyDashboardVisualCueUnload;
        public static event NotifyFileTransferCanceledEventHandler OnNotifyFileTransferCanceled;
        public static event ErrorMessageOKHandler HandleOkOnError;
        public static event ErrorMessageYESHandler HandleYesOnError;
        public static event ErrorMessageNOHandler HandleNoOnError;

        /// <summary>
        /// Raised by NavigateToLargeView when the auto-sync's not enough space message is closed;
        /// WindowMain listens to it.
        /// </summary>
        public static event NavigateToLargeViewEventHandler OnNavigateToLargeView;

        /// <summary>
        /// Raised by nothing yet; the dashboard listens to it.
        /// </summary>
        public static event ReconnecDashboardDeviceEventHandler OnReconnectDashboardDevice;

        #endregion

        #region Variables

        public static string AppVersion = "1.0.0.0";

        /// <summary>
        /// Service class UUID of OBEX file transfer, as the engine gives the services of a device.
        /// </summary>
        public static string UUIDObexFTP = "{00001106-0000-1000-8000-00805F9B34FB}";

        /// <summary>
        /// Setup file pushed to a mobile lacking OBEX FTP support, in the application's folder.
        /// </summary>
        public static string ObexFTPSetupPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObexFTPSetup.cab");

        /// <summary>
        /// Folder under which each mobile gets its auto-synchronization folder; ends with a separator.
        /// </summary>
        public static string AutoSynchDefaultPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + Path.DirectorySeparatorChar;
        public static string AutoSynchPathOnMachine = AutoSynchDefaultPath;

        /// <summary>
        /// Folder shown on the mobile's side; the separator alone is the mobile's root.
        /// </summary>
        public static string NavigationPathOfMobile = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// Folder shown on the machine's side; empty means the list of drives.
        /// </summary>
        public static string NavigationPathOfMachine = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        public static List<DeviceObject> LstBluetoothDevices = new List<DeviceObject>();
        public static List<DeviceFileObject> LstFilesForThumbnailGeneration = new List<DeviceFileObject>();
        public static FONEnumerators.FolderPermission FolderPermissionForCurrentMobileFolder;

        public static bool HasCancelOnSearchDevicesClicked;
        public static bool HasDisconnectClicked;
        public static bool IsAutomaticSynchronizationInProgress;
        public static bool IsUserProfileControlLoaded;
        public static bool boolFirstCallToGetFiles;

        /// <summary>
        /// Image of a drive on the machine, given to GetImageSource.
        /// </summary>
        public static string DriveIconForMachine = "pack://application:,,,/Images/folderIcon.png";

        /// <summary>
        /// Images made by GetImageSource, one per path (typed object: see the class summary).
        /// </summary>
        private static Dictionary<string, object> _dictImageSources = new Dictionary<string, object>();

        #endregion

        #region Properties

        public static string APIVersion
        {
            get { return typeof(AMSEng.ObexDevice).Assembly.GetName().Version.ToString(); }
        }

        public static BitmapImage FolderIconForMachine
        {
            get { return GetImageSource("pack://application:,,,/Images/folderIcon.png"); }
        }

        public static BitmapImage EmptyFolderIconForMachine
        {
            get { return GetImageSource("pack://application:,,,/Images/folderIcon.png"); }
        }

        /// <summary>
        /// Placeholder of an image whose preview could not be made; the same instance each time.
        /// </summary>
        public static BitmapImage ThumbnailIcon
        {
            get { return GetImageSource("pack://application:,,,/Images/ImagePlaceholder.png"); }
        }

        #endregion

        #region Control loading

        /// <summary>
        /// Asks the layout to load a control. What is asked for is mapped to the control the layout
        /// loads: Homepage and LargeLayout to UserProfileControl, Dashboard to DashboardControl,
        /// MobileSetting to SearchDevicesControl, Cancel to CancelPage, Settings to SettingScreenn and
        /// AutoSynch (the visual cue of the dashboard) to VisualCue.
        /// </summary>
        /// <param name="objDeviceObject">Device the control is loaded for.</param>
        /// <param name="objLoadControl">Control asked for.</param>
        public static void LoadControlObjParam(DeviceObject objDeviceObject, FONEnumerators.LoadControl objLoadControl)
        {
            FONEnumerators.LoadControl objControlToLoad = objLoadControl;
            switch (objLoadControl)
            {
                case FONEnumerators.LoadControl.Homepage:
                case FONEnumerators.LoadControl.LargeLayout:
                    objControlToLoad = FONEnumerators.LoadControl.UserProfileControl;
                    break;
                case FONEnumerators.LoadControl.Dashboard:
                    objControlToLoad = FONEnumerators.LoadControl.DashboardControl;
                    break;
                case FONEnumerators.LoadControl.MobileSetting:
                    objControlToLoad = FONEnumerators.LoadControl.SearchDevicesControl;
                    break;
                case FONEnumerators.LoadControl.Cancel:
                    objControlToLoad = FONEnumerators.LoadControl.CancelPage;
                    break;
                case FONEnumerators.LoadControl.Settings:
                    objControlToLoad = FONEnumerators.LoadControl.SettingScreenn;
                    break;
                case FONEnumerators.LoadControl.AutoSynch:
                    objControlToLoad = FONEnumerators.LoadControl.VisualCue;
                    break;
            }
            if (onLoadControlWithDeviceObjectParam != null)
            {
                onLoadControlWithDeviceObjectParam(objDeviceObject, objControlToLoad);
            }
        }

        /// <summary>
        /// Asks the layout to remove the control.
        /// </summary>
        public static void UnloadControl(DeviceSettings objDeviceSetting, UserControl sender)
        {
            if (onUnloadControl != null)
            {
                onUnloadControl(objDeviceSetting, sender);
            }
        }

        /// <summary>
        /// Asks the layout to load the search of devices for the device.
        /// </summary>
        public static void LoadSearchDevicesControl(DeviceObject objDevice)
        {
            if (OnLoadSearchDevicesControl != null)
            {
                OnLoadSearchDevicesControl(objDevice);
            }
        }

        /// <summary>
        /// Asks the layout to load the dashboard of the device.
        /// </summary>
        public static void LoadDashboardControl(DeviceObject objDevice)
        {
            if (OnLoadDashboardControl != null)
            {
                OnLoadDashboardControl(objDevice);
            }
        }

        /// <summary>
        /// Asks the layout to show the profiles again.
        /// </summary>
        public static void LoadUserProfileControl()
        {
            if (OnLoadUserProfileControl != null)
            {
                OnLoadUserProfileControl();
            }
        }

        /// <summary>
        /// Asks the layout and the dashboard to close the settings screen.
        /// </summary>
        public static void UnloadSettingScreen(DeviceSettings objectDeviceSettings)
        {
            if (OnUnLoadSettingScreen != null)
            {
                OnUnLoadSettingScreen(objectDeviceSettings);
            }
        }

        /// <summary>
        /// Asks the layout to show the auto-synchronization control.
        /// </summary>
        public static void LoadAutoSyncControl(object sender)
        {
            if (ShowAutoSyncControl != null)
            {
                ShowAutoSyncControl(sender);
            }
        }

        /// <summary>
        /// Queues the device for auto-synchronization.
        /// </summary>
        public static void AddDeviceToAutoSyncControl(DeviceObject objDevice)
        {
            if (AddAutoSyncDeviceToControl != null)
            {
                AddAutoSyncDeviceToControl(objDevice);
            }
        }

        /// <summary>
        /// Tells the screens that the auto-synchronization has ended.
        /// </summary>
        public static void UnloadAutoSynch(object sender, bool boolHasTansferCancelled)
        {
            if (onUnloadAutoSynchControl != null)
            {
                onUnloadAutoSynchControl(sender, boolHasTansferCancelled);
            }
        }

        /// <summary>
        /// Shows or hides the preloader of the layout.
        /// </summary>
        public static void ShowPreloader(Visibility visibility)
        {
            if (OnPreloaderVisibilityChange != null)
            {
                OnPreloaderVisibilityChange(visibility);
            }
        }

        /// <summary>
        /// Shows or hides the preloader of the mobile side of the dashboard.
        /// </summary>
        public static void ShowMobilePreloader(Visibility visibility)
        {
            if (OnMobilePreloaderVisibilityChange != null)
            {
                OnMobilePreloaderVisibilityChange(visibility);
            }
        }

        /// <summary>
        /// Tells the dashboard that its visual cue was closed.
        /// </summary>
        public static void NotifyDashboardVisualCueUnload(DeviceSettings objDeviceSettings)
        {
            if (onNotifyDashboardVisualCueUnload != null)
            {
                onNotifyDashboardVisualCueUnload(objDeviceSettings);
            }
        }

        /// <summary>
        /// Tells the dashboard that the user canceled the transfer.
        /// </summary>
        public static void NotifyFileTransferCanceled()
        {
            if (OnNotifyFileTransferCanceled != null)
            {
                OnNotifyFileTransferCanceled();
            }
        }

        #endregion

        #region Error messages

        /// <summary>
        /// Shows the message of the error state (or of the transfer status).
        /// </summary>
        public static void ShowErrorControl(FONEnumerators.ErrorState errorState, FONEnumerators.TransferStatus transferStatus, object sender, bool showOkay)
        {
            if (ShowErrorControlWithEnumerator != null)
            {
                ShowErrorControlWithEnumerator(errorState, transferStatus, sender, showOkay);
            }
        }

        /// <summary>
        /// Shows the message with yes and no buttons.
        /// </summary>
        public static void ShowErrorControl(Exception exception, string message, object sender, bool showYes, bool showNo)
        {
            if (ShowErrorControlWithExceptionYesNo != null)
            {
                ShowErrorControlWithExceptionYesNo(exception, message, sender, showYes, showNo);
            }
        }

        /// <summary>
        /// Shows the message with an OK button.
        /// </summary>
        public static void ShowErrorControl(Exception exception, string message, object sender, bool showOkay)
        {
            if (ShowErrorControlWithExceptionOk != null)
            {
                ShowErrorControlWithExceptionOk(exception, message, sender, showOkay);
            }
        }

        /// <summary>
        /// Shows the message of a failed connection; OK then shows the profiles.
        /// </summary>
        public static void ShowConnectDeviceException(FONEnumerators.ErrorState errorState, object sender, bool showOkay)
        {
            if (ShowErrorControlWithConnectDeviceException != null)
            {
                ShowErrorControlWithConnectDeviceException(errorState, sender, showOkay);
            }
        }

        /// <summary>
        /// Asks the window to go to the large view.
        /// </summary>
        public static void NavigateToLargeView()
        {
            if (OnNavigateToLargeView != null)
            {
                OnNavigateToLargeView();
            }
        }

        /// <summary>
        /// Tells the screens that OK was clicked on the message.
        /// </summary>
        public static void HandleOkForError(object sender)
        {
            if (HandleOkOnError != null)
            {
                HandleOkOnError(sender);
            }
        }

        /// <summary>
        /// Tells the layout that yes was clicked on the message with the given code.
        /// </summary>
        public static void HandleYesForError(object sender, string exceptionHRESULT)
        {
            if (HandleYesOnError != null)
            {
                HandleYesOnError(sender, exceptionHRESULT);
            }
        }

        /// <summary>
        /// Tells the layout that no was clicked on the message.
        /// </summary>
        public static void HandleNoForError(object sender)
        {
            if (HandleNoOnError != null)
            {
                HandleNoOnError(sender);
            }
        }

        /// <summary>
        /// Shows the message matching the error code in the exception's message. A code that
        /// suggests a Windows Mobile device or a lost connection gets a yes/no prompt; an unknown
        /// code is logged and shown as an unknown error.
        /// </summary>
        /// <param name="comException">Exception raised by the API.</param>
        /// <param name="objDeviceObject">Device the screen works with, if any.</param>
        /// <param name="sender">Screen showing the message.</param>
        public static void CommonExceptionHandler(COMException comException, DeviceObject objDeviceObject, object sender)
        {
            string strMessage = comException.Message.ToLowerInvariant();
            if (strMessage.Contains("0x88888888customobexftp") || strMessage.Contains("0x99999999photopath"))
            {
                if (objDeviceObject != null)
                {
                    objDeviceObject.WindowsMobileSuspectFor = strMessage.Contains("0x88888888customobexftp") ? FONEnumerators.WindowsMobileSuspectFor.MobileFTPRegistry : FONEnumerators.WindowsMobileSuspectFor.ThumbnailPath;
                }
                ShowErrorControl(comException, comException.Message, sender, true, true);
            }
            else if (strMessage.Contains("0x80072745") || strMessage.Contains("0x80072746") || strMessage.Contains("0x80070490"))
            {
                ShowErrorControl(comException, comException.Message, sender, true, true);
            }
            else if (strMessage.Contains("0x80072740"))
            {
                ShowConnectDeviceException(FONEnumerators.ErrorState.MobileDriveIssue, sender, true);
            }
            else if (strMessage.Contains("0x80070005"))
            {
                ShowConnectDeviceException(FONEnumerators.ErrorState.DashboardAccessDenied, sender, true);
            }
            else if (strMessage.Contains("0x80070102"))
            {
                ShowConnectDeviceException(FONEnumerators.ErrorState.DashBoardTimeout, sender, true);
            }
            else if (strMessage.Contains("0x8007274c"))
            {
                ShowConnectDeviceException(FONEnumerators.ErrorState.BluetoothServiceDead, sender, true);
            }
            else if (strMessage.Contains("0x800704dc"))
            {
                ShowConnectDeviceException(FONEnumerators.ErrorState.DashboardStopped, sender, true);
            }
            else if (strMessage.Contains("0x80072750"))
            {
                ShowConnectDeviceException(FONEnumerators.ErrorState.CoWaitForMultipleHandles, sender, true);
            }
            else if (strMessage.Contains("0x11112222custompairingdeleted"))
            {
                ShowConnectDeviceException(FONEnumerators.ErrorState.CustomPairingRemoved, sender, true);
            }
            else if (strMessage.Contains("0x22222222customobexunsupported"))
            {
                ShowErrorControl(FONEnumerators.ErrorState.ObexProtocolNotSupported, FONEnumerators.TransferStatus.ExceptionOccured, sender, true);
            }
            else if (strMessage.Contains("0x44444444custombtunavailable"))
            {
                ShowErrorControl(FONEnumerators.ErrorState.BluetoothNA, FONEnumerators.TransferStatus.ExceptionOccured, sender, true);
            }
            else if (strMessage.Contains("0x44444444custombtswitchon"))
            {
                ShowErrorControl(FONEnumerators.ErrorState.BluetoothSwitchOn, FONEnumerators.TransferStatus.ExceptionOccured, sender, true);
            }
            else
            {
                ExceptionLogger.AppendToLog(comException);
                ShowErrorControl(FONEnumerators.ErrorState.UnknownError, FONEnumerators.TransferStatus.ExceptionOccured, sender, true);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Determines whether the item of the device is an image file.
        /// </summary>
        public static bool IsImageFile(AMSEng.ObexFileItem obexFileItem)
        {
            return IsImageFileName(obexFileItem.Name);
        }

        /// <summary>
        /// Determines whether the file name (or path) ends with the extension of an image the application shows.
        /// </summary>
        public static bool IsImageFileName(string strFileName)
        {
            string strExtension = Path.GetExtension(strFileName).ToLowerInvariant();
            return strExtension == ".jpg" || strExtension == ".jpeg" || strExtension == ".png" || strExtension == ".bmp" || strExtension == ".gif";
        }

        /// <summary>
        /// Returns the size in kilobytes, rounded up.
        /// </summary>
        public static string GetImageSizeInKb(uint size)
        {
            return Math.Ceiling(size / 1024.0).ToString();
        }

        /// <summary>
        /// Returns the image of the path, made once per path: the same path gives the same instance.
        /// The image is read at once (so the file is not held open) and frozen (so any thread may
        /// use it); a file that cannot be read throws and is not kept.
        /// </summary>
        /// <param name="strImagePath">Path or pack URI of the image.</param>
        public static BitmapImage GetImageSource(string strImagePath)
        {
            lock (_dictImageSources)
            {
                object objImage;
                if (!_dictImageSources.TryGetValue(strImagePath, out objImage))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.UriSource = new Uri(strImagePath, UriKind.RelativeOrAbsolute);
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                    objImage = bitmapImage;
                    _dictImageSources.Add(strImagePath, objImage);
                }
                return (BitmapImage)objImage;
            }
        }

        /// <summary>
        /// Puts both sides back to their first folder: the mobile's root and My Pictures.
        /// </summary>
        public static void ResetNavigationPath()
        {
            NavigationPathOfMobile = Path.DirectorySeparatorChar.ToString();
            NavigationPathOfMachine = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        /// <summary>
        /// Clears what was kept for the mobile being disconnected.
        /// </summary>
        public static void ResetVariables()
        {
            LstFilesForThumbnailGeneration.Clear();
            AutoSynchPathOnMachine = AutoSynchDefaultPath;
        }

        #endregion
    }
}
