using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TALDENOR.BusinessLayer;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using TALDENOR.CommonClasses;

namespace TALDENOR.UI
{
    /// <summary>
    /// This class defines UI for user profile.
    /// </summary>
    public partial class UserProfile : UserControl
    {
        /// <summary>
        /// Stores value for device class instance.
        /// </summary>
        private DeviceClass DeviceClassInstance;

        /// <summary>
        /// Contains the devices; empty until they are fetched.
        /// </summary>
        private List<DeviceSettings> lstDeviceObject = new List<DeviceSettings>();

        /// <summary>
        /// Hold deleting list item.
        /// </summary>
        private string _strDeleteProfile = "0x11111111CUSTOMDELETE";

        /// <summary>
        /// Set from the clicked delete image so its name can be checked before asking to confirm
        /// the delete.
        /// </summary>
        private Image imgDeleteProfile;

        /// <summary>
        /// Intialize User Profile.
        /// </summary>
        public UserProfile()
        {
            // Named controls exist only after this call, so handlers are attached later in Loaded
            // rather than here.
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(UserProfile_Loaded);

            this.Unloaded += new RoutedEventHandler(UserProfile_Unloaded);
        }
      
        /// <summary>
        ///  Intialize  User Profile with devices.
        /// </summary>
        /// <param name="lstProfiles">User profiles</param>
        public UserProfile(List<DeviceSettings> lstProfiles)
        {
            // This constructor also builds the named controls first; the list stored below is
            // replaced in Loaded once the profiles are fetched again.
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(UserProfile_Loaded);

            // Kept only as a fallback: if fetching profiles in Loaded throws, this list is the one
            // shown.
            lstDeviceObject = lstProfiles;

            this.Unloaded += new RoutedEventHandler(UserProfile_Unloaded);
        }

        #region Event Handlers

        /// <summary>
        /// Load user profile control.
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event args.</param>
        private void UserProfile_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Enter triggers Search while the profile list is showing.
                btnSearchDevices.IsDefault = true;

                CommonClass.HasDisconnectClicked = false;
                //Attach handler 
                btnCancelBT.Click += new RoutedEventHandler(btnCancelBT_Click);
                btnCancelToCancelPage.Click += new RoutedEventHandler(btnCancelToCancelPage_Click);
                btnNext.Click += new RoutedEventHandler(btnNext_Click);
                btnSearchDevices.PreviewMouseUp += new MouseButtonEventHandler(btnSearchDevices_PreviewMouseUp);
                lbxProfileList.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(lbxProfileList_PreviewMouseLeftButtonUp);
                lbxProfileList.MouseDoubleClick += new MouseButtonEventHandler(lbxProfileList_MouseDoubleClick);
                btnNextToBTInstructions.Click += new RoutedEventHandler(btnNextToBTInstructions_Click);
                btnNextBT.Click += new RoutedEventHandler(btnNextBT_Click);
                // HandleYesOnError is static, so every screen's confirmations arrive here;
                // UnloadControls detaches it so this control stops receiving them once removed.
                CommonClass.HandleYesOnError += new CommonClass.ErrorMessageYESHandler(CommonClass_HandleYesOnError);
                

                //Make next button disable
                btnNext.IsEnabled = false;

                //Display version
                tblVersionNumber.Text = CommonClass.AppVersion.ToString();
                // Both grids carry a version label because only one of them is visible at a time.
                tblVersionNumberUserProfile.Text = CommonClass.AppVersion.ToString();

                DeviceClassInstance = DeviceClass.Instance;

                try
                {
                    //Fetch device list
                    lstDeviceObject = DeviceClassInstance.GetProfilesList();
                }
                catch (Exception ex)
                {
                    // Matched by message text, so this breaks if the business layer rewords it.
                    // Other fetch errors are only logged, and the list held so far is shown.
                    if (ex.Message.Contains("Corrupted data source."))
                    {
                        CommonClass.ShowErrorControl(null, this.FindResource("ERR_CorruptedDataSource").ToString(), this, true);
                    }
                    ErrorHandling.ExceptionLogger.AppendToLog(ex);
                }

