/*
 * Lists nearby Bluetooth phones reported by the shared DeviceClass instance, lets the user pick
 * one, and connects to it, asking for a pairing passkey when the phone is not yet authenticated.
 * The control has two entry paths: the parameterless constructor starts with no chosen device, so
 * arrival events fill the list; the DeviceObject constructor preselects a profiled phone and waits
 * up to two minutes for its address to arrive before connecting on its own. A connect runs Connect
 * on a dedicated thread, a passkey is applied on a BackgroundWorker, and UI changes from either
 * are posted back through the Dispatcher. The chosen device field and the boolean guards are
 * shared by all these paths, so ConnectDevice, the arrival handler and the error handlers each set
 * or clear them to keep a second connect or passkey flow from starting. When the phone starts
 * pairing itself, the VerifyPairingKey handler blocks on an AutoResetEvent until the passkey
 * worker or Logout releases it with a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;
using TALDENOR.BusinessLayer;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using System.Threading;
using System.Runtime.InteropServices;
using TALDENOR.ErrorHandling;
using TALDENOR.CommonClasses;
using System.Windows.Input;
using hp.BRANEREX.UI.Controls;
using Microsoft.Win32;
using System.ComponentModel;


namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for SearchDevices.xaml
    /// </summary>
    public partial class SearchDevices : UserControl
    {

        #region Declarations
        /// <summary>
        /// Matched as a substring of the exception message in SearchDevices_Loaded to choose the
        /// corrupted data source error instead of only logging.
        /// </summary>
        private const string ERR_CORRUPTED_DATA_BASE = "Corrupted data source.";
        /// <summary>
        /// Matched, case-insensitively, inside COM error messages in the passkey worker and in
        /// Connect; when found, the device is unauthenticated before the error is reported.
        /// </summary>
        private const string MOBILE_PHONE_NOT_ASSOCIATED = "0x800400c3";
        /// <summary>
        /// Compared with the lower-cased message of a non-COM exception in the passkey worker; a
        /// match turns it into a COMException so the COM error handler reports it.
        /// </summary>
        private const string ACCESS_DENIED = "0x80070005";
        /// <summary>
        /// Compared with lbxDevices.Items.Count so the device grid is shown only when the list has
        /// rows.
        /// </summary>
        private const int ZERO = 0;
        /// <summary>
        /// The ListBox SelectedIndex value for no selection; a double-click with this index does
        /// nothing.
        /// </summary>
        private const int NEGATIVE = -1;
        /// <summary>
        /// This is the Device Class Instance
        /// </summary>
        DeviceClass DeviceClassInstance;
        /// <summary>
        /// is montior has stopped
        /// </summary>
        bool _boolIsMonitorStopped = true;
        /// <summary>
        /// This is the Device Object Instance.
        /// </summary>
        internal DeviceObject DeviceObjectInstanceOnSearchDevices;
        /// <summary>
        /// The device of the last connection error, kept after the field above is cleared: the
        /// Windows Mobile prompt's Yes opens the setup screen for it (LargeLayout).
        /// </summary>
        internal DeviceObject DeviceObjectOfConnectionException;
        /// <summary>
        /// Receives the out result of DeviceClass.ConnectDevice in Connect, which overwrites it
        /// before it is read; only 0 is treated as a successful connection.
        /// </summary>
        private int _intResultConnect = -4;
        /// <summary>
        /// This is the User Class Object Instance.
        /// </summary>
        UserClass objUserClass;
        /// <summary>
        /// This is the Device Search Timer.
        /// </summary>
        DispatcherTimer DeviceSearchTimer;
        /// <summary>
        /// if devices request to connect or not
        /// </summary>
        bool _boolRequestToConnect;
        /// <summary>
        /// is stop Monitor requested or not
        /// </summary>
        bool _boolIsStopMonitorRequested;
        /// <summary>
        /// has error occured during conenct or not
        /// </summary>
        bool _boolHasErrorOccuredDuringConnect;
        /// <summary>
        /// has called from update search devices or not
        /// </summary>
        bool _boolCalledFormUpdateSearchDevices;
        /// <summary>
        /// has mobile device initated authentication
        /// </summary>
        bool _boolHasMobilePhoneInitiatedTheAuthentication;
        /// <summary>
        /// Authentication key for mobile phone
        /// </summary>
        string _strAuthenticationKeyForMobileInitiatedProcess = string.Empty;
        /// <summary>
        /// auto resent 
        /// </summary>
        AutoResetEvent _areMobileInitiatedAuthentication = new AutoResetEvent(false);
        /// <summary>
        /// already exists of devices
        /// </summary>
        bool _boolAlreadyExists;
        /// <summary>
        /// call form profile
        /// </summary>
        bool _boolCallFormProfile;
        /// <summary>
        /// list of devices
        /// </summary>
        List<DeviceSettings> _lstDeviceObject;
        /// <summary>
        /// Set by StopSearch and cleared by Refresh; while set, DeviceRemoval events leave the list
        /// unchanged, so phones seen before the search stopped stay selectable.
        /// </summary>
        bool _boolRemoveFromList;
        /// <summary>
        /// Runs the passkey step off the UI thread; created in SearchDevices_Loaded and started by
        /// the passkey Next button.
        /// </summary>
        BackgroundWorker _workerDashboardLoader;
        /// <summary>
        /// COM error captured by the worker for RunWorkerCompleted to report on the UI thread; null
        /// there means a nonzero connect result, shown as a generic connection failure.
        /// </summary>
        COMException _excepCOMForDashboardLoader;
        /// <summary>
        /// Delegate bound to Connect, reused each time ConnectDevice builds a new connect thread.
        /// </summary>
        ParameterizedThreadStart _parathreadstartConnectDevice;
        /// <summary>
        /// Connect thread; ConnectDevice replaces it with a new Thread for every connect, since a
        /// started Thread cannot be started again, and Logout aborts it.
        /// </summary>
        Thread _threadConnectDevice;
        /// <summary>
        /// Exists only in the profile path: started when the profiled phone is not in the cached
        /// results, stopped when it arrives or on Logout, and on its tick shows the
        /// InvalidConnectProfile error.
        /// </summary>
        DispatcherTimer _timerConnectingToProfileDevice;
        #endregion


        #region Constructor
        /// <summary>
        /// Plain search entry: no device is chosen, so every arrival adds a list row; event wiring
        /// waits for Loaded.
        /// </summary>
        public SearchDevices()
        {
            InitializeComponent();
            // The same instance is shared beyond this control, which is why UnloadControls
            // detaches its events.
            DeviceClassInstance = DeviceClass.Instance;
            this.Loaded += new RoutedEventHandler(SearchDevices_Loaded);
            objUserClass = new UserClass();
        }
        /// <summary>
        /// Creates the control for connecting to a profiled device.
        /// </summary>
        public SearchDevices(DeviceObject deviceObject)
        {
            // Everything below is logged and swallowed on failure, so the control is still
            // returned even if a step fails.
            try
            {
                InitializeComponent();
                DeviceClassInstance = DeviceClass.Instance;
                this.Loaded += new RoutedEventHandler(SearchDevices_Loaded);
                if (deviceObject != null)
                {
                    // Works on the Clone result, so the replacement and edits made later in the
                    // arrival handler do not go to the caller's object.
                    DeviceObjectInstanceOnSearchDevices = deviceObject.Clone() as DeviceObject;
                    _boolCallFormProfile = true;
                    // Created here but only started in ShowSearchedDevices, when the phone is not
                    // already among the cached search results.
                    _timerConnectingToProfileDevice = new DispatcherTimer();
                    _timerConnectingToProfileDevice.Interval = TimeSpan.FromMinutes(2);
                    _timerConnectingToProfileDevice.Tick += new EventHandler(_timerConnectingToProfileDevice_Tick);
                    // Heading reads CustomName then Name in brackets, e.g. "Work (Phone-1)" for
                    // custom name Work and device name Phone-1.
                    tblDeviceName.Text = deviceObject.CustomName + " (" + deviceObject.Name + ")";
                    // Hides the list and shows the get-connected panel, with Logout as the default
                    // button so Enter leaves the screen.
                    grdContainerSearchingDevices.Visibility = Visibility.Hidden;
                    btnLogout.IsDefault = true;
                    grdGetConnected.Visibility = Visibility.Visible;
                    Storyboard sbFadeIn = (Storyboard)this.FindResource("OnLoadingGrid");
                    if (sbFadeIn != null)
                    {
                        sbFadeIn.Begin(grdGetConnected, true);
                    }
                }

                // Assigned after the profile setup; if that setup throws, this field stays null.
                objUserClass = new UserClass();
   

            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        #endregion


        #region Event Handlers
        /// <summary>
        /// Initializes the control.
        /// </summary>
        private void InitializeControl()
        {
            // Paired with UnloadControls, which removes each handler added here; because Loaded
            // can run again after Unloaded, this pairing keeps one subscription per handler.
            this.Unloaded += new RoutedEventHandler(SearchDevices_Unloaded);
            btnTryAgain.Click +=new RoutedEventHandler(btnTryAgain_Click);
            btnRefresh.Click += new RoutedEventHandler(btnRefresh_Click);
            lbxDevices.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(lbxDevices_PreviewMouseLeftButtonUp);
            lbxDevices.PreviewMouseDoubleClick += new MouseButtonEventHandler(lbxDevices_PreviewMouseDoubleClick);
            lbxDevices.PreviewMouseWheel += new MouseWheelEventHandler(lbxDevices_PreviewMouseWheel);
            btnNext.Click += new RoutedEventHandler(btnNext_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            // Cancel stays disabled until the first arrival or Refresh or Try Again enables it.
            btnCancel.IsEnabled = false;
            btnLogoutSearch.Click += new RoutedEventHandler(btnLogoutSearch_Click);
            // Back and the passkey panel's Logout share the Logout handler, which also releases a
            // VerifyPairingKey wait with an empty key.
            btnBack.Click += new RoutedEventHandler(btnLogoutSearch_Click);
            btnNextPassKey.Click += new RoutedEventHandler(btnNextPassKey_Click);
            btnLogOutPassKey.Click += new RoutedEventHandler(btnLogoutSearch_Click);
            txtPassKey.KeyDown += new KeyEventHandler(txtPassKey_KeyDown);
            txtPassKey.TextChanged += new TextChangedEventHandler(txtPassKey_TextChanged);
            txtPassKey.PreviewKeyDown += new KeyEventHandler(txtPassKey_PreviewKeyDown);
            this.KeyUp += new KeyEventHandler(SearchDevices_KeyUp);
            // Hidden at start; its click resets the chosen device so the list is used again.
            btnConnectAnother.Visibility = Visibility.Hidden;
            btnConnectAnother.Click += new RoutedEventHandler(btnConnectAnother_Click);
            btnLogout.Click += new RoutedEventHandler(btnLogoutSearch_Click);
            btnCancelBT.Click += new RoutedEventHandler(btnCancelBT_Click);
            brdCannotFindPhone.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(brdCannotFindPhone_PreviewMouseLeftButtonUp);
            // Next stays disabled until a list row is clicked.
            btnNext.IsEnabled = false;
        }
        /// <summary>
        /// User Control is unloaded.
        /// </summary>
        /// <param name="sender">UI as Object</param>
        /// <param name="e">Route Events</param>
        void SearchDevices_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Detaching here stops the shared DeviceClass instance from calling this control's
                // handlers after it leaves the screen.
                UnloadControls();
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// Detaches the event handlers of the control.
        /// </summary>
        private void UnloadControls()
        {
            this.Unloaded -= new RoutedEventHandler(SearchDevices_Unloaded);
            btnTryAgain.Click -= new RoutedEventHandler(btnTryAgain_Click);
            btnRefresh.Click -= new RoutedEventHandler(btnRefresh_Click);
            lbxDevices.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(lbxDevices_PreviewMouseLeftButtonUp);
            lbxDevices.PreviewMouseDoubleClick -= new MouseButtonEventHandler(lbxDevices_PreviewMouseDoubleClick);
            lbxDevices.PreviewMouseWheel -= new MouseWheelEventHandler(lbxDevices_PreviewMouseWheel);
            btnNext.Click -= new RoutedEventHandler(btnNext_Click);
            btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
            btnLogoutSearch.Click -= new RoutedEventHandler(btnLogoutSearch_Click);
            btnBack.Click -= new RoutedEventHandler(btnLogoutSearch_Click);
            btnNextPassKey.Click -= new RoutedEventHandler(btnNextPassKey_Click);
            btnLogOutPassKey.Click -= new RoutedEventHandler(btnLogoutSearch_Click);
            txtPassKey.KeyDown -= new KeyEventHandler(txtPassKey_KeyDown);
            txtPassKey.TextChanged -= new TextChangedEventHandler(txtPassKey_TextChanged);
            txtPassKey.PreviewKeyDown -= new KeyEventHandler(txtPassKey_PreviewKeyDown);
            this.KeyUp -= new KeyEventHandler(SearchDevices_KeyUp);
            btnConnectAnother.Click -= new RoutedEventHandler(btnConnectAnother_Click);
            btnLogout.Click -= new RoutedEventHandler(btnLogoutSearch_Click);
            btnCancelBT.Click -= new RoutedEventHandler(btnCancelBT_Click);
            brdCannotFindPhone.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(brdCannotFindPhone_PreviewMouseLeftButtonUp);
            // Both DeviceClass events are removed here because the instance outlives the control;
            // left attached, arrivals and pairing prompts would still run this control's handlers.
            DeviceClassInstance.VerifyPairingKey -= new DeviceClass.VerifyPairingKeyEventHandler(DeviceClassInstance_VerifyPairingKey);
            DeviceClassInstance.UpdateSearchedDevices -= new DeviceClass.UpdateSearchedDevicesListEventHandler(DeviceClassInstance_UpdateSearchedDevices);
        }
        /// <summary>
        /// Cancel Button of Bluetooth disabled popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancelBT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unloads this control before loading the home page, the same order used by the
                // other navigation handlers.
                CommonClass.UnloadControl(null, this);
                CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.Homepage);

            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// Does navigation to Not Finding device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void brdCannotFindPhone_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Shows the no-devices panel at once; the search timer keeps running and its tick
                // later calls StopSearch.
                btnTryAgain.IsDefault = true;
                grdMainNoDevicesFound.Visibility = Visibility.Visible;
                Storyboard sbFadeIn = (Storyboard)this.FindResource("OnLoadingGrid");
                if (sbFadeIn != null)
                {
                    sbFadeIn.Begin(grdMainNoDevicesFound, true);
                }
                grdContainerSearchingDevices.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// Goes to home page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnSelectProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same navigation as the Bluetooth popup's Cancel: unload this control, then load
                // the home page.
                CommonClass.UnloadControl(null, this);
                CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.Homepage);
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// User Control is loaded.
        /// </summary>
        /// <param name="sender">UI as Object</param>
        /// <param name="e">Route Events</param>
        void SearchDevices_Loaded(object sender, RoutedEventArgs e)
        {
            // UI handlers are hooked before anything that can throw, so the buttons work even when
            // the search setup below fails.
            InitializeControl();
            btnLogoutSearch.IsDefault = true;
            // The worker supports cancellation, but DoWork never checks CancellationPending, so
            // CancelAsync only sets the flag.
            _workerDashboardLoader = new BackgroundWorker();
            _workerDashboardLoader.WorkerSupportsCancellation = true;
            _workerDashboardLoader.DoWork += new DoWorkEventHandler(_workerDashboardLoader_DoWork);
            _workerDashboardLoader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerDashboardLoader_RunWorkerCompleted);
            // The pairing prompt is subscribed here; arrival events are subscribed by
            // StartDeviceSearch below.
            DeviceClassInstance.VerifyPairingKey += new DeviceClass.VerifyPairingKeyEventHandler(DeviceClassInstance_VerifyPairingKey);
            // This first thread is created but never started; it only gives ConnectDevice and
            // Logout a non-null thread to test or abort.
            _parathreadstartConnectDevice = new ParameterizedThreadStart(Connect);
            _threadConnectDevice = new Thread(_parathreadstartConnectDevice);
            _threadConnectDevice.SetApartmentState(ApartmentState.MTA);
            try
            {
                // Stored profiles are read first so the arrival handler can match arriving
                // addresses against them.
                _lstDeviceObject = DeviceClassInstance.GetProfilesList();
                // Cached results are listed, or the profiled phone is connected, before live
                // arrivals are subscribed.
                ShowSearchedDevices();
                DeviceSearchTimer = new DispatcherTimer();
                // StartDeviceSearch only subscribes to arrivals; the timer then gives the search
                // two minutes before timer_Tick stops it.
                StartDeviceSearch();
                DeviceSearchTimer.Interval = TimeSpan.FromMinutes(2);
                DeviceSearchTimer.Tick += new EventHandler(timer_Tick);
                DeviceSearchTimer.Start();
            }
            catch (InvalidCastException ex)
            {
                // An InvalidCastException in this block is reported with the
                // ERR_IsBlueToothEnabled message, and the detecting and get-connected panels are
                // hidden.
                grdDetectingMessage.Visibility = Visibility.Collapsed;
                grdGetConnected.Visibility = Visibility.Collapsed;
                CommonClass.ShowErrorControl(null, FindResource("ERR_IsBlueToothEnabled").ToString(), this, true);
                ExceptionLogger.AppendToLog(ex);
            }
            catch (COMException excepCOM)
            {
                ExceptionLogger.AppendToLog(excepCOM);
                // A COM error from the setup, including one rethrown by ConnectDevice for a cached
                // profiled phone, is shown as an API failure.
                CommonClass.ShowErrorControl(excepCOM, FindResource("ERR_APIFailed").ToString(), this, true);
                grdDetectingMessage.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // Other exceptions show an error only when the message contains the corrupted data
                // source text; all are logged.
                if (ex.Message.Contains(ERR_CORRUPTED_DATA_BASE))
                {
                    CommonClass.ShowErrorControl(null, FindResource("ERR_CorruptedDataSource").ToString(), this, true);
                }
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// This Event gets triggered when user is prompted for Authentication
        /// pairing key verification.
        /// </summary>
        /// <param name="pairingCode">out value</param>
        /// <param name="pairingDevice">Device which has Initiated the Bluetooth Search</param>
        void DeviceClassInstance_VerifyPairingKey(DeviceObject pairingDevice, out string pairingCode, out bool boolcontinue)
        {
            // Posts the panel change and returns to block below; the UI shows "enter pairing code"
            // text with the numeric hints hidden, unlike the "create pairing code" panel
            // ConnectDevice shows.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                if (DeviceObjectInstanceOnSearchDevices.IsProfiledDevice)
                {
                    tblPhoneName.Text = DeviceObjectInstanceOnSearchDevices.CustomName + " (" + DeviceObjectInstanceOnSearchDevices.Name + ")";
                }
                else
                {
                    tblPhoneName.Text = DeviceObjectInstanceOnSearchDevices.Name;
                }
                tblEnterPassKeyHeading.Text = FindResource("SD_EnterPairingCode").ToString();
                tblPassKeyFollow.Text = FindResource("SD_FollowStep").ToString();
                tblPasskeyNumeric.Visibility = Visibility.Hidden;
                tblPassKeyEnter.Visibility = Visibility.Hidden;
                CommonClass.ShowPreloader(Visibility.Hidden);
                grdPassKey.Visibility = Visibility.Visible;
                Storyboard sbFadeIn = (Storyboard)this.FindResource("OnLoadingGrid");
                if (sbFadeIn != null)
                {
                    sbFadeIn.Begin(grdPassKey, true);
                }
                grdGetConnected.Visibility = Visibility.Collapsed;
                grdContainerSearchingDevices.Visibility = Visibility.Collapsed;
                txtPassKey.Focus();
            }));
            // Tells the next passkey worker run to store the typed key for this handler instead of
            // authenticating and connecting itself.
            _boolHasMobilePhoneInitiatedTheAuthentication = true;
            // Blocks the thread that raised VerifyPairingKey until _workerDashboardLoader_DoWork
            // sets the event in its finally block, or Back or Logout on the passkey panel sets it
            // with an empty key, which refuses the pairing. The handler posts the UI work before
            // it blocks, so it must be raised off the dispatcher thread. On the UI thread, neither
            // the passkey panel nor the Next click could ever run.
            _areMobileInitiatedAuthentication.WaitOne();
            // The stored key decides the answer: "1234" returns that code with boolcontinue true,
            // while the empty key set by Logout returns boolcontinue false.
            pairingCode = _strAuthenticationKeyForMobileInitiatedProcess;
            boolcontinue = !string.IsNullOrEmpty(pairingCode);
        }

        /// <summary>
        /// Handles arrivals and removals raised by DeviceClass. With no chosen device it maintains
        /// the list on the UI thread; with a chosen device it waits for that address and then
        /// connects.
        /// </summary>
        private void DeviceClassInstance_UpdateSearchedDevices(FONEnumerators.SearchOperation operation, DeviceObject deviceObject)
        {
            try
            {
                // Read when the event is raised, so the mode is fixed before the list work is
                // posted to the dispatcher.
                if (DeviceObjectInstanceOnSearchDevices == null)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        ListBoxItem lbxItemDevice = new ListBoxItem();
                        if (operation.Equals(FONEnumerators.SearchOperation.DeviceArrival))
                        {
                            Storyboard sbFadeIn = (Storyboard)this.FindResource("FadeIn");
                            if (sbFadeIn != null)
                            {
                                sbFadeIn.Begin(grdDevices, true);
                            }
                            bool _boolIsProfiledDevicePresent = false;
                            // Looks the arriving address up in the stored profiles; the first
                            // match is used and the loop ends there.
                            for (int i = 0; i < _lstDeviceObject.Count; i++)
                            {
                                if (_lstDeviceObject[i].DeviceAddress == deviceObject.Address)
                                {
                                    _boolIsProfiledDevicePresent = true;
                                    // A phone that now reports a different name has the new name
                                    // saved to its stored profile.
                                    if (_lstDeviceObject[i].DeviceName != deviceObject.Name)
                                    {
                                        UserClass objUserClass = new UserClass();
                                        DeviceSettings objDeviceSettings = new DeviceSettings();
                                        objDeviceSettings.DeviceAddress = deviceObject.Address;
                                        objDeviceSettings.DeviceName = deviceObject.Name;
                                        objUserClass.UpdateDeviceName(objDeviceSettings);
                                    }
                                    // Profiled rows show the custom name and the reported name,
                                    // e.g. "Work (Phone-1)"; others show only the reported name.
                                    lbxItemDevice.Content = _lstDeviceObject[i].CustomDeviceName + " (" + deviceObject.Name + ")";
                                    // Copies the stored profile settings onto the arriving object
                                    // so the dashboard later receives them with the device.
                                    deviceObject.CustomName = _lstDeviceObject[i].CustomDeviceName;
                                    deviceObject.IsAutoConnect = _lstDeviceObject[i].IsAutoConnect;
                                    deviceObject.SyncPath = _lstDeviceObject[i].SyncPath;
                                    deviceObject.IsProfiledDevice = true;
                                    deviceObject.IsAutoSync = _lstDeviceObject[i].IsAutoSync;
                                    deviceObject.ShowDashboardVisualCue = _lstDeviceObject[i].ShowDashboardVisualCue;
                                    break;
                                }

                            }
                            if (!_boolIsProfiledDevicePresent)
                            {
                                lbxItemDevice.Content = deviceObject.Name;
                                deviceObject.IsProfiledDevice = false;
                            }
                           
                            // Cancel is enabled on every arrival, even one that turns out to be a
                            // duplicate row.
                            btnCancel.IsEnabled = true;
                            // The row keeps a Clone of the device; Next and double-click read the
                            // chosen device back from this Tag.
                            lbxItemDevice.Tag = deviceObject.Clone();
                            bool _boolIsItemPresent = false;
                            // Rows are compared by address, so a phone that arrives again is not
                            // added twice.
                            foreach (ListBoxItem lbx in lbxDevices.Items)
                            {
                                if ((lbx.Tag as DeviceObject).Address.Equals(deviceObject.Address))
                                {
                                    _boolIsItemPresent = true;
                                    break;
                                }
                            }
                            if (!_boolIsItemPresent)
                            {
                                // New rows go to the top, so the newest phone is listed first.
                                lbxDevices.Items.Insert(0, lbxItemDevice);
                                UpdateMobileDeviceCount();
                                if (grdDevices.Visibility != Visibility.Visible)
                                {
                                    grdDevices.Visibility = Visibility.Visible;
                                }
                            }

                        }
                        else if (operation.Equals(FONEnumerators.SearchOperation.DeviceRemoval))
                        {
                            // Removals are applied only while the search runs; after StopSearch
                            // the rows stay.
                            if (!_boolRemoveFromList)
                            {
                                int intItemCount = lbxDevices.Items.Count;
                                // After a removal the count and index step back so the row that
                                // moved into slot j is checked too: with two matching rows, j 0
                                // removes the first, the count drops to 1, j returns to 0 and the
                                // second is removed.
                                for (int j = 0; j < intItemCount; j++)
                                {
                                    if (((lbxDevices.Items[j] as ListBoxItem).Tag as DeviceObject).Equals(deviceObject))
                                    {
                                        lbxDevices.Items.RemoveAt(lbxDevices.Items.IndexOf(lbxDevices.Items[j]));
                                        intItemCount--;
                                        j--;
                                    }
                                }
                            }
                        }
                    }));
                }
                else if (deviceObject.Address == DeviceObjectInstanceOnSearchDevices.Address && !_boolAlreadyExists)
                {
                    // Only the first arrival of the chosen address triggers a connect; this is the
                    // only assignment, so later arrivals of that address are ignored for the life
                    // of the control.
                    _boolAlreadyExists = true;
                    if (DeviceObjectInstanceOnSearchDevices.Name != deviceObject.Name)
                    {
                        UserClass objUserClass = new UserClass();
                        DeviceSettings objDeviceSettings = new DeviceSettings();
                        objDeviceSettings.DeviceAddress = deviceObject.Address;
                        objDeviceSettings.DeviceName = deviceObject.Name;
                        objUserClass.UpdateDeviceName(objDeviceSettings);
                    }
                    // Settings flow the other way here: the chosen object's profile values are
                    // copied onto the fresh arriving object, which then becomes the chosen device.
                    deviceObject.CustomName = DeviceObjectInstanceOnSearchDevices.CustomName;
                    deviceObject.IsAutoConnect = DeviceObjectInstanceOnSearchDevices.IsAutoConnect;
                    deviceObject.SyncPath = DeviceObjectInstanceOnSearchDevices.SyncPath;
                    deviceObject.IsProfiledDevice = true;
                    deviceObject.IsAutoSync = DeviceObjectInstanceOnSearchDevices.IsAutoSync;
                    deviceObject.ShowDashboardVisualCue = DeviceObjectInstanceOnSearchDevices.ShowDashboardVisualCue;
                    DeviceObjectInstanceOnSearchDevices = deviceObject;
                    // Marks the connect as arrival-triggered, so ConnectDevice shows a COM error
                    // itself instead of rethrowing it with no caller to catch it.
                    _boolCalledFormUpdateSearchDevices = true;
                    if (_boolCallFormProfile)
                    {
                        // The phone has arrived, so the two-minute profile timeout must not fire.
                        if (_timerConnectingToProfileDevice != null)
                        {
                            _timerConnectingToProfileDevice.Stop();
                        }
                    }

                    // ConnectDevice touches controls, so it runs on the UI thread, at Send
                    // priority ahead of other queued work.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(() =>
                    {
                        ConnectDevice(deviceObject);
                    }));
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        private void _timerConnectingToProfileDevice_Tick(object sender, EventArgs e)
        {
            // Stopped first so the error is shown once, not every two minutes.
            _timerConnectingToProfileDevice.Stop();
            CommonClass.ShowConnectDeviceException(FONEnumerators.ErrorState.InvalidConnectProfile, this, true);
        }

        /// <summary>
        /// This is for Cancel Button.
        /// </summary>
        /// <param name="sender">UI as Object</param>
        /// <param name="e">Route Events</param>
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // StopSearch stops the timer and freezes removals but leaves the arrival
                // subscription, so new phones can still be added after Cancel.
                if (_boolIsMonitorStopped || !_boolIsStopMonitorRequested)
                {
                    StopSearch();
                    _boolIsStopMonitorRequested = true;
                    btnCancel.IsEnabled = false;
                    btnRefresh.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        void btnConnectAnother_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                grdGetConnected.Visibility = Visibility.Collapsed;
                // Clearing the chosen device and the arrival flag puts the arrival handler back
                // into list mode.
                DeviceObjectInstanceOnSearchDevices = null;
                _boolCalledFormUpdateSearchDevices = false;
                grdContainerSearchingDevices.Visibility = Visibility.Visible;
                grdDevices.Visibility = Visibility.Visible;
                Storyboard sbFadeIn = (Storyboard)this.FindResource("OnLoadingGrid");
                if (sbFadeIn != null)
                {
                    sbFadeIn.Begin(grdDevices, true);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// This is for Refresh Button.
        /// </summary>
        /// <param name="sender">UI as Object</param>
        /// <param name="e">Route Events</param>
        void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Re-enables removals and restarts the two-minute timer; the arrival subscription
                // was never removed, so no resubscribe is needed.
                _boolRemoveFromList = false;
                btnNext.IsEnabled = false;
                btnCancel.IsEnabled = true;
                Storyboard sbFadeIn = (Storyboard)this.FindResource("FadeIn");
                if (sbFadeIn != null)
                {
                    sbFadeIn.Begin(grdDetectingMessage, true);
                }
                grdDetectingMessage.Visibility = Visibility.Visible;
                btnCancel.IsDefault = true;
                btnRefresh.Visibility = Visibility.Collapsed;
                imgTick.Visibility = Visibility.Collapsed;
                lbxDevices.SelectedIndex = -1;
                DeviceSearchTimer.Start();
                // Collapsed then shown again so the delayed fade animation starts from a visible
                // grid.
                grdDevices.Visibility = Visibility.Collapsed;
                grdDevices.Visibility = Visibility.Visible;
                Storyboard sbFadeOutYTransformDelayed = (Storyboard)this.FindResource("FadeOut_YTransformDelayed");
                if (sbFadeOutYTransformDelayed != null)
                {
                    sbFadeOutYTransformDelayed.Begin(grdDevices, true);
                }

            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// Restarts the search from the no-devices panel, resetting the same controls as Refresh,
        /// and returns to the get-connected panel when a profiled phone is still chosen.
        /// </summary>
        void btnTryAgain_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                grdContainerSearchingDevices.Visibility = Visibility.Visible;
                grdMainNoDevicesFound.Visibility = Visibility.Collapsed;
                btnNext.IsEnabled = false;
                btnCancel.IsEnabled = true;
                Storyboard sbFadeIn = (Storyboard)this.FindResource("FadeIn");
                if (sbFadeIn != null)
                {
                    sbFadeIn.Begin(grdDetectingMessage, true);
                }
                grdDetectingMessage.Visibility = Visibility.Visible;
                btnCancel.IsDefault = true;
                btnRefresh.Visibility = Visibility.Collapsed;
                imgTick.Visibility = Visibility.Collapsed;
                lbxDevices.SelectedIndex = -1;
                DeviceSearchTimer.Start();
                grdDevices.Visibility = Visibility.Collapsed;
                // The device grid is shown again only when earlier rows remain.
                if (lbxDevices.Items.Count > ZERO)
                {
                    grdDevices.Visibility = Visibility.Visible;
                }
                Storyboard sbFadeOutYTransformDelayed = (Storyboard)this.FindResource("FadeOut_YTransformDelayed");
                if (sbFadeOutYTransformDelayed != null)
                {
                    sbFadeOutYTransformDelayed.Begin(grdDevices, true);
                }
                if (DeviceObjectInstanceOnSearchDevices != null)
                {
                    // if profiled device is available and is not able to authenticated
                    if (DeviceObjectInstanceOnSearchDevices.IsProfiledDevice)
                    {
                        grdGetConnected.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    grdContainerSearchingDevices.Visibility = Visibility.Visible;
                }

            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// This event is necessary to change the selection when user is selecting a new device.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">MouseButtonEventArgs</param>
        void lbxDevices_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only clicks whose routed source is a ListBoxItem count as a selection that
                // enables Next.
                if (e.Source.GetType().FullName.Equals("System.Windows.Controls.ListBoxItem"))
                {
                    ListBoxItem lbxItemFirst = lbxDevices.GetFirstItemOfCollection() as ListBoxItem;
                    ListBoxItem lbxItemLast = lbxDevices.GetLastItemOfCollection() as ListBoxItem;
                    brdCannotFindPhone.IsEnabled = true;
                    btnNext.IsEnabled = true;
                    btnNext.Focus();
                    btnNext.IsDefault = true;
                    // The tick image fades in only the first time it appears, not on every later
                    // click.
                    if (imgTick.Visibility == Visibility.Collapsed)
                    {
                        imgTick.Visibility = Visibility.Visible;
                        Storyboard sbFadeIn = (Storyboard)this.FindResource("OnLoadingGrid");
                        if (sbFadeIn != null)
                        {
                            sbFadeIn.Begin(imgTick, true);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// Called when user double click on listbox devices
        /// </summary>
        /// <param name="sender">listbox</param>
        /// <param name="e">event object</param>
        void lbxDevices_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            bool _boolHasExceptionOccurred = false;
            bool _boolListDisabled = false;
            try
            {
                // Double-clicks on a row or on its text or image connect at once, like Next.
                if (e.OriginalSource.GetType().FullName.Equals("System.Windows.Controls.TextBlock") || e.OriginalSource.GetType().FullName.Equals("System.Windows.Controls.Image") || e.OriginalSource.GetType().FullName.Equals("System.Windows.Controls.ListBoxItem"))
                {
                    btnNext.IsEnabled = false;
                    brdCannotFindPhone.IsEnabled = false;
                    DirectManipulationListSelector lbx = e.Source as DirectManipulationListSelector;
                    int SelectedIndex = lbx.SelectedIndex;
                    // With no selection the double-click does nothing and the finally block only
                    // posts the list reset.
                    if (SelectedIndex != NEGATIVE)
                    {
                        ListBoxItem lbxTemp = lbx.Items[SelectedIndex] as ListBoxItem;
                        DeviceObjectInstanceOnSearchDevices = lbxTemp.Tag as DeviceObject;
                        CommonClass.ShowPreloader(Visibility.Visible);
                        // ConnectDevice rethrows COM errors for a user-chosen device, so they land
                        // in the COM catch below and go to CommonExceptionHandler.
                        ConnectDevice(DeviceObjectInstanceOnSearchDevices);
                        StopSearch();
                        btnRefresh.Visibility = Visibility.Collapsed;
                        _boolListDisabled = true;
                    }
                }
            }
            catch (COMException excOfCOM)
            {
                CommonClass.CommonExceptionHandler(excOfCOM, DeviceObjectInstanceOnSearchDevices, this);
                _boolHasExceptionOccurred = true;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
                _boolHasExceptionOccurred = true;
            }
            finally
            {
                // Posted so the control reset runs after this handler returns; on error the
                // controls come back, and on success the list is disabled only if a row is still
                // selected.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    if (_boolHasExceptionOccurred)
                    {
                        btnNext.IsEnabled = true;
                        lbxDevices.IsEnabled = true;
                        btnRefresh.Visibility = Visibility.Visible;
                        brdCannotFindPhone.IsEnabled = true;
                        CommonClass.ShowPreloader(Visibility.Hidden);
                    }
                    if (_boolListDisabled)
                    {
                        if(lbxDevices.SelectedIndex != NEGATIVE)
                            lbxDevices.IsEnabled = false;
                    }
                    lbxDevices.DetachStackPanelContent(true);
                }));
            }
        }
        /// <summary>
        /// To handle enabling of scroll bar when listbox is disabled on single selection of device.
        /// </summary>
        /// <param name="sender">listselecter</param>
        /// <param name="e">event object</param>
        void lbxDevices_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Every wheel event is marked handled, so the wheel never reaches the list's
            // scrolling.
            e.Handled = true;
        }
        void btnNext_Click(object sender, RoutedEventArgs e)
        {
            bool _boolHasExceptionOccurred = false;
           
            try
            {
                if (lbxDevices != null)
                {
                    brdCannotFindPhone.IsEnabled = false;
                    // StopSearch is followed by StartDeviceSearch, whose remove-then-add leaves a
                    // single arrival subscription.
                    StopSearch();
                    if (_boolIsMonitorStopped)
                    {
                        StartDeviceSearch();
                    }
                    // Next is enabled only after a row click; with no selection this indexer
                    // throws and the catch below re-enables the controls.
                    DeviceObjectInstanceOnSearchDevices = (lbxDevices.Items[lbxDevices.SelectedIndex] as ListBoxItem).Tag as DeviceObject;
                    CommonClass.ShowPreloader(Visibility.Visible);
                    btnRefresh.Visibility = Visibility.Hidden;
                    btnNext.IsEnabled = false;
                    lbxDevices.IsEnabled = false;
                    // Either starts the connect thread, shows the passkey panel, or rethrows a COM
                    // error into the catch below.
                    ConnectDevice(DeviceObjectInstanceOnSearchDevices);
                }
            }
            catch (COMException excOfCOM)
            {
                CommonClass.CommonExceptionHandler(excOfCOM, DeviceObjectInstanceOnSearchDevices, this);
                _boolHasExceptionOccurred = true;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
                _boolHasExceptionOccurred = true;
            }
            finally
            {
                // Controls come back only on error; on success they stay disabled while the
                // connect thread or passkey panel takes over.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    if (_boolHasExceptionOccurred)
                    {
                        btnNext.IsEnabled = true;
                        lbxDevices.IsEnabled = true;
                        btnRefresh.Visibility = Visibility.Visible;
                        brdCannotFindPhone.IsEnabled = true;
                        _boolHasExceptionOccurred = false;
                    }
                }));
            }
        }

        /// <summary>
        /// This is for Logout.
        /// </summary>
        /// <param name="sender">UI as Object</param>
        /// <param name="e">Route Events</param>
        void btnLogoutSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Releases a VerifyPairingKey handler waiting for the passkey, with an empty key,
                // then closes the connection and stops the timers and connect thread before
                // navigating away.
                _strAuthenticationKeyForMobileInitiatedProcess = string.Empty;
                // The event is set before the thread abort and navigation, so a thread blocked in
                // VerifyPairingKey is freed even if a later step throws.
                _areMobileInitiatedAuthentication.Set();
                DeviceClassInstance.CloseCurrentConnection();
                CommonClass.ShowPreloader(Visibility.Hidden);
                if (DeviceSearchTimer != null)
                {
                    DeviceSearchTimer.Stop();
                }
                if (_timerConnectingToProfileDevice != null)
                {
                    _timerConnectingToProfileDevice.Stop();
                }
                if (_threadConnectDevice != null)
                {
                    // Stops an in-progress Connect so it cannot open the dashboard after the user
                    // has left.
                    _threadConnectDevice.Abort();
                }
                CommonClass.UnloadControl(null, this);
                CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.Homepage);
                CommonClass.IsUserProfileControlLoaded = true;
                CommonClass.HasCancelOnSearchDevicesClicked = true;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// Timer function.
        /// </summary>
        /// <param name="sender">UI as Object</param>
        /// <param name="e">Route Events</param>
        void timer_Tick(object sender, EventArgs e)
        {
            // Fires two minutes after the search starts or restarts; stopping the search freezes
            // the list before the empty check.
            try
            {
                StopSearch();
                //Device not found, display No device found
                if (DeviceObjectInstanceOnSearchDevices != null)
                {
                    // For a chosen profiled phone the message names it, e.g. "Work (Phone-1) "
                    // followed by the SD_IsNotAvailable text; a chosen non-profiled phone shows no
                    // panel.
                    if (DeviceObjectInstanceOnSearchDevices.IsProfiledDevice)
                    {
                        tblNoDevices.Text = DeviceObjectInstanceOnSearchDevices.CustomName + " (" + DeviceObjectInstanceOnSearchDevices.Name + ") " + FindResource("SD_IsNotAvailable").ToString();
                        LoadNoPhoneFound();
                    }
                }
                else if (!lbxDevices.HasItems)
                {
                    tblNoDevices.Text = FindResource("SD_NoPhoneFound").ToString();
                    LoadNoPhoneFound();
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// This is for Next Button on Pass Key Panel.
        /// </summary>
        /// <param name="sender">UI as Object</param>
        /// <param name="e">Route Events</param>
        void btnNextPassKey_Click(object sender, RoutedEventArgs e)
        {
            // The text is read on the UI thread and passed to the worker as its argument, since
            // DoWork does not touch the TextBox.
            string strPairingKey = txtPassKey.Text;
            try
            {
                // DoWork ignores cancellation, so a busy worker stays busy; the IsBusy check then
                // skips RunWorkerAsync, which would throw on a busy worker.
                if (_workerDashboardLoader != null && _workerDashboardLoader.IsBusy)
                    _workerDashboardLoader.CancelAsync();

                if (!_workerDashboardLoader.IsBusy)
                {
                    btnBack.IsEnabled = false;
                    btnNextPassKey.Focus();
                    _workerDashboardLoader.RunWorkerAsync(strPairingKey);
                }
                btnNextPassKey.IsEnabled = false;
                CommonClass.ShowPreloader(Visibility.Visible);
                // Background priority starts the Bluetooth animation after higher-priority work
                // already queued on the dispatcher.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new ThreadStart(ShowAnimation));
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, so the error UI is shown
        /// from the UI thread; the flag is cleared afterwards for the next run.
        /// </summary>
        private void _workerDashboardLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_boolHasErrorOccuredDuringConnect)
            {
                if (_excepCOMForDashboardLoader != null)
                {
                    CommonClass.CommonExceptionHandler(_excepCOMForDashboardLoader, DeviceObjectInstanceOnSearchDevices, this);
                }
                else
                {
                    CommonClass.ShowConnectDeviceException(FONEnumerators.ErrorState.ConnectionFailure, this, true);
                }
            }
            _boolHasErrorOccuredDuringConnect = false;
        }

        /// <summary>
        /// Has two modes chosen by the phone-initiated flag: authenticate with the typed key and
        /// connect, or hand the key to the waiting VerifyPairingKey handler. Both end by setting
        /// the event and hiding the preloader.
        /// </summary>
        void _workerDashboardLoader_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string strPairingKey = (string)e.Argument;
                if (_boolHasMobilePhoneInitiatedTheAuthentication == false)
                {
                    // With an empty key or no chosen device nothing is sent, but the finally block
                    // still runs.
                    if (!string.IsNullOrEmpty(strPairingKey) && DeviceObjectInstanceOnSearchDevices != null)
                    {
                        DeviceClassInstance.AuthenticateDevice(DeviceObjectInstanceOnSearchDevices, strPairingKey);
                        // Marked authenticated right after AuthenticateDevice returns; if it
                        // throws, this line is skipped.
                        DeviceObjectInstanceOnSearchDevices.IsAuthenticated = true;
                        int _result;
                        DeviceClassInstance.ConnectDevice(DeviceObjectInstanceOnSearchDevices, out _result);
                        // Only a result of 0 opens the dashboard. Another result is reported in
                        // RunWorkerCompleted as a connection failure.
                        if (_result == 0)
                        {
                            DeviceObjectInstanceOnSearchDevices.IsConnected = true;
                            CommonClass.LoadDashboardControl(DeviceObjectInstanceOnSearchDevices);
                        }
                        else
                        {
                            _excepCOMForDashboardLoader = null;
                            _boolHasErrorOccuredDuringConnect = true;
                        }
                    }
                }
                else
                {
                    // The key is stored before the event is set in the finally block, so the
                    // released handler reads this value.
                    _strAuthenticationKeyForMobileInitiatedProcess = strPairingKey;
                    _boolHasMobilePhoneInitiatedTheAuthentication = false;
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {

                        btnNextPassKey.IsEnabled = false;
                    }));
                }

            }
            catch (COMException excepCOM)
            {
                // For the unassociated-phone code the device is unauthenticated first; a failure
                // there is logged and the original COM error is still reported.
                if (excepCOM.Message.ToLowerInvariant().Contains(MOBILE_PHONE_NOT_ASSOCIATED.ToLowerInvariant()))
                {

                    try
                    {
                        DeviceClassInstance.UnAuthenticateDevice();
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.AppendToLog(ex);
                    }
                }
                _excepCOMForDashboardLoader = excepCOM;
                _boolHasErrorOccuredDuringConnect = true;
            }
            catch (Exception ex)
            {
                // Exceptions not matching the access denied text are only logged, so no error
                // panel is shown and the controls stay disabled.
                if (ex.Message.ToLowerInvariant().Contains(ACCESS_DENIED))
                {
                    _excepCOMForDashboardLoader = new COMException(ex.Message, ex.InnerException);
                    _boolHasErrorOccuredDuringConnect = true;
                }
                else
                {
                    ExceptionLogger.AppendToLog(ex);
                }
            }
            finally
            {
                // Releases a waiting VerifyPairingKey handler on success and on error alike, with
                // whatever key is stored.
                _areMobileInitiatedAuthentication.Set();
                CommonClass.ShowPreloader(Visibility.Hidden);
            }
            // Read after the finally block, so the controls are re-enabled only when a COM error,
            // an access denied match or a nonzero connect result set the flag.
            if (_boolHasErrorOccuredDuringConnect)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(() =>
                {
                    brdCannotFindPhone.IsEnabled = true;
                    btnBack.IsEnabled = true;
                    btnNextPassKey.IsEnabled = true;
                    btnNext.IsEnabled = true;
                    lbxDevices.IsEnabled = true;
                    btnRefresh.Visibility = Visibility.Visible;
                }));
            }

        }

        void ShowAnimation()
        {
            // Replaces the passkey image with two animated Bluetooth icons; each storyboard starts
            // only if its resource was found.
            Storyboard sbAnimationIcon1 = (Storyboard)this.FindResource("PasskeyBluetoothAnimationIcon1");
            Storyboard sbAnimationIcon2 = (Storyboard)this.FindResource("PasskeyBluetoothAnimationIcon2");
            imgEnterPasskey.Visibility = Visibility.Collapsed;
            grdBluetoothAnimation.Visibility = Visibility.Visible;
            if (sbAnimationIcon1 != null)
            {
                sbAnimationIcon1.Begin(imgBluetootIcon1, true);
            }
            if (sbAnimationIcon2 != null)
            {
                sbAnimationIcon2.Begin(imgBluetoothIcon2, true);
            }
        }
        /// <summary>
        /// This is for Back Button on Pass Key Panel.
        /// </summary>
        /// <param name="sender">UI as Object</param>
        /// <param name="e">Route Events</param>
        void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the key, returns to the list, and clears the connect guard so
                // ConnectDevice accepts a new request.
                txtPassKey.Text = string.Empty;
                grdContainerSearchingDevices.Visibility = Visibility.Visible;
                Storyboard sbFadeIn = (Storyboard)this.FindResource("OnLoadingGrid");
                if (sbFadeIn != null)
                {
                    sbFadeIn.Begin(grdContainerSearchingDevices, true);
                }
                grdPassKey.Visibility = Visibility.Collapsed;
                btnNext.IsEnabled = true;
                lbxDevices.IsEnabled = true;
                brdCannotFindPhone.IsEnabled = true;
                _boolRequestToConnect = false;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// To disable space on PassKey textbox.
        /// </summary>
        /// <param name="sender">txtPassKey</param>
        /// <param name="e">KeyEventArgs</param>
        void txtPassKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is dropped in the tunnelling phase, ahead of the bubbling KeyDown filter
            // below.
            if (e.Key == Key.Space)//When Space Key is Pressed.
            {
                e.Handled = true;
            }
        }

        void SearchDevices_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing Return anywhere in the control moves focus to the passkey Next button; it
            // does not click it.
            if (e.Key == Key.Return)
            {
                btnNextPassKey.Focus();
            }
        }
        void txtPassKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Trimmed, so text of only spaces keeps Next disabled; a real key makes Next the
            // default button for Enter.
            if (txtPassKey.Text.Trim() != string.Empty)
            {
                btnNextPassKey.IsEnabled = true;
                btnNextPassKey.IsDefault = true;
            }
            else
            {
                btnNextPassKey.IsEnabled = false;
            }

        }
        /// <summary>
        /// To allow only numeric in PassKey textbox.
        /// </summary>
        /// <param name="sender">txtPassKey</param>
        /// <param name="e">KeyEventArgs</param>
        void txtPassKey_KeyDown(object sender, KeyEventArgs e)
        {

            // Digits are allowed only with no modifier: Shift+7 is blocked, while a bare 7 on the
            // main row or numeric pad passes.
            bool boolIsNormalNumKey = (e.Key >= Key.D0 && e.Key <= Key.D9);
            bool boolIsNumberPadKey = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
            if ((boolIsNormalNumKey || boolIsNumberPadKey) && Keyboard.Modifiers != ModifierKeys.None)
            {
                e.Handled = true;
                return;
            }
            // Editing and navigation keys pass, and so does any key with a modifier other than
            // Shift alone, e.g. Ctrl+A; Shift+A is not a control key here.
            bool boolIsControlKey = (Keyboard.Modifiers != ModifierKeys.None && Keyboard.Modifiers != ModifierKeys.Shift) ||
                        e.Key == Key.Back
                        || e.Key == Key.Delete || e.Key == Key.Insert || e.Key == Key.Down || e.Key == Key.Left ||
                        e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Tab || e.Key == Key.Next || e.Key == Key.Prior ||
                        e.Key == Key.Enter || e.Key == Key.Return || e.Key == Key.Escape || e.Key == Key.Home || e.Key == Key.End;

            // Any other key is marked handled, so a bare letter such as A never reaches the
            // TextBox.
            e.Handled = !boolIsControlKey && !boolIsNumberPadKey && !boolIsNormalNumKey;
        }

        #endregion        
        //                                    ***************** Methods ********************* 
        //                                    ||                                          ||
        //                                    \/                                          \/


        #region Methods

        /// <summary>
        /// Loads the no phone found.
        /// </summary>
        private void LoadNoPhoneFound()
        {
            // Hides the three other panels so only the no-devices panel is left to fade in.
            grdGetConnected.Visibility = Visibility.Collapsed;
            grdContainerSearchingDevices.Visibility = Visibility.Collapsed;
            grdPassKey.Visibility = Visibility.Collapsed;
            grdMainNoDevicesFound.Visibility = Visibility.Visible;
            Storyboard sbFadeIn = (Storyboard)this.FindResource("OnLoadingGrid");
            if (sbFadeIn != null)
            {
                sbFadeIn.Begin(grdMainNoDevicesFound, true);
            }
        }

        /// <summary>
        /// Stops the search.
        /// </summary>
        private void StopSearch()
        {
            // The fade runs only while the detecting message is visible, so a repeated call does
            // not animate again.
            if (grdDetectingMessage.Visibility == Visibility.Visible)
            {
                Storyboard sbFadeOut = (Storyboard)this.FindResource("FadeOut");
                if (sbFadeOut != null)
                {
                    sbFadeOut.Begin(grdDetectingMessage, true);
                }
                Storyboard sbFadeInYTransform = (Storyboard)this.FindResource("FadeIn_YTransform");
                if (sbFadeInYTransform != null)
                {
                    sbFadeInYTransform.Begin(grdDevices, true);
                }
            }
            btnRefresh.Visibility = Visibility.Visible;
            if (DeviceSearchTimer != null)
            {
                if (DeviceSearchTimer.IsEnabled)
                {
                    DeviceSearchTimer.Stop();
                }
            }
            // Freezes removals; the arrival subscription stays, so only the timer and removals are
            // stopped here.
            _boolRemoveFromList = true;
        }

        /// <summary>
        /// Runs on the connect thread: connects the device and, for a result of 0, posts navigation
        /// to the dashboard at Send priority. UI changes are all posted to the dispatcher from
        /// here.
        /// </summary>
        private void Connect(object objDevice)
        {
            bool _boolHasExceptionOccurred = false;
            try
            {
                DeviceObject _device = objDevice as DeviceObject;
                // The chosen device is set from this thread, so the arrival handler and the error
                // handlers see the device being connected.
                DeviceObjectInstanceOnSearchDevices = _device;
                // Blocks this thread until DeviceClass returns a result or throws.
                DeviceClassInstance.ConnectDevice(_device, out this._intResultConnect);
                if (this._intResultConnect == 0)
                {
                    _device.IsConnected = true;
                    // Navigation happens on the UI thread; the controls are restored first so they
                    // are usable if this control is shown again.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(() =>
                    {

                        btnNext.IsEnabled = true;
                        lbxDevices.IsEnabled = true;
                        btnRefresh.Visibility = Visibility.Visible;
                        brdCannotFindPhone.IsEnabled = true;
                        grdGetConnected.Visibility = Visibility.Collapsed;
                        CommonClass.UnloadControl(null, this);

                        CommonClass.LoadControlObjParam(_device, FONEnumerators.LoadControl.Dashboard);
                    }));

                }
                else
                {
                    // Another result is reported as a connection failure, and the guards and
                    // controls are reset as for a COM error below.
                    _boolRequestToConnect = false;
                    _boolHasExceptionOccurred = true;
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        CommonClass.ShowConnectDeviceException(FONEnumerators.ErrorState.ConnectionFailure, this, true);
                        lbxDevices.SelectedIndex = -1;
                        DeviceObjectInstanceOnSearchDevices = null;
                        btnCancel.IsEnabled = false;
                    }));
                    // Set from this thread next to the dispatched work, so the guards are reset
                    // before the failure message may run.
                    this._boolIsStopMonitorRequested = true;
                    this._boolCalledFormUpdateSearchDevices = false;
                }
            }
            catch (COMException excpCOM)
            {
                if (excpCOM.Message.ToLowerInvariant().Contains(MOBILE_PHONE_NOT_ASSOCIATED.ToLowerInvariant()))
                {

                    try
                    {
                        DeviceClassInstance.UnAuthenticateDevice();
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.AppendToLog(ex);
                        _boolHasExceptionOccurred = true;
                    }
                }
                _boolRequestToConnect = false;
                // This lambda and the finally lambda share the same captured flag and are both
                // posted at Normal priority, so this one runs first and sets it, and the finally
                // lambda then sees true and restores the controls.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ShowConnectionException(excpCOM);
                    _boolHasExceptionOccurred = true;
                    btnCancel.IsEnabled = false;

                }));
                this._boolIsStopMonitorRequested = true;
                this._boolCalledFormUpdateSearchDevices = false;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
                _boolHasExceptionOccurred = true;
            }
            finally
            {
                CommonClass.ShowPreloader(Visibility.Hidden);

                // Restores the list controls and stops the search only when one of the paths above
                // set the flag.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    if (_boolHasExceptionOccurred)
                    {
                        this.StopSearch();
                        brdCannotFindPhone.IsEnabled = true;
                        btnNext.IsEnabled = true;
                        lbxDevices.IsEnabled = true;
                        btnRefresh.Visibility = Visibility.Visible;
                        _boolHasExceptionOccurred = false;
                    }
                }));
            }
        }
        /// <summary>
        /// This is for Connect Device.
        /// </summary>
        /// <param name="DeviceObjectInstance">Object of the Device.</param>
        private void ConnectDevice(DeviceObject DeviceObjectInstance)
        {
            try
            {
                // Guards against starting a second connect or passkey flow while one is pending.
                // The flag is cleared on a COM error here, on a COM error or a nonzero result in
                // Connect, and in btnBack_Click.
                if (!_boolRequestToConnect)
                {
                    _boolRequestToConnect = true;
                    // DeviceClass refreshes the status first; an authenticated phone is connected
                    // on the thread, any other gets the passkey panel.
                    DeviceObjectInstance = DeviceClassInstance.UpdateCurrentDeviceStatus(DeviceObjectInstance);
                    if (DeviceObjectInstance.IsAuthenticated == true)
                    {
                        DeviceObjectInstance.IsConnected = false;
                        if (!DeviceObjectInstance.IsConnected)
                        {
                            // A connect still running from an earlier request is aborted before a
                            // new one starts.
                            if (_threadConnectDevice != null)
                            {
                                if (_threadConnectDevice.IsAlive)
                                {
                                    _threadConnectDevice.Abort();
                                }
                            }
                            // The && groups bind before ||, so a null thread always starts a new
                            // one; otherwise an unstarted or stopped thread also starts one, while
                            // a thread still in AbortRequested, e.g. just aborted above, shows the
                            // connection-in-process error.
                            if ((_threadConnectDevice == null) || ((_threadConnectDevice.ThreadState != ThreadState.Running) && (_threadConnectDevice.ThreadState != ThreadState.StopRequested) && (_threadConnectDevice.ThreadState != ThreadState.AbortRequested)) && (_threadConnectDevice.ThreadState != ThreadState.WaitSleepJoin))
                            {
                                _threadConnectDevice = new Thread(_parathreadstartConnectDevice);
                                _threadConnectDevice.Start(DeviceObjectInstance);
                            }
                            else
                            {
                                CommonClass.ShowConnectDeviceException(FONEnumerators.ErrorState.ConectionInProcess, this, true);
                            }
                        }
                        else
                        {
                            grdGetConnected.Visibility = Visibility.Collapsed;
                            CommonClass.UnloadControl(null, this);
                            CommonClass.LoadControlObjParam(DeviceObjectInstance, FONEnumerators.LoadControl.Dashboard);
                        }
                    }
                    else
                    {
                        // Kept as the chosen device so the passkey worker authenticates this
                        // object.
                        DeviceObjectInstanceOnSearchDevices = DeviceObjectInstance;
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {

                            CommonClass.ShowPreloader(Visibility.Hidden);
                            if (DeviceObjectInstance.IsProfiledDevice)
                            {
                                tblPhoneName.Text = DeviceObjectInstance.CustomName + " (" + DeviceObjectInstance.Name + ")";
                            }
                            else
                            {
                                tblPhoneName.Text = DeviceObjectInstance.Name;
                            }
                            grdPassKey.Visibility = Visibility.Visible;
                            Storyboard sbFadeIn = (Storyboard)this.FindResource("OnLoadingGrid");
                            if (sbFadeIn != null)
                            {
                                sbFadeIn.Begin(grdPassKey, true);
                            }
                            grdContainerSearchingDevices.Visibility = Visibility.Collapsed;
                            grdGetConnected.Visibility = Visibility.Collapsed;
                            // Computer-initiated pairing asks the user to create a code and shows
                            // the numeric hints that VerifyPairingKey hides.
                            tblEnterPassKeyHeading.Text = FindResource("SD_CreatePairingCode").ToString();
                            tblPassKeyFollow.Text = FindResource("SD_FollowSteps").ToString();
                            tblPasskeyNumeric.Visibility = Visibility.Visible;
                            tblPassKeyEnter.Visibility = Visibility.Visible;
                            txtPassKey.Focus();
                        }));
                    }

                }
            }
            catch (COMException excpCOMForSearchDevices)
            {
                // The guard is cleared so a retry can start. Arrival-triggered errors are shown
                // here; others are logged and rethrown to the Next, double-click or Loaded handler
                // that called this.
                _boolRequestToConnect = false;
                if (_boolCalledFormUpdateSearchDevices)
                {
                    ShowConnectionException(excpCOMForSearchDevices);
                    _boolCalledFormUpdateSearchDevices = false;
                }
                else
                {
                    ExceptionLogger.AppendToLog(excpCOMForSearchDevices);
                    throw excpCOMForSearchDevices;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// Shows the connection exception.
        /// </summary>
        /// <param name="_excpCOMForSearchDevices">Exception of COM</param>
        private void ShowConnectionException(COMException _excpCOMForSearchDevices)
        {
            // Shows the error for the chosen device, then keeps it in
            // DeviceObjectOfConnectionException and clears the chosen field so arrivals go back to
            // list mode.
            CommonClass.CommonExceptionHandler(_excpCOMForSearchDevices, DeviceObjectInstanceOnSearchDevices, this);
            lbxDevices.SelectedIndex = -1;
            DeviceObjectOfConnectionException = DeviceObjectInstanceOnSearchDevices;
            DeviceObjectInstanceOnSearchDevices = null;
        }
        /// <summary>
        /// Starts the device search.
        /// </summary>
        private void StartDeviceSearch()
        {
            // Removed first, so repeated calls leave one subscription on the shared instance;
            // UnloadControls removes it when the control unloads.
            DeviceClassInstance.UpdateSearchedDevices -= new DeviceClass.UpdateSearchedDevicesListEventHandler(DeviceClassInstance_UpdateSearchedDevices);
            DeviceClassInstance.UpdateSearchedDevices += new DeviceClass.UpdateSearchedDevicesListEventHandler(DeviceClassInstance_UpdateSearchedDevices);
        }
        /// <summary>
        /// Checks is this is a new install of the app. This will return true for newly installed FON apps.
        /// </summary>
        /// <returns>Returns is this a new install of the FON.</returns>
        private bool IsNewApp()
        {
            // Returns false when IsNewInstallation throws, after logging the error.
            bool boolIsNewInstall = false;
            try
            {
                boolIsNewInstall = objUserClass.IsNewInstallation();
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
            return boolIsNewInstall;
        }
        /// <summary>
        /// Shows the searched devices.
        /// </summary>
        private void ShowSearchedDevices()
        {
            // CommonClass creates the list empty and never sets it to null, so with no cached
            // results the loop is skipped and the profile timeout below still starts.
            if (CommonClass.LstBluetoothDevices != null)
            {
                ListBoxItem lbxItemDevice;
                bool _boolIsProfiledDevice = false;
                // In the profile path the loop only looks for the chosen address; otherwise each
                // cached device becomes a row.
                for (int i = 0; i < CommonClass.LstBluetoothDevices.Count; i++)
                {
                    if (DeviceObjectInstanceOnSearchDevices != null)
                    {
                        if (CommonClass.LstBluetoothDevices[i].Address != DeviceObjectInstanceOnSearchDevices.Address)
                        {
                            continue;
                        }
                        // Copies the chosen profile flags onto the cached object that is then
                        // connected.
                        CommonClass.LstBluetoothDevices[i].IsProfiledDevice = DeviceObjectInstanceOnSearchDevices.IsProfiledDevice;
                        CommonClass.LstBluetoothDevices[i].ShowDashboardVisualCue = DeviceObjectInstanceOnSearchDevices.ShowDashboardVisualCue;
                        if (CommonClass.LstBluetoothDevices[i].Name != DeviceObjectInstanceOnSearchDevices.Name)
                        {
                            UserClass objUserClass = new UserClass();
                            DeviceSettings objDeviceSettings = new DeviceSettings();
                            objDeviceSettings.DeviceAddress = CommonClass.LstBluetoothDevices[i].Address;
                            objDeviceSettings.DeviceName = CommonClass.LstBluetoothDevices[i].Name;
                            objUserClass.UpdateDeviceName(objDeviceSettings);
                        }
                        _boolIsProfiledDevice = true;
                        // Called from SearchDevices_Loaded with the arrival flag false, so a COM
                        // error is rethrown and shown there as an API failure.
                        ConnectDevice(CommonClass.LstBluetoothDevices[i]);
                        break;
                    }
                    else
                    {
                        lbxItemDevice = new ListBoxItem();
                        if (CommonClass.LstBluetoothDevices[i].IsProfiledDevice == true)
                        {
                            lbxItemDevice.Content = CommonClass.LstBluetoothDevices[i].CustomName + " (" + CommonClass.LstBluetoothDevices[i].Name + ")";
                        }
                        else
                        {
                            lbxItemDevice.Content = CommonClass.LstBluetoothDevices[i].Name;
                        }
                        // Unlike arrival rows, the Tag holds the cached object itself, not a
                        // Clone.
                        lbxItemDevice.Tag = CommonClass.LstBluetoothDevices[i];
                        // Inserted at the top, so cached results [A, B, C] are listed as C, B, A.
                        lbxDevices.Items.Insert(0, lbxItemDevice);
                        grdDevices.Visibility = Visibility.Visible;
                    }
                }
                // The two-minute profile timeout starts only when the profiled phone was not found
                // among the cached results.
                if(!_boolIsProfiledDevice && _boolCallFormProfile)
                {
                    _timerConnectingToProfileDevice.Start();
                }
                UpdateMobileDeviceCount();
            }

        }

        private void UpdateMobileDeviceCount()
        {
            // The count shown is the number of list rows, including cached ones.
            tblMobileCount.Text = lbxDevices.Items.Count.ToString();
        }
        #endregion

    }
}
