/*
 * Drives a settings panel for one connected device, editing a private copy of its DeviceObject.
 * The constructor clones the device and hooks the Loaded and Unloaded handlers. Loaded fills the
 * controls from the copy and wires the buttons and the static folder-browser hide event. Done
 * compares the controls with the copy and, if anything changed, builds a DeviceSettings, saves it,
 * writes the values back into the copy and moves it to the front of
 * CommonClass.LstBluetoothDevices. Both Done and Cancel end by calling
 * CommonClass.UnloadSettingScreen, and Unloaded detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;

using TALDENOR.ErrorHandling;
using TALDENOR.BusinessObjects;
using TALDENOR.CommonClasses;
using TALDENOR.BusinessLayer;

namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for SettingsScreen.xaml
    /// </summary>
    public partial class SettingsScreen : UserControl
    {
        #region Private Variables
        /// <summary>
        /// Working copy of the device, made in the constructor. Edits are written into it and,
        /// after a successful save, it replaces the matching entry in the shared device list.
        /// </summary>
        DeviceObject _connectedDeviceObject = null;
        /// <summary>
        /// Folder browser created on the first Browse click and then reused. It is shown again on
        /// later clicks and collapsed when the hide event fires.
        /// </summary>
        MobileFolderBrowserControl MobileBrowserControlInstance = null;
        /// <summary>
        /// Set from DeviceClass.Instance in Loaded; Browse uses it to check whether the device is
        /// still connected.
        /// </summary>
        DeviceClass DeviceClassInstance = null;
        /// <summary>
        /// Custom device name as it was when the screen loaded.
        /// </summary>
        string _oldCustomDeviceName = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Wires no handlers and leaves _connectedDeviceObject null, so none of the load or save
        /// logic runs on an instance built this way.
        /// </summary>
        public SettingsScreen()
        {
            InitializeComponent();
        }

        public SettingsScreen(DeviceObject objectDevice)
        {
            this.InitializeComponent();

            // Cloning lets the user's edits stay off the caller's object until Done saves them.
            _connectedDeviceObject = objectDevice.Clone() as DeviceObject;

            this.Loaded += new RoutedEventHandler(SettingsScreen_Loaded);
            this.Unloaded += new RoutedEventHandler(SettingsScreen_Unloaded);

            // Attached here, before Loaded sets the text, so the initial name assignment already
            // runs the TextChanged check on the Done button.
            txtPhoneName.KeyDown += new System.Windows.Input.KeyEventHandler(txtPhoneName_KeyDown);
            txtPhoneName.TextChanged += new TextChangedEventHandler(txtPhoneName_TextChanged);
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// This eventhandler is called when SettingsScreen is destroyed
        /// This clears the local references of the Event Handlers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SettingsScreen_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure while detaching is logged and swallowed, so unloading the screen
                // never throws.
                UnloadControls();
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        /// <summary>
        /// Detaches the event handlers attached in the constructor and the static one attached on load
        /// </summary>
        void UnloadControls()
        {
            // Removing Loaded and Unloaded here means a later reload of the same instance will not
            // run the load logic again.
            this.Loaded -= new RoutedEventHandler(SettingsScreen_Loaded);
            this.Unloaded -= new RoutedEventHandler(SettingsScreen_Unloaded);

            txtPhoneName.KeyDown -= new System.Windows.Input.KeyEventHandler(txtPhoneName_KeyDown);
            txtPhoneName.TextChanged -= new TextChangedEventHandler(txtPhoneName_TextChanged);
            // The hide event is static, so it keeps a reference to this instance until removed.
            // Without this line a discarded screen would stay alive and keep reacting to the
            // browser closing.
            MobileFolderBrowserControl.OnHideMobileFolderBrowser -= new MobileFolderBrowserControl.HideMobileFolderBrowserEventHandler(MobileFolderBrowserControl_OnHideMobileFolderBrowser);
        }

        /// <summary>
        /// Event handler for btnAbout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            // The About panel works as a modal overlay: the settings grid is disabled until OK
            // hides the panel again.
            grdSettings.IsEnabled = false;

            grdAbout.Visibility = Visibility.Visible;

            // Makes Enter press OK while the About panel is showing.
            btnOK.IsDefault = true;
        }

        /// <summary>
        /// Event handler for btnOK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnOK_Click(object sender, RoutedEventArgs e)
        {
            grdAbout.Visibility = Visibility.Hidden;

            // Reverses btnAbout_Click and gives the settings grid back to the user.
            grdSettings.IsEnabled = true;
        }

        /// <summary>
        /// Event handler for btnCancelSettings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancelSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing null tells the caller that no settings changed. btnDone_Click passes
                // null too when nothing was edited.
                CommonClass.UnloadSettingScreen(null);
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        /// <summary>
        /// Event Handler for the event on loaded event of the SettingsScreen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SettingsScreen_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checkbox and the two dashboard images start in agreement with the saved
                // flag. chkDisplayDashboardHelp_Click keeps them in step afterwards.
                if (_connectedDeviceObject.ShowDashboardVisualCue)
                {
                    chkDisplayDashboardHelp.IsChecked = true;
                    imgEnabledDashboard.Visibility = System.Windows.Visibility.Visible;
                    imgDisabledDashboard.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    chkDisplayDashboardHelp.IsChecked = false;
                    imgDisabledDashboard.Visibility = System.Windows.Visibility.Visible;
                    imgEnabledDashboard.Visibility = System.Windows.Visibility.Hidden;
                }

                // Fetched here, not in the constructor, so it is set before Browse can be clicked.
                DeviceClassInstance = DeviceClass.Instance;

                chkDisplayDashboardHelp.Click += new RoutedEventHandler(chkDisplayDashboardHelp_Click);

                btnDone.IsDefault = true;

                btnCancelSettings.Click += new RoutedEventHandler(btnCancelSettings_Click);

                btnAbout.Click += new RoutedEventHandler(btnAbout_Click);

                btnBrowse.Click += new RoutedEventHandler(btnBrowse_Click);

                rdbAutomaticTransfer.Click += new RoutedEventHandler(rdbAutomaticTransfer_Click);

                rdbManualTransfer.Click += new RoutedEventHandler(rdbManualTransfer_Click);

                btnDone.Click += new RoutedEventHandler(btnDone_Click);

                // Must be matched by the removal in UnloadControls, because the event is static.
                MobileFolderBrowserControl.OnHideMobileFolderBrowser += new MobileFolderBrowserControl.HideMobileFolderBrowserEventHandler(MobileFolderBrowserControl_OnHideMobileFolderBrowser);

                _oldCustomDeviceName = _connectedDeviceObject.CustomName;
                // Assigning the text fires txtPhoneName_TextChanged, which turns Done on for a
                // non-blank name and off for a blank one.
                txtPhoneName.Text = _connectedDeviceObject.CustomName;

                // The stored path carries leading separators that the text box does not show. For
                // example, "\Pictures" is displayed as "Pictures", and btnDone_Click adds a single
                // separator back when it saves.
                txtBrowse.Text = _connectedDeviceObject.SyncPath.TrimStart(System.IO.Path.DirectorySeparatorChar);

                btnOK.Click += new RoutedEventHandler(btnOK_Click);

                // The name box is read-only here, so the saved CustomDeviceName normally equals
                // the loaded name.
                txtPhoneName.IsEnabled = false;

                // Appends the version to the label text defined in XAML. Loaded is unhooked on
                // Unload, so a reload does not append it twice.
                tblVersion.Text = tblVersion.Text + " " + CommonClass.AppVersion.ToString();
                tblApiVersion.Text = tblApiVersion.Text + " " + CommonClass.APIVersion.ToString();

                if (_connectedDeviceObject.IsAutoConnect)
                    rdbAutomatiConnect.IsChecked = true;
                else
                    rdbNoAutomaticConnect.IsChecked = true;

                // Browsing for a folder is only possible in automatic-transfer mode. The two radio
                // click handlers repeat this rule after load.
                if (_connectedDeviceObject.IsAutoSync)
                {
                    rdbAutomaticTransfer.IsChecked = true;
                    btnBrowse.IsEnabled = true;
                    txtBrowse.IsEnabled = true;
                }
                else
                {
                    rdbManualTransfer.IsChecked = true;
                    btnBrowse.IsEnabled = false;
                    txtBrowse.IsEnabled = false;
                }
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        /// <summary>
        /// Event handler for chkDisplayDashboardHelp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void chkDisplayDashboardHelp_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate state falls into the else branch
            // and shows the disabled image. The value is only persisted when Done is clicked.
            if (chkDisplayDashboardHelp.IsChecked == true)
            {
                imgDisabledDashboard.Visibility = System.Windows.Visibility.Hidden;
                imgEnabledDashboard.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                imgEnabledDashboard.Visibility = System.Windows.Visibility.Hidden;
                imgDisabledDashboard.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Event handler that fires when the text changes in the textbox 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtPhoneName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Trimming means a name made only of spaces still disables Done.
            if (txtPhoneName.Text.Trim() != string.Empty)
            {
                btnDone.IsEnabled = true;
            }
            else
            {
                btnDone.IsEnabled = false;
            }
        }

        /// <summary>
        /// Restricts the user from entering invalid field in textbox 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtPhoneName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Key.Decimal counts as a number-pad key here, so the numpad decimal point is
            // accepted.
            bool isNumberPadKeys = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal;
            bool isNormalNumKeys = (e.Key >= Key.D0 && e.Key <= Key.D9);
            bool isAlphaKeys = (e.Key >= Key.A && e.Key <= Key.Z);

            if (isNormalNumKeys || isNumberPadKeys)
            {
                // Digits typed with any modifier are swallowed. For example, Shift+D5 is blocked,
                // while a plain D5 goes on to the final test and is allowed.
                if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.None)
                {
                    e.Handled = true;
                    return;
                }
            }

            // A key counts as a control key if any modifier other than Shift alone is held
            // (Ctrl+V, for example) or if it is an editing or navigation key. Shift+A is not a
            // control key, but it still passes as a letter.
            bool isControlKeys = ((System.Windows.Input.Keyboard.Modifiers != ModifierKeys.None) && (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift)) ||
                                 (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Insert ||
                                  e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right ||
                                  e.Key == Key.Up || e.Key == Key.Tab || e.Key == Key.Next ||
                                  e.Key == Key.Prior || e.Key == Key.Enter || e.Key == Key.Return ||
                                  e.Key == Key.Escape || e.Key == Key.Home || e.Key == Key.End);

            // Handled set to true suppresses the key. Anything outside the four groups is
            // rejected; Space is one example.
            e.Handled = !(isControlKeys || isNormalNumKeys || isNumberPadKeys || isAlphaKeys);
        }

        /// <summary>
        /// Event that gets fired when MobileFolderBrowserControl is done and needs to be hidden
        /// </summary>
        /// <param name="syncPath"></param>
        void MobileFolderBrowserControl_OnHideMobileFolderBrowser(string syncPath)
        {
            // Runs for every hide event, whether or not this screen opened the browser, and
            // re-enables the grid that btnBrowse_Click disabled.
            grdSettings.IsEnabled = true;

            // A null path means the browser closed without a selection, so the current folder text
            // is kept.
            if (syncPath != null)
            {
                txtBrowse.Text = syncPath;
            }
            if (MobileBrowserControlInstance != null)
            {
                MobileBrowserControlInstance.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Event that gets fired when the user clickes the done button
        /// this will unload this settings screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnDone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SaveDefaults stays false unless something changed and SaveDeviceAttributes
                // reports success. Only then is the shared device list updated.
                UserClass _userClassInstance = new UserClass();

                DeviceSettings objSettings = null;

                bool SaveDefaults = false;
                // Trimmed the same way as in Loaded so it can be compared with the displayed
                // folder text.
                string _oldSyncPath = _connectedDeviceObject.SyncPath.TrimStart(System.IO.Path.DirectorySeparatorChar);

                #region Only proceed for the Save if

                // IsChecked is a nullable bool compared with a bool, so an unset radio button
                // counts as a change. If nothing differs, objSettings stays null and the screen
                // unloads exactly as Cancel does.
                if (txtPhoneName.Text != _connectedDeviceObject.CustomName
                        || rdbAutomatiConnect.IsChecked != _connectedDeviceObject.IsAutoConnect
                            || rdbAutomaticTransfer.IsChecked != _connectedDeviceObject.IsAutoSync
                                || txtBrowse.Text.Trim() != _oldSyncPath || chkDisplayDashboardHelp.IsChecked != _connectedDeviceObject.ShowDashboardVisualCue)
                {
                    #region Create DeviceSettings Object from the values entered by the user
                    objSettings = new DeviceSettings();
                    objSettings.CustomDeviceName = txtPhoneName.Text;
                    objSettings.DeviceName = _connectedDeviceObject.Name;
                    objSettings.DeviceAddress = _connectedDeviceObject.Address;

                    // Adds back the single leading separator that Loaded stripped for display. For
                    // example, "Pictures" becomes "\Pictures".
                    objSettings.SyncPath = System.IO.Path.DirectorySeparatorChar.ToString() + txtBrowse.Text;

                    // When the radio's state is null, IsAutoConnect is left as DeviceSettings set
                    // it.
                    if (rdbAutomatiConnect.IsChecked != null)
                    {
                        objSettings.IsAutoConnect = Convert.ToBoolean(rdbAutomatiConnect.IsChecked);
                    }

                    // If neither transfer radio is checked, IsAutoSync is left unassigned.
                    if (rdbAutomaticTransfer.IsChecked == true)
                    {
                        objSettings.IsAutoSync = true;
                    }
                    else if (rdbManualTransfer.IsChecked == true)
                    {
                        objSettings.IsAutoSync = false;
                    }

                    if (chkDisplayDashboardHelp.IsChecked == true)
                    {
                        objSettings.ShowDashboardVisualCue = true;
                    }
                    else
                    {
                        objSettings.ShowDashboardVisualCue = false;
                    }

                    // Validation runs after the settings object is built but before anything is
                    // saved. Returning here keeps the screen open with nothing persisted. Only an
                    // exactly empty path is caught.
                    if (rdbAutomaticTransfer.IsChecked == true && (txtBrowse.Text.Equals(string.Empty)))
                    {
                        CommonClass.ShowErrorControl(null, this.FindResource("ERR_SelectFolderForAutomaticSync").ToString(), this, true);
                        return;
                    }
                    #endregion

                    // The copy is updated whatever SaveDeviceAttributes returns; the result only
                    // controls whether the shared list is refreshed below.
                    SaveDefaults = _userClassInstance.SaveDeviceAttributes(objSettings);

                    #region Update the values in connectedDeviceObject with the values in objSettings

                    _connectedDeviceObject.CustomName = objSettings.CustomDeviceName;
                    _connectedDeviceObject.Address = objSettings.DeviceAddress;
                    _connectedDeviceObject.SyncPath = objSettings.SyncPath;
                    _connectedDeviceObject.IsAutoConnect = objSettings.IsAutoConnect;
                    _connectedDeviceObject.IsAutoSync = objSettings.IsAutoSync;
                    _connectedDeviceObject.ShowDashboardVisualCue = objSettings.ShowDashboardVisualCue;
                    _connectedDeviceObject.SyncPath = objSettings.SyncPath;

                    #endregion

                }

                #endregion

                if (SaveDefaults)
                {
                    // Finds the list entry with the same Address, removes it and inserts the
                    // updated copy at index 0. The loop stops at the first match, and if no entry
                    // matches the list is left unchanged.
                    for (int cnt = 0; cnt < CommonClass.LstBluetoothDevices.Count; cnt++)
                    {
                        if (_connectedDeviceObject != null && CommonClass.LstBluetoothDevices[cnt].Address == _connectedDeviceObject.Address)
                        {
                            //remove the item and add it again to the list
                            CommonClass.LstBluetoothDevices.Remove(CommonClass.LstBluetoothDevices[cnt]);
                            CommonClass.LstBluetoothDevices.Insert(0, _connectedDeviceObject);
                            break;
                        }
                    }
                }

                // The caller receives either the new settings or null when nothing was changed. If
                // an exception occurs before this line, it is logged and the screen stays open.
                CommonClass.UnloadSettingScreen(objSettings);
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        /// <summary>
        /// Event handler for btnBrowse - this shows a treeview which allows the
        /// user to browse the connected device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The connection is checked before the browser is opened so a missing device gets
                // the same error path as a failing COM call.
                if (DeviceClassInstance.GetConnectedStatus())
                {
                    grdSettings.IsEnabled = false;
                    // The first click creates the browser, limits it to folders and adds it to the
                    // outer grid. Later clicks reuse the instance and reload its folders with
                    // GetMobileImageFolder.
                    if (MobileBrowserControlInstance == null)
                    {
                        MobileBrowserControlInstance = new MobileFolderBrowserControl(_connectedDeviceObject);
                        MobileBrowserControlInstance.ShowFoldersOnly = true;
                        grdOuterContainer.Children.Add(MobileBrowserControlInstance);
                    }
                    else
                    {
                        MobileBrowserControlInstance.Visibility = System.Windows.Visibility.Visible;
                        MobileBrowserControlInstance.GetMobileImageFolder();
                    }
                }
                else
                {
                    // Builds a COMException so the disconnected case goes through the same
                    // CommonExceptionHandler route as real COM failures.
                    System.Runtime.InteropServices.COMException RenderedDeviceDisconnectededException = new System.Runtime.InteropServices.COMException("0x80072745");
                    CommonClass.CommonExceptionHandler(RenderedDeviceDisconnectededException, _connectedDeviceObject, this);
                }
            }
            catch (System.Runtime.InteropServices.COMException comException)
            {
                CommonClass.CommonExceptionHandler(comException, _connectedDeviceObject, this);
                // Hides a browser that failed while loading. The settings grid stays disabled here
                // unless the hide event fires.
                if (MobileBrowserControlInstance != null)
                {
                    MobileBrowserControlInstance.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        /// <summary>
        /// Event handler for rdbAutomaticTransfer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void rdbAutomaticTransfer_Click(object sender, RoutedEventArgs e)
        {
            // Automatic transfer needs a target folder, so the folder controls are enabled.
            // btnDone_Click rejects an empty folder in this mode.
            btnBrowse.IsEnabled = true;
            txtBrowse.IsEnabled = true;
        }

        /// <summary>
        /// Event handler for rdbManualTransfer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void rdbManualTransfer_Click(object sender, RoutedEventArgs e)
        {
            // Manual transfer uses no folder, so the folder controls are disabled. The text box
            // keeps its value, and it is still compared and saved by btnDone_Click.
            btnBrowse.IsEnabled = false;
            txtBrowse.IsEnabled = false;
        }
        #endregion
    }
}