                //Check whether any device available or not
                if (lstDeviceObject.Count.Equals(0))
                {
                    // reset the static constructor variable which holds the values for the bluetoothdevices
                    if (!CommonClass.LstBluetoothDevices.Count.Equals(0))
                    {
                        // With no saved profiles left, cached Bluetooth devices still marked as
                        // profiled would carry stale names and sync settings into the search
                        // screen.
                        ResetBluetoothDevicesList();
                    }
                    
                    //Hide the layout for search control
                    grdUserProfile.Visibility = Visibility.Collapsed;

                    //Make getting started instructios layout visible
                    btnNextToBTInstructions.IsDefault = true;
                    grdGetStartedInfo.Visibility = Visibility.Visible;
                    // The shared storyboard fades Opacity from 0 to 1 over half a second; Begin
                    // with a target animates only that grid.
                    Storyboard storyboard = this.FindResource("OnLoadingGrid") as Storyboard;
                    if (storyboard != null)
                    {
                        storyboard.Begin(grdGetStartedInfo, true);
                    }

                }
                else
                {
                    //Add a list box item for each profile
                    for (int iIndex = 0; iIndex < lstDeviceObject.Count; iIndex++)
                    {
                        ListBoxItem lbxDevice = new ListBoxItem();
                        // Shown as custom name then device name, e.g. "Work" and "Phone1" give
                        // "Work (Phone1)". The Tag keeps the settings for Next and delete.
                        lbxDevice.Content = lstDeviceObject[iIndex].CustomDeviceName + " (" + lstDeviceObject[iIndex].DeviceName + ")";
                        lbxDevice.Tag = lstDeviceObject[iIndex];
                       

                       
                        lbxProfileList.Items.Add(lbxDevice);
                    }
                }
            }
            catch (COMException COMex)
            {
               
                ErrorHandling.ExceptionLogger.AppendToLog(COMex);
                // A COM failure while loading is reported as the device being unavailable; any
                // other exception is only logged.
                CommonClass.ShowErrorControl(FONEnumerators.ErrorState.DeviceUnavailable, FONEnumerators.TransferStatus.Failure, this, true);
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// Event Handler for ondelete emitted from commonclass
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="ExceptionMessage">Message of the confirmed error control.</param> 
        private void CommonClass_HandleYesOnError(object sender, string ExceptionMessage)
        {
            try
            {
                bool isDeleted = false;
                // Acts only on a confirmation raised by this control whose message is the delete
                // marker passed in the delete-image click handler.
                if ((sender is UserProfile) && ExceptionMessage.Equals(_strDeleteProfile))
                {
                    // Relies on the selection made before the confirmation was shown; that item's
                    // Tag is the profile to delete.
                    DeviceSettings device = ((ListBoxItem)lbxProfileList.Items[lbxProfileList.SelectedIndex]).Tag as DeviceSettings;
                  
                    UserClass userObject = new UserClass();
                    

                    isDeleted = userObject.DeleteMobileProfile(device.DeviceAddress.ToString());
                    if (isDeleted)
                    {
                        // The list box is updated by hand only after the store confirms the
                        // delete. Clearing the selection disables Next, since no profile is
                        // chosen.
                        RefreshMobilesList(device.DeviceAddress);
                        lbxProfileList.SelectedIndex = -1;
                        btnNext.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// Unload user profile control.
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event args.</param>
        private void UserProfile_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UnloadControls();
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// Mirrors the handlers attached in Loaded, plus Loaded and Unloaded themselves, so a
        /// removed control neither reruns setup nor keeps the static event alive. Removing with a
        /// new delegate works because delegates match by target and method.
        /// </summary>
        private void UnloadControls()
        {
            //Deittach handler 
            btnCancelBT.Click -= new RoutedEventHandler(btnCancelBT_Click);
            btnCancelToCancelPage.Click -= new RoutedEventHandler(btnCancelToCancelPage_Click);
            btnNext.Click -= new RoutedEventHandler(btnNext_Click);
            btnSearchDevices.PreviewMouseUp -= new MouseButtonEventHandler(btnSearchDevices_PreviewMouseUp);
            lbxProfileList.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(lbxProfileList_PreviewMouseLeftButtonUp);
            lbxProfileList.MouseDoubleClick -= new MouseButtonEventHandler(lbxProfileList_MouseDoubleClick);
            btnNextToBTInstructions.Click -= new RoutedEventHandler(btnNextToBTInstructions_Click);
            btnNextBT.Click -= new RoutedEventHandler(btnNextBT_Click);
            this.Loaded -= new RoutedEventHandler(UserProfile_Loaded);
            this.Unloaded -= new RoutedEventHandler(UserProfile_Unloaded);
            CommonClass.HandleYesOnError -= new CommonClass.ErrorMessageYESHandler(CommonClass_HandleYesOnError);
        }

        #region Button Event Handlers

        /// <summary>
        /// Proceed further, Calls paring control.
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event args.</param>
        private void btnNextBT_Click(object sender, RoutedEventArgs e)
        {
            // The current control is unloaded before the next one is loaded, in every navigation
            // handler here.
            CommonClass.UnloadControl(null, this);
            CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.MobileSetting);
          }

        /// <summary>
        /// Proceed further, Shows the Bluetooth instructions.
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event args.</param>
        private void btnNextToBTInstructions_Click(object sender, RoutedEventArgs e)
        {
            // The instructions grid is shown and faded in before the welcome grid is collapsed, so
            // the screen never goes blank.
            grdBTInstructions.Visibility = Visibility.Visible;
            Storyboard storyboard = this.FindResource("OnLoadingGrid") as Storyboard;
            if (storyboard != null)
            {
                storyboard.Begin(grdBTInstructions, true);
            }
          
            grdGetStartedInfo.Visibility = Visibility.Collapsed;
            btnNextBT.IsDefault = true;
            CommonClass.IsUserProfileControlLoaded = false;
            CommonClass.HasCancelOnSearchDevicesClicked = false;
        }

        /// <summary>
        /// Mouse Double Click event for Mobiles List box .
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void lbxProfileList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a profile acts like Next; the handler reads only the selection, so
            // null arguments are accepted.
            btnNext_Click(null, null);
        }

        /// <summary>
        /// Left Mouse button click event for Mobiles List box
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void lbxProfileList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clicks that leave nothing selected are ignored.
                if (lbxProfileList.SelectedIndex != -1)
                {
                    //If selected object is image then delete device
                    
                    if (e.OriginalSource.GetType().FullName.Equals( "System.Windows.Controls.Image"))
                    {
                        imgDeleteProfile = e.OriginalSource as Image;
                        if (imgDeleteProfile.Name .Equals("imgDeleteProfile"))
                        {
                            // The delete marker travels as the message so that the Yes handler can
                            // tell this confirmation apart from others.
                            CommonClass.ShowErrorControl(null, _strDeleteProfile, this, true, true);
                        }                        
                    }
                    else
                    {
                        // Next becomes default so Enter opens the selected profile.
                        btnNext.IsEnabled = true;
                        btnNext.Focus();
                        btnNext.IsDefault = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// Preview Mouse Up event for search devices.
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void btnSearchDevices_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Both flags are cleared before switching to the mobile settings screen.
            CommonClass.HasCancelOnSearchDevicesClicked = false;
            CommonClass.IsUserProfileControlLoaded = false;
            CommonClass.UnloadControl(null, this);
            CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.MobileSetting);
        }

        /// <summary>
        /// Next button click event. Load search devices control for the selected profile.
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Next does nothing without a selection.
                if (lbxProfileList.SelectedIndex != -1)
                {
                    DeviceSettings device = ((ListBoxItem)lbxProfileList.Items[lbxProfileList.SelectedIndex]).Tag as DeviceSettings;                   
                    
                    DeviceObject deviceObject = new DeviceObject();
                    // If the Tag is not DeviceSettings, a DeviceObject with default values is
                    // still passed on.
                    if (device is DeviceSettings)
                    {
                        deviceObject.Address = device.DeviceAddress;
                        deviceObject.Name = device.DeviceName;
                        deviceObject.CustomName = device.CustomDeviceName;
                        deviceObject.IsAutoConnect = device.IsAutoConnect;
                        deviceObject.IsAutoSync = device.IsAutoSync;
                        deviceObject.SyncPath = device.SyncPath;
                        deviceObject.ShowDashboardVisualCue = device.ShowDashboardVisualCue;
                        // Marks the device as coming from a saved profile rather than a fresh
                        // search.
                        deviceObject.IsProfiledDevice = true;
                        CommonClass.IsUserProfileControlLoaded = false;
                        CommonClass.HasCancelOnSearchDevicesClicked = false;
                    }

                    CommonClass.UnloadControl(null, this);
                    CommonClass.LoadSearchDevicesControl(deviceObject);
                }
            }
            catch (Exception ex)
            {

                ErrorHandling.ExceptionLogger.AppendToLog(ex);
            }
        }
        
        /// <summary>
        /// Cancel button click event to Cancel page.
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event args.</param>
        private void btnCancelToCancelPage_Click(object sender, RoutedEventArgs e)
        {
            CommonClass.UnloadControl(null, this);
            CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.Cancel);
        }

