/*
 * Hosts the main screen as a grid whose first two children stay fixed, and swaps device views
 * (user profile, dashboard, search, settings, visual cue, cancel page) in and out above them in
 * response to static CommonClass events. On load it subscribes to those events, reads the saved
 * device profiles and then starts Bluetooth monitoring. Each device arrival is cloned, merged with
 * a matching profile by address, and added to the shared CommonClass.LstBluetoothDevices list.
 * Error prompts and the auto-sync panel are forwarded to the embedded uc_ErrorControl and
 * uc_AutoSyncControl, and answers to Yes prompts are routed by the sender's type and a code
 * string. The shared IsUserProfileControlLoaded flag acts as a one-shot skip: when it is set, the
 * next load or error request that checks it is dropped and the flag is cleared.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using BusinessLayer = TALDENOR.BusinessLayer;
using BusinessObjects = TALDENOR.BusinessObjects;
using Common = TALDENOR.Common;
using ErrorHandling = TALDENOR.ErrorHandling;
using CommonClasses = TALDENOR.CommonClasses;
using System.IO;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Media.Animation;

namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for LargeLayout.xaml
    /// </summary>
    public partial class LargeLayout : UserControl
    {
        /// <summary>
        /// Set from DeviceClass.Instance in the Loaded handler. GetProfilesFromXML,
        /// StartBluetoothMonitor and UnloadControls all rely on it having been assigned there
        /// first.
        /// </summary>
        private BusinessLayer.DeviceClass DeviceClassInstance;
        private List<BusinessObjects.DeviceSettings> _lstAutoSyncDevices = new List<BusinessObjects.DeviceSettings>();
        /// <summary>
        /// Per-arrival flag kept as a field. It is reset at the start of every arrival and set only
        /// when a profiled device is newly added, so its value between calls carries no meaning.
        /// </summary>
        private bool _boolIsProfiledDevicePresent;
        /// <summary>
        /// Saved device profiles, replaced wholesale by GetProfilesFromXML. If loading fails it
        /// keeps its earlier value, initially the empty list created here, and every arriving
        /// device is then treated as unprofiled.
        /// </summary>
        private List<BusinessObjects.DeviceSettings> _lstDeviceObject = new List<BusinessObjects.DeviceSettings>();

        /// <summary>
        /// Internal, so it can be assigned from within the assembly. In this class it is only read:
        /// in the HandleYesOnError catch and when it is passed to CommonExceptionHandler.
        /// </summary>
        internal BusinessObjects.DeviceObject DeviceObjectInstance;


        public LargeLayout()
        {
            InitializeComponent();
            // Setup is deferred to Loaded rather than done here. Loaded can fire again after
            // Unloaded, so each round of subscriptions made there is paired with the removals in
            // UnloadControls.
            this.Loaded += LargeLayout_Loaded;
        }

        #region "Initialisation Methods"
        void LargeLayout_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs first, before DeviceClassInstance is assigned and before profiles are read, so
            // it must not touch either of them.
            InitializeControl();
            DeviceClassInstance = BusinessLayer.DeviceClass.Instance;
            // Profiles are read before monitoring starts, so every update is matched against them.
            GetProfilesFromXML();
            StartBluetoothMonitor();
        }

        /// <summary>
        /// This Event Handler updates the Device Information in Device Object
        /// </summary>
        void DeviceClassInstance_UpdateSearchedDevices(Common.FONEnumerators.SearchOperation Operation, BusinessObjects.DeviceObject ObjectDevice)
        {
            try
            {
                // The arriving object is cloned so that profile values are written onto a copy,
                // and that copy is what goes into the shared list. The object passed in by
                // DeviceClass is left as it came.
                BusinessObjects.DeviceObject TempDeviceObject = ObjectDevice.Clone() as BusinessObjects.DeviceObject;


                // Only arrival notifications are handled; every other SearchOperation value is
                // ignored.
                if (Operation == Common.FONEnumerators.SearchOperation.DeviceArrival)
                {
                    _boolIsProfiledDevicePresent = false;
                    // Linear search by address. The first profile whose DeviceAddress equals the
                    // device's Address wins and the loop breaks, so any later profiles with the
                    // same address are ignored.
                    for (int i = 0; i < _lstDeviceObject.Count; i++)
                    {
                        if (_lstDeviceObject[i].DeviceAddress == TempDeviceObject.Address)
                        {
                            // Copies the profile's custom name, auto-connect, sync path, auto-sync
                            // and visual-cue settings onto the clone, and marks the clone as
                            // profiled.
                            TempDeviceObject.CustomName = _lstDeviceObject[i].CustomDeviceName;
                            TempDeviceObject.IsAutoConnect = _lstDeviceObject[i].IsAutoConnect;
                            TempDeviceObject.SyncPath = _lstDeviceObject[i].SyncPath;
                            TempDeviceObject.IsProfiledDevice = true;
                            TempDeviceObject.IsAutoSync = _lstDeviceObject[i].IsAutoSync;
                            TempDeviceObject.ShowDashboardVisualCue = _lstDeviceObject[i].ShowDashboardVisualCue;

                            // List.Contains uses the default equality for DeviceObject. Whether an
                            // already-seen device counts as a duplicate therefore depends on how
                            // that type compares instances.
                            if (!CommonClasses.CommonClass.LstBluetoothDevices.Contains(TempDeviceObject))
                            {
                                // The flag is set only when the profiled clone is actually added.
                                // If the clone was already present, the flag stays false and the
                                // block below repeats the Contains check, finds it again and adds
                                // nothing.
                                _boolIsProfiledDevicePresent = true;
                                CommonClasses.CommonClass.LstBluetoothDevices.Add(TempDeviceObject);
                            }

                            break;
                        }
                    }

                    // Reached for unmatched devices and for matched ones already in the list.
                    // Example: an address with no profile that is not yet listed is added with
                    // IsProfiledDevice false; an address with a profile that is already listed
                    // changes nothing.
                    if (!_boolIsProfiledDevicePresent)
                    {
                        if (!CommonClasses.CommonClass.LstBluetoothDevices.Contains(TempDeviceObject))
                        {
                            CommonClasses.CommonClass.LstBluetoothDevices.Add(TempDeviceObject);
                            // Set after Add. Since the list holds this same object, readers of the
                            // list still see the flag.
                            TempDeviceObject.IsProfiledDevice = false;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// Loads the user profile control and subscribes to the control events.
        /// </summary>
        private void InitializeControl()
        {
            // The first view shown is the user profile, built with the profile list field as it
            // stands at this point. It is added above the two fixed children.
            UserProfile UserProfileControl = new UserProfile(_lstDeviceObject);
            UserProfileControl.grdUserProfile.Visibility = Visibility.Visible;
            grdLargeLayout.Children.Add(UserProfileControl);


            /// Subscribe to the unloaded event to handle unsubscribing to events.
            this.Unloaded += LargeLayout_Unloaded;

            // Clears the shared one-shot skip flag so that the first load or error request after
            // start-up is not dropped.
            CommonClasses.CommonClass.IsUserProfileControlLoaded = false;

            ///Define control loading event
            CommonClasses.CommonClass.onUnloadControl += CommonClass_onUnloadControl;
            // These events are reached through the CommonClass type, so each += keeps this control
            // referenced until the matching -= in UnloadControls. Any event added here must also
            // be removed there.
            CommonClasses.CommonClass.onLoadControlWithDeviceObjectParam += CommonClass_onLoadControl;
            CommonClasses.CommonClass.OnLoadSearchDevicesControl += CommonClass_OnLoadSearchDevicesControl;
            CommonClasses.CommonClass.OnLoadDashboardControl += CommonClass_OnLoadDashboardControl;
            CommonClasses.CommonClass.OnLoadUserProfileControl += CommonClass_OnLoadUserProfileControl;
            CommonClasses.CommonClass.OnUnLoadSettingScreen += CommonClass_OnUnLoadSettingScreen;
            CommonClasses.CommonClass.ShowErrorControlWithEnumerator += new CommonClasses.CommonClass.ShowEnumeratorErrorControlEventHandler(CommonClass_ShowErrorControlWithEnumerator);
            CommonClasses.CommonClass.ShowErrorControlWithExceptionYesNo  += new CommonClasses.CommonClass.ShowExceptionErrorControlYesNoEventHandler(CommonClass_ShowErrorControlWithExceptionYesNo);
            CommonClasses.CommonClass.ShowErrorControlWithExceptionOk += new CommonClasses.CommonClass.ShowExceptionErrorControlOkEventHandler(CommonClass_ShowErrorControlWithExceptionOk);
            CommonClasses.CommonClass.ShowErrorControlWithConnectDeviceException += CommonClass_ShowErrorControlWithConnectDeviceException;
            CommonClasses.CommonClass.ShowAutoSyncControl += CommonClass_ShowAutoSyncControl;
            CommonClasses.CommonClass.AddAutoSyncDeviceToControl += CommonClass_AddAutoSyncDeviceToControl;
            CommonClasses.CommonClass.HandleYesOnError += CommonClass_HandleYesOnError;
            CommonClasses.CommonClass.HandleNoOnError += CommonClass_HandleNoOnError;
            
            CommonClasses.CommonClass.onUnloadAutoSynchControl += CommonClass_onUnloadAutoSynchControl;
            CommonClasses.CommonClass.OnPreloaderVisibilityChange += CommonClass_OnPreloaderVisibilityChange;
        }

        private void CommonClass_OnPreloaderVisibilityChange(Visibility visibility)
        {
            // Marshals the change to the UI thread with BeginInvoke so callers on any thread can
            // toggle the preloader. Send is the highest dispatcher priority, so this runs ahead of
            // other queued work, but the call still returns before the visibility has changed.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
               new SendOrPostCallback(delegate
               {
                   uc_Preloader.SetValue(Border.VisibilityProperty, visibility);
               }), null);
         }

        #endregion

        #region "Event Handlers"

        void LargeLayout_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exceptions thrown while unsubscribing are logged rather than rethrown, so
                // unloading never fails on them.
                UnloadControls();
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }
        #endregion

        #region "Unloading Methods"

        /// <summary>
        /// Unload Methods whihc unsubscribes to Control Events
        /// </summary>
        private void UnloadControls()
        {
            // Removing the Unloaded handler here matters because InitializeControl adds it again
            // on every Loaded. Without this removal, a control that was loaded again would run
            // this method twice per unload.
            this.Unloaded -= LargeLayout_Unloaded;
            CommonClasses.CommonClass.onUnloadControl -= CommonClass_onUnloadControl;
            CommonClasses.CommonClass.onLoadControlWithDeviceObjectParam -= CommonClass_onLoadControl;
            CommonClasses.CommonClass.OnLoadSearchDevicesControl -= CommonClass_OnLoadSearchDevicesControl;
            CommonClasses.CommonClass.OnLoadDashboardControl -= CommonClass_OnLoadDashboardControl;
            CommonClasses.CommonClass.OnLoadUserProfileControl -= CommonClass_OnLoadUserProfileControl;
            CommonClasses.CommonClass.OnUnLoadSettingScreen -= CommonClass_OnUnLoadSettingScreen;
            CommonClasses.CommonClass.ShowErrorControlWithEnumerator -= new CommonClasses.CommonClass.ShowEnumeratorErrorControlEventHandler(CommonClass_ShowErrorControlWithEnumerator);
            CommonClasses.CommonClass.ShowErrorControlWithExceptionYesNo -= new CommonClasses.CommonClass.ShowExceptionErrorControlYesNoEventHandler(CommonClass_ShowErrorControlWithExceptionYesNo);
            CommonClasses.CommonClass.ShowErrorControlWithExceptionOk -= new CommonClasses.CommonClass.ShowExceptionErrorControlOkEventHandler(CommonClass_ShowErrorControlWithExceptionOk);
            CommonClasses.CommonClass.ShowErrorControlWithConnectDeviceException -= CommonClass_ShowErrorControlWithConnectDeviceException;
            CommonClasses.CommonClass.ShowAutoSyncControl -= CommonClass_ShowAutoSyncControl;
            CommonClasses.CommonClass.AddAutoSyncDeviceToControl -= CommonClass_AddAutoSyncDeviceToControl;
            CommonClasses.CommonClass.HandleYesOnError -= CommonClass_HandleYesOnError;
            CommonClasses.CommonClass.HandleNoOnError -= CommonClass_HandleNoOnError;
            CommonClasses.CommonClass.onUnloadAutoSynchControl -= CommonClass_onUnloadAutoSynchControl;
            CommonClasses.CommonClass.OnPreloaderVisibilityChange -= CommonClass_OnPreloaderVisibilityChange;
            // With a default event, removing a handler that was never added does nothing. That
            // covers the case where StartBluetoothMonitor threw before it subscribed.
            DeviceClassInstance.UpdateSearchedDevices -= DeviceClassInstance_UpdateSearchedDevices;
        }

        void CommonClass_onUnloadAutoSynchControl(object sender, bool boolHasTansferCancelled)
        {
            try
            {
                // The grid is re-enabled only when the raiser passes a LargeLayout as sender.
                // Other senders, and the cancelled-transfer argument, leave the grid as it is.
                if (sender is LargeLayout)
                {
                    grdLargeLayout.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }
        #endregion

        #region "Event Handlers for CommonClass"
        void CommonClass_onLoadControl(BusinessObjects.DeviceObject objDeviceObject, Common.FONEnumerators.LoadControl objLoadControl)
        {
            try
            {
                // One-shot skip: when the flag is set, this request is dropped and the flag is
                // cleared, so exactly one request is lost. Example: the CancelPage case sets the
                // flag, the next DashboardControl request is skipped, and the one after that
                // loads.
                if (!CommonClasses.CommonClass.IsUserProfileControlLoaded)
                {

                    // Each case adds its view on top of whatever the grid already holds, without
                    // removing anything. LoadControl values not listed here do nothing.
                    switch (objLoadControl)
                    {
                        case Common.FONEnumerators.LoadControl.VisualCue:
                            {
                                DashboardVisualCue DashBoardVisualCue = new DashboardVisualCue(objDeviceObject);
                                grdLargeLayout.Children.Add(DashBoardVisualCue);
                                break;
                            }

                        case Common.FONEnumerators.LoadControl.DashboardControl:
                            {
                                DashBoard Dashboard = new DashBoard(objDeviceObject);
                                grdLargeLayout.Children.Add(Dashboard);
                                break;
                            }

                        case Common.FONEnumerators.LoadControl.SearchDevicesControl:
                            {
                                SearchDevices SearchDevicesControl = new SearchDevices();
                                SearchDevicesControl.Name = "SearchDevicesControl";
                                grdLargeLayout.Children.Add(SearchDevicesControl);

                                // FindResource throws when the key is missing, so this null check
                                // only covers a resource that is not a Storyboard. A throw lands
                                // in the catch after the view has already been added, leaving the
                                // view on screen unanimated.
                                Storyboard StbdLayout = FindResource("OnLoadingGrid") as Storyboard;

                                if (StbdLayout != null)
                                {
                                    // Passing true makes the animation controllable. The target is
                                    // the view's inner grid rather than the view itself.
                                    StbdLayout.Begin(SearchDevicesControl.grdContainerSearchingDevices, true);
                                }
                                break;
                            }

                        case Common.FONEnumerators.LoadControl.SettingScreenn:
                            {
                                SettingsScreen SettingControl = new SettingsScreen(objDeviceObject);
                                grdLargeLayout.Children.Add(SettingControl);
                                break;
                            }

                        case Common.FONEnumerators.LoadControl.UserProfileControl:
                            {

                                // Unlike the views built in InitializeControl and HandleNoOnError,
                                // this user profile view is built without the profile list.
                                UserProfile UserProfileControl = new UserProfile();
                                UserProfileControl.Name = "UserProfileControl";
                                UserProfileControl.grdUserProfile.Visibility = Visibility.Visible;
                                grdLargeLayout.Children.Add(UserProfileControl);

                                Storyboard StbdLayout = FindResource("OnLoadingGrid") as Storyboard;

                                if (StbdLayout != null)
                                {
                                    StbdLayout.Begin(UserProfileControl.grdUserProfile, true);
                                }
                                break;
                            }
                        case Common.FONEnumerators.LoadControl.CancelPage:
                            {
                                CancelPage cancelPage = new CancelPage();
                                grdLargeLayout.Children.Add(cancelPage);
                                // Showing the cancel page sets the one-shot flag, so the next
                                // request that checks the flag is skipped instead of covering the
                                // cancel page.
                                CommonClasses.CommonClass.IsUserProfileControlLoaded = true;
                                break;
                            }
                    }
                }
                else
                {
                    CommonClasses.CommonClass.IsUserProfileControlLoaded = false;
                }
            }
            catch (Exception ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_onUnloadControl(BusinessObjects.DeviceSettings objDeviceSetting, UserControl sender)
        {
            try
            {
                // Removes whichever view raised the event from the grid.
                grdLargeLayout.Children.Remove(sender);
            }
            catch (Exception ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_HandleNoOnError(object sender)
        {
            try
            {
                // Runs for any sender and ignores the skip flag. It clears every view above the
                // fixed base and returns to a user profile built with the saved profile list.
                UserProfile UserProfileControl = new UserProfile(_lstDeviceObject);
                UserProfileControl.grdUserProfile.Visibility = Visibility.Visible;
                int ControlCount = grdLargeLayout.Children.Count;
                // Walks from the end so that removals don't shift indices still to be visited. It
                // stops at index 2 so the first two children stay: the logout button and
                // brdLayoutBase from the XAML. Every view swap below relies on that fixed base of
                // two.
                for (int i = ControlCount - 1; i >= 2; i--)
                {
                    if (grdLargeLayout.Children[i] != null)
                    {
                        grdLargeLayout.Children.Remove(grdLargeLayout.Children[i]);
                    }
                }
                grdLargeLayout.Children.Add(UserProfileControl);
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_HandleYesOnError(object sender, string exceptionHRESULT)
        {
            try
            {
                // Dispatch is by sender type first, then by an exact, case-sensitive code string;
                // any combination not listed does nothing. A null code throws on Equals and falls
                // into the catch, whose last branch logs it and shows the unknown error.
                if (sender is SearchDevices)
                {
                    if (exceptionHRESULT.Equals("0x55555555CUSTOMWINMOB"))
                    {
                        // Index 2 is the first view above the fixed base, the search view that
                        // raised the prompt.
                        grdLargeLayout.Children.Remove(grdLargeLayout.Children[2]);
                        // Uses the search view's current device object, falling back to the one
                        // held from its connection exception when that is null. A clone is passed,
                        // so the new view does not share the object with the search view.
                        WindowsMobileSupportControl WindowsMobileSupportControl = new WindowsMobileSupportControl(((sender as SearchDevices).DeviceObjectInstanceOnSearchDevices ?? (sender as SearchDevices).DeviceObjectOfConnectionException).Clone() as BusinessObjects.DeviceObject); 
                        grdLargeLayout.Children.Add(WindowsMobileSupportControl);

                        Storyboard StbdLayout = FindResource("OnLoadingGrid") as Storyboard;

                        if (StbdLayout != null)
                        {
                            StbdLayout.Begin(WindowsMobileSupportControl.grdConnectedFTP, true);
                        }
                    }
                    else if (exceptionHRESULT.Equals("0x77777777CUSTOMCONLOST"))
                    {
                        // For the lost-connection code, Yes means reconnect through the device
                        // singleton. Search, folder browser, settings, dashboard and auto-sync
                        // views all take this same path.
                        DeviceClassInstance.ReconnectDevice();
                    }
                }
                else if (sender is MobileFolderBrowserControl)
                {
                    if (exceptionHRESULT.Equals("0x77777777CUSTOMCONLOST"))
                    {
                        DeviceClassInstance.ReconnectDevice();
                    }
                }
                else if (sender is SettingsScreen)
                {
                    if (exceptionHRESULT.Equals("0x77777777CUSTOMCONLOST"))
                    {
                        DeviceClassInstance.ReconnectDevice();
                    }
                }
                else if (sender is DashBoard)
                {
                    if (exceptionHRESULT.Equals("0x77777777CUSTOMCONLOST"))
                    {
                        DeviceClassInstance.ReconnectDevice();
                    }
                    else if (exceptionHRESULT.Equals("0x22222222CUSTOMAUTOSYNC"))
                    {
                        // Dashboard and visual-cue views answer the auto-sync prompt by asking
                        // CommonClass to load the auto-sync control, passing this layout.
                        CommonClasses.CommonClass.LoadAutoSyncControl(this);
                    }
                }
                else if (sender is DashboardVisualCue)
                {
                    if (exceptionHRESULT.Equals("0x22222222CUSTOMAUTOSYNC"))
                    {
                        CommonClasses.CommonClass.LoadAutoSyncControl(this);
                    }
                }
                else if (sender is AutoSyncControl)
                {
                    if (exceptionHRESULT.Equals("0x77777777CUSTOMCONLOST"))
                    {
                        DeviceClassInstance.ReconnectDevice();
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures from the actions above are classified by searching the lowercased
                // message for known codes, in order. The first match wins, so earlier branches
                // take precedence, and each literal must be written in lowercase to match at all.
                if (ex.Message.ToLowerInvariant().Contains("0x88888888customobexftp"))
                {
                    // For these two codes, the suspected cause is recorded on DeviceObjectInstance
                    // before the raw message is shown with Yes and No.
                    DeviceObjectInstance.WindowsMobileSuspectFor = TALDENOR.Common.FONEnumerators.WindowsMobileSuspectFor.MobileFTPRegistry;
                    CommonClasses.CommonClass.ShowErrorControl(ex, ex.Message, this, true, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x99999999photopath"))
                {
                    DeviceObjectInstance.WindowsMobileSuspectFor = TALDENOR.Common.FONEnumerators.WindowsMobileSuspectFor.ThumbnailPath;
                    CommonClasses.CommonClass.ShowErrorControl(ex, ex.Message, this, true, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x80072740"))
                {
                    // Each of these codes maps to a fixed ErrorState, which is shown as a
                    // connect-device error with Ok through CommonClass rather than through
                    // uc_ErrorControl directly.
                    CommonClasses.CommonClass.ShowConnectDeviceException(TALDENOR.Common.FONEnumerators.ErrorState.MobileDriveIssue, this, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x80070005"))
                {
                    CommonClasses.CommonClass.ShowConnectDeviceException(TALDENOR.Common.FONEnumerators.ErrorState.DashboardAccessDenied, this, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x80070102"))
                {
                    CommonClasses.CommonClass.ShowConnectDeviceException(TALDENOR.Common.FONEnumerators.ErrorState.DashBoardTimeout, this, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x8007274c"))
                {
                    CommonClasses.CommonClass.ShowConnectDeviceException(TALDENOR.Common.FONEnumerators.ErrorState.BluetoothServiceDead, this, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x80072745") || ex.Message.ToLowerInvariant().Contains("0x80072746"))
                {
                    // These two codes show the raw message with Yes and No instead of a mapped
                    // error state.
                    CommonClasses.CommonClass.ShowErrorControl(ex, ex.Message, this, true, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x800704dc"))
                {
                    CommonClasses.CommonClass.ShowConnectDeviceException(TALDENOR.Common.FONEnumerators.ErrorState.DashboardStopped, this, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x80072750"))
                {
                    CommonClasses.CommonClass.ShowConnectDeviceException(TALDENOR.Common.FONEnumerators.ErrorState.CoWaitForMultipleHandles, this, true);
                }
                else if (ex.Message.ToLowerInvariant().Contains("0x11112222custompairingdeleted"))
                {
                    CommonClasses.CommonClass.ShowConnectDeviceException(TALDENOR.Common.FONEnumerators.ErrorState.CustomPairingRemoved, this, true);
                }
                else
                {
                    // Log the exception
                    ErrorHandling.ExceptionLogger.AppendToLog(ex);
                    // Only unmatched exceptions are written to the log; the recognised codes above
                    // are shown but not logged.
                    CommonClasses.CommonClass.ShowErrorControl(Common.FONEnumerators.ErrorState.UnknownError,
                        Common.FONEnumerators.TransferStatus.ExceptionOccured, this, true);
                }
            }
        }

        void CommonClass_AddAutoSyncDeviceToControl(BusinessObjects.DeviceObject objDevice)
        {
            try
            {
                // The auto-sync control receives its own clone of the device and is collapsed
                // right after, so adding a device never displays the control by itself.
                uc_AutoSyncControl.LoadSynchronizableMobilePhones(objDevice.Clone() as BusinessObjects.DeviceObject);
                uc_AutoSyncControl.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_ShowAutoSyncControl(Object sender)
        {
            try
            {
                uc_AutoSyncControl.PerformPreStartCleanUp();
                uc_AutoSyncControl.ShowAutoSynchControl(sender);
            }
            catch (Exception ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// Connect-device errors pass through the same one-shot skip as the other error handlers
        /// before anything is shown.
        /// </summary>
        void CommonClass_ShowErrorControlWithConnectDeviceException(Common.FONEnumerators.ErrorState ErrorState, Object Sender, bool ShowOkay)
        {
            try
            {
                if (!CommonClasses.CommonClass.IsUserProfileControlLoaded)
                {
                    // A Device_Connected state is never shown. Any other state goes to the
                    // embedded error control together with the sender and the Ok choice.
                    if (ErrorState != Common.FONEnumerators.ErrorState.Device_Connected)
                    {
                        uc_ErrorControl.ShowConnectDeviceException(ErrorState, Sender, ShowOkay);
                    }
                }
                else
                {
                    CommonClasses.CommonClass.IsUserProfileControlLoaded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_ShowErrorControlWithEnumerator(Common.FONEnumerators.ErrorState ErrorState, Common.FONEnumerators.TransferStatus TransferStatus, Object Sender, bool ShowOkay)
        {
            try
            {
                if (!CommonClasses.CommonClass.IsUserProfileControlLoaded)
                {
                    // Example: state Device_Connected with status ExceptionOccured shows nothing;
                    // Device_Connected with any other status shows that status; any other state
                    // shows the state and ignores the status.
                    if (ErrorState != Common.FONEnumerators.ErrorState.Device_Connected)
                    {
                        uc_ErrorControl.Show(ErrorState, Sender, ShowOkay);
                    }
                    else if (TransferStatus != Common.FONEnumerators.TransferStatus.ExceptionOccured)
                    {
                        uc_ErrorControl.Show(TransferStatus, Sender, ShowOkay);
                    }
                }
                else
                {
                    CommonClasses.CommonClass.IsUserProfileControlLoaded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }
        
        void CommonClass_ShowErrorControlWithExceptionYesNo(Exception exception, string Message, Object Sender, bool ShowYes, bool showNo)
        {
            try
            {
                if (!CommonClasses.CommonClass.IsUserProfileControlLoaded)
                {
                    // Dropped once when the skip flag is set, like the other error prompts.
                    // Otherwise the exception, message and Yes/No choice go to the embedded error
                    // control.
                    uc_ErrorControl.Show(exception, Message, Sender, ShowYes, showNo);
                }
                else
                {
                    CommonClasses.CommonClass.IsUserProfileControlLoaded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_ShowErrorControlWithExceptionOk(Exception exception, string Message, Object Sender, bool ShowOkay)
        {
            try
            {
                if (!CommonClasses.CommonClass.IsUserProfileControlLoaded)
                {
                    uc_ErrorControl.Show(exception, Message, Sender, ShowOkay);
                }
                else
                {
                    CommonClasses.CommonClass.IsUserProfileControlLoaded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_OnLoadUserProfileControl()
        {
            try
            {
                if (!CommonClasses.CommonClass.IsUserProfileControlLoaded)
                {
                    // Clears every view above the fixed base before adding a fresh user profile,
                    // so right afterwards the profile is the only view above the base.
                    int ControlCount = grdLargeLayout.Children.Count;
                    for (int i = ControlCount - 1; i >= 2; i--)
                    {
                        if (grdLargeLayout.Children[i] != null)
                        {
                            grdLargeLayout.Children.Remove(grdLargeLayout.Children[i]);
                        }
                    }
                    UserProfile UserProfileControl = new UserProfile();
                    UserProfileControl.Name = "UserProfileControl";
                    UserProfileControl.grdUserProfile.Visibility = Visibility.Visible;
                    grdLargeLayout.Children.Add(UserProfileControl);

                    Storyboard StbdLayout = FindResource("OnLoadingGrid") as Storyboard;

                    if (StbdLayout != null)
                    {
                        StbdLayout.Begin(UserProfileControl.grdUserProfile, true);
                    }
                }
                else
                {
                    CommonClasses.CommonClass.IsUserProfileControlLoaded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_OnUnLoadSettingScreen(BusinessObjects.DeviceSettings objectDeviceSettings)
        {
            try
            {
                // Searches from the top and removes only the topmost SettingsScreen, matched by
                // its exact full type name, so a subclass would not match. Every other view stays.
                int ControlCount = grdLargeLayout.Children.Count;
                for (int i = ControlCount - 1; i >= 2; i--)
                {
                    if (grdLargeLayout.Children[i] != null)
                    {
                        if (grdLargeLayout.Children[i].GetType().FullName.Equals("TALDENOR.UI.SettingsScreen"))
                        {
                            grdLargeLayout.Children.Remove(grdLargeLayout.Children[i]);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_OnLoadDashboardControl(BusinessObjects.DeviceObject objDevice)
        {
            try
            {
                if (!CommonClasses.CommonClass.IsUserProfileControlLoaded)
                {
                    // The flag is checked now, but the clearing and adding are queued at Normal
                    // priority and run later on the UI thread. Exceptions thrown inside the
                    // delegate happen outside this try and are not caught here.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart) delegate
                    {
                        int ControlCount = grdLargeLayout.Children.Count;
                        for (int i = ControlCount - 1; i >= 2; i--)
                        {
                            if (grdLargeLayout.Children[i] != null)
                            {
                                grdLargeLayout.Children.Remove(grdLargeLayout.Children[i]);
                            }

                        }
                        DashBoard Dashboard = new DashBoard(objDevice);
                        grdLargeLayout.Children.Add(Dashboard);
                    });
                }
                else
                {
                    CommonClasses.CommonClass.IsUserProfileControlLoaded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        void CommonClass_OnLoadSearchDevicesControl(BusinessObjects.DeviceObject objDevice)
        {
            try
            {
                if (!CommonClasses.CommonClass.IsUserProfileControlLoaded)
                {
                    // Adds the search view on top of the current views without clearing them, and
                    // passes the given device to it.
                    SearchDevices SearchDevicesControl = new SearchDevices(objDevice);
                    SearchDevicesControl.Name = "SearchDevicesControl";
                    grdLargeLayout.Children.Add(SearchDevicesControl);



                    Storyboard StbdLayout = FindResource("OnLoadingGrid") as Storyboard;

                    if (StbdLayout != null)
                    {
                        StbdLayout.Begin(SearchDevicesControl.grdContainerSearchingDevices, true);
                    }
                }
                else
                {
                    CommonClasses.CommonClass.IsUserProfileControlLoaded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }
        #endregion

        #region "Helper Methods"

        /// <summary>
        /// Returns false both when the installation is not new and when the check throws, so a
        /// caller cannot tell the two apart.
        /// </summary>
        bool IsNewApp()
        {
            bool boolResult = false;
            try
            {
                BusinessLayer.UserClass objUser = new BusinessLayer.UserClass();
                boolResult = objUser.IsNewInstallation();
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
            return boolResult;
        }

        private void GetProfilesFromXML()
        {
            try
            {
                // Replaces the list reference. On any exception the previous list is kept, which
                // on first load is the empty list from the field initializer.
                _lstDeviceObject = DeviceClassInstance.GetProfilesList();
            }
            catch (COMException ex)
            {
                // A COM failure is logged and shown as the generic unknown error with Ok.
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
                CommonClasses.CommonClass.ShowErrorControl(Common.FONEnumerators.ErrorState.UnknownError,
                    Common.FONEnumerators.TransferStatus.ExceptionOccured, this, true);
            }
            catch (Exception ex)
            {
                // The message test is exact and case-sensitive. A matching message shows the text
                // of the ERR_CorruptedDataSource resource, and every non-COM exception is logged
                // whether or not it matched.
                if (ex.Message.Contains("Corrupted data source."))
                {
                    CommonClasses.CommonClass.ShowErrorControl(null, this.FindResource("ERR_CorruptedDataSource").ToString(), this, true);
                }
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }

        }

        #endregion

        /// <summary>
        /// Starts the Bluetooth adapter and the monitoring of devices
        /// </summary>
        void StartBluetoothMonitor()
        {
            try
            {
                // Order matters here. The API is initialised and the adapter switched on before
                // the arrival handler is attached, and the handler is attached before monitoring
                // starts so arrivals raised once monitoring begins reach it. If either earlier
                // call throws, no handler is attached and arrivals are not handled.
                DeviceClassInstance.InitApi();
                DeviceClassInstance.SwitchOnBluetoothAdapter();
                DeviceClassInstance.UpdateSearchedDevices += DeviceClassInstance_UpdateSearchedDevices;
                DeviceClassInstance.MonitorDevices();
            }
            catch (FileNotFoundException ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
            catch (InvalidCastException ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
            catch (COMException ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
                // Only COM failures are passed on to the common handler, together with
                // DeviceObjectInstance and this layout. File-not-found, invalid-cast and all other
                // exceptions are only logged.
                CommonClasses.CommonClass.CommonExceptionHandler(ex, DeviceObjectInstance, this);
            }
            catch (Exception ex)
            {
                // Log the exception
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }
    }
}
