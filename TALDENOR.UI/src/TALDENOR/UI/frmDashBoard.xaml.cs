/*
 * Runs the dashboard user control that shows pictures and folders on the PC beside those on a
 * connected phone, and moves single files between the two by drag and drop. On load it either
 * shows a first-time setup (device name, connect and transfer options, saved as a profile) or, for
 * a device that has a saved profile, builds both views. The machine list is read from the folder
 * in CommonClass.NavigationPathOfMachine. The phone list is filled when DeviceClass raises its
 * hide-preloader event after GetDeviceFiles. A FileSystemWatcher on the auto-sync folder keeps the
 * machine list current, posting each change to the UI thread, while a set of boolean fields
 * carries drag state from mouse-down through mouse-move and drop until ReleaseTargetRendering
 * clears it. Transfer progress and results come back through DeviceClass events, and the
 * navigation paths are static fields of CommonClass that the settings and auto-sync screens also
 * read and write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TALDENOR.BusinessLayer;
using TALDENOR.BusinessObjects;
using TALDENOR.CommonClasses;
using TALDENOR.Common;
using TALDENOR.ErrorHandling;
using TALDENOR.UI.Controls;
using hp.BRANEREX.UI.Controls;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using System.Runtime.ExceptionServices;
using ErrorState = TALDENOR.Common.FONEnumerators.ErrorState;
using TransferStatus = TALDENOR.Common.FONEnumerators.TransferStatus;


namespace TALDENOR.UI
{
    /// <summary>
    /// Control for user dashboard
    /// </summary>
    public partial class DashBoard : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// watcher for machine folder
        /// </summary>
        FileSystemWatcher _watcherMachineFolder;
        /// <summary>
        /// Names of the entries listed in the current phone folder, plus files sent into it during
        /// this view; GetFileNameForDevice checks this list to pick a name not yet used. It is
        /// cleared whenever a new phone listing arrives.
        /// </summary>
        List<string> _lstDeviceFileNames = new List<string>();

        #region Variables

        /// <summary>
        /// Device object for this dashboard
        /// </summary>
        DeviceObject _deviceObjectInstanceOnDashboard;

        /// <summary>
        /// Instance of device class
        /// </summary>
        DeviceClass DeviceClassInstance;

        /// <summary>
        /// Instance of UserClass
        /// </summary>
        UserClass UserClassInstance;
        /// <summary>
        /// List that received the last left press on the machine side; it is hit-tested for the
        /// item under the mouse and passed to DoDragDrop as the drag source.
        /// </summary>
        DirectManipulationListSelector _lbxParentMachineImagesSelection;
        /// <summary>
        /// List that received the last left press on the phone side; used as hit-test target and
        /// drag source in the same way as the machine list.
        /// </summary>
        DirectManipulationListSelector _lbxParentDeviceImagesThumbSelection;

        /// <summary>
        /// Set when either list's mouse-move handler starts a drag; while it is set no second
        /// DoDragDrop starts. A drop on the opposite list, ReleaseTargetRendering, a cancel
        /// notification or ResetDashboardFields clear it.
        /// </summary>
        bool _boolIsDraggring = false;
        /// <summary>
        /// True from a left press on the machine list until its button-up or the end of a drop; a
        /// drop on the phone list only sends a file while this is set, which is how it knows the
        /// drag began on the machine side.
        /// </summary>
        bool _boolIsMouseDownOnMachineImages = false;
        /// <summary>
        /// True from a press on an image in the phone list until its button-up or the end of a
        /// drop; a drop on the machine list only copies a file while this is set.
        /// </summary>
        bool _boolIsMouseDownOnThumbnailsFolders = false;
        /// <summary>
        /// Marks that a drag ended over the phone list; HandleImageDropOutsideList ignores the drop
        /// while this is set, and ReleaseTargetRendering clears it together with the drag flag.
        /// </summary>
        bool _boolWasDroppedOnThumbnailsFolder = false;
        /// <summary>
        /// Marks that a drag ended over the machine list; read and cleared the same way as the
        /// phone-list drop flag.
        /// </summary>
        bool _boolWasDroppedOnMachineImages = false;
        /// <summary>
        /// Set when a drag ends outside both lists; ReleaseTargetRendering then clears both
        /// mouse-down flags and the drag flag.
        /// </summary>
        bool _boolWasDroppedOnDashboard = false;
        /// <summary>
        /// Set while a phone-to-machine copy is running. Further drops on the machine list are
        /// refused with a message, and the watcher's Created handler adds no items during that
        /// time. The progress handler clears it when a transfer ends.
        /// </summary>
        bool _boolIsDragDropTransferAlreadyInProgress = false;

        /// <summary>
        /// True while a machine item shows its rename text box; a mouse-down elsewhere on the
        /// dashboard, or Return in the box, goes through FileRename to commit or drop the edit.
        /// </summary>
        bool _boolIsInEditMode = false;
        /// <summary>
        /// Set by any text change in the rename box; FileRename only renames when it is set, and
        /// GetMachineImages uses it with _strNewFileName to mark the renamed entry.
        /// </summary>
        bool _boolIsFileRenamed = false;
        /// <summary>
        /// True when the item being renamed is a folder, whose typed text is the whole new name;
        /// for a file the old extension, kept in the text box Tag, is appended.
        /// </summary>
        bool _boolIsFileOrFolder = false;

        /// <summary>
        /// Full target path rebuilt from the rename box on every text change.
        /// </summary>
        string _strNewFileName = string.Empty;
        /// <summary>
        /// Full path of the item being renamed: folder path plus name for a folder, the thumbnail's
        /// source file for an image.
        /// </summary>
        string _strOldFileName = string.Empty;
        /// <summary>
        /// Name label and rename box of the item last put into edit mode; both come from the item's
        /// template and stay assigned after the edit, so the watcher's Changed handler can switch
        /// them back.
        /// </summary>
        TextBlock _tblImageName;
        TextBox txtFileRename;

        /// <summary>
        /// Press point relative to grdDashboard; IsDragGesture measures the mouse movement from
        /// here.
        /// </summary>
        private Point _ptMouseOffsetWRTMainContainerOnMouseDown;
        /// <summary>
        /// Press point relative to the dragged element; PreviewDragOver subtracts it so the adorner
        /// keeps the same grip under the cursor.
        /// </summary>
        private Point _ptMouseOffsetWRTElementBeingDragged;

        // File dropped on machine folder
        string _strfileDroppedOnMachineFolder = string.Empty;
        // File dropped on device folder
        string _strfileDroppedOnDeviceFolder = string.Empty;
        // File destination dropped on machine folder
        string _strfileDestinationDroppedOnMachineFolder = string.Empty;
        // File name dropped on device folder
        string _strfileNameDroppedOnDeviceFolder = string.Empty;

        // Holds the navigation path of the machine before clicking on settings tab
        string _strOldNavigationPathOfMachine = string.Empty;
        // Holds the navigation path of the mobile device before clicking on settings tab
        string _strOldNavigationPathOfMobile = string.Empty;

        /// <summary>
        /// Per-device folder under My Pictures, named after the custom device name; the watcher's
        /// Deleted handler recreates it when that exact path is deleted.
        /// </summary>
        string _mobileFolderOnMachine = string.Empty;

        /// <summary>
        /// Progress bar found by name on load; reset before each dropped transfer and finished on
        /// completion, error, cancel, stop or IO failure.
        /// </summary>
        ProgressBarControlDashboard _ucProgressBar;

        //Adorner Object to handle drag drop of images from thumbnail to the library
        AdornerDragDrop AdornerDragDropInstance;

        /// <summary>
        /// Container element under the mouse at press time; the adorner is built from it and its
        /// RenderSize bounds the visibility test during drag over.
        /// </summary>
        UIElement _uiEleToBeDragged;

        /// <summary>
        /// Item under the mouse at press time and the data object handed to DoDragDrop; while it is
        /// null no drag can start. GetSelectedItemFromPoint sets it as well.
        /// </summary>
        object _objUIElementUnderMouseOnDragStart;

        /// <summary>
        /// Folder browser for choosing the auto-sync folder; built on the first Browse click, then
        /// only shown again and refreshed.
        /// </summary>
        MobileFolderBrowserControl MobileBrowserControlInstance;

        /// <summary>
        /// Storyboards looked up on load; every use checks them for null first.
        /// </summary>
        Storyboard _sbTransferConfirmation;
        Storyboard _sbAlertMessageConfirmation;
        Storyboard _sbFadeIn;
        
        /// <summary>
        /// Set by the cancel notification; the next progress event clears it and returns false
        /// through continueNotification.
        /// </summary>
        bool _boolHasTransferCancelledByTheUser;

        // Images for whose thumb nails could not be generated. Lie lock file exception
        List<string> _lstImagesWoithoutPreviewOnAutoSynch = new List<string>();

        // Item to be enlarged
        MultiValueListboxItem _mvlbxItemPhotoToBeEnlarged = new MultiValueListboxItem();

        /// <summary>
        /// Item under the last mouse-down on the machine list; F2 rename and double-click read it
        /// and act only while it is still selected.
        /// </summary>
        MultiValueListboxItem _mvlbxItemTemp = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for Dashboard usercontrol
        /// </summary>
        /// <param name="objDevice">Device object for which dashboard to be loaded</param>
        public DashBoard(DeviceObject objDevice)
        {
            // InitializeComponent builds the named controls that the Loaded handler wires up.
            InitializeComponent();
            // All later changes to name, profile and sync flags go to the object returned by
            // Clone, not to objDevice itself.
            _deviceObjectInstanceOnDashboard = objDevice.Clone() as DeviceObject;	// Set device object for this dashboard user control

            // All handler wiring waits for Loaded, when the named elements are ready; Unloaded is
            // hooked there as well.
            this.Loaded += new RoutedEventHandler(DashBoard_Loaded);
            // Enter presses Go Next on the first-time naming screen.
            btnGoNext.IsDefault = true;
        }

        public DashBoard()
        {
            // This constructor sets no device object and does not call InitializeComponent; it
            // only hooks Loaded and Unloaded.
            this.Loaded += new RoutedEventHandler(DashBoard_Loaded);
            this.Unloaded += new RoutedEventHandler(DashBoard_Unloaded);
        }

        #endregion

        #region EventHandling


        /// <summary>
        /// Event handler for loaded event of delevice.,Sets UI acording to the distance
        /// , calls function to get Images, initializes thumb nail past device
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        private void DashBoard_Loaded(object sender, RoutedEventArgs e)
        {
            // Resets static session flags: no disconnect pending, and the next phone listing
            // counts as the first one, which shows the alert and may start auto-sync.
            TALDENOR.CommonClasses.CommonClass.HasDisconnectClicked = false;
            TALDENOR.CommonClasses.CommonClass.boolFirstCallToGetFiles = true;
            // Hooked on every load; UnloadControl removes it again.
            this.Unloaded += new RoutedEventHandler(DashBoard_Unloaded);
            grdDashboard.PreviewMouseDown += new MouseButtonEventHandler(grdDashboard_PreviewMouseDown);

            // Get device class instance
            DeviceClassInstance = DeviceClass.Instance;
            // A new UserClass per load; it checks profile names, saves profiles, renames machine
            // files and restores the device folder.
            UserClassInstance = new UserClass();

            btnLogOutConnected.Click += new RoutedEventHandler(btnLogOutConnected_Click);
            btnCanel.Click += new RoutedEventHandler(btnCanel_Click);
            btnLogoutDashboard.Click += new RoutedEventHandler(btnLogoutDashboard_Click);
            lbxDeviceImagesThumb.PreviewMouseWheel += new MouseWheelEventHandler(lbxDeviceImagesThumb_PreviewMouseWheel);
            lbxMachineImages.PreviewMouseWheel += new MouseWheelEventHandler(lbxMachineImages_PreviewMouseWheel);

            // Event handler for settings click
            rdbSettings.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(rdbSettings_PreviewMouseLeftButtonUp);
            
            // Phone Back stays off at the root; the hide-preloader handler turns it on once a
            // folder below the root is listed.
            btnBack.IsEnabled = false;

            btnOptions.Visibility = Visibility.Collapsed;
            btnOptions.Click += new RoutedEventHandler(btnOptions_Click);

            // The settings screen reports back through this static event; the handler restores the
            // phone path and applies changed settings.
            TALDENOR.CommonClasses.CommonClass.OnUnLoadSettingScreen += new TALDENOR.CommonClasses.CommonClass.UnLoadSettingScreenEventHandler(CommonClass_OnUnLoadSettingScreen);

            txtPhoneName.KeyDown += new KeyEventHandler(txtPhoneName_KeyDown);
            txtPhoneName.TextChanged += new TextChangedEventHandler(txtPhoneName_TextChanged);
            btnConnectAnotherPhone.Visibility = Visibility.Collapsed;

            // Both storyboards come from this control's resources and may be null; later uses test
            // for that.
            _sbTransferConfirmation = this.FindResource("FadeInImageTransferMessage") as Storyboard;
            _sbAlertMessageConfirmation = this.FindResource("FadeInAlertMessageTransferMessage") as Storyboard;
            btnGoNext.Click += new RoutedEventHandler(btnGoNext_Click);

            // Paths whose preview failed while auto-sync wrote them; ReloadPreviewForImages
            // retries them and the auto-sync button clears the list.
            _lstImagesWoithoutPreviewOnAutoSynch = new List<string>();

            // The phone listing arrives asynchronously through the hide-preloader event, which
            // fills the phone list and hides the preloader; the preloader event only toggles the
            // spinner.
            TALDENOR.CommonClasses.CommonClass.OnMobilePreloaderVisibilityChange += new TALDENOR.CommonClasses.CommonClass.MobilePreloaderVisibilityChangeEventhandler(CommonClass_OnMobilePreloaderVisibilityChange);
            DeviceClassInstance.NotifyDashboardHidePreloader += new DeviceClass.NotifyDashboardHidePreloaderEventHandler(DeviceClassInstance_NotifyDashboardHidePreloader);

            try
            {
                // BoolMobileProfileExist must run first: it finds the stored profile by address,
                // copies its values onto the device object, sets IsProfiledDevice and moves the
                // device to the front of CommonClass.LstBluetoothDevices. Only a device with a
                // stored profile goes straight to the dashboard.
                if (BoolMobileProfileExist() && _deviceObjectInstanceOnDashboard.IsProfiledDevice)
                {
                    InitializeDashboard();                                  // Initialize the dashboard
                }
                else
                {
                    // Without a profile the naming grid is animated in and the setup-only handlers
                    // are hooked.
                    Storyboard _sbOnLoadingGrid = this.FindResource("OnLoadingGrid") as Storyboard;
                    if (_sbOnLoadingGrid != null)
                        _sbOnLoadingGrid.Begin(grdConnected, true);

                    rdbAutomaticTransfer.Click += new RoutedEventHandler(rdbAutomaticTransfer_Click);
                    rdbManualTransfer.Click += new RoutedEventHandler(rdbManualTransfer_Click);
                    btnBrowse.Click += new RoutedEventHandler(btnBrowse_Click);
                    MobileFolderBrowserControl.OnHideMobileFolderBrowser += new MobileFolderBrowserControl.HideMobileFolderBrowserEventHandler(MobileFolderBrowserControl_OnHideMobileFolderBrowser);
                    btnGoNextToDashboard.Click += new RoutedEventHandler(btnGoNextToDashboard_Click);

                    // The default profile name keeps only ASCII letters and digits of the device
                    // name, so "My Phone-2" becomes "MyPhone2"; when nothing is left, the device
                    // address is used instead.
                    string _strName = Regex.Replace(_deviceObjectInstanceOnDashboard.Name, "[^A-Za-z0-9]", "");
                    if (_strName.Length > 0)
                        txtPhoneName.Text = _strName;
                    else
                        txtPhoneName.Text = _deviceObjectInstanceOnDashboard.Address.ToString();

                    // Defaults for a new profile: manual transfer and connect every time.
                    rdbManualTransfer.IsChecked = true;
                    rdbConnectEveryTime.IsChecked = true;

                    // Choosing a sync folder only makes sense for automatic transfer, so both
                    // controls start disabled.
                    txtBrowse.IsEnabled = false;
                    btnBrowse.IsEnabled = false;
                    // Focus and full selection let the user overwrite the suggested name at once.
                    txtPhoneName.Focus();
                    txtPhoneName.SelectAll();
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }

            // Add event handlers
            lbxDeviceImagesThumb.PreviewMouseMove += new MouseEventHandler(lbxDeviceImagesThumb_PreviewMouseMove);
            // Drag-and-drop, rename and navigation handlers are hooked for both setup and
            // dashboard modes, since setup can go on to the dashboard without a reload.
            lbxMachineImages.PreviewMouseMove += new MouseEventHandler(lbxMachineImages_PreviewMouseMove);
            lbxDeviceImagesThumb.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(lbxDeviceImagesThumb_PreviewMouseLeftButtonDown);
            lbxDeviceImagesThumb.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(lbxDeviceImagesThumb_PreviewMouseLeftButtonUp);
            lbxDeviceImagesThumb.MouseDoubleClick += new MouseButtonEventHandler(lbxDeviceImagesThumb_MouseDoubleClick);
            lbxMachineImages.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(lbxMachineImages_PreviewMouseLeftButtonDown);
            lbxMachineImages.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(lbxMachineImages_PreviewMouseLeftButtonUp);
            lbxMachineImages.MouseDoubleClick += new MouseButtonEventHandler(lbxMachineImages_MouseDoubleClick);
            btnMachineBack.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(btnMachineBack_PreviewMouseLeftButtonUp);
            lbxDeviceImagesThumb.Drop += new DragEventHandler(lbxDeviceImagesThumb_Drop);
            lbxMachineImages.Drop += new DragEventHandler(lbxMachineImages_Drop);
            grdDashboard.Drop += new DragEventHandler(grdDashboard_Drop);
            grdFONContainer.Drop += new DragEventHandler(grdFONContainer_Drop);
            grdDashboardOuter.Drop += new DragEventHandler(grdDashboardOuter_Drop);
            brdMachinePath.Drop += new DragEventHandler(brdMachinePath_Drop);
            spnlPhoneName.Drop += new DragEventHandler(spnlPhoneName_Drop);
            rectFadder.MouseLeftButtonUp += new MouseButtonEventHandler(rectFadder_MouseLeftButtonUp);
            grdDashboard.PreviewDragOver += new DragEventHandler(grdDashboard_PreviewDragOver);

            // Looked up by name rather than used as a field, so a wrong name leaves this null.
            _ucProgressBar = this.FindName("pbarConDeviceFolder") as ProgressBarControlDashboard;
            //subscribe to the event of DeviceClass
            DeviceClassInstance.UpdateDashBoardProgressBar += new DeviceClass.UpdateDashBoardProgressBarEventHandler(DeviceClassInstance_UpdateDashBoardProgressBar);
            // Progress, visibility, arrival and enable notifications come from the DeviceClass
            // singleton and are removed again in UnloadControl.
            DeviceClassInstance.ChangeDashBoardProgressBarVisibility += new DeviceClass.ChangeDashBoardProgressBarVisibilityEventHandler(DeviceClassInstance_ChangeDashBoardProgressBarVisibility);
            DeviceClassInstance.NotifyDashboardOfDeviceArrivalRemoval += new DeviceClass.NotifyDashboardOfDeviceArrivalRemovalEventHandler(DeviceClassInstance_NotifyDashboardOfDeviceArrivalRemoval);
            DeviceClassInstance.EnableDashboard += new DeviceClass.EnableDashboardEventHandler(DeviceClassInstance_EnableDashboard);
            btnBack.Click += new RoutedEventHandler(btnBack_Click);
            // Static CommonClass events outlive this control; UnloadControl unhooks each of them
            // so an unloaded dashboard gets no more calls.
            TALDENOR.CommonClasses.CommonClass.OnReconnectDashboardDevice += new CommonClass.ReconnecDashboardDeviceEventHandler(CommonClass_OnReconnectDashboardDevice);
            TALDENOR.CommonClasses.CommonClass.OnNotifyFileTransferCanceled += new CommonClass.NotifyFileTransferCanceledEventHandler(CommonClass_OnNotifyFileTransferCanceled);
            TALDENOR.CommonClasses.CommonClass.onUnloadAutoSynchControl += new CommonClass.UnloadAutoSynchControlEventHandler(CommonClass_onUnloadAutoSynchControl);
            TALDENOR.CommonClasses.CommonClass.onNotifyDashboardVisualCueUnload += new CommonClass.NotifyDashboardVisualCueUnloadEventHandler(CommonClass_onNotifyDashboardVisualCueUnload);
            btnAutoSynch.Click +=new RoutedEventHandler(btnAutoSynch_Click);
            // Key-up on the machine list starts the F2 rename.
            lbxMachineImages.PreviewKeyUp += new KeyEventHandler(lbxMachineImages_PreviewKeyUp);
            // Raised when a transfer can't finish; the handler resets the bar and re-enables the
            // dashboard.
            DeviceClassInstance.NotifyDashboardTransferInProgress += new DeviceClass.NotifyDashboardTransferInProgressEventHandler(DeviceClassInstance_NotifyDashboardTransferInProgress);
        }

        /// <summary>
        /// Event handler for unloaded event of control. Unhook all the handlers attached
        /// to controls
        /// </summary>
        /// <param name="sender">Instance of the object which raised this event</param>
        /// <param name="e">Event arguments.</param>
        private void DashBoard_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UnloadControl();
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }
        #endregion

        #region File Systsem Watcher Event Handlers

        void _watcherMachineFolder_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                // FileSystemWatcher raises events on thread-pool threads, so the list change is
                // posted to the UI thread.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                {
                    // Only the last path component is compared, because the watcher includes
                    // subfolders and e.Name can be a relative path such as "Trip\a.jpg".
                    string _strName = System.IO.Path.GetFileName(e.Name);
                    string _strOldName = System.IO.Path.GetFileName(e.OldName);
                    foreach (MultiValueListboxItem _lbxItem in lbxMachineImages.Items)
                    {
                        // Matching ignores case and stops at the first item with the old name.
                        if (_lbxItem.Content.ToString().ToLowerInvariant().Equals(_strOldName.ToLowerInvariant()))
                        {
                            _lbxItem.Content = _strName;
                            // Refresh redraws the list so the changed Content is shown.
                            lbxMachineImages.Items.Refresh();
                            break;
                        }
                    }
                });
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        void _watcherMachineFolder_Changed(object sender, FileSystemEventArgs e)
        {
            // Any change under the watched tree ends a visible rename box by showing the label
            // again; _boolIsInEditMode keeps its value.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                if (txtFileRename != null && _tblImageName != null)
                {
                    txtFileRename.Visibility = Visibility.Collapsed;
                    _tblImageName.Visibility = Visibility.Visible;
                }
            });
        }

        void _watcherMachineFolder_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Adds an entry created directly in the folder on screen to the top of the machine
                // list; entries created elsewhere under the watched tree are ignored.
                string _strFileName = System.IO.Path.GetFileName(e.Name);
                string _strFilePath = e.FullPath;

                DirectoryInfo _diNavigationPath = new DirectoryInfo(CommonClass.NavigationPathOfMachine);

                DirectoryInfo _dirInfoNewFolder = null;

                // Return parent directory of selected file item.
                DirectoryInfo _diParentDirectory = Directory.GetParent(e.FullPath);
                // A subfolder of the shown folder whose name equals the created name marks this as
                // a folder; this comparison is case-sensitive.
                DirectoryInfo[] _diDirectoryFileParent = _diNavigationPath.GetDirectories();
                foreach (DirectoryInfo _dirInfoTemp in _diDirectoryFileParent)
                {
                    if (_dirInfoTemp.Name.Equals(_strFileName))
                    {
                        _dirInfoNewFolder = _dirInfoTemp;
                        break;
                    }
                }
                // Only entries whose parent is the shown folder count, compared ignoring case, and
                // only while that parent still exists.
                if (_diParentDirectory.Exists && _diParentDirectory.FullName.ToLowerInvariant().Equals(_diNavigationPath.FullName.ToLowerInvariant()))
                {
                    // An image name that is also a folder takes the folder branch, because
                    // _dirInfoNewFolder is set.
                    if (CommonClass.IsImageFileName(_strFileName) && _dirInfoNewFolder == null)
                    {
                        // Skipped while a drag-drop copy from the phone runs and for the file that
                        // copy writes, since the progress handler inserts that item itself on
                        // completion.
                        if (!_boolIsDragDropTransferAlreadyInProgress && !_strFileName.Equals(Path.GetFileName(_strfileDestinationDroppedOnMachineFolder)))
                        {
                            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                            {

                                // The thumbnail is read the moment the file appears; when that
                                // fails, the placeholder icon is used and the path is kept for
                                // ReloadPreviewForImages.
                                MultiValueListboxItem _mvlbxItem = new MultiValueListboxItem();
                                try
                                {
                                    _mvlbxItem.Tag = CommonClass.GetImageSource(_strFilePath);
                                }
                                catch (Exception)
                                {
                                    // If thumbnail image could not be created than image was locked on machine
                                    // So add its path in the list. So those images are reloaded when auto synch
                                    // close. and new images are reload in library.
                                    _lstImagesWoithoutPreviewOnAutoSynch.Add(_strFilePath);
                                    _mvlbxItem.Tag = CommonClass.ThumbnailIcon;
                                }

                                _mvlbxItem.Content = System.IO.Path.GetFileName(_strFileName);
                                _mvlbxItem.FileType = FONEnumerators.FileType.Image;
                                _mvlbxItem.FolderIcon = FONEnumerators.FolderIcon.Images;
                                // Clearing the selection, inserting at 0 and selecting 0 moves the
                                // selection to the new item.
                                lbxMachineImages.SelectedIndex = -1;
                                lbxMachineImages.Items.Insert(0, _mvlbxItem);
                                lbxMachineImages.SelectedIndex = 0;
                                if (spnlNoImagesTextMessageOnMachine.Visibility == Visibility.Visible)
                                    spnlNoImagesTextMessageOnMachine.Visibility = System.Windows.Visibility.Collapsed;
                            });
                        }
                    }
                    else if (_dirInfoNewFolder != null)
                    {
                        // A new folder is added at the top; its icon is filled when it has any
                        // entry at all, file or folder.
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                        {
                            MultiValueListboxItem _mvlbxItem = new MultiValueListboxItem();
                            _mvlbxItem.Content = System.IO.Path.GetFileName(_strFileName);
                            _mvlbxItem.FileType = FONEnumerators.FileType.Folder;
                            // Unlike GetMachineImages, any file counts here, not only image files.
                            if (_dirInfoNewFolder.GetDirectories().Length > 0 || _dirInfoNewFolder.GetFiles().Length > 0)
                            {
                                _mvlbxItem.Tag = CommonClass.FolderIconForMachine;
                                _mvlbxItem.FolderIcon = FONEnumerators.FolderIcon.Filled;
                            }
                            else
                            {
                                _mvlbxItem.Tag = CommonClass.EmptyFolderIconForMachine;
                                _mvlbxItem.FolderIcon = FONEnumerators.FolderIcon.Empty;
                            }
                            lbxMachineImages.SelectedIndex = -1;
                            lbxMachineImages.Items.Insert(0, _mvlbxItem);
                            lbxMachineImages.SelectedIndex = 0;
                            if (spnlNoImagesTextMessageOnMachine.Visibility == Visibility.Visible)
                                spnlNoImagesTextMessageOnMachine.Visibility = System.Windows.Visibility.Collapsed;
                        });
                    }
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        void _watcherMachineFolder_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                string _strFileName = System.IO.Path.GetFileName(e.Name);
                string _strFilePath = e.FullPath;

                DirectoryInfo _diNavigationPath = new DirectoryInfo(CommonClass.NavigationPathOfMachine);
                DirectoryInfo _diDirectoryFileParent = Directory.GetParent(e.FullPath);
                    
                // When the per-device folder itself is deleted it is recreated on the UI thread;
                // the checks below still run for the same event.
                if (e.FullPath.Equals(_mobileFolderOnMachine))
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        //When the mobile folder is deleted from the machine, it is restored again
                        UserClassInstance.RestoreMobileFolderOnMchine(_mobileFolderOnMachine);
                    });
                }

                // If the deleted entry's parent still exists and is the folder on screen, the
                // whole list is reloaded.
                if (_diDirectoryFileParent.Exists)
                {
                    //If machine folder is deleted, than match its parent with current folder path
                    //And navigate to the parent folder.
                    if (_diDirectoryFileParent.FullName.ToLowerInvariant().Equals(_diNavigationPath.FullName.ToLowerInvariant()))
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                        {
                            // The parent equals the shown folder, so this keeps the same path,
                            // with the parent's spelling of it.
                            CommonClass.NavigationPathOfMachine = _diDirectoryFileParent.FullName;
                            GetMachineImages();
                        });
                    }
                }
                else
                {
                    // When the parent folder is gone as well, the item with the deleted name is
                    // removed; this match is case-sensitive, and an emptied list shows the
                    // no-images message.
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        string _strName = System.IO.Path.GetFileName(e.Name);
                        foreach (MultiValueListboxItem _lbxItem in lbxMachineImages.Items)
                        {
                            if (_lbxItem.Content.Equals(_strName))
                            {
                                lbxMachineImages.Items.Remove(_lbxItem);
                                if (lbxMachineImages.Items.Count == 0)
                                {
                                    spnlNoImagesTextMessageOnMachine.Visibility = Visibility.Visible;
                                }
                                break;
                            }
                        }
                    });
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        #endregion
        /// <summary>
        /// Event handler to browse button click
        /// Changes to mobile library browser view
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Browsing needs a live connection; without one, the handler that deals with COM
            // errors is given a COMException built from a fixed code string.
            try
            {
                if (DeviceClassInstance.GetConnectedStatus())
                {
                    // The browser is created once, with the name typed so far, and added to the
                    // main grid; later clicks show it again and reload the phone folders.
                    if (MobileBrowserControlInstance == null)
                    {
                        _deviceObjectInstanceOnDashboard.CustomName = txtPhoneName.Text;
                        MobileBrowserControlInstance = new MobileFolderBrowserControl(_deviceObjectInstanceOnDashboard);
                        // To filter only directories
                        MobileBrowserControlInstance.ShowFoldersOnly = true;
                        grdMainContainer.Children.Add(MobileBrowserControlInstance);
                    }
                    else
                    {
                        MobileBrowserControlInstance.Visibility = Visibility.Visible;
                        MobileBrowserControlInstance.GetMobileImageFolder();
                    }
                    // Options stay disabled while the browser is open;
                    // MobileFolderBrowserControl_OnHideMobileFolderBrowser enables them again.
                    grdAdvanceOptions.IsEnabled = false;
                }
                else
                {
                    COMException _exc = new COMException("0x80072745");
                    CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
                }
            }
            catch (COMException _exc)
            {
                CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
                // After a COM error an open browser is hidden so the options grid isn't left
                // behind it.
                if (MobileBrowserControlInstance != null)
                    MobileBrowserControlInstance.Visibility = Visibility.Hidden;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        /// <summary>
        /// Event handler for automatic transfer radio button checked.
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        private void rdbAutomaticTransfer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Automatic transfer needs a phone folder, so folder selection is enabled.
                btnBrowse.IsEnabled = true;
                txtBrowse.IsEnabled = true;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Event handler for manual transfer selection
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        private void rdbManualTransfer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Manual transfer needs no folder; the text box keeps what was typed.
                btnBrowse.IsEnabled = false;
                txtBrowse.IsEnabled = false;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Event handler when the mobile folder browser is hidden. Takes over the selected sync path
        /// </summary>
        /// <param name="syncPath">selected sync path</param>
        private void MobileFolderBrowserControl_OnHideMobileFolderBrowser(string syncPath)
        {
            try
            {
                // A null path means no folder was picked, so the text box keeps its value.
                if (syncPath != null)
                {
                    txtBrowse.Text = syncPath;
                }

                // Hiding the browser re-enables the options disabled by the Browse click.
                if (MobileBrowserControlInstance != null)
                {
                    MobileBrowserControlInstance.Visibility = Visibility.Hidden;
                    grdAdvanceOptions.IsEnabled = true;
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        /// <summary>
        /// Event handler for Go next button. Enable the next window for device user settings
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        private void btnGoNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                    // The trimmed name must not match a stored profile name; a free name moves
                    // from the naming grid to the options grid, where Enter now presses the final
                    // button.
                    if (!UserClassInstance.DoesProfileNameExists(txtPhoneName.Text.Trim()))
                    {
                        grdConnected.Visibility = Visibility.Collapsed;
                        btnGoNextToDashboard.IsDefault = true;
                        grdAdvanceOptions.Visibility = Visibility.Visible;
                        Storyboard _sbOnLoadingGrid = this.FindResource("OnLoadingGrid") as Storyboard;
                        if (_sbOnLoadingGrid != null)
                            _sbOnLoadingGrid.Begin(grdAdvanceOptions, true);
                    }
                    else
                    {
                        CommonClass.ShowErrorControl(null, this.FindResource("ERR_ProfileNameExists").ToString(), this, true);
                    }
               }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        #region Controls Events

        /// <summary>
        /// Event handler for key up on machine images. F2 puts the selected item into rename mode
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxMachineImages_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // F2 works only on the item last pressed in the machine list and only while that item
            // is still selected.
            if (_mvlbxItemTemp == null || !_mvlbxItemTemp.IsSelected || e.Key != Key.F2)
                return;

            // Label and text box are found by name in the item's template.
            _tblImageName = _mvlbxItemTemp.Template.FindName("tblImageName", _mvlbxItemTemp) as TextBlock;
            txtFileRename = _mvlbxItemTemp.Template.FindName("txtImageName", _mvlbxItemTemp) as TextBox;
            _tblImageName.Visibility = Visibility.Hidden;

            if (_mvlbxItemTemp.FileType.Equals(FONEnumerators.FileType.Folder))
            {
                _boolIsFileOrFolder = true;
                txtFileRename.Text = _tblImageName.Text;
                // A folder's old path is the shown folder plus its label text.
                _strOldFileName = CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + _tblImageName.Text;
            }
            else
            {
                _boolIsFileOrFolder = false;
                // The box shows the name without its extension and keeps the extension in Tag: for
                // "beach.jpg" the box shows "beach" and Tag holds ".jpg";
                // txtFileRename_TextChanged appends Tag again.
                int _intExtensionIndex = _tblImageName.Text.LastIndexOf('.');
                txtFileRename.Text = _tblImageName.Text.Substring(0, _intExtensionIndex);
                txtFileRename.Tag = _tblImageName.Text.Substring(_intExtensionIndex);

                // A file's old path comes from the thumbnail's source URI; if that file is gone,
                // _strOldFileName keeps its earlier value.
                BitmapImage _bitMapImage = (_mvlbxItemTemp.Tag as BitmapImage);
                if (File.Exists(_bitMapImage.UriSource.LocalPath))
                {
                    _strOldFileName = _bitMapImage.UriSource.LocalPath;
                }
            }
            txtFileRename.Visibility = Visibility.Visible;
            txtFileRename.Focus();

            // Selecting all lets typing replace the old name at once.
            txtFileRename.SelectionStart = 0;
            txtFileRename.SelectAll();
            _boolIsInEditMode = true;
            // Handlers are added at each edit start and removed by FileRename when the edit ends.
            txtFileRename.TextChanged += new TextChangedEventHandler(txtFileRename_TextChanged);
            txtFileRename.KeyUp += new KeyEventHandler(txtFileRename_KeyUp);
        }

        /// <summary>
        /// Event handler for settings click. Remembers the current paths and shows the settings screen
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void rdbSettings_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The dashboard stays disabled while settings are open;
                // CommonClass_OnUnLoadSettingScreen enables it and restores the phone path saved
                // here.
                grdDashboard.IsEnabled = false;
                _strOldNavigationPathOfMobile = CommonClass.NavigationPathOfMobile;
                _strOldNavigationPathOfMachine = CommonClass.NavigationPathOfMachine;
                // The settings screen is loaded for this dashboard's device object.
                CommonClass.LoadControlObjParam(_deviceObjectInstanceOnDashboard, FONEnumerators.LoadControl.Settings);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Event handler for back button on machine
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void btnMachineBack_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // An empty path means the drive list is shown, which has no parent, so nothing
            // happens.
            if (CommonClass.NavigationPathOfMachine.Length > 0)
            {
                try
                {
                    // Kept so a parent that can't be loaded restores the current folder.
                    _strOldNavigationPathOfMachine = CommonClass.NavigationPathOfMachine;
                    // If selected path is not root 
                    if (Directory.GetParent(CommonClass.NavigationPathOfMachine) != null)
                    {
                        CommonClass.NavigationPathOfMachine = Directory.GetParent(CommonClass.NavigationPathOfMachine).FullName;
                        // GetMachineImages returns false when the folder is missing or fails to
                        // load; the previous path then comes back.
                        if (!GetMachineImages())
                        {
                            CommonClass.NavigationPathOfMachine = _strOldNavigationPathOfMachine;
                        }
                    }
                    else
                    {
                        // If selected path is root
                        lbxMachineImages.Items.Clear();
                        // An empty path is the marker for the drive list; drops, double-clicks and
                        // ReloadPreviewForImages test for it.
                        CommonClass.NavigationPathOfMachine = string.Empty;
                        // Label shown for the drive list instead of a path.
                        tblPhotosOnHP.Text = "My Computer";
                        string[] _strLogicalDrives = Environment.GetLogicalDrives();
                        spnlNoImagesTextMessageOnMachine.Visibility = Visibility.Collapsed;
                        // Fetch all the Drives
                        for (int intCount = 0; intCount < _strLogicalDrives.Length; intCount++)
                        {
                            MultiValueListboxItem _lbxItem = new MultiValueListboxItem();
                            // Drive names lose their separator, so "C:\" is listed as "C:"; a
                            // double-click adds it back.
                            _lbxItem.Content = _strLogicalDrives[intCount].Replace("" + Path.DirectorySeparatorChar, string.Empty);
                            try
                            {
                                // A drive whose icon can't be loaded is left out of the list.
                                _lbxItem.Tag = CommonClass.GetImageSource(CommonClass.DriveIconForMachine);
                            }
                            catch (Exception)
                            {
                                _lbxItem.Tag = null;
                            }
                            if (_lbxItem.Tag != null)
                            {
                                _lbxItem.FileType = FONEnumerators.FileType.Drive;
                                _lbxItem.ToolTip = this.FindResource("DB_TooltipDrive").ToString();
                                lbxMachineImages.Items.Add(_lbxItem);
                                // Back is disabled once a drive is listed, since there is no
                                // higher level.
                                btnMachineBack.IsEnabled = false;
                            }
                        }

                        // The first drive is selected so keyboard and double-click have a target.
                        if (lbxMachineImages.Items.Count > 0)
                        {
                            lbxMachineImages.SelectedIndex = 0;
                            (lbxMachineImages.Items[0] as MultiValueListboxItem).IsSelected = true;
                        }
                    }
                    lbxMachineImages.DetachWrapPanelContent();
                }
                catch (FileFormatException)
                {
                    // A corrupt image while loading a folder shows its own message instead of
                    // being logged.
                    CommonClass.ShowErrorControl(null, this.FindResource("ERR_ImageFileCorrupt").ToString(), this, true);
                } 
                catch (Exception _exc)
                {
                    ExceptionLogger.AppendToLog(_exc);
                }
            }
        }

        /// <summary>
        /// Event handler for mouse double click for the list box which is used for machine 
        /// image contents
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxMachineImages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Acts only on a left double-click on the item selected at mouse-down, not inside
                // a rename box, and only with a selected index inside the list.
                if (e.ChangedButton == MouseButton.Left && _mvlbxItemTemp.IsSelected 
                    && e.OriginalSource.GetType().FullName != "System.Windows.Controls.TextBoxView" 
                    && (lbxMachineImages.SelectedIndex < lbxMachineImages.Items.Count && lbxMachineImages.Items.Count > 0) 
                    && lbxMachineImages.SelectedIndex != -1)
                {
                    // Only folders and drives can be opened; images are left to the enlarge
                    // button.
                    if ((lbxMachineImages.Items[lbxMachineImages.SelectedIndex] as MultiValueListboxItem).FileType == FONEnumerators.FileType.Folder || (lbxMachineImages.Items[lbxMachineImages.SelectedIndex] as MultiValueListboxItem).FileType == FONEnumerators.FileType.Drive)
                    {
                        // Three cases build the new path: from the drive list "C:" becomes "C:\";
                        // at a root "C:\" plus "Photos" gives "C:\Photos"; elsewhere a separator
                        // is inserted, so "C:\Photos" plus "Trips" gives "C:\Photos\Trips".
                        _strOldNavigationPathOfMachine = CommonClass.NavigationPathOfMachine;
                        // If double clicked on drive
                        if (CommonClass.NavigationPathOfMachine.Equals(string.Empty))
                        {
                            CommonClass.NavigationPathOfMachine = (lbxMachineImages.Items[lbxMachineImages.SelectedIndex] as MultiValueListboxItem).Content.ToString() + Path.DirectorySeparatorChar;
                        }
                        // If selected path is root
                        else if (CommonClass.NavigationPathOfMachine.EndsWith(@":\"))
                        {
                            CommonClass.NavigationPathOfMachine += (lbxMachineImages.Items[lbxMachineImages.SelectedIndex] as ListBoxItem).Content.ToString();
                        }
                        else
                        {
                            CommonClass.NavigationPathOfMachine = CommonClass.NavigationPathOfMachine + Path.DirectorySeparatorChar + (lbxMachineImages.Items[lbxMachineImages.SelectedIndex] as ListBoxItem).Content.ToString();
                        }
                        // If the new folder can't be loaded the old path is restored; otherwise
                        // Back is enabled, since there is now a level above.
                        if (!GetMachineImages())
                        {
                            CommonClass.NavigationPathOfMachine = _strOldNavigationPathOfMachine;
                        }
                        else
                        {
                            if (!btnMachineBack.IsEnabled)
                                btnMachineBack.IsEnabled = true;
                        }
                        lbxMachineImages.DetachWrapPanelContent();
                    }
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Event handler for back button
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Going up on the phone needs a live connection; otherwise the COM error handler
                // gets a built COMException.
                if (DeviceClassInstance.GetConnectedStatus())
                {
                    string _strParentFolderName = CommonClass.NavigationPathOfMobile.Substring(CommonClass.NavigationPathOfMobile.LastIndexOf(Path.DirectorySeparatorChar));
                    _strParentFolderName = _strParentFolderName.TrimStart(Path.DirectorySeparatorChar);

                    // The phone path loses its last component: "\DCIM\Camera" becomes "\DCIM", and
                    // "\DCIM" becomes "", which is then set to the root "\".
                    CommonClass.NavigationPathOfMobile = CommonClass.NavigationPathOfMobile.Substring(0, CommonClass.NavigationPathOfMobile.LastIndexOf(Path.DirectorySeparatorChar));
                    // The local thumbnail path drops one component too, so it keeps mirroring the
                    // phone path.
                    _deviceObjectInstanceOnDashboard.ThumbnailPath = _deviceObjectInstanceOnDashboard.ThumbnailPath.Substring(0, _deviceObjectInstanceOnDashboard.ThumbnailPath.LastIndexOf(Path.DirectorySeparatorChar));
                    if (CommonClass.NavigationPathOfMobile.Length == 0)
                        CommonClass.NavigationPathOfMobile = Path.DirectorySeparatorChar + "";

                    // Thumbnails for the parent are fetched and its listing requested; Back stays
                    // disabled until the hide-preloader handler decides from the new path.
                    SetupDeviceDirectoryForThumbnails();
                    btnBack.IsEnabled = false;
                    GetMobileDeviceImages();
                }
                else
                {
                    COMException comExc = new COMException("0x80072745");
                    CommonClass.CommonExceptionHandler(comExc, _deviceObjectInstanceOnDashboard, this);
                }
            }
            catch (COMException _excCOM)
            {
                CommonClass.CommonExceptionHandler(_excCOM, _deviceObjectInstanceOnDashboard, this);
            }
            catch (Exception _exc)
            {
                if (_exc.Source.ToLowerInvariant().Equals("interop.amseng"))
                {
                    // Raised by the interop as a generic exception instead of a COM exception; treat it as a time out
                    CommonClass.ShowErrorControl(ErrorState.TimeOut, TransferStatus.NoTransfer, this, true);
                }
                else
                {
                    ExceptionLogger.AppendToLog(_exc);
                    CommonClass.ShowErrorControl(ErrorState.Error, TransferStatus.NoTransfer, this, true);
                }
            }
            finally
            {
                // Runs after success or failure so the phone list refreshes its panel either way.
                lbxDeviceImagesThumb.DetachStackPanelContent(false);
            }
        }

        /// <summary>
        /// Text changed event of text box
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void txtPhoneName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Go Next needs at least one non-space character in the name.
                if (txtPhoneName.Text.Trim() != string.Empty)
                    btnGoNext.IsEnabled = true;
                else
                    btnGoNext.IsEnabled = false;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Event handler for keydown event of the textbox
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void txtPhoneName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Digit keys pass only with no modifier, so Shift+1 can't type "!"; letter keys
                // pass with any modifier, so Shift gives capitals.
                bool bNumPadKeyOverride = ((e.Key >= System.Windows.Input.Key.NumPad0) && (e.Key <= System.Windows.Input.Key.NumPad9)) || (e.Key == System.Windows.Input.Key.Decimal);
                bool bNumericKeyOverride = (e.Key >= System.Windows.Input.Key.D0) && (e.Key <= System.Windows.Input.Key.D9);
                bool bEnglishAlphabetOverride = (e.Key >= System.Windows.Input.Key.A) && (e.Key <= System.Windows.Input.Key.Z);
                if ((bNumericKeyOverride) || (bNumPadKeyOverride))
                {
                    if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.None)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                // Other keys pass while a modifier other than Shift alone is held, such as Ctrl
                // for shortcuts, or when they are editing and navigation keys; space and
                // punctuation are blocked, matching the letters-and-digits default built on load.
                bool bOtherAllowedkeys = ((System.Windows.Input.Keyboard.Modifiers != ModifierKeys.None)
                && (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Shift))
                || ((e.Key == System.Windows.Input.Key.Back) || (e.Key == System.Windows.Input.Key.Delete) || (e.Key == System.Windows.Input.Key.Insert) || (e.Key == System.Windows.Input.Key.Down)
                || (e.Key == System.Windows.Input.Key.Left) || (e.Key == System.Windows.Input.Key.Right) || (e.Key == System.Windows.Input.Key.Up) || (e.Key == System.Windows.Input.Key.Tab)
                || (e.Key == System.Windows.Input.Key.Next) || (e.Key == System.Windows.Input.Key.Prior) || (e.Key == System.Windows.Input.Key.Return) || (e.Key == System.Windows.Input.Key.Return)
                || (e.Key == System.Windows.Input.Key.Escape) || (e.Key == System.Windows.Input.Key.Home)) || (e.Key == System.Windows.Input.Key.End);
                // Handled marks the key as consumed, which stops it reaching the text box.
                e.Handled = !(bOtherAllowedkeys || bNumericKeyOverride || bNumPadKeyOverride || bEnglishAlphabetOverride);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Event handler for continue connection button
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            // Saves the entered settings first, then disconnects through the same path as the
            // dashboard logout.
            SaveDeviceSettings();
            btnLogoutDashboard_Click(null, null);
        }

        /// <summary>
        /// Event handler for mouse double click on mobile images and folders
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxDeviceImagesThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((DeviceClassInstance.GetConnectedStatus()))
                {
                    // Entering a phone folder needs a connection; the selected item's permission
                    // is stored as the permission of the folder being opened.
                    MultiValueListboxItem _mvlbxItem = lbxDeviceImagesThumb.Items[lbxDeviceImagesThumb.SelectedIndex] as MultiValueListboxItem;
                    CommonClass.FolderPermissionForCurrentMobileFolder = _mvlbxItem.ReadWritePermission;
                    if (_mvlbxItem.FileType.Equals(FONEnumerators.FileType.Folder))
                    {
                        // At the root "\" the name is appended directly; a name ending in ":" is
                        // stored in the thumbnail path with "ROOT" in place of the colon, since a
                        // Windows folder name can't hold a colon. "C:" gives "\C:" on the phone
                        // and "...\CROOT" locally.
                        if (CommonClass.NavigationPathOfMobile.Length == 1)
                        {
                            // when foler inside root is selected, message is not getting for file transfer complete  
                            btnBack.IsEnabled = true;
                            CommonClass.NavigationPathOfMobile = CommonClass.NavigationPathOfMobile + _mvlbxItem.ImageName;
                            _deviceObjectInstanceOnDashboard.ThumbnailPath = _deviceObjectInstanceOnDashboard.ThumbnailPath
                                + Path.DirectorySeparatorChar + (_mvlbxItem.ImageName.EndsWith(":", true, System.Globalization.CultureInfo.InvariantCulture) ? _mvlbxItem.ImageName.Replace(":", "ROOT") : _mvlbxItem.ImageName);
                        }
                        else if (lbxDeviceImagesThumb.SelectedIndex >= 0)
                        {
                            // Below the root a separator is inserted: "\DCIM" plus "Camera" gives
                            // "\DCIM\Camera", and the thumbnail path grows the same way.
                            CommonClass.NavigationPathOfMobile = CommonClass.NavigationPathOfMobile + Path.DirectorySeparatorChar + _mvlbxItem.ImageName;
                            _deviceObjectInstanceOnDashboard.ThumbnailPath = _deviceObjectInstanceOnDashboard.ThumbnailPath + Path.DirectorySeparatorChar + _mvlbxItem.ImageName;
                        }
                        // Thumbnails for the new folder are fetched, the old items cleared, and
                        // the listing requested; the list refills when the hide-preloader event
                        // arrives.
                        SetupDeviceDirectoryForThumbnails();
                        lbxDeviceImagesThumb.SelectedIndex = -1;
                        lbxDeviceImagesThumb.Items.Clear();
                        GetMobileDeviceImages();
                        lbxDeviceImagesThumb.DetachStackPanelContent(false);
                    }
                }
                else
                {
                    COMException comExc = new COMException("0x80072745");
                    CommonClass.CommonExceptionHandler(comExc, _deviceObjectInstanceOnDashboard, this);
                }
            }
            catch (COMException _excCOM)
            {
                CommonClass.CommonExceptionHandler(_excCOM, _deviceObjectInstanceOnDashboard, this);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
            finally
            {
                // Runs after success or failure so the phone list panel refreshes either way.
                lbxDeviceImagesThumb.DetachStackPanelContent(false);
            }
        }

        /// <summary>
        /// Event handler for click on the fader behind the transfer options. Hides the options
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        private void rectFadder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click on the fader behind the transfer options closes them.
                if (grdTransferOption.Visibility == Visibility.Visible)
                {
                    grdTransferOption.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Event handler for option button click
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void btnOptions_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the transfer options; a click on the fader hides them again.
                grdTransferOption.Visibility = Visibility.Visible;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Code to Rename a folder
        /// </summary>
        private void FileRename()
        {
            // Ends a rename edit. Typed, non-blank text renames the item through UserClass and
            // reloads the list; blank text keeps the old name; an edit without typing only hides
            // the box.
            if (_boolIsInEditMode)
            {
                try
                {
                    // _boolIsFileRenamed is set by TextChanged, so an edit where nothing was typed
                    // takes the branch further down.
                    if (_boolIsFileRenamed)
                    {
                        if (txtFileRename.Text.Trim() == string.Empty)
                        {
                            // Blank text keeps the old name and closes the edit.
                            _tblImageName.Text = _tblImageName.Text.ToString();
                            txtFileRename.Visibility = Visibility.Collapsed;
                            _tblImageName.Visibility = Visibility.Visible;
                            _boolIsFileRenamed = false;
                            _boolIsInEditMode = false;
                            txtFileRename.TextChanged -= new TextChangedEventHandler(txtFileRename_TextChanged);
                            txtFileRename.KeyUp -= new KeyEventHandler(txtFileRename_KeyUp);
                        }
                        else
                        {
                            // Renames _strOldFileName to _strNewFileName; IO failures land in the
                            // IOException branch below. The reload runs while _boolIsFileRenamed
                            // is still set, so GetMachineImages can mark the renamed entry.
                            UserClassInstance.IsFileRenamed(_strOldFileName, _strNewFileName);
                            GetMachineImages();
                            _boolIsFileRenamed = false;
                            _boolIsInEditMode = false;
                            txtFileRename.TextChanged -= new TextChangedEventHandler(txtFileRename_TextChanged);
                            txtFileRename.KeyUp -= new KeyEventHandler(txtFileRename_KeyUp);
                        }
                    }
                    else if (txtFileRename != null && _tblImageName != null)
                    {
                        // Without typing only the label comes back; _boolIsInEditMode keeps its
                        // value, so the next mouse-down on the dashboard enters FileRename again.
                        txtFileRename.Visibility = Visibility.Collapsed;
                        _tblImageName.Visibility = Visibility.Visible;
                        txtFileRename.TextChanged -= new TextChangedEventHandler(txtFileRename_TextChanged);
                        txtFileRename.KeyUp -= new KeyEventHandler(txtFileRename_KeyUp);
                    }
                }
                catch (IOException _ioExc)
                {
                    // Any IO failure closes the edit; the error shown is chosen by matching the
                    // English system message for an existing target and for denied access, and any
                    // other IO error shows a general rename error.
                    lbxMachineImages.DetachWrapPanelContent();

                    txtFileRename.Visibility = Visibility.Collapsed;
                    _tblImageName.Visibility = Visibility.Visible;
                    _boolIsInEditMode = false;
                    _boolIsFileRenamed = false;
                    if (_ioExc.Message.Contains("Cannot create a file when that file already exists."))
                    {
                        CommonClass.ShowErrorControl(ErrorState.FileExists, TransferStatus.NoTransfer, this, true);
                    }
                    else if (_ioExc.Message.Contains("is denied."))
                    {
                        CommonClass.ShowErrorControl(ErrorState.FileOpenDenied, TransferStatus.NoTransfer, this, true);
                    }
                    else
                    {
                        CommonClass.ShowErrorControl(ErrorState.FileRenameError, TransferStatus.NoTransfer, this, true);
                    }

                    // Refresh again, as the scroll position may have changed meanwhile
                    lbxMachineImages.DetachWrapPanelContent();
                }
                catch (Exception _exc)
                {
                    // Other failures are logged and the label comes back without a message.
                    ExceptionLogger.AppendToLog(_exc);
                    if (txtFileRename != null && _tblImageName != null)
                    {
                        txtFileRename.Visibility = Visibility.Collapsed;
                        _tblImageName.Visibility = Visibility.Visible;
                        txtFileRename.TextChanged -= new TextChangedEventHandler(txtFileRename_TextChanged);
                        txtFileRename.KeyUp -= new KeyEventHandler(txtFileRename_KeyUp);
                    }
                }
            }
        }

        #endregion

        #region CommonClass Events Notification
        /// <summary>
        /// Event handler for preview mouse down
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>        
        void grdDashboard_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Any press on the dashboard fades out each visible status or alert panel.
                if (brdTransferStatusInformation.Visibility == Visibility.Visible)
                {
                    Storyboard _sbFadeOut = this.FindResource("FadeOut") as Storyboard;
                    if (_sbFadeOut != null)
                        _sbFadeOut.Begin(brdTransferStatusInformation, true);
                }
                if (brdAutomatiocTransferCompletion.Visibility == Visibility.Visible)
                {
                    Storyboard _sbFadeOut = this.FindResource("FadeOut") as Storyboard;
                    if (_sbFadeOut != null)
                        _sbFadeOut.Begin(brdAutomatiocTransferCompletion, true);
                }
                if (grdAlertMessage.Visibility == Visibility.Visible)
                {

                    Storyboard _sbFadeOut = this.FindResource("FadeOut") as Storyboard;
                    if (_sbFadeOut != null)
                        _sbFadeOut.Begin(grdAlertMessage, true);
                }
                // A press outside a text box ends a rename edit; presses inside the box are left
                // to it.
                if (e.OriginalSource.GetType().FullName != "System.Windows.Controls.TextBoxView" && _boolIsInEditMode)
                {
                    FileRename();
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }

        }

        #endregion

        #region Buttons Click Event Handlers
        /// <summary>
        /// Event handler for logout button click from dashboard
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void btnLogoutDashboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                    // Logout order: flag the disconnect, show the full preloader, reset the paths,
                    // disconnect, reset shared variables. When the hide-preloader event later
                    // comes with disconnectMobile set, the dashboard unloads itself.
                    CommonClass.HasDisconnectClicked = true;
                    // Display pre loader
                    CommonClass.ShowPreloader(Visibility.Visible);

                    CommonClass.ResetNavigationPath();
                    // The device's auto-connect flag is passed on to the disconnect.
                    DeviceClassInstance.DisconnectDevice(_deviceObjectInstanceOnDashboard.IsAutoConnect);
                    CommonClass.ResetVariables();
            }
            catch (COMException _exc)
            {
                CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }
        #endregion

        #region Delegates

        /// <summary>
        /// delegate handler for Hide Preloader event of DeviceClass
        /// </summary>
        /// <param name="lstDeviceFile">list of files</param>
        /// <param name="disconnectMobile">is disconneting</param>
        /// <param name="backgroundWorkerExcep">exception raised while fetching the files</param>
        void DeviceClassInstance_NotifyDashboardHidePreloader(List<DeviceFileObject> lstDeviceFile, bool disconnectMobile, COMException backgroundWorkerExcep)
        {
            // Fills the phone list from a finished listing, or unloads on disconnect. A COM error
            // during a normal listing goes to the common handler and returns; the finally block
            // still clears the first-call flag and hides the mobile preloader.
            bool thumbnailLocationExists = false;
            try
            {
                // With disconnectMobile set, an error is ignored and the finally block unloads the
                // dashboard.
                if (backgroundWorkerExcep != null)
                {
                    if (!disconnectMobile)
                    {
                        CommonClass.CommonExceptionHandler(backgroundWorkerExcep, _deviceObjectInstanceOnDashboard, this);
                        return;
                    }
                }
                // Nothing is listed on disconnect; only the finally block acts.
                if (!disconnectMobile)
                {
                    // The recorded names belong to the folder listed before; the new list replaces them.
                    _lstDeviceFileNames.Clear();
                    if (lstDeviceFile.Count == 0)
                    {
                        spnlNoImagesTextMessageOnMobile.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Only the first listing after load shows an alert: the plain FadeIn when
                        // the visual cue or auto-sync is on, otherwise the alert-confirmation
                        // storyboard.
                        if (CommonClass.boolFirstCallToGetFiles)
                        {
                            if (_deviceObjectInstanceOnDashboard.ShowDashboardVisualCue || _deviceObjectInstanceOnDashboard.IsAutoSync)
                            {
                                _sbFadeIn = this.FindResource("FadeIn") as Storyboard;
                                if (_sbFadeIn != null)
                                    _sbFadeIn.Begin(grdAlertMessage, true);
                            }
                            else if (_sbAlertMessageConfirmation != null)
                            {
                                _sbAlertMessageConfirmation.Begin(grdAlertMessage, true);
                            }
                        }
                        spnlNoImagesTextMessageOnMobile.Visibility = Visibility.Collapsed;
                        lbxDeviceImagesThumb.Items.Clear();
                        if (lstDeviceFile != null)
                        {
                            // Downloaded thumbnails sit under My Pictures in a folder named by the
                            // device address in hexadecimal, then "Photos"; for address 0x1A2B the
                            // path ends in "1A2B\Photos\".
                            string _strImagesThumsDirectory = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures), _deviceObjectInstanceOnDashboard.Address.ToString("X") + @"\Photos\");
                            if (System.IO.Directory.Exists(_strImagesThumsDirectory))
                            {
                                thumbnailLocationExists = true;
                            }
                            for (int _intIndex = 0; _intIndex < lstDeviceFile.Count; _intIndex++)
                            {
                                MultiValueListboxItem _mvlbxItem = new MultiValueListboxItem();
                                _mvlbxItem.ImageName = lstDeviceFile[_intIndex].Name;
                                _mvlbxItem.ImageSize = CommonClass.GetImageSizeInKb(lstDeviceFile[_intIndex].Size) + " " + this.FindResource("CM_KB").ToString();
                                // Each entry gets one of three icons: a downloaded thumbnail with
                                // the same name marks an image with a preview, a folder gets the
                                // folder icon, and anything else gets the image placeholder.
                                if (thumbnailLocationExists && System.IO.File.Exists(_strImagesThumsDirectory + lstDeviceFile[_intIndex].Name))
                                {
                                    _mvlbxItem.FileType = FONEnumerators.FileType.Image;
                                    try
                                    {
                                        _mvlbxItem.ImagePath = CommonClass.GetImageSource(_strImagesThumsDirectory + lstDeviceFile[_intIndex].Name);
                                    }
                                    catch (Exception)
                                    {
                                        _mvlbxItem.ImagePath = null;
                                    }
                                }
                                else if (lstDeviceFile[_intIndex].Type == FONEnumerators.FileType.Folder)
                                {
                                    _mvlbxItem.FileType = FONEnumerators.FileType.Folder;
                                    try
                                    {
                                        _mvlbxItem.ImagePath = CommonClass.GetImageSource(@"pack://application:,,,/Images/folderIcon.png");
                                    }
                                    catch (Exception)
                                    {
                                        _mvlbxItem.ImagePath = null;
                                    }
                                    _mvlbxItem.ToolTip = this.FindResource("DB_TooltipFolder").ToString();
                                }
                                else
                                {
                                    _mvlbxItem.FileType = FONEnumerators.FileType.Image;
                                    try
                                    {
                                        _mvlbxItem.ImagePath = CommonClass.GetImageSource(@"pack://application:,,,/Images/ImagePlaceholder.png");
                                    }
                                    catch (Exception)
                                    {
                                        _mvlbxItem.ImagePath = null;
                                    }
                                    _mvlbxItem.ToolTip = this.FindResource("DB_TooltipImage").ToString();
                                }
                                // An entry whose icon couldn't be loaded is neither listed nor
                                // recorded in _lstDeviceFileNames.
                                if (_mvlbxItem.ImagePath != null)
                                {
                                    _mvlbxItem.ReadWritePermission = lstDeviceFile[_intIndex].ReadWritePermission;
                                    _lstDeviceFileNames.Add(_mvlbxItem.ImageName);
                                    lbxDeviceImagesThumb.Items.Add(_mvlbxItem);
                                    // The parent label shows the last component of the phone path,
                                    // or nothing at the root; it is set once per added item but
                                    // depends only on the path.
                                    if (CommonClass.NavigationPathOfMobile != Path.DirectorySeparatorChar.ToString())
                                    {
                                        tblParentFolder.Text = CommonClass.NavigationPathOfMobile.Substring(CommonClass.NavigationPathOfMobile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                                    }
                                    else
                                    {
                                        tblParentFolder.Text = string.Empty;
                                    }
                                }

                            }
                        }
                    }
                    // Back is enabled for any folder below the root "\".
                    if (CommonClass.NavigationPathOfMobile.Equals(Path.DirectorySeparatorChar.ToString()))
                    {
                        btnBack.IsEnabled = false;
                    }
                    else
                    {
                        btnBack.IsEnabled = true;
                    }
                    // Auto-sync starts from here only on the first listing, when a sync path is
                    // set and the visual cue is off; with the cue on, InitializeDashboard already
                    // loaded the auto-sync layout.
                    if(_deviceObjectInstanceOnDashboard.IsAutoSync && !_deviceObjectInstanceOnDashboard.SyncPath.Equals(string.Empty) && CommonClass.boolFirstCallToGetFiles && !_deviceObjectInstanceOnDashboard.ShowDashboardVisualCue)
                    {
                        string _strErrMsg = "0x22222222CUSTOMAUTOSYNC";
                        CommonClass.ShowErrorControl(null, _strErrMsg, this, true, true);
                        CommonClass.AddDeviceToAutoSyncControl(_deviceObjectInstanceOnDashboard);
                    }
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
            finally
            {
                // Cleared in finally, so only the first listing after load counts, whatever its
                // outcome.
                CommonClass.boolFirstCallToGetFiles = false;
                if (disconnectMobile)
                {
                    UnloadDashboard();
                }
                else
                {
                    // Hide Preloader
                    CommonClass.ShowMobilePreloader(Visibility.Hidden);
                }
            }
        }

        private void UnloadDashboard()
        {
            // Unhooks this control, removes it, loads the large layout with no device and hides
            // the full-screen preloader shown at logout.
            UnloadControl();            
            CommonClass.UnloadControl(null, this);
            CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.LargeLayout);
            CommonClass.ShowPreloader(Visibility.Hidden);
        }


        void CommonClass_OnMobilePreloaderVisibilityChange(Visibility visibility)
        {
            // BeginInvoke lets the event be raised from any thread; Send is the highest dispatcher
            // priority, so the spinner changes before other queued UI work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new SendOrPostCallback((_objState) =>
            {
                uc_PreLoaderMobile.SetValue(UIElement.VisibilityProperty, visibility);

            }), null);

        }

        void CommonClass_OnReconnectDashboardDevice()
        {
        }

        /// <summary>
        /// delegate handler for Step event of DeviceClass
        /// </summary>
        /// <param name="filePath">full path of the transfered file</param>
        /// <param name="fileName">file name</param>
        /// <param name="transferredTo">device</param>
        /// <param name="transferStatus">transfer status</param>
        /// <param name="errorState">error state</param>
        /// <param name="currentProgress">current progress</param>
        /// <param name="fileSize">size of the transferred file</param>
        /// <param name="continueNotification">whether notifications should continue</param>
        /// <param name="lpDataBuffer">buffer</param>
        void DeviceClassInstance_UpdateDashBoardProgressBar(string filePath, string fileName, FONEnumerators.TransferredTo transferredTo, FONEnumerators.TransferStatus transferStatus, FONEnumerators.ErrorState errorState, double currentProgress, uint fileSize, ref bool continueNotification, ref byte lpDataBuffer)
        {
            try
            {
                // A user cancel is consumed here: the flag resets and continueNotification goes
                // back false to the sender through the ref parameter.
                if (_boolHasTransferCancelledByTheUser)
                {
                    _boolHasTransferCancelledByTheUser = false;
                    continueNotification = false;
                }

                // When this flag is true, then that means user has dragged files from mobile folder but 
                // total transfer length was not sent. Do not update progress in this case. 
                if (continueNotification || DeviceClassInstance.boolDefaultTotalLengthHandling == true && !_boolIsDragDropTransferAlreadyInProgress)
                {
                    // && binds tighter than ||, so the bar updates while notifications continue,
                    // or when boolDefaultTotalLengthHandling is set and no drag-drop copy is
                    // flagged; otherwise the drag-drop flag is cleared.
                    _ucProgressBar.UpdateProgress(currentProgress, ref continueNotification);
                }
                else
                {
                    _boolIsDragDropTransferAlreadyInProgress = false;
                }
                // Any status other than InProgress ends the transfer. Notify means a file arrived;
                // all other end statuses finish the bar and clear the drag-drop flag after
                // handling Error, Cancel and Stop.
                if (transferStatus != FONEnumerators.TransferStatus.InProgress)
                {
                    if (transferStatus != FONEnumerators.TransferStatus.Notify)
                    {
                        _boolIsDragDropTransferAlreadyInProgress = false;
                        if (transferStatus.Equals(FONEnumerators.TransferStatus.Error))
                        {
                            // DeviceNotFound resets the machine path to My Pictures and shows the
                            // same code string used for a lost connection; other errors show their
                            // own error state.
                            if (errorState == FONEnumerators.ErrorState.DeviceNotFound)
                            {
                                CommonClass.NavigationPathOfMachine = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                                CommonClass.ShowErrorControl(null, "0x80072745", this, true, true);
                            }
                            else
                            {
                                CommonClass.ShowErrorControl(errorState, TransferStatus.NoTransfer, this, true);
                            }
                        }
                        else if (transferStatus.Equals(FONEnumerators.TransferStatus.Cancel))
                        {
                            // delete the file from device as it was cancelled
                            if (transferredTo.Equals(FONEnumerators.TransferredTo.Mobile))
                            {
                                // On cancel the target file is deleted: on the phone by name in
                                // the current phone folder, on the machine by full path when it
                                // exists.
                                DeviceClassInstance.DeleteFileFromMobileDevice(CommonClass.NavigationPathOfMobile + Path.DirectorySeparatorChar + fileName, fileName);
                            }
                            else if (transferredTo.Equals(FONEnumerators.TransferredTo.Machine))
                            {
                                if (File.Exists(filePath))
                                    File.Delete(filePath);
                            }
                        }
                        else if(transferStatus.Equals(FONEnumerators.TransferStatus.Stop))
                        {
                            // Stop notification for canceling file transfer
                            continueNotification = false;
                            
                        }
                        // Wait for the progress bar to complete at 100%
                        _ucProgressBar.Finish();
                    }
                    else
                    {
                        // For a file copied to the machine, the item goes to the top of the list
                        // with the file itself as thumbnail, and the status names the destination
                        // path chosen at drop time.
                        tblImageStatus.Text = string.Empty;
                        if (transferredTo.Equals(FONEnumerators.TransferredTo.Machine))
                        {
                            MultiValueListboxItem _mvlbxItem = new MultiValueListboxItem();
                            // GetImageSource can throw FileFormatException for a corrupt file,
                            // which shows the corrupt-image message below.
                            _mvlbxItem.Tag = CommonClass.GetImageSource(filePath);
                            _mvlbxItem.Content = System.IO.Path.GetFileName(fileName);
                            _mvlbxItem.FileType = FONEnumerators.FileType.Image;

                            _mvlbxItem.FolderIcon = FONEnumerators.FolderIcon.Images;
                            lbxMachineImages.SelectedIndex = -1;
                            lbxMachineImages.Items.Insert(0, _mvlbxItem);
                            lbxMachineImages.SelectedIndex = 0;
                            lbxMachineImages.ScrollToTop();

                            // The status line is only set when a drop chose a destination; other
                            // completions leave it empty.
                            if (_strfileDestinationDroppedOnMachineFolder != string.Empty)
                            {
                                tblImageStatus.Text = fileName.ToString() + " " + this.FindResource("DB_TransferredTo").ToString() + " " + _strfileDestinationDroppedOnMachineFolder;
                            }
                            if (lbxMachineImages.Items.Count > 0)
                            {
                                spnlNoImagesTextMessageOnMachine.Visibility = Visibility.Collapsed;
                            }
                        }
                        else if (transferredTo.Equals(FONEnumerators.TransferredTo.Mobile))
                        {
                            if (lbxDeviceImagesThumb.Items.Count == 0)
                            {
                                // For a file sent to the phone, the empty message hides before the
                                // first item is added.
                                spnlNoImagesTextMessageOnMobile.Visibility = Visibility.Hidden;
                            }

                            MultiValueListboxItem _mvlbxItem = new MultiValueListboxItem();
                            _mvlbxItem.ImagePath = CommonClass.GetImageSource(filePath);
                            _mvlbxItem.ImageName = Path.GetFileName(fileName);
                            _mvlbxItem.ImageSize = (CommonClass.GetImageSizeInKb(fileSize) + " " + this.FindResource("CM_KB").ToString());
                            // FileType is set only for image names; other names keep the item's
                            // default type.
                            if (CommonClass.IsImageFileName(_mvlbxItem.ImageName))
                                _mvlbxItem.FileType = FONEnumerators.FileType.Image;
                            lbxDeviceImagesThumb.Items.Add(_mvlbxItem);
                            _lstDeviceFileNames.Add(fileName);
                            lbxDeviceImagesThumb.SelectedIndex = lbxDeviceImagesThumb.IndexOf(_mvlbxItem);
                            lbxDeviceImagesThumb.DetachStackPanelContent(false);

                            // The file is recorded in _lstDeviceFileNames so a later drop picks
                            // another name. The status names the phone folder without its leading
                            // separator and only below the root: "\DCIM" shows "DCIM".
                            if ((CommonClass.NavigationPathOfMobile.TrimStart(Path.DirectorySeparatorChar)) != null && (CommonClass.NavigationPathOfMobile.TrimStart(Path.DirectorySeparatorChar) != string.Empty))
                            {
                                tblImageStatus.Text = fileName.ToString() + " " + this.FindResource("DB_TransferredTo").ToString() + " " + CommonClass.NavigationPathOfMobile.TrimStart(Path.DirectorySeparatorChar);
                            }
                        }
                        // The confirmation panel fades in; a press on the dashboard fades it out.
                        if (_sbTransferConfirmation != null)
                        {
                            _sbTransferConfirmation.Begin(brdTransferStatusInformation, true);
                        }

                        // Wait for the progress bar to complete at 100%
                        _ucProgressBar.Finish();
                        // Drag visuals and drop flags are released only after the result is shown.
                        ReleaseTargetRendering();
                    }
                    _boolIsDragDropTransferAlreadyInProgress = false;
                }
            }
            catch (FileFormatException)
            {
                CommonClass.ShowErrorControl(null, this.FindResource("ERR_ImageFileCorrupt").ToString(), this, true);
            } 
            catch (COMException _exc)
            {
                // COM errors whose message holds any of three listed codes are ignored; others go
                // to the common handler.
                if (!_exc.Message.Contains("0x800400C4") && !_exc.Message.Contains("0x800400C8") && !_exc.Message.Contains("0x800400D0"))
                {
                    CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
                }
            }
            catch (IOException _exc)
            {
                // Lock file exception for Desktop Folder on machine, when drag drop happens, and
                // any other IO error are logged without an error message. The bar and drop state
                // are reset as after a loaded thumbnail.
                ExceptionLogger.AppendToLog(_exc);
                _ucProgressBar.Finish();
                ReleaseTargetRendering();
                _boolIsDragDropTransferAlreadyInProgress = false;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        void CommonClass_onUnloadAutoSynchControl(object sender, bool boolHasTansferCancelled)
        {
            // Only when the sender is this dashboard or the large layout: a run that wasn't
            // cancelled shows the completion panel with the sync folder, and the dashboard is
            // enabled again.
            if (sender is DashBoard || sender is LargeLayout)
            {
                if (_sbTransferConfirmation != null && (!boolHasTansferCancelled))
                {
                    tblTransferPath.Text = CommonClass.AutoSynchPathOnMachine.ToString();
                    _sbTransferConfirmation.Begin(brdAutomatiocTransferCompletion, true);
                }
                grdDashboard.IsEnabled = true;
            }

            // Previews are retried whatever the sender was.
            ReloadPreviewForImages();
        }

        /// <summary>
        /// Function to reload the preiview again for the images whose previews were not
        /// loaded during auto synch.
        /// </summary>
        void ReloadPreviewForImages()
        {
            // Only files in the folder now on screen are retried. Other paths stay in the list
            // until they are found in the shown folder on a later call. The drive list (empty
            // path) has no files, so nothing is retried there.
            if (CommonClass.NavigationPathOfMachine.Length == 0)
                return;
            // Each file in the shown folder that is still pending gets its placeholder replaced by
            // a real thumbnail; a repeated failure keeps the placeholder.
            DirectoryInfo _diNavigationPath = new DirectoryInfo(CommonClass.NavigationPathOfMachine);
            FileInfo[] _fiFilesAvailable = _diNavigationPath.GetFiles();

            foreach (FileInfo item in _fiFilesAvailable)
            {
                if (_lstImagesWoithoutPreviewOnAutoSynch.Contains(item.FullName))
                {
                    foreach (MultiValueListboxItem _lbxItem in lbxMachineImages.Items)
                    {
                        // The reference comparison with the shared placeholder picks only items
                        // still showing it.
                        if(_lbxItem.Content.ToString() == Path.GetFileName(item.FullName) && _lbxItem.Tag == CommonClass.ThumbnailIcon)
                        {
                            try
                            {
                                _lbxItem.Tag = CommonClass.GetImageSource(item.FullName);
                            }
                            catch(Exception)
                            {
                                _lbxItem.Tag = CommonClass.ThumbnailIcon;
                            }
                            // Each retried item holds the UI thread for 250 ms, so ten retries
                            // take 2.5 seconds.
                            Thread.Sleep(250);
                            break;
                        }
                    }
                    // Removing from the pending list does not disturb the loop, which runs over
                    // the file array; the path leaves the list whether or not loading worked.
                    _lstImagesWoithoutPreviewOnAutoSynch.Remove(item.FullName);
                }
            }
        }

        /// <summary>
        /// Event handler for disalbing the dashboard for a while
        /// </summary>
        /// <param name="setEnabled">enable it</param>
        void DeviceClassInstance_EnableDashboard(bool setEnabled)
        {
            try
            {
                // Only enabling is handled, a false value changes nothing; BeginInvoke lets the
                // event be raised from any thread.
                if (setEnabled)
                {                    
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
                    {
                        if (grdDashboard != null)
                        {
                            grdDashboard.IsEnabled = true;
                        }
                    });
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }
        /// <summary>
        /// Event handler when auto sznch notification setting is changed
        /// </summary>
        /// <param name="objDeviceSettings">new device settings</param>
        void CommonClass_onNotifyDashboardVisualCueUnload(DeviceSettings objDeviceSettings)
        {
            try
            {
                // Only the visual-cue flag is taken over; other settings are applied when the
                // settings screen unloads.
                _deviceObjectInstanceOnDashboard.ShowDashboardVisualCue = objDeviceSettings.ShowDashboardVisualCue;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }
        
        void CommonClass_OnNotifyFileTransferCanceled()
        {
            try
            {
                // Re-enables the dashboard and clears drag state;
                // _boolHasTransferCancelledByTheUser makes the next progress event stop
                // notifications.
                grdDashboard.IsEnabled = true;
                _boolIsDragDropTransferAlreadyInProgress = false;
                _boolHasTransferCancelledByTheUser = true;
                _boolIsDraggring = false;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        void CommonClass_OnUnLoadSettingScreen(DeviceSettings objectDeviceSettings)
        {
            try
            {
                // Settings apply only when given and when the first entry of
                // CommonClass.LstBluetoothDevices is set; that entry is the device this dashboard
                // moved to the front on load or setup.
                if ((objectDeviceSettings != null) && (CommonClass.LstBluetoothDevices[0] != null))
                {
                    // The label changes only when the custom name differs.
                    if (_deviceObjectInstanceOnDashboard.CustomName != objectDeviceSettings.CustomDeviceName)
                        tblFonName.Text = objectDeviceSettings.CustomDeviceName + " (" + objectDeviceSettings.DeviceName + ")";

                    // Auto-sync is re-evaluated when the sync flag, sync path or name changed, or
                    // whenever auto-connect is on: auto-sync with a path enables the button and
                    // queues the device, otherwise the button is disabled.
                    if (_deviceObjectInstanceOnDashboard.IsAutoSync != objectDeviceSettings.IsAutoSync || _deviceObjectInstanceOnDashboard.IsAutoConnect || _deviceObjectInstanceOnDashboard.SyncPath != objectDeviceSettings.SyncPath || _deviceObjectInstanceOnDashboard.CustomName != objectDeviceSettings.CustomDeviceName)
                    {
                        if (objectDeviceSettings.IsAutoSync && !objectDeviceSettings.SyncPath.Equals(string.Empty))
                        {
                            btnAutoSynch.IsEnabled = true;
                            CommonClass.AddDeviceToAutoSyncControl(CommonClass.LstBluetoothDevices[0]);
                        }
                        else
                        {
                            btnAutoSynch.IsEnabled = false;
                        }
                    }
                    // From here on the dashboard uses the list's first device object, so later
                    // reads see the saved settings.
                    _deviceObjectInstanceOnDashboard = CommonClass.LstBluetoothDevices[0];
                }
                // The phone path saved on the settings click comes back; the machine path is only
                // shown, as read from CommonClass.
                CommonClass.NavigationPathOfMobile = _strOldNavigationPathOfMobile;
                tblPhotosOnHP.Text = CommonClass.NavigationPathOfMachine;
                grdDashboard.IsEnabled = true;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        #endregion

        #region Image Drag Drop Event Handlers

        /// <summary>
        /// Event handler for automated sync list preview mouse left button down
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxDeviceImagesThumb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            try
            {
                // A drag can start only from an image in the phone list; a press on a folder or
                // empty space clears the start state so mouse-move won't begin a drag.
                _boolIsMouseDownOnThumbnailsFolders = true;
                _lbxParentDeviceImagesThumbSelection = sender as DirectManipulationListSelector;

                _ptMouseOffsetWRTMainContainerOnMouseDown = e.GetPosition(grdDashboard);    // Mouse location in the parent container
                // GetSelectedItemFromPoint also sets _uiEleToBeDragged to the item's container.
                _objUIElementUnderMouseOnDragStart = GetSelectedItemFromPoint(_lbxParentDeviceImagesThumbSelection, e.GetPosition(_lbxParentDeviceImagesThumbSelection), out _uiEleToBeDragged);
                if (_objUIElementUnderMouseOnDragStart != null && (_objUIElementUnderMouseOnDragStart as MultiValueListboxItem).FileType.Equals(FONEnumerators.FileType.Image))
                {
                    if (_uiEleToBeDragged != null)
                    {
                        _ptMouseOffsetWRTElementBeingDragged = e.GetPosition(_uiEleToBeDragged);    // Mouse location in the dragged element
                    }
                }
                else
                {
                    _boolIsMouseDownOnThumbnailsFolders = false;
                    _ptMouseOffsetWRTMainContainerOnMouseDown = new Point();    // Reset Mouse location in parent container
                    _objUIElementUnderMouseOnDragStart = null;
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        /// <summary>
        /// Event handler for machine images init
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxMachineImages_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Records the press for a possible drag, starts a rename when the name of an
                // already selected item is clicked, and notes a press on an enlarge image.
                _boolIsMouseDownOnMachineImages = true;
                
                _lbxParentMachineImagesSelection = sender as DirectManipulationListSelector;

                _ptMouseOffsetWRTMainContainerOnMouseDown = e.GetPosition(grdDashboard);    // Mouse location in the parent container
                _objUIElementUnderMouseOnDragStart = GetSelectedItemFromPoint(_lbxParentMachineImagesSelection, e.GetPosition(_lbxParentMachineImagesSelection), out _uiEleToBeDragged);

                // The routed source is the item container; the rename and F2 paths read this item.
                _mvlbxItemTemp = e.Source as MultiValueListboxItem;
                // Only a press on an item that is already selected can start a rename, so the
                // first click just selects.
                if( _mvlbxItemTemp.IsSelected)
                {
                    // Clicking the name label, a TextBlock, starts the rename; drives can't be
                    // renamed.
                    if (e.OriginalSource.GetType().FullName == "System.Windows.Controls.TextBlock" && !_mvlbxItemTemp.FileType.Equals(FONEnumerators.FileType.Drive))
                    {
                        _tblImageName = _mvlbxItemTemp.Template.FindName("tblImageName", _mvlbxItemTemp) as TextBlock;
                        txtFileRename = _mvlbxItemTemp.Template.FindName("txtImageName", _mvlbxItemTemp) as TextBox;
                        _tblImageName.Visibility = Visibility.Hidden;

                        if (_mvlbxItemTemp.FileType.Equals(FONEnumerators.FileType.Folder))
                        {
                            _boolIsFileOrFolder = true;
                            _tblImageName.Visibility = Visibility.Hidden;
                            txtFileRename.Visibility = Visibility.Visible;
                            txtFileRename.Text = _tblImageName.Text.ToString();
                            _strOldFileName = CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + _tblImageName.Text.ToString();

                        }
                        else
                        {
                            _boolIsFileOrFolder = false;
                            // Same split as the F2 path: the box shows the name without extension
                            // and Tag keeps the extension.
                            txtFileRename.Text = _tblImageName.Text.Substring(0, _tblImageName.Text.LastIndexOf('.'));
                            txtFileRename.Tag = _tblImageName.Text.Substring(_tblImageName.Text.LastIndexOf('.'));

                            BitmapImage _bitMapImage = (_mvlbxItemTemp.Tag as BitmapImage);
                            if (File.Exists(_bitMapImage.UriSource.LocalPath))
                            {
                                _strOldFileName = _bitMapImage.UriSource.LocalPath;
                            }

                        }
                        txtFileRename.Visibility = Visibility.Visible;
                        txtFileRename.Focus();

                        txtFileRename.SelectionStart = 0;
                        txtFileRename.SelectAll();
                        _boolIsInEditMode = true;
                        txtFileRename.TextChanged += new TextChangedEventHandler(txtFileRename_TextChanged);
                        txtFileRename.KeyUp += new KeyEventHandler(txtFileRename_KeyUp);
                    }
                }
                else
                {
                    // when click other than the item which is in edit mode
                    if (txtFileRename != null && _tblImageName != null)
                    {
                        // A press on another item hides an open rename box without ending edit
                        // mode.
                        txtFileRename.Visibility = Visibility.Hidden;
                        _tblImageName.Visibility = Visibility.Visible;
                    }

                }
                if (_objUIElementUnderMouseOnDragStart != null)
                {
                    MultiValueListboxItem _mvlbxItem = _objUIElementUnderMouseOnDragStart as MultiValueListboxItem;

                    // A press on an image tagged "Enlarge" records the item, so the button-up
                    // handler opens the popup only when press and release hit the same item.
                    if (e.OriginalSource.GetType().FullName == "System.Windows.Controls.Image")
                    {
                        Image _imgZoomImage = e.OriginalSource as Image;
                        if (_imgZoomImage.Tag != null && _imgZoomImage.Tag.ToString().Equals("Enlarge"))
                        {
                            _mvlbxItemPhotoToBeEnlarged = _mvlbxItem;
                        }
                    }

                    if (_mvlbxItem.Tag != null)
                    {
                        // For an image whose source file has vanished, a file-open error is shown
                        // and the folder reloaded; the drag start stays set.
                        if (_mvlbxItem.FileType.Equals(FONEnumerators.FileType.Image))
                        {
                            BitmapImage _bitMapImage = (_mvlbxItem.Tag as BitmapImage);
                            if (File.Exists(_bitMapImage.UriSource.LocalPath))
                            {
                                if (_uiEleToBeDragged != null)
                                {
                                    _ptMouseOffsetWRTElementBeingDragged = e.GetPosition(_uiEleToBeDragged);    // Mouse location in the dragged element
                                }
                            }
                            else
                            {
                                CommonClass.ShowErrorControl(ErrorState.FileOpen, TransferStatus.NoTransfer, this, true);
                                GetMachineImages();
                            }
                        }
                        else
                        {
                            // Folders and drives can't be dragged, so the drag start state is
                            // cleared.
                            _boolIsMouseDownOnThumbnailsFolders = false;
                            _ptMouseOffsetWRTMainContainerOnMouseDown = new Point();    // Reset Mouse location in parent container
                            _objUIElementUnderMouseOnDragStart = null;
                        }
                    }
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        void txtFileRename_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return commits the rename through FileRename.
            if (e.Key == Key.Return)
            {
                if (_boolIsInEditMode)
                    FileRename();
            }
        }

        void txtFileRename_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        void txtFileRename_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Rebuilds the target path on each change: for a file the stored extension is added,
            // so "beach2" with Tag ".jpg" in "C:\Pics" gives "C:\Pics\beach2.jpg". Blank text
            // leaves the previous path, and FileRename treats blank text as no rename.
            _boolIsFileRenamed = true;
            TextBox _txtTextbox = e.Source as TextBox;
            if (_txtTextbox.Text.Trim() != string.Empty)
            {
                if (!_boolIsFileOrFolder)
                {
                    _strNewFileName = CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + _txtTextbox.Text + _txtTextbox.Tag.ToString();
                }
                else
                    _strNewFileName = CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + _txtTextbox.Text;
            }
        }
        /// <summary>
        /// Event handler to automatic sync list preview mouse left button up
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxDeviceImagesThumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A release during a drag that started on the phone list marks a drop on that
                // list.
                if (_boolIsDraggring && _boolIsMouseDownOnThumbnailsFolders)
                {
                    _boolWasDroppedOnThumbnailsFolder = true;
                }
                _boolIsMouseDownOnThumbnailsFolders = false;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        /// <summary>
        /// machine image left button up
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxMachineImages_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The enlarge popup opens only when the release hits the enlarge button on the
                // item pressed, the mouse moved too little to count as a drag, and the item is an
                // image.
                MultiValueListboxItem _listboxItem = e.Source as MultiValueListboxItem;
                if (_boolIsMouseDownOnMachineImages)
                {
                    if (e.OriginalSource.GetType().FullName == "System.Windows.Controls.Button")
                    {
                        Button _btnTemp = e.OriginalSource as Button;
                        if (_btnTemp.Name == "btnEnlargeImage" && e.Source.GetType().FullName == "TALDENOR.UI.Controls.MultiValueListboxItem" && _listboxItem.Equals(_mvlbxItemPhotoToBeEnlarged) && !IsDragGesture(e.GetPosition(grdDashboard), true))  
                        {
                            if (_listboxItem.FileType.Equals(FONEnumerators.FileType.Image))
                            {
                                uc_EnlargeedImagePopup.LoadImage(_listboxItem.Tag.ToString());
                                lbxMachineImages.DetachWrapPanelContent();
                                // A fresh item so a later release can't match the one just
                                // enlarged.
                                _mvlbxItemPhotoToBeEnlarged = new MultiValueListboxItem();
                            }
                        }
                    }
                    // A release during a drag marks a drop on the machine list.
                    if (_boolIsDraggring)
                    {
                        _boolWasDroppedOnMachineImages = true;
                    }
                }
                _boolIsMouseDownOnMachineImages = false;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Event handler for preview mouse move for machine images
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxMachineImages_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag from the machine list starts only while the phone list is visible, the
                // button is held, the press was on this list on an item, no drag runs and the move
                // counts as a drag gesture.
                if (lbxDeviceImagesThumb.Visibility == Visibility.Visible && e.LeftButton == MouseButtonState.Pressed && IsDragGesture(e.GetPosition(grdDashboard), true) && _boolIsMouseDownOnMachineImages && !_boolIsDraggring && e.LeftButton == MouseButtonState.Pressed && _objUIElementUnderMouseOnDragStart != null)
                {
                    // The adorner is created before DoDragDrop, which blocks until the drop ends;
                    // the finally block therefore runs after the drop handlers.
                    CreateAdorner();
                    _boolIsDraggring = true;
                    DragDrop.DoDragDrop(_lbxParentMachineImagesSelection, _objUIElementUnderMouseOnDragStart, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
            finally
            {
                // After the drag, ReleaseTargetRendering clears the drop flags set by the
                // handlers.
                if (_boolIsDraggring)
                {
                    ReleaseTargetRendering();
                }
            }
        }
        
        /// <summary>
        /// Event handler to preview mouse move for device images thumb
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxDeviceImagesThumb_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag from the phone list starts when the button is held, the move counts as a
                // drag gesture, the press was on an image and no drag runs.
                if (e.LeftButton == MouseButtonState.Pressed && IsDragGesture(e.GetPosition(grdDashboard), false) && !_boolIsDraggring && _boolIsMouseDownOnThumbnailsFolders && e.LeftButton == MouseButtonState.Pressed && _objUIElementUnderMouseOnDragStart != null)
                {
                    CreateAdorner();
                    _boolIsDraggring = true;
                    DragDrop.DoDragDrop(_lbxParentDeviceImagesThumbSelection, _objUIElementUnderMouseOnDragStart, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
            catch (Exception _exc)
            {
                // A failed drag removes the adorner and clears the transfer flag so the next drop
                // is not refused.
                RemoveAdorner();
                _boolIsDragDropTransferAlreadyInProgress = false;
                ExceptionLogger.AppendToLog(_exc);
            }
            finally
            {
                if (_boolIsDraggring)
                {
                    ReleaseTargetRendering();
                }
            }
        }

        /// <summary>
        /// Event handler for preview drag over
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void grdDashboard_PreviewDragOver(object sender, DragEventArgs e)
        {
            try
            {
                // The adorner follows the cursor with the original grip. Cursor at (300,200), grip
                // (20,10), element 100×80 gives left 280, top 190, right 380 and bottom 270.
                Point pointelementBeingDragged = e.GetPosition(sender as UIElement);
                double left = (pointelementBeingDragged.X - _ptMouseOffsetWRTElementBeingDragged.X);
                double top = (pointelementBeingDragged.Y - _ptMouseOffsetWRTElementBeingDragged.Y);

                double elementBeingDraggedRight = (pointelementBeingDragged.X + (_uiEleToBeDragged.RenderSize.Width - _ptMouseOffsetWRTElementBeingDragged.X));
                double elementBeingDraggedBottom = (pointelementBeingDragged.Y + (_uiEleToBeDragged.RenderSize.Height - _ptMouseOffsetWRTElementBeingDragged.Y));

                // The adorner is visible only while all four edges lie inside grdDashboard, for
                // the example above a grid wider than 380 and taller than 270.
                if (top > 0 && left > 0 && elementBeingDraggedRight < grdDashboard.RenderSize.Width && elementBeingDraggedBottom < grdDashboard.RenderSize.Height)
                    AdornerDragDropInstance.SetAdornerVisibile = true;
                else
                    AdornerDragDropInstance.SetAdornerVisibile = false;

                AdornerDragDropInstance.LeftMargin = left;
                AdornerDragDropInstance.TopMargin = top;

                // Handled stops the preview here, so elements below grdDashboard get no drag-over
                // handling.
                e.Handled = true;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        void grdDashboard_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Drops on the outer grids and panels all go to HandleImageDropOutsideList.
                HandleImageDropOutsideList();
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        void brdMachinePath_Drop(object sender, DragEventArgs e)
        {
            try
            {
                HandleImageDropOutsideList();
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        void spnlPhoneName_Drop(object sender, DragEventArgs e)
        {
            try
            {
                HandleImageDropOutsideList();
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        void grdDashboardOuter_Drop(object sender, DragEventArgs e)
        {
            try
            {
                HandleImageDropOutsideList();
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        void grdFONContainer_Drop(object sender, DragEventArgs e)
        {
            try
            {
                HandleImageDropOutsideList();
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        private void HandleImageDropOutsideList()
        {
            // Drop bubbles, so a drop on a list reaches these containers after the list has set
            // its flag; only when neither flag is set is the drag treated as ended outside: flags
            // are reset, the adorner is removed and the transfer flag cleared.
            if (!_boolWasDroppedOnMachineImages && !_boolWasDroppedOnThumbnailsFolder)
            {
                _boolWasDroppedOnDashboard = true;
                ReleaseTargetRendering();
                RemoveAdorner();
                _boolIsDragDropTransferAlreadyInProgress = false;
            }
        }

        /// <summary>
        /// Event handler for device images drop down
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxDeviceImagesThumb_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Marked first so the bubbling Drop on the outer containers doesn't treat this as
                // an outside drop.
                _boolWasDroppedOnThumbnailsFolder = true;

                // Only a drag that started on the machine list sends a file; a drag from the phone
                // list onto itself does nothing.
                if (_boolIsDraggring && _boolIsMouseDownOnMachineImages)
                {
                    _boolIsDraggring = false;
                    MultiValueListboxItem _mvlbxDroppedItem = e.Data.GetData(typeof(MultiValueListboxItem)) as MultiValueListboxItem;
                    if (_mvlbxDroppedItem != null)
                    {
                        // Source path is the shown machine folder plus the dropped item's name.
                        _strfileDroppedOnDeviceFolder = CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + _mvlbxDroppedItem.Content;
                        // The phone name gets a number when the folder already has it, for example
                        // "a.jpg" becomes "a1.jpg".
                        _strfileNameDroppedOnDeviceFolder = GetFileNameForDevice(Path.GetFileName(_strfileDroppedOnDeviceFolder));

                        // The source folder must still exist; otherwise the nearest existing
                        // ancestor becomes the machine path and is reloaded.
                        if (Directory.Exists(CommonClass.NavigationPathOfMachine))
                        {
                            _ucProgressBar.ResetStatus();
                            _ucProgressBar.Visibility = Visibility.Visible;
                            TransferDataToMobile();
                            // The dashboard is disabled during the send; EnableDashboard, the
                            // cancel notification and the transfer-not-completed event enable it
                            // again.
                            grdDashboard.IsEnabled = false;
                            _boolIsMouseDownOnMachineImages = false;
                        }
                        else
                        {
                            CommonClass.ShowErrorControl(ErrorState.FileOpen, TransferStatus.NoTransfer, this, true);
                            CommonClass.NavigationPathOfMachine = GetValidNavigationPath(CommonClass.NavigationPathOfMachine);
                            GetMachineImages();
                        }
                    }
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
            finally
            {
                _boolIsMouseDownOnThumbnailsFolders = false;
                RemoveAdorner();
            }
        }

        /// <summary>
        /// Event handler for drop for machine images
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void lbxMachineImages_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Only one phone-to-machine copy at a time; a second drop shows a message and ends
                // the drag.
                if (_boolIsDragDropTransferAlreadyInProgress)
                {
                    CommonClass.ShowErrorControl(null, this.FindResource("DB_FileTransferNotCompleted").ToString(), this, true);
                    _boolIsMouseDownOnThumbnailsFolders = false;
                    RemoveAdorner();
                    return;
                }

                _boolWasDroppedOnMachineImages = true;

                // The drive list has no folder to copy into.
                if (CommonClass.NavigationPathOfMachine.Length == 0)
                {
                    CommonClass.ShowErrorControl(null, this.FindResource("ERR_CantCopyImage").ToString(), this, true);
                    _boolIsMouseDownOnThumbnailsFolders = false;
                    RemoveAdorner();
                    return;
                }

                if (_boolIsDraggring && _boolIsMouseDownOnThumbnailsFolders)
                {
                    // Flagged before the transfer starts, so the watcher's Created handler leaves
                    // the arriving file to the progress handler.
                    _boolIsDragDropTransferAlreadyInProgress = true;
                    _boolIsDraggring = false;
                    MultiValueListboxItem _mvlbxDroppedItem = e.Data.GetData(typeof(MultiValueListboxItem)) as MultiValueListboxItem;
                    _strfileDroppedOnMachineFolder = _mvlbxDroppedItem.ImageName.ToString();

                    // The name comes from the device; only its last component is used on the machine
                    string _strLocalFileName = Path.GetFileName(_strfileDroppedOnMachineFolder);
                    // Names made only of dots and spaces, such as "..", don't name a file inside
                    // the folder and are refused with an invalid-path error.
                    if (_strLocalFileName.Trim('.', ' ').Length == 0)
                    {
                        _boolIsDragDropTransferAlreadyInProgress = false;
                        _boolIsMouseDownOnThumbnailsFolders = false;
                        CommonClass.ShowErrorControl(ErrorState.InvalidPath, TransferStatus.NoTransfer, this, true);
                        return;
                    }

                    // At a root like "C:\" the name is appended directly, elsewhere after a
                    // separator; GetFileNameForMachine then numbers the name if it exists.
                    if (CommonClass.NavigationPathOfMachine.EndsWith(@":\"))
                    {
                        _strfileDestinationDroppedOnMachineFolder = GetFileNameForMachine(CommonClass.NavigationPathOfMachine + _strLocalFileName);
                    }
                    else
                    {
                        _strfileDestinationDroppedOnMachineFolder = GetFileNameForMachine(CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + _strLocalFileName);
                    }

                    // The target folder must still exist; otherwise the nearest existing ancestor
                    // is shown and no copy starts.
                    if (Directory.Exists(CommonClass.NavigationPathOfMachine))
                    {
                        grdDashboard.IsEnabled = false;
                        _ucProgressBar.ResetStatus();
                        _ucProgressBar.Visibility = Visibility.Visible;
                        TransferDataToMachine();
                    }
                    else
                    {
                        CommonClass.ShowErrorControl(ErrorState.InvalidPath, TransferStatus.NoTransfer, this, true);
                        CommonClass.NavigationPathOfMachine = GetValidNavigationPath(CommonClass.NavigationPathOfMachine);
                        GetMachineImages();
                    }
                    _boolIsMouseDownOnThumbnailsFolders = false;
                }
            }
            catch (COMException _exc)
            {
                CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
            finally
            {
                // Runs on every exit, including the early returns above, so the machine press and
                // the adorner never outlive a drop.
                _boolIsMouseDownOnMachineImages = false;
                RemoveAdorner();
            }
        }

        private string GetValidNavigationPath(string dirPath)
        {
            // Walks up until an existing folder is found: "C:\A\B" with only "C:\A" present gives
            // "C:\A". When even the root is missing, GetParent returns null and the loop throws;
            // both callers catch and log it.
            while (!Directory.Exists(dirPath))
            {
                dirPath = Directory.GetParent(dirPath).FullName;
            }
            return dirPath;
        }

        private void ReleaseTargetRendering()
        {
            // Ends drag visuals on the list that was pressed, then clears drop flags; the
            // mouse-down flags are read before the outside-drop branch clears them.
            if (_boolIsMouseDownOnMachineImages)
            {
                lbxMachineImages.ReleaseTargetRendering();
                (lbxMachineImages.Template.FindName("ItemHolder", lbxMachineImages) as DirectManipulationWrapPanel).ReleaseTargetRendering();
            }
            if (_boolIsMouseDownOnThumbnailsFolders)
            {
                lbxDeviceImagesThumb.ReleaseTargetRendering();
                (lbxDeviceImagesThumb.Template.FindName("ItemHolder", lbxDeviceImagesThumb) as DirectManipulationStackPanel).ReleaseTargetRendering();
            }
            if (_boolWasDroppedOnThumbnailsFolder)
            {
                _boolWasDroppedOnThumbnailsFolder = false;
                _boolIsDraggring = false;
            }
            if (_boolWasDroppedOnMachineImages)
            {
                _boolWasDroppedOnMachineImages = false;
                _boolIsDraggring = false;
            }
            // An outside drop also clears both mouse-down flags, since no list handler did so.
            if (_boolWasDroppedOnDashboard)
            {
                _boolWasDroppedOnDashboard = false;
                _boolIsMouseDownOnMachineImages = false;
                _boolIsMouseDownOnThumbnailsFolders = false;
                _boolIsDraggring = false;
            }
        }

        void lbxMachineImages_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel input is swallowed in both lists, so the mouse wheel doesn't scroll them.
            e.Handled = true;
        }

        void lbxDeviceImagesThumb_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        #region Methods
        void btnGoNextToDashboard_Click(object sender, RoutedEventArgs e)
        {
            bool boolOldSettingsSaved = false;
            try
            {
                // Saves the setup; on success the device moves to the front of
                // CommonClass.LstBluetoothDevices, which the settings handler reads as the current
                // device, the paths are reset and the dashboard is built.
                boolOldSettingsSaved = SaveDeviceSettings();
                if (boolOldSettingsSaved)
                {
                    grdAdvanceOptions.Visibility = Visibility.Collapsed;
                    for (int _intCount = 0; _intCount < CommonClass.LstBluetoothDevices.Count; _intCount++)
                    {
                        if (_deviceObjectInstanceOnDashboard != null && CommonClass.LstBluetoothDevices[_intCount].Address == _deviceObjectInstanceOnDashboard.Address)
                        {
                            // Remove, insert at 0, then break, so the loop index is not used after
                            // the list changed.
                            CommonClass.LstBluetoothDevices.Remove(CommonClass.LstBluetoothDevices[_intCount]);
                            CommonClass.LstBluetoothDevices.Insert(0, _deviceObjectInstanceOnDashboard);
                            break;
                        }
                    }

                    CommonClass.ResetNavigationPath();
                    InitializeDashboard();
                }
                else if (rdbAutomaticTransfer.IsChecked == true && txtBrowse.Text.Equals(string.Empty))
                {
                    CommonClass.ShowErrorControl(null, this.FindResource("ERR_SelectFolderForAutomaticSync").ToString(), this, true);
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }
        /// <summary>
        /// Event handler for logout button click from settings
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">instance containing the event data</param>
        void btnLogOutConnected_Click(object sender, RoutedEventArgs e)
        {
            // Saves the entered settings, then disconnects through the dashboard logout.
            SaveDeviceSettings();
            btnLogoutDashboard_Click(null, null);
        }


        /// <summary>
        /// Checkes if the control is paired in the past
        /// </summary>
        /// <returns>if paired - true else false</returns>
        private bool BoolMobileProfileExist()
        {
            // Create instance of settings
            List<DeviceSettings> _lstOfBluetoothDeviceSettings = DeviceClassInstance.GetProfilesList();
            // The first stored profile whose address matches is copied onto the device object,
            // which is marked connected and profiled and moved to index 0 of LstBluetoothDevices.
            for (int _intIndex = 0; _intIndex < _lstOfBluetoothDeviceSettings.Count; _intIndex++)
            {
                if (_lstOfBluetoothDeviceSettings[_intIndex].DeviceAddress.Equals(_deviceObjectInstanceOnDashboard.Address))
                {
                    _deviceObjectInstanceOnDashboard.CustomName = _lstOfBluetoothDeviceSettings[_intIndex].CustomDeviceName;
                    _deviceObjectInstanceOnDashboard.IsAutoConnect = _lstOfBluetoothDeviceSettings[_intIndex].IsAutoConnect;
                    _deviceObjectInstanceOnDashboard.IsAutoSync = _lstOfBluetoothDeviceSettings[_intIndex].IsAutoSync;
                    _deviceObjectInstanceOnDashboard.IsConnected = true;
                    _deviceObjectInstanceOnDashboard.IsProfiledDevice = true;
                    _deviceObjectInstanceOnDashboard.SyncPath = _lstOfBluetoothDeviceSettings[_intIndex].SyncPath;
                    _deviceObjectInstanceOnDashboard.ShowDashboardVisualCue = _lstOfBluetoothDeviceSettings[_intIndex].ShowDashboardVisualCue;
                    for (int _intCount = 0; _intCount < CommonClass.LstBluetoothDevices.Count; _intCount++)
                    {
                        if (_deviceObjectInstanceOnDashboard != null && CommonClass.LstBluetoothDevices[_intCount].Address == _deviceObjectInstanceOnDashboard.Address)
                        {
                            CommonClass.LstBluetoothDevices.Remove(CommonClass.LstBluetoothDevices[_intCount]);
                            CommonClass.LstBluetoothDevices.Insert(0, _deviceObjectInstanceOnDashboard);
                            break;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the mouse moved far enough horizontally since mouse down to start a drag
        /// </summary>
        /// <param name="currentLocation">current mouse location in the dashboard</param>
        /// <param name="isSourceMachine">whether the drag starts from the machine images</param>
        /// <returns>true if it is a drag gesture</returns>
        private bool IsDragGesture(Point currentLocation, bool isSourceMachine)
        {
            // Both offsets stay 0, so the thresholds are the system minimum drag distances.
            double horizontalOffset = 0, verticalOffset = 0;
            if (isSourceMachine)
            {
                horizontalOffset = 0;
                verticalOffset = 0;
            }

            double top = Math.Abs(currentLocation.Y - _ptMouseOffsetWRTMainContainerOnMouseDown.Y);
            double left = Math.Abs(currentLocation.X - _ptMouseOffsetWRTMainContainerOnMouseDown.X);

            double dragHorizontalDistance = SystemParameters.MinimumHorizontalDragDistance + horizontalOffset;
            double dragVerticalDistance = SystemParameters.MinimumVerticalDragDistance + verticalOffset;

            // A move beyond either threshold counts only when it is more horizontal than vertical:
            // 10 right and 3 down is a drag, 3 right and 10 down is not.
            if (left > dragHorizontalDistance || top > dragVerticalDistance)
            {
                if (left > top) return true;
                else return false;
            }
            return false;
        }

        /// <summary>
        /// Creates the adorner showing the dragged element
        /// </summary>
        private void CreateAdorner()
        {
            // Any earlier adorner is removed first so only one is on the layer.
            RemoveAdorner();

            AdornerDragDropInstance = new AdornerDragDrop(grdDashboard, _uiEleToBeDragged);

            AdornerLayer.GetAdornerLayer(grdDashboard).Add(AdornerDragDropInstance);
        }

        /// <summary>
        /// Finds the list item under the given point
        /// </summary>
        /// <param name="sourceContainer">list to search in</param>
        /// <param name="mouseLocation">point relative to the list</param>
        /// <param name="selectedUIElement">container element of the found item</param>
        /// <returns>found item or null</returns>
        private object GetSelectedItemFromPoint(DirectManipulationListSelector sourceContainer, Point mouseLocation, out System.Windows.UIElement selectedUIElement)
        {
            // Hit-tests the list, then walks up the visual tree from the hit element until
            // ItemContainerGenerator maps it to an item; reaching the list itself means empty
            // space and returns null. A found item is also stored in
            // _objUIElementUnderMouseOnDragStart.
            selectedUIElement = null;

            // Get the UIElement being clicked on
            UIElement _element = sourceContainer.InputHitTest(mouseLocation) as UIElement;

            if (_element != null)
            {
                object _item = DependencyProperty.UnsetValue;

                // Get the corresponding item
                while (_item == DependencyProperty.UnsetValue)
                {
                    _item = sourceContainer.ItemContainerGenerator.ItemFromContainer(_element);

                    // If item not found, go up to the parent (ContentPresenter)
                    if (_item == DependencyProperty.UnsetValue)
                    {
                        _element = VisualTreeHelper.GetParent(_element) as UIElement;
                    }

                    // If parent is the 'sourceContainer' then the item was not found
                    if (_element == sourceContainer)
                        return null;
                }

                if (_item != DependencyProperty.UnsetValue)
                {
                    // The item has been found
                    _objUIElementUnderMouseOnDragStart = _item;
                    selectedUIElement = _element;
                    return _item;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the drag adorner
        /// </summary>
        private void RemoveAdorner()
        {
            // Removing and nulling lets the drop handlers call this repeatedly.
            if (AdornerDragDropInstance != null)
            {
                AdornerLayer.GetAdornerLayer(grdDashboard).Remove(AdornerDragDropInstance);
                AdornerDragDropInstance = null;
            }
        }

        /// <summary>
        /// Sends the dropped file to the mobile device
        /// </summary>
        private void TransferDataToMobile()
        {
            try
            {
                // Sends the dropped machine file to the current phone folder under the name from
                // GetFileNameForDevice; progress and result arrive through
                // UpdateDashBoardProgressBar.
                DeviceClassInstance.SendFileToDevice(_strfileDroppedOnDeviceFolder, CommonClass.NavigationPathOfMobile, _strfileNameDroppedOnDeviceFolder);
            }
            catch (COMException _exc)
            {
                CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        /// <summary>
        /// Fetches the dropped file from the mobile device to the machine
        /// </summary>
        private void TransferDataToMachine()
        {
            try
            {
                // Copies the dropped phone file from the current phone folder to the numbered
                // machine path; progress and result arrive through UpdateDashBoardProgressBar.
                DeviceClassInstance.SendFileFromDevice(CommonClass.NavigationPathOfMobile, _strfileDroppedOnMachineFolder, _strfileDestinationDroppedOnMachineFolder);
            }
            catch (COMException _exc)
            {
                CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }
        
        /// <summary>
        /// Loads the folders and images of the current machine path into the machine list
        /// </summary>
        /// <returns>true if the path could be loaded</returns>
        bool GetMachineImages()
        {
            try
            {
                // Rebuilds the machine list: visible, non-system folders first, then visible,
                // non-empty image files, then selects the first item. A missing folder returns
                // false with nothing changed; any other failure clears the path, logs, shows an
                // error and returns false.
                DirectoryInfo _diNavigationPath = new DirectoryInfo(CommonClass.NavigationPathOfMachine);
                if (!_diNavigationPath.Exists)
                    return false;
                tblPhotosOnHP.Text = CommonClass.NavigationPathOfMachine;
                FileInfo[] _fiFilesAvailable = _diNavigationPath.GetFiles();
                DirectoryInfo[] _diFolders = _diNavigationPath.GetDirectories();
                // The list is cleared only after both reads worked, so a failing read leaves the
                // old items.
                lbxMachineImages.Items.Clear();

                MultiValueListboxItem _mvlbxItem;
                DirectoryInfo _diDirectoryFileParent;
                FileAttributes _faAttr;
                bool _boolFileExistsInFolder = false;
                spnlNoImagesTextMessageOnMachine.Visibility = Visibility.Collapsed;
                foreach (DirectoryInfo item in _diFolders)
                {
                    try
                    {
                        _faAttr = item.Attributes;
                        if ((_faAttr & FileAttributes.Hidden) != FileAttributes.Hidden && (_faAttr & FileAttributes.System) != FileAttributes.System)
                        {
                            _mvlbxItem = new MultiValueListboxItem();

                            // A folder is filled when it has a subfolder or at least one image
                            // file; a folder holding only "notes.txt" shows the empty icon.
                            _diDirectoryFileParent = new DirectoryInfo(CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + item.Name);
                            FileInfo[] _fiExistsInFolder = _diDirectoryFileParent.GetFiles();
                            
                            if (_diDirectoryFileParent.GetDirectories().Length > 0)
                            {
                                _boolFileExistsInFolder = true;
                            }
                            else if (_fiExistsInFolder.Length > 0)
                            {
                                foreach(FileInfo file in _fiExistsInFolder)
                                {
                                    if(CommonClass.IsImageFileName(file.Name))
                                    {
                                        _boolFileExistsInFolder = true;
                                        break;
                                    }
                                }
                            }

                            if (_boolFileExistsInFolder)
                            {
                                _mvlbxItem.Tag = CommonClass.FolderIconForMachine;
                                _mvlbxItem.FolderIcon = FONEnumerators.FolderIcon.Filled;
                                // The flag is shared across the loop and reset after each filled
                                // folder.
                                _boolFileExistsInFolder = false;
                            }
                            else
                            {
                                _mvlbxItem.Tag = CommonClass.EmptyFolderIconForMachine;
                                _mvlbxItem.FolderIcon = FONEnumerators.FolderIcon.Empty;
                            }
                            _mvlbxItem.Content = item.Name;
                            _mvlbxItem.ToolTip = this.FindResource("DB_TooltipFolder").ToString();
                            _mvlbxItem.FileType = FONEnumerators.FileType.Folder;

                            // After a rename the renamed entry is marked, since _strNewFileName
                            // equals its full path while _boolIsFileRenamed is still set.
                            if (_strNewFileName == CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + item.Name && _boolIsFileRenamed)
                            {
                                _mvlbxItem.IsSelected = true;
                            }
                            lbxMachineImages.Items.Add(_mvlbxItem);
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Access to some system folders is denied; such folders are skipped
                    }
                }
                foreach (FileInfo item in _fiFilesAvailable)
                {
                    _faAttr = item.Attributes;

                    // Hidden files, non-images and zero-length files are skipped, as are images
                    // whose thumbnail can't be built.
                    if ((_faAttr & FileAttributes.Hidden) != FileAttributes.Hidden && CommonClass.IsImageFileName(item.Name) && item.Length != 0)
                    {
                        _mvlbxItem = new MultiValueListboxItem();
                        _mvlbxItem.Content = item.Name;

                        try
                        {
                            _mvlbxItem.Tag = CommonClass.GetImageSource(item.FullName);
                        }
                        catch (Exception)
                        {
                            _mvlbxItem.Tag = null;
                        }
                        if (_mvlbxItem.Tag != null)
                        {
                            _mvlbxItem.ToolTip = this.FindResource("DB_TooltipImage").ToString();
                            _mvlbxItem.FileType = FONEnumerators.FileType.Image;
                            // Convert.ToUInt32 throws for files of 4 GiB or more, which sends the
                            // whole load to the outer catch.
                            _mvlbxItem.ImageSize = CommonClass.GetImageSizeInKb(Convert.ToUInt32(item.Length)) + " " + this.FindResource("CM_KB").ToString();

                            if (_strNewFileName == CommonClass.NavigationPathOfMachine + System.IO.Path.DirectorySeparatorChar + item.Name && _boolIsFileRenamed)
                            {
                                _mvlbxItem.IsSelected = true;
                            }
                            _mvlbxItem.FolderIcon = FONEnumerators.FolderIcon.Images;
                            lbxMachineImages.Items.Add(_mvlbxItem);
                        }
                    }
                }
                // if machine has folder or file, only then display images, then display message
                if (lbxMachineImages.Items.Count > 0)
                {
                    spnlNoImagesTextMessageOnMachine.Visibility = Visibility.Collapsed;

                    // Select the first item
                    lbxMachineImages.SelectedIndex = 0;
                    (lbxMachineImages.Items[0] as MultiValueListboxItem).IsSelected = true;

                }
                else
                {
                    spnlNoImagesTextMessageOnMachine.Visibility = Visibility.Visible;
                }
                return true;
            }
            catch (Exception _exc)
            {
                // On failure the path becomes empty, which callers and later handlers treat as the
                // drive list.
                CommonClass.NavigationPathOfMachine = string.Empty;
                ExceptionLogger.AppendToLog(_exc);
                CommonClass.ShowErrorControl(ErrorState.Error, TransferStatus.NoTransfer, this, true);
                return false;
            }
        }

        /// <summary>
        /// function to retrieve the images from the mobile device
        /// </summary>
        private void GetMobileDeviceImages()
        {
            try
            {
                // Only starts the listing; NotifyDashboardHidePreloader fills the list and hides
                // the preloader.
                TALDENOR.CommonClasses.CommonClass.ShowMobilePreloader(Visibility.Visible);
                DeviceClassInstance.GetDeviceFiles();
            }
            catch (COMException _exc)
            {
                CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
            }
        }

        /// <summary>
        /// Get new file name for sys folder
        /// </summary>
        /// <param name="fileName">old file name</param>
        /// <returns>unique file name</returns>
        string GetFileNameForMachine(string fileName)
        {
            // Adds a number before the extension until no file has the name: "C:\P\a.jpg" becomes
            // "C:\P\a1.jpg", then "C:\P\a2.jpg". Names without an extension and an empty input
            // come back unchanged.
            int intCount = 1;
            try
            {
                if (fileName.Length > 0)
                {
                    string _strFileExtension = System.IO.Path.GetExtension(fileName);
                    string _tempappend = string.Empty;
                    if (_strFileExtension.Length > 0)
                    {
                        while (File.Exists(fileName))
                        {
                            if (intCount > 1)
                            {
                                _tempappend = (intCount - 1).ToString();
                            }
                            // Each step strips the previous number with the extension and appends
                            // the next; for "a1.jpg", removing "1.jpg" leaves "a" and appending
                            // gives "a2.jpg".
                            fileName = fileName.Replace(_tempappend + _strFileExtension, string.Empty) + intCount.ToString() + _strFileExtension;
                            ++intCount;
                        }
                    }
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
            return fileName;
        }

        /// <summary>
        /// Returns unique name for the file dropped on device
        /// </summary>
        /// <param name="fileName">initial file name</param>
        /// <returns>unique file name</returns>
        string GetFileNameForDevice(string fileName)
        {
            // Same numbering against the names listed for the phone folder: "photo.jpg" becomes
            // "photo1.jpg" when that name is listed, then "photo2.jpg"; the comparison is
            // case-sensitive.
            if (_lstDeviceFileNames != null && fileName.Length > 0)
            {
                int intCount = 1;
                string _strFileExtension = System.IO.Path.GetExtension(fileName);
                string _tempappend = string.Empty;
                while (_lstDeviceFileNames.Contains(fileName))
                {
                    if (intCount > 1)
                    {
                        _tempappend = (intCount - 1).ToString();
                    }
                    fileName = fileName.Replace(_tempappend + _strFileExtension, string.Empty) + intCount.ToString() + _strFileExtension;
                    intCount++;
                }
            }
            return fileName;
        }

        /// <summary>
        /// initialize the bluetooth device name label
        /// </summary>
        private void SetBluetoothDeviceName()
        {
            // Shows the custom name with the device name in brackets, such as "MyPhone2 (My
            // Phone-2)".
            tblFonName.Text = _deviceObjectInstanceOnDashboard.CustomName + " (" + _deviceObjectInstanceOnDashboard.Name + ")";
        }

        /// <summary>
        /// Checks whether any image exists in the given files
        /// </summary>
        /// <param name="_fileInfoFileParent">files of the folder</param>
        /// <returns>1 if an image exists, else 0</returns>
        private int GetFileExistsInFolder(FileInfo[] _fileInfoFileParent)
        {
            // Stops at the first image, so the result is only ever 0 or 1.
            int intExistFilesInParent = 0;
            foreach (FileInfo item in _fileInfoFileParent)
            {
                if (CommonClass.IsImageFileName(item.Name))
                {
                    intExistFilesInParent += 1;
                    break;
                }
            }
            return intExistFilesInParent;
        }


        /// <summary>
        /// save the default settings when user clickes on next button for the first time
        /// this actually adds the device to the settings XML since it is the first time
        /// </summary>
        private bool SaveDeviceSettings()
        {
            // Builds settings from the setup screen, saves a new profile for a device without one,
            // and on success copies the values onto the device object. Returns false without
            // copying when automatic transfer has no folder, when a new profile can't be saved, or
            // on an exception.
            DeviceSettings _settings = new DeviceSettings();
            bool _boolFlagToSaveXml = false;
            try
            {
                _settings.CustomDeviceName = txtPhoneName.Text;
                _settings.DeviceName = _deviceObjectInstanceOnDashboard.Name;
                _settings.DeviceAddress = _deviceObjectInstanceOnDashboard.Address;
                // The sync path always gets a leading separator: "DCIM" becomes "\DCIM", and an
                // empty box gives "\".
                _settings.SyncPath = System.IO.Path.DirectorySeparatorChar + txtBrowse.Text.Trim();
                // A new profile always starts with the dashboard visual cue on.
                _settings.ShowDashboardVisualCue = true;

                // IsChecked is nullable; an unset button leaves IsAutoConnect at its default.
                if (rdbAutomaticConnect.IsChecked.HasValue)
                {
                    _settings.IsAutoConnect = Convert.ToBoolean(rdbAutomaticConnect.IsChecked);
                }

                //Check for updatinng the _settings.SyncPath and _settings.IsAutoSync
                if (rdbAutomaticTransfer.IsChecked == true && rdbAutomaticTransfer.IsChecked == true)
                {
                    // Automatic transfer without a folder returns false, as does a failed save.
                    // btnGoNextToDashboard_Click shows the folder error only for the former.
                    if (txtBrowse.Text.Equals(string.Empty))
                    {
                        return false;
                    }
                    else
                    {
                        _settings.IsAutoSync = true;
                    }
                }
                else if (rdbManualTransfer.IsChecked == true && rdbManualTransfer.IsChecked == true)
                {
                    // With neither transfer option checked, IsAutoSync keeps its default.
                    _settings.IsAutoSync = false;
                }


                //Save mobile profile only if it does not exists other wise user attributes are already updated
                if (!_deviceObjectInstanceOnDashboard.IsProfiledDevice)
                {
                    // Only a device without a profile is saved here; a profiled device's values
                    // still reach the device object below.
                    try
                    {
                        string _scustomDevicesFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + Path.DirectorySeparatorChar + _settings.CustomDeviceName;
                        // The save result decides: success creates the device folder under My
                        // Pictures, failure is reported as a name already in use.
                        _boolFlagToSaveXml = UserClassInstance.SaveDeviceAttributes(_settings);
                        //Automatically create folders on machine.
                        if (_boolFlagToSaveXml)
                            UserClassInstance.RestoreMobileFolderOnMchine(_scustomDevicesFolderPath);
                        else
                        {
                            CommonClass.ShowErrorControl(null, this.FindResource("ERR_ProfileNameExists").ToString(), this, true);
                            return false;
                        }
                    }
                    catch (Exception _exc)
                    {
                        ExceptionLogger.AppendToLog(_exc);                        
                        return false;
                    }
                }
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);                
                return false;
            }
            // Reached only after a successful path; the device object takes the new values and
            // counts as profiled.
            _deviceObjectInstanceOnDashboard.CustomName = _settings.CustomDeviceName;
            _deviceObjectInstanceOnDashboard.IsAutoConnect = _settings.IsAutoConnect;
            _deviceObjectInstanceOnDashboard.IsAutoSync = _settings.IsAutoSync;
            _deviceObjectInstanceOnDashboard.IsProfiledDevice = true;
            _deviceObjectInstanceOnDashboard.SyncPath = _settings.SyncPath;
            _deviceObjectInstanceOnDashboard.ShowDashboardVisualCue = _settings.ShowDashboardVisualCue;
            return true;
        }

        private void objTimer_Tick(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Sets up the machine and mobile views of the dashboard and shows it
        /// </summary>
        private void InitializeDashboard()
        {
            // Builds the dashboard for a profiled device in a fixed order: paths, watcher,
            // thumbnail folder, device label, machine list and phone listing, then shows the grid.
            try
            {
                // Change the dashboard layout for showing visual cue.
                if (_deviceObjectInstanceOnDashboard.ShowDashboardVisualCue)
                {
                    // With the visual cue on, the auto-sync layout is loaded with its own clone of
                    // the device object.
                    CommonClass.LoadControlObjParam(_deviceObjectInstanceOnDashboard.Clone() as DeviceObject, FONEnumerators.LoadControl.AutoSynch);
                }
                // The machine view opens the per-device folder under My Pictures, or My Pictures
                // itself when RestoreMobileFolderOnMchine returns false.
                _mobileFolderOnMachine = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + Path.DirectorySeparatorChar + _deviceObjectInstanceOnDashboard.CustomName;
                CommonClass.NavigationPathOfMachine = _mobileFolderOnMachine;

                // Check for machine mobile folder exists, if not, take the pictures folder
                bool boolIsMobileFolderExist = UserClassInstance.RestoreMobileFolderOnMchine(_mobileFolderOnMachine);
                if (!boolIsMobileFolderExist)
                {
                    CommonClass.NavigationPathOfMachine = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                }
                // The phone view starts at the root "\".
                CommonClass.NavigationPathOfMobile = Path.DirectorySeparatorChar.ToString();

                // The watcher covers the auto-sync folder and its subfolders; its handlers compare
                // against the shown folder, so events elsewhere in that tree change the list only
                // for deletions whose parent folder is gone.
                _watcherMachineFolder = new FileSystemWatcher(CommonClass.AutoSynchPathOnMachine);
                _watcherMachineFolder.EnableRaisingEvents = true;
                _watcherMachineFolder.IncludeSubdirectories = true;
                _watcherMachineFolder.Deleted += new FileSystemEventHandler(_watcherMachineFolder_Deleted);
                _watcherMachineFolder.Created += new FileSystemEventHandler(_watcherMachineFolder_Created);
                _watcherMachineFolder.Changed += new FileSystemEventHandler(_watcherMachineFolder_Changed);
                _watcherMachineFolder.Renamed += new RenamedEventHandler(_watcherMachineFolder_Renamed);

                // Sets directory for thumbnail
                SetupDeviceDirectoryForThumbnails();

                // Set bluetooth device name
                SetBluetoothDeviceName();

                // Get machine images in the machine image control
                GetMachineImages();

                // Get Images or FONs in the mobile control
                GetMobileDeviceImages();

                // The auto-sync button is enabled only for devices set to auto-sync.
                if (_deviceObjectInstanceOnDashboard.IsAutoSync)
                {
                    btnAutoSynch.IsEnabled = true;
                }
                else
                {
                    btnAutoSynch.IsEnabled = false;
                }

                grdConnected.Visibility = Visibility.Collapsed;
                grdDashboard.Visibility = Visibility.Visible;
                Storyboard _sbOnLoadingGrid = this.FindResource("OnLoadingGrid") as Storyboard;
                if (_sbOnLoadingGrid != null)
                    _sbOnLoadingGrid.Begin(grdDashboard, true);

            }
            catch (COMException _exc)
            {
                CommonClass.CommonExceptionHandler(_exc, _deviceObjectInstanceOnDashboard, this);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        /// <summary>
        /// Sets up the directory on the PC where the images from the mobile device are downloaded
        /// and starts fetching the thumbnails into it
        /// </summary>
        private void SetupDeviceDirectoryForThumbnails()
        {
            // The thumbnail folder mirrors the phone path, kept in step by the navigation
            // handlers; it is created only when neither a folder nor a file has that path.
            try
            {
                // save thumb nail path
                string _thumbNailTargetDir = _deviceObjectInstanceOnDashboard.ThumbnailPath;
                // If thumbnail path not exists, create
                if (!Directory.Exists(_thumbNailTargetDir) && !File.Exists(_thumbNailTargetDir))
                    Directory.CreateDirectory(_thumbNailTargetDir);

                DirectoryInfo _diThumbnailPath = new DirectoryInfo(_thumbNailTargetDir);
                FileInfo[] _fiThumbnailFiles = _diThumbnailPath.GetFiles();
                List<string> _strFilesAvailableInThumbPath = new List<string>();
                // The images already in the folder are passed to FetchThumbnails along with the
                // folder path.
                foreach (FileInfo item in _fiThumbnailFiles)
                {
                    if (CommonClass.IsImageFileName(item.FullName))
                        _strFilesAvailableInThumbPath.Add(item.FullName);
                }
                DeviceClassInstance.FetchThumbnails(_thumbNailTargetDir, _strFilesAvailableInThumbPath);
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc); 
                
            }
        }

        private void _tempDirFileWatcher_Created(object sender, FileSystemEventArgs e)
        {
        }

        /// <summary>
        /// Resets dashboard level flags
        /// </summary>
        void ResetDashboardFields()
        {
            // Clears drag, drop and transfer state and the stored paths; rename state and the
            // watcher keep their values.
            _boolIsDraggring = false;
            _boolIsMouseDownOnMachineImages = false;
            _boolIsMouseDownOnThumbnailsFolders = false;
            _boolWasDroppedOnThumbnailsFolder = false;
            _boolWasDroppedOnMachineImages = false;
            _boolWasDroppedOnDashboard = false;
            _boolIsDragDropTransferAlreadyInProgress = false;
            _boolHasTransferCancelledByTheUser = false;
            _strfileDroppedOnDeviceFolder = string.Empty;
            _strfileDroppedOnMachineFolder = string.Empty;
            _strfileDestinationDroppedOnMachineFolder = string.Empty;
            _strfileNameDroppedOnDeviceFolder = string.Empty;

            _strOldNavigationPathOfMachine = string.Empty;
            _strOldNavigationPathOfMobile = string.Empty;

            _mobileFolderOnMachine = string.Empty;
        }

        /// <summary>
        /// Event handler for auto synch button click. Disables the dashboard and shows the auto synch control
        /// </summary>
        void btnAutoSynch_Click(object sender, RoutedEventArgs e)
        {
            // The dashboard stays disabled until the auto-sync control unloads and
            // CommonClass_onUnloadAutoSynchControl enables it.
            grdDashboard.IsEnabled = false;
            // Reset list containing images of which preview could not be loaded
            _lstImagesWoithoutPreviewOnAutoSynch.Clear();
            // The device is queued first, then the auto-sync control is loaded with this dashboard
            // as owner.
            CommonClass.AddDeviceToAutoSyncControl(_deviceObjectInstanceOnDashboard);
            CommonClass.LoadAutoSyncControl(this);
        }

        #endregion

        /// <summary>
        /// Event notificaiton when proper image transfer is not completed on asp mode
        /// </summary>
        void DeviceClassInstance_NotifyDashboardTransferInProgress()
        {
            try
            {
                // Finishes the bar, drops the pending file names, shows a not-completed message
                // and enables the dashboard again.
                _ucProgressBar.ResetStatus();
                _ucProgressBar.Finish();
                _strfileDroppedOnMachineFolder = string.Empty;
                _strfileDroppedOnDeviceFolder = string.Empty;
                _strfileDestinationDroppedOnMachineFolder = string.Empty;
                _strfileNameDroppedOnDeviceFolder = string.Empty;

                CommonClass.ShowErrorControl(null, this.FindResource("DB_FileTransferNotCompleted").ToString(), this, true);

                grdDashboard.IsEnabled = true;
            }
            catch (Exception _exc)
            {
                ExceptionLogger.AppendToLog(_exc);
            }
        }

        void DeviceClassInstance_NotifyDashboardOfDeviceArrivalRemoval(FONEnumerators.SearchOperation operation, DeviceObject device)
        {
        }

        void DeviceClassInstance_ChangeDashBoardProgressBarVisibility(bool makeVisible)
        {
        }

        /// <summary>
        /// Unhooks all event handlers of the dashboard
        /// </summary>
        private void UnloadControl()
        {
            // Unhook events.
            this.Unloaded -= new RoutedEventHandler(DashBoard_Unloaded);

            // Root grid event handlers
            grdDashboard.PreviewMouseDown -= new MouseButtonEventHandler(grdDashboard_PreviewMouseDown);

            // Device client control event handlers
            btnLogOutConnected.Click -= new RoutedEventHandler(btnLogOutConnected_Click);
            btnCanel.Click -= new RoutedEventHandler(btnCanel_Click);
            btnLogoutDashboard.Click -= new RoutedEventHandler(btnLogoutDashboard_Click);
            lbxDeviceImagesThumb.PreviewMouseWheel -= new MouseWheelEventHandler(lbxDeviceImagesThumb_PreviewMouseWheel);
            lbxMachineImages.PreviewMouseWheel -= new MouseWheelEventHandler(lbxMachineImages_PreviewMouseWheel);


            // Event handler for settings click
            rdbSettings.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(rdbSettings_PreviewMouseLeftButtonUp);
            btnOptions.Click -= new RoutedEventHandler(btnOptions_Click);

            TALDENOR.CommonClasses.CommonClass.OnUnLoadSettingScreen -= new TALDENOR.CommonClasses.CommonClass.UnLoadSettingScreenEventHandler(CommonClass_OnUnLoadSettingScreen);

            txtPhoneName.KeyDown -= new KeyEventHandler(txtPhoneName_KeyDown);
            txtPhoneName.TextChanged -= new TextChangedEventHandler(txtPhoneName_TextChanged);
            btnGoNext.Click -= new RoutedEventHandler(btnGoNext_Click);

            rdbManualTransfer.Click -= new RoutedEventHandler(rdbManualTransfer_Click);

            btnBrowse.Click -= new RoutedEventHandler(btnBrowse_Click);
            MobileFolderBrowserControl.OnHideMobileFolderBrowser -= new MobileFolderBrowserControl.HideMobileFolderBrowserEventHandler(MobileFolderBrowserControl_OnHideMobileFolderBrowser);
            btnGoNextToDashboard.Click -= new RoutedEventHandler(btnGoNextToDashboard_Click);

            // Machine Image Locate & Drag-Drop Drop Event Handlers
            lbxDeviceImagesThumb.PreviewMouseMove -= new MouseEventHandler(lbxDeviceImagesThumb_PreviewMouseMove);
            lbxMachineImages.PreviewMouseMove -= new MouseEventHandler(lbxMachineImages_PreviewMouseMove);
            lbxDeviceImagesThumb.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(lbxDeviceImagesThumb_PreviewMouseLeftButtonDown);
            lbxDeviceImagesThumb.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(lbxDeviceImagesThumb_PreviewMouseLeftButtonUp);
            lbxDeviceImagesThumb.MouseDoubleClick -= new MouseButtonEventHandler(lbxDeviceImagesThumb_MouseDoubleClick);
            lbxMachineImages.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(lbxMachineImages_PreviewMouseLeftButtonDown);
            lbxMachineImages.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(lbxMachineImages_PreviewMouseLeftButtonUp);
            lbxMachineImages.MouseDoubleClick -= new MouseButtonEventHandler(lbxMachineImages_MouseDoubleClick);
            btnMachineBack.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(btnMachineBack_PreviewMouseLeftButtonUp);
            lbxDeviceImagesThumb.Drop -= new DragEventHandler(lbxDeviceImagesThumb_Drop);
            lbxMachineImages.Drop -= new DragEventHandler(lbxMachineImages_Drop);
            grdDashboard.Drop -= new DragEventHandler(grdDashboard_Drop);
            grdFONContainer.Drop -= new DragEventHandler(grdFONContainer_Drop);
            grdDashboardOuter.Drop -= new DragEventHandler(grdDashboardOuter_Drop);
            brdMachinePath.Drop -= new DragEventHandler(brdMachinePath_Drop);
            spnlPhoneName.Drop -= new DragEventHandler(spnlPhoneName_Drop);
            rectFadder.MouseLeftButtonUp -= new MouseButtonEventHandler(rectFadder_MouseLeftButtonUp);
            grdDashboard.PreviewDragOver -= new DragEventHandler(grdDashboard_PreviewDragOver);
            DeviceClassInstance.UpdateDashBoardProgressBar -= new DeviceClass.UpdateDashBoardProgressBarEventHandler(DeviceClassInstance_UpdateDashBoardProgressBar);
            DeviceClassInstance.ChangeDashBoardProgressBarVisibility -= new DeviceClass.ChangeDashBoardProgressBarVisibilityEventHandler(DeviceClassInstance_ChangeDashBoardProgressBarVisibility);
            DeviceClassInstance.NotifyDashboardOfDeviceArrivalRemoval -= new DeviceClass.NotifyDashboardOfDeviceArrivalRemovalEventHandler(DeviceClassInstance_NotifyDashboardOfDeviceArrivalRemoval);
            DeviceClassInstance.EnableDashboard -= new DeviceClass.EnableDashboardEventHandler(DeviceClassInstance_EnableDashboard);
            btnBack.Click -= new RoutedEventHandler(btnBack_Click);
            CommonClass.OnReconnectDashboardDevice -= new TALDENOR.CommonClasses.CommonClass.ReconnecDashboardDeviceEventHandler(CommonClass_OnReconnectDashboardDevice);
            CommonClass.OnNotifyFileTransferCanceled -= new TALDENOR.CommonClasses.CommonClass.NotifyFileTransferCanceledEventHandler(CommonClass_OnNotifyFileTransferCanceled);
            CommonClass.onUnloadAutoSynchControl -= new TALDENOR.CommonClasses.CommonClass.UnloadAutoSynchControlEventHandler(CommonClass_onUnloadAutoSynchControl);
            CommonClass.onNotifyDashboardVisualCueUnload -= new TALDENOR.CommonClasses.CommonClass.NotifyDashboardVisualCueUnloadEventHandler(CommonClass_onNotifyDashboardVisualCueUnload);
            CommonClass.OnMobilePreloaderVisibilityChange -= new TALDENOR.CommonClasses.CommonClass.MobilePreloaderVisibilityChangeEventhandler(CommonClass_OnMobilePreloaderVisibilityChange);
            btnAutoSynch.Click -= new RoutedEventHandler(btnAutoSynch_Click);
            DeviceClassInstance.NotifyDashboardTransferInProgress -= new DeviceClass.NotifyDashboardTransferInProgressEventHandler(DeviceClassInstance_NotifyDashboardTransferInProgress);
            // The watcher is disposed after its handlers are removed, so it stops watching and
            // raises nothing into this control.
            if (_watcherMachineFolder != null)
            {
                _watcherMachineFolder.Deleted -= new FileSystemEventHandler(_watcherMachineFolder_Deleted);
                _watcherMachineFolder.Created -= new FileSystemEventHandler(_watcherMachineFolder_Created);
                _watcherMachineFolder.Changed -= new FileSystemEventHandler(_watcherMachineFolder_Changed);
                _watcherMachineFolder.Renamed -= new RenamedEventHandler(_watcherMachineFolder_Renamed);
                // InitializeDashboard creates a new watcher on the next load.
                _watcherMachineFolder.Dispose();
            }
            // UnloadDashboard runs inside this handler's finally block, so the handler removes
            // itself while running; the current call still completes.
            DeviceClassInstance.NotifyDashboardHidePreloader -= new DeviceClass.NotifyDashboardHidePreloaderEventHandler(DeviceClassInstance_NotifyDashboardHidePreloader);
        }
    }
}