        /// <summary>
        /// Cancel button click event on Bluetooth instructions to Cancel page.
        /// </summary>
        /// <param name="sender">Message sender object.</param>
        /// <param name="e">Event args.</param>
        private void btnCancelBT_Click(object sender, RoutedEventArgs e)
        {
            CommonClass.UnloadControl(null, this);
            CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.Cancel);
        }
        #endregion

        # endregion

        #region Private methods

        /// <summary>
        /// This is for reseting the Bluetooth devices' list,
        /// when data source is deleted or corrupted
        /// </summary>
        private void ResetBluetoothDevicesList()
        {
            // Resets every profiled device to the same defaults used after a single delete; keep
            // both field lists in step.
            if (CommonClass.LstBluetoothDevices != null)
            {
                for (int index = 0; index < CommonClass.LstBluetoothDevices.Count; index++)
                {
                    if (CommonClass.LstBluetoothDevices[index].IsProfiledDevice)
                    {
                        CommonClass.LstBluetoothDevices[index].IsProfiledDevice = false;
                        CommonClass.LstBluetoothDevices[index].IsConnected = false;
                        CommonClass.LstBluetoothDevices[index].IsAutoConnect = false;
                        CommonClass.LstBluetoothDevices[index].IsAutoSync = false;
                        CommonClass.LstBluetoothDevices[index].CustomName = string.Empty;
                        CommonClass.LstBluetoothDevices[index].SyncPath = string.Empty;
                        // Dashboard visual cue returns to true, the value a device without a
                        // profile carries.
                        CommonClass.LstBluetoothDevices[index].ShowDashboardVisualCue = true;
                    }
                }
            }
        }

        /// <summary>
        /// refresh list on delete
        /// </summary>
        /// <param name="address">Deleted device address</param>
        /// <remarks>List item is not updating automatically, that's why code is added.</remarks>
        private void RefreshMobilesList(ulong address)
        {
            // Removes the selected item rather than searching by address, so the selection must
            // still point at the deleted profile.
            if (lbxProfileList.SelectedIndex != -1)
            {
                lbxProfileList.Items.RemoveAt(lbxProfileList.SelectedIndex);
                // Once the last profile is gone, the welcome grid is shown without the fade used
                // in Loaded.
                if (lbxProfileList.Items.Count <= 0)
                {
                    //Hide the layout for search control
                    grdUserProfile.Visibility = Visibility.Collapsed;

                    //Make getting started instructios layout visible
                    grdGetStartedInfo.Visibility = Visibility.Visible;
                }

                if (CommonClass.LstBluetoothDevices != null)
                {
                    for (int index = 0; index < CommonClass.LstBluetoothDevices.Count; index++)
                    {
                        // Only the first cached device with this address is reset.
                        if (CommonClass.LstBluetoothDevices[index].Address.Equals(address))
                        {
                            CommonClass.LstBluetoothDevices[index].IsProfiledDevice = false;
                            CommonClass.LstBluetoothDevices[index].IsConnected = false;
                            CommonClass.LstBluetoothDevices[index].IsAutoConnect = false;
                            CommonClass.LstBluetoothDevices[index].IsAutoSync = false;
                            CommonClass.LstBluetoothDevices[index].CustomName = string.Empty;
                            CommonClass.LstBluetoothDevices[index].SyncPath = string.Empty;
                            CommonClass.LstBluetoothDevices[index].ShowDashboardVisualCue = true;
                            break;
                        }
                    }
                }
            }
        }

       

        #endregion
    }
}
