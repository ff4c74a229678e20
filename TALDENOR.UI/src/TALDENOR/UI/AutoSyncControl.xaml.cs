using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Threading;
using System.Runtime.InteropServices;

using TALDENOR.CommonClasses;
using TALDENOR.Common;
using TALDENOR.BusinessObjects;
using TALDENOR.BusinessLayer;
using TALDENOR.ErrorHandling;
using TALDENOR.UI;
using TALDENOR.UI.Controls;

namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for AutoSyncControl.xaml
    /// </summary>
    public partial class AutoSyncControl : UserControl
    {
        #region "Private variables"

        //instance of class DeviceClass in use
        TALDENOR.BusinessLayer.DeviceClass DeviceClassInstance;

        //Progress bar object
        ProgressBarControlAutoSynch _pbarAutoSynch;

        //the mobile device under synchronization
        DeviceObject _deviceInSynch;
        //the mobile device currently connected
        DeviceObject _deviceConnected;
        //object of multivalueListBoxItem placed in the listbox for currently syncing mobile device
        MultiValueListboxItem _mvLbxItemInSych;

        /// <summary>
        /// Holds the sender given to ShowAutoSynchControl. It is handed back unchanged to
        /// CommonClass.UnloadAutoSynch when a transfer ends.
        /// </summary>
        object _objAutoSynchControl;

        //Used to hold the Cancel synchronization image control for a device
        System.Windows.Controls.Image _imgMobilePhoneAutoSynchCancel;

        /// <summary>
        /// Set on the first notification of a transfer so the synchronizing text is written only
        /// once. ReleaseResources clears it for the next transfer.
        /// </summary>
        bool _boolHasTansferStarted;
        /// <summary>
        /// Set by btnCancel_Click or by a Cancelled status, and passed to
        /// CommonClass.UnloadAutoSynch. The progress handler clears it at the end of every
        /// notification it handles.
        /// </summary>
        bool _boolHasTansferCancelled;

        #endregion

        #region "Constructors"

        /// <summary>
        /// constructor for autosynch view
        /// </summary>
        public AutoSyncControl()
        {
            InitializeComponent();
            // DeviceClassInstance is assigned only in the Loaded handler, so
            // PerformPreStartCleanUp must not run before the control has loaded.
            this.Loaded += new RoutedEventHandler(AutoSyncControl_Loaded);
        }

        #endregion

        #region "Private Event Handlers"

        /// <summary>
        /// Event handler for auto sync control's load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoSyncControl_Loaded(object sender, RoutedEventArgs e)
        {
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);

            //create instance of device class
            DeviceClassInstance = DeviceClass.Instance;
            // Subscribed from Loaded so that UnloadControl can detach all three handlers together.
            this.Unloaded += new RoutedEventHandler(AutoSyncControl_Unloaded);
        }

        /// <summary>
        /// Event handler for auto sync control's unload event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoSyncControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UnloadControl();
        }

        /// <summary>
        /// Unloads the auto sync control.
        /// </summary>
        private void UnloadControl()
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method. After this, a later reload of the control no longer wires the cancel button.
            this.Loaded -= new RoutedEventHandler(AutoSyncControl_Loaded);
            btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
            this.Unloaded -= new RoutedEventHandler(AutoSyncControl_Unloaded);
        }

        /// <summary>
        /// This method gets the notification from the class for updating progress bar
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <param name="currentProgress"></param>
        /// <param name="transferStatus"></param>
        /// <param name="transferredTo"></param>
        void DeviceClassInstance_UpdateAutoSynchControlProgressBar(string filePath, string fileName,
            FONEnumerators.TransferredTo transferredTo, FONEnumerators.TransferStatus transferStatus,
            FONEnumerators.ErrorState errorState, double currentProgress, uint fileSize, ref bool continueNotification,
            ref byte lpDataBuffer, ref bool cancelSynchronization)
        {
            // DeviceClass calls this for each notification, and the ref arguments flow back to it.
            // The progress bar can change continueNotification and cancelSynchronization, and
            // continueNotification is forced to false on any final status other than Successful.
            try
            {
                //We want to hard code the missing data and the progress so that the user can see that their device has synced.
                //We also want to jump the user to 100% complete if the user did not cancel the synchronization.
                currentProgress = 100;

                // Until SynchronizeNextDeviceInQueue has found the template's progress bar, every
                // notification is ignored, final statuses included.
                if (_pbarAutoSynch != null)
                {
                    if (!_boolHasTansferStarted)
                    {
                        _boolHasTansferStarted = true;

                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            _mvLbxItemInSych.ImageSize = this.FindResource("AS_Synchronizing").ToString() + " " + CommonClass.AutoSynchPathOnMachine.ToString();
                        }));
                    }

                    //Update the progress as we go, with the synchronisation only occurs if the user has not
                    //chosen to cancel.
                    if ((continueNotification) && (!cancelSynchronization))
                    {
                        // UpdateProgress may change both flags through ref. Once either one says
                        // stop, later notifications skip the bar but are still checked for a final
                        // status.
                        _pbarAutoSynch.UpdateProgress(currentProgress, ref continueNotification, ref cancelSynchronization);
                    }

                    //Display an appropriate message based on the outcome of the synchronization.
                    if (transferStatus != FONEnumerators.TransferStatus.InProgress)
                    {
                        if (transferStatus.Equals(FONEnumerators.TransferStatus.Successful))
                        {
                            // The text has to be set before ReleaseResources, which swaps
                            // _mvLbxItemInSych for a fresh item that is not in the list.
                            _mvLbxItemInSych.ImageSize = this.FindResource("AS_SynchronizationSuccessfull").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();

                            ReleaseResources();
                            // Detached here so no further notifications reach this control.
                            // PerformPreStartCleanUp subscribes again for the next run.
                            DeviceClassInstance.UpdateAutoSynchControlProgressBar -= new DeviceClass.UpdateAutoSyncControlProgressBarEventHandler(DeviceClassInstance_UpdateAutoSynchControlProgressBar);
                            _pbarAutoSynch.Finish();

                            this.Visibility = Visibility.Collapsed;
                            // The flag passed here is whatever btnCancel_Click set since the last
                            // handled notification, because a success does not clear it first.
                            CommonClass.UnloadAutoSynch(_objAutoSynchControl, _boolHasTansferCancelled);
                        }
                        else
                        {
                            // A null connected device is one of the conditions btnCancel_Click
                            // checks before ending the whole automatic sync.
                            _deviceConnected = null;                            

                            if (transferStatus.Equals(FONEnumerators.TransferStatus.Failed))
                            {
                                if (errorState == FONEnumerators.ErrorState.DeviceNotFound)
                                {
                                    // A lost connection uses the overload that takes a fixed code
                                    // string, whose Yes reconnects. All other failures pass their
                                    // ErrorState.
                                    CommonClass.ShowErrorControl(null, "0x80072745", this, true, true);
                                }
                                else
                                {
                                    CommonClass.ShowErrorControl(errorState, FONEnumerators.TransferStatus.Error, this, true);
                                }

                                // Invoke waits until the text is set, so the text lands on the
                                // listed item before ReleaseResources below replaces the field.
                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    _mvLbxItemInSych.ImageSize = this.FindResource("AS_SynchronizationFailed").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
                                }));
                            }
                            else if (transferStatus.Equals(FONEnumerators.TransferStatus.Cancelled))
                            {
                                _boolHasTansferCancelled = true;

                                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                {
                                    _mvLbxItemInSych.ImageSize = this.FindResource("AS_SynchronizationCancelled").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
                                }));
                            }

                            // Tells the raiser, through ref, to stop. Any final status other than
                            // Successful, Failed or Cancelled reaches this cleanup with no status
                            // text.
                            continueNotification = false;
                            ReleaseResources();
                            DeviceClassInstance.UpdateAutoSynchControlProgressBar -= new DeviceClass.UpdateAutoSyncControlProgressBarEventHandler(DeviceClassInstance_UpdateAutoSynchControlProgressBar);
                            _pbarAutoSynch.Finish();

                            this.Visibility = Visibility.Collapsed;
                            CommonClass.UnloadAutoSynch(_objAutoSynchControl, _boolHasTansferCancelled);
                        }
                    }

                    // Cleared after every handled notification, in-progress ones included.
                    _boolHasTansferCancelled = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// This method handles the triggered cancel synch event on the pic for cancel synch in the listbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _imgMobilePhoneAutoSynchCancel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // Only the status text is queued. The cancel request to the progress bar goes out
                // at once.
                _mvLbxItemInSych.ImageSize = this.FindResource("AS_Cancelling").ToString();
            }));

            _pbarAutoSynch.Cancel();
        }

        /// <summary>
        /// Handles the click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Successful branch of the progress handler reads this flag. The next handled
                // notification clears it.
                _boolHasTansferCancelled = true;

                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    _mvLbxItemInSych.ImageSize = this.FindResource("AS_Cancelling").ToString();
                }));

                if (_pbarAutoSynch != null)
                {
                    _pbarAutoSynch.Cancel();
                }

                if (_imgMobilePhoneAutoSynchCancel != null)
                {
                    ReleaseResources();
                }

                //This section will finish the cancellation when there are no more devices to sync
                if (lbxAutoSyncMobilePhones.Items.Count != 1 && _deviceConnected == null &&
                        CommonClass.IsAutomaticSynchronizationInProgress)
                {
                    // LoadSynchronizableMobilePhones clears the list before adding, so after a
                    // load the count is 1. This branch therefore needs an empty list, and it also
                    // needs no connected device.
                    CommonClass.IsAutomaticSynchronizationInProgress = false;
                }

                // Stays disabled until ReleaseResources re-enables it when the transfer ends.
                btnCancel.IsEnabled = false;
            }
            catch (Exception er)
            {
                ExceptionLogger.AppendToLog(er);
            }
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// This method will be called when this view will get loaded
        /// </summary>
        public void ShowAutoSynchControl(object sender)
        {
            // A null sender shows an error and leaves the visibility and the queue untouched.
            if (sender != null)
            {
                _objAutoSynchControl = sender;

                Storyboard sbFadeIn = this.FindResource("OnLoadingGrid") as Storyboard;

                if (sbFadeIn != null)
                {
                    // Passing true makes the storyboard controllable on grdMainContainer. It fades
                    // that grid from opacity 0 to 1 over 0.3 s.
                    sbFadeIn.Begin(grdMainContainer, true);
                }

                this.Visibility = Visibility.Visible;

                SynchronizeNextDeviceInQueue();
            }
            else
            {
                //display an error message when the auto synch view cannot be loaded
                CommonClass.ShowErrorControl(null, this.FindResource("ERR_LoadAutoSynch").ToString(), this, true);
            }
        }


        /// <summary>
        /// This method will synchronize the next Device in queue
        /// </summary>
        private void SynchronizeNextDeviceInQueue()
        {
            // A COMException from the sync call goes to ShowConnectionException for a
            // device-specific message. Any other exception is only logged.
            try
            {
                //if there is a list box item to be synchronized
                if (lbxAutoSyncMobilePhones.Items.Count > 0)
                {
                    //intializing
                    MultiValueListboxItem mvlbxitemInSynch = lbxAutoSyncMobilePhones.Items[0] as MultiValueListboxItem;
                    // Only item 0 is synchronized here. If the first item is not a
                    // MultiValueListboxItem, or its Tag is not a DeviceObject, a
                    // NullReferenceException is thrown and the general catch logs it.
                    DeviceObject deviceInSynch = mvlbxitemInSynch.Tag as DeviceObject;
                    _mvLbxItemInSych = mvlbxitemInSynch;
                    // The destination below is plain string concatenation, so AutoSynchDefaultPath
                    // must end in a separator. For example, "C:\Sync\" plus "Phone1" gives
                    // "C:\Sync\Phone1", while "C:\Sync" gives "C:\SyncPhone1". UpdateLayout
                    // applies the template before FindName. If the progress bar is not found,
                    // _pbarAutoSynch is null and the progress handler ignores every notification.
                    _deviceInSynch = deviceInSynch;

                    //sets the name of the folder which is created for synchronizing mobile device
                    CommonClass.AutoSynchPathOnMachine = CommonClass.AutoSynchDefaultPath + _deviceInSynch.CustomName;

                    //make the multivalueListBoxItem update its layout
                    _mvLbxItemInSych.UpdateLayout();

                    //retrieve the progress bar control
                    _pbarAutoSynch = _mvLbxItemInSych.Template.FindName("progressBar", _mvLbxItemInSych) as ProgressBarControlAutoSynch;

                    //mark the automatic synchronization as in progress
                    CommonClass.IsAutomaticSynchronizationInProgress = true;
                    //call the synchronize device method
                    DeviceClassInstance.SynchronizeMobilePhoneWithIXDAVIA(_deviceInSynch);

                }
                else
                    CommonClass.IsAutomaticSynchronizationInProgress = false;
            }
            catch (COMException excpCOM)
            {
                //Show the exception
                ShowConnectionException(excpCOM);
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        //resets the state held for the item in synchronization
        private void ReleaseResources()
        {
            // Replaced with a fresh, unlisted item rather than null. Later writes to
            // _mvLbxItemInSych.ImageSize, queued ones included, then no longer reach the listed
            // item and do not throw.
            _mvLbxItemInSych = new MultiValueListboxItem();
            _boolHasTansferStarted = false;
            btnCancel.IsEnabled = true;
        }

        /// <summary>
        /// Performs the pre start cleanup.
        /// </summary>
        public void PerformPreStartCleanUp()
        {
            // Resets every listed item to the initializing text before a run.
            foreach(MultiValueListboxItem lbxItemFromList in lbxAutoSyncMobilePhones.Items)
            {
                lbxItemFromList.ImageSize = this.FindResource("AS_Initializing").ToString();
            }

            // Call this once per run. The handler detaches itself only on a final status, and each
            // extra call adds another subscription, so every notification would be handled again.
            // It needs DeviceClassInstance from Loaded, and this call is not guarded.
            DeviceClassInstance.UpdateAutoSynchControlProgressBar += new DeviceClass.UpdateAutoSyncControlProgressBarEventHandler(DeviceClassInstance_UpdateAutoSynchControlProgressBar);
        }

        /// <summary>
        /// This method will load the mobile phone to synchronize in the listbox
        /// </summary>
        public void LoadSynchronizableMobilePhones(DeviceObject DeviceObjectToSync)
        {
            try
            {
                MultiValueListboxItem mvlbxitem = new MultiValueListboxItem();
                // If DeviceObjectToSync is null, reading CustomName throws before the list is
                // touched, so the previous entry stays.
                mvlbxitem.Tag = DeviceObjectToSync;

                mvlbxitem.ImageName = DeviceObjectToSync.CustomName;

                if (lbxAutoSyncMobilePhones.Items.Count > 0)
                {
                    // The list holds one phone at a time, and a new load replaces any phone still
                    // waiting.
                    lbxAutoSyncMobilePhones.Items.Clear();
                }

                lbxAutoSyncMobilePhones.Items.Add(mvlbxitem);
            }
            catch (Exception er)
            {
                ExceptionLogger.AppendToLog(er);
            }
        }

        #endregion

         #region "Private methods"
        /// <summary>
        /// This method displays a friendly error message to the user when an exception occurs.
        /// </summary>
        /// <param name="excpCOM"></param>
        private void ShowConnectionException(COMException excpCOM)
        {
            // Clearing the connected device lets btnCancel_Click end the automatic sync once the
            // list is empty.
            _deviceConnected = null;

            // The message is lowercased before matching, so every marker here must be written in
            // lowercase. The first matching branch wins, and both markers in the first two
            // branches map to NoMatchingMappingFound.
            if (excpCOM.Message.ToLowerInvariant().Contains("0x99999999photopath"))
            {
                //Cannot determine destination, please use the manual method.
                CommonClass.ShowConnectDeviceException(FONEnumerators.ErrorState.NoMatchingMappingFound, this, true);
            }
            else if (excpCOM.Message.ToLowerInvariant().Contains("0x88888888customobexftp"))
            {
                //Cannot determine destination, please use the manual method.
                CommonClass.ShowConnectDeviceException(FONEnumerators.ErrorState.NoMatchingMappingFound, this, true);
            }
            //Device not discoverable
            else if (excpCOM.Message.ToLowerInvariant().Contains("0x80072745")
                || excpCOM.Message.ToLowerInvariant().Contains("0x80072746"))
            {
                _mvLbxItemInSych.ImageSize = this.FindResource("AS_MobileNotDiscoverable").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
            }
            //The specified device is already paired.
            else if (excpCOM.Message.ToLowerInvariant().Contains("0x80072740"))
            {
                _mvLbxItemInSych.ImageSize = this.FindResource("AS_MobileAlreadyPaired").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
            }
            //connection rejected - No Photo context menu
            else if (excpCOM.Message.ToLowerInvariant().Contains("0x80070005"))
            {
                _mvLbxItemInSych.ImageSize = this.FindResource("AS_ConnectionRejected").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
            }
            //No response from device, connection timed out
            else if (excpCOM.Message.ToLowerInvariant().Contains("0x80070102") || excpCOM.Message.ToLowerInvariant().Contains("0x8007274c"))
            {
                _mvLbxItemInSych.ImageSize = this.FindResource("AS_ConnectionTimedOut").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
            }
            //authentication operation failed
            else if (excpCOM.Message.ToLowerInvariant().Contains("0x800704dc"))
            {
                _mvLbxItemInSych.ImageSize = this.FindResource("AS_AuthenFailed").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
            }
            //Requested service is not supported
            else if (excpCOM.Message.ToLowerInvariant().Contains("0x80072750"))
            {
                // This code shows the same not-discoverable text as 0x80072745 and 0x80072746.
                _mvLbxItemInSych.ImageSize = this.FindResource("AS_MobileNotDiscoverable").ToString() + " " + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
            }
            //other exceptions
            else
            {
                // Codes that are not listed are logged and then handed to the common handler
                // together with the device being synchronized.
                ExceptionLogger.AppendToLog(excpCOM);
                CommonClass.CommonExceptionHandler(excpCOM, _deviceInSynch, this);
            }
        }
        #endregion
    }
}
