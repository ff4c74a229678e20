/*
 * Holds a message panel that shows error or prompt text and reports the user's Ok, Yes or No
 * choice to CommonClass. Each Show overload picks the text, either passed in or looked up as a
 * resource from an error or transfer state, then sets which buttons are visible and makes the
 * panel visible. Some states also set one-shot flags, such as exit, load profile or go to large
 * view, which btnOk_Click acts on later. The text blocks and buttons are found by name in the
 * control template, either on first Loaded or on the first Show, whichever comes first. While
 * CommonClass.HasDisconnectClicked is true, every Show call does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TALDENOR.BusinessLayer;
using TALDENOR.Common;
using TALDENOR.CommonClasses;
using TALDENOR.ErrorHandling;

namespace TALDENOR.UI
{
    /// <summary>
    /// user control for displaying message.
    /// </summary>
    public partial class ErrorMessage : UserControl
    {
        /// <summary>
        /// text blocks to show messages
        /// </summary>
        TextBlock txtMessage;
        TextBlock txtMessageSmall;

        /// <summary>
        /// Buttons to enable okay, yes and no actions. 
        /// </summary>
        Button btnYes;
        Button btnNo;
       /// <summary>
       /// Public, unlike the other buttons. InitializeControls only looks it up while it is still
       /// null, so a button assigned from outside before that point is kept and gets the Ok
       /// handlers.
       /// </summary>
       public Button btnOk;

        /// <summary>
        /// object for exceptional senders.
        /// </summary>
        object _objExceptionSender;

        /// <summary>
        /// exception message
        /// </summary>
        string _strExceptionMessage;

        /// <summary>
        /// checks whether the profile has to shown or not.
        /// </summary>
        bool _boolShowProfile = false;

        /// <summary>
        /// exits the application if set true
        /// </summary>
        bool _boolExitApplication = false;

        /// <summary>
        /// asks for the large view when the not enough space message is closed.
        /// </summary>
        bool _boolNavigateToLargeView = false;
        
        /// <summary>
        /// checks for the whether it is clicked from transferall
        /// </summary>
        bool _boolIsClickedFromTransferAll = false;

        /// <summary>
        /// check for whether the control has loaded or not.
        /// </summary>
        bool hasLoaded;

        /// <summary>
        /// Instantiates and initializes an instance of ErrorMessage class.
        /// </summary>
        public ErrorMessage()
        {
            // Loaded and Unloaded can each fire more than once for the same instance, so the
            // handlers below pair template lookup with unhooking instead of relying on the
            // constructor.
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ErrorMessage_Loaded);
            this.Unloaded += new RoutedEventHandler(ErrorMessage_Unloaded);
        }

        #region Events

        /// <summary>
        /// handles the loaded event.
        /// </summary>
        /// <param name="sender">object of the sender.</param>
        /// <param name="e">event arguments.</param>
        void ErrorMessage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // hasLoaded is cleared again in ErrorMessage_Unloaded, so a control that is
                // unloaded and loaded again runs InitializeControls again and re-hooks the buttons
                // that unloading removed.
                if (!hasLoaded)
                {
                    InitializeControls();
                    hasLoaded = true;
                    this.KeyUp += new System.Windows.Input.KeyEventHandler(ErrorMessage_KeyUp);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// Handles the key up event.
        /// </summary>
        /// <param name="sender">object for the sender.</param>
        /// <param name="e">key event arguments.</param>
        void ErrorMessage_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
           
        }

        /// <summary>
        /// handles the click event for ok button.
        /// </summary>
        /// <param name="sender">object for the sender.</param>
        /// <param name="e">routed event arguments.</param>
        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The panel is collapsed first. The flag checks below then run in a fixed order:
                // exit, then profile, then large view. HandleOkForError runs last unless an
                // earlier call throws.
                ButtonOkClicked();
                if (_boolExitApplication)
                {
                    // _boolExitApplication is set by Show for certain states and by the COM check
                    // in Show(Exception, string, object, bool). This method never clears it, so
                    // once it is set, the next Ok click shuts the application down.
                    Application.Current.Shutdown();
                }
                if (_boolShowProfile)
                {
                    // Cleared before loading so the profile is loaded once per
                    // ShowConnectDeviceException call, not on every later Ok click.
                    _boolShowProfile = false;
                    
                    CommonClass.LoadUserProfileControl();
                }
                // Only the not enough space message, which auto-sync sends, sets this.
                if (_boolNavigateToLargeView)
                {
                    // Cleared before navigating, so only the Ok click that follows a
                    // DestinationOutofMemory message goes to the large view.
                    _boolNavigateToLargeView = false;
                    CommonClass.NavigateToLargeView();
                }
                // This passes the clicked button (the event sender), not the _objExceptionSender
                // stored by Show. The Yes and No handlers pass the stored sender instead.
                CommonClass.HandleOkForError(sender);
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Closes the control when the ok button is clicked.
        /// </summary>
        public void ButtonOkClicked()
        {
            // Kept public so other code can dismiss the panel the same way Ok does. It does not
            // run any of the flag handling in btnOk_Click.
            Close();
        }

        /// <summary>
        /// Hnadles the unloaded event.
        /// </summary>
        /// <param name="sender">object for the sender.</param>
        /// <param name="e">routed event arguments.</param>
        void ErrorMessage_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unhooks the Click and LostKeyboardFocus handlers on the three buttons. The KeyUp
                // subscription made in ErrorMessage_Loaded is not removed here.
                SetHandles(false);
                hasLoaded = false;
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Initialize the controls by looking them up in the control template.
        /// </summary>
        private void InitializeControls()
        {
            try
            {
                // Each field is looked up only while it is null. A lookup that returns null leaves
                // the field null, so a later InitializeControls call from Show tries again.
                if (this.txtMessage == null)
                {
                    this.txtMessage = (TextBlock)Template.FindName("txtMessage", this);
                }
                if (this.txtMessageSmall == null)
                {
                    this.txtMessageSmall = (TextBlock)Template.FindName("txtMessageSmall", this);
                }
                if (this.btnYes == null)
                {
                    this.btnYes = (Button)Template.FindName("btnYes", this);
                }
                if (this.btnNo == null)
                {
                    this.btnNo = (Button)Template.FindName("btnNo", this);
                }
                if (this.btnOk == null)
                {
                    this.btnOk = (Button)Template.FindName("btnOk", this);
                }
                // Removed first, so a Show before Loaded and Loaded itself hook the buttons once.
                SetHandles(false);
                // Adding straight after removing leaves each handler attached exactly once, even
                // when this runs from both a Show call and Loaded.
                SetHandles(true);
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// sets the events for handlers.
        /// </summary>
        /// <param name="boolSetHandles">Whether the handlers has to be set.</param>
        private void SetHandles(bool boolSetHandles)
        {
            try
            {
                // True hooks the handlers and false unhooks them. Each button is checked for null
                // separately, so a template that lacks a button only skips that button.
                if (boolSetHandles)
                {
                    if (this.btnNo != null)
                    {
                        this.btnNo.Click += new RoutedEventHandler(this.btnNo_Click);
                    }
                    if (this.btnYes != null)
                    {
                        this.btnYes.Click += new RoutedEventHandler(this.btnYes_Click);
                        this.btnYes.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(btnYes_LostKeyboardFocus);
                    }
                    if (this.btnOk != null)
                    {
                        this.btnOk.Click += new RoutedEventHandler(this.btnOk_Click);
                        this.btnOk.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(btnOk_LostKeyboardFocus);
                    }
                }
                else
                {
                    // Removal uses new delegate instances. This works because C# delegate removal
                    // matches on target and method, not on the delegate object.
                    if (this.btnNo != null)
                    {
                        this.btnNo.Click -= new RoutedEventHandler(this.btnNo_Click);
                    }
                    if (this.btnYes != null)
                    {
                        this.btnYes.Click -= new RoutedEventHandler(this.btnYes_Click);
                        this.btnYes.LostKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(btnYes_LostKeyboardFocus);
                    }
                    if (this.btnOk != null)
                    {
                        this.btnOk.Click -= new RoutedEventHandler(this.btnOk_Click);
                        this.btnOk.LostKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(btnOk_LostKeyboardFocus);
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Event occurs when the yes button lost keyboard focus.
        /// </summary>
        /// <param name="sender">object for the sender.</param>
        /// <param name="e">Keyboard focused event arguments.</param>
        void btnYes_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // While Yes is visible, losing focus from it moves focus to No. With Yes and No
                // both shown, this keeps keyboard focus between the two answer buttons.
                if (this.btnYes.Visibility == Visibility.Visible)
                {
                    this.btnNo.Focus();
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Event occurs when the okay button lost keyboard focus.
        /// </summary>
        /// <param name="sender">Object for the sender.</param>
        /// <param name="e">Keyboard focused event arguments.</param>
        void btnOk_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // While Ok is visible, it takes focus back whenever it loses focus, so keyboard
                // input stays on Ok until the panel hides it.
                if (this.btnOk.Visibility == Visibility.Visible)
                {
                    this.btnOk.Focus();
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Handles the click event for yes button.
        /// </summary>
        public void btnYes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The control is hidden before the handler runs, so if the handler shows another
                // message here, that message stays visible. The code passed on is the one set by
                // the last yes/no Show. The auto-sync and delete flag is answered too, so a later
                // prompt's No is handled.
                Close();
                // Cleared so that a later No click is not swallowed by the auto-sync or delete
                // prompt that set the flag.
                _boolIsClickedFromTransferAll = false;
                // _strExceptionMessage holds the code chosen by the most recent matched branch of
                // Show(Exception, string, object, bool, bool). It can be the value from an earlier
                // prompt when the latest message matched no branch.
                CommonClass.HandleYesForError(_objExceptionSender, _strExceptionMessage);
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
          
        }

        /// <summary>
        /// Handles the click event for no button.
        /// </summary>
        public void btnNo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
                // For the auto-sync and delete prompts, No only clears the flag and sends nothing
                // to CommonClass. For every other prompt, No is reported through HandleNoForError
                // with the stored sender.
                if (!_boolIsClickedFromTransferAll)
                {
                    CommonClass.HandleNoForError(_objExceptionSender);
                }
                else
                {
                    _boolIsClickedFromTransferAll = false;
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
           
        }

        /// <summary>
        /// Show the control with error message.
        /// </summary>
        /// <param name="Exception"></param>
        /// <param name="Message"></param>
        /// <param name="sender"></param>
        /// <param name="showOkay"></param>
        public void Show(Exception Exception,string Message, object sender, bool showOkay)
        {
            try
            {
                // When a disconnect has been clicked, nothing is shown and no field changes. The
                // same guard opens every Show overload.
                if (CommonClass.HasDisconnectClicked == false)
                {
                    // Show can run before Loaded, so the template parts are looked up here on
                    // demand.
                    if (txtMessage == null)
                    {
                        InitializeControls();
                    }
                    // If the message text block still could not be found, the text and sender are
                    // not stored and the panel stays hidden. The button visibility below is still
                    // applied.
                    if (txtMessage != null)
                    {
                        txtMessage.Text = Message;

                        _objExceptionSender = sender;
                        Visibility = Visibility.Visible;
                    }
                    // showOkay true shows only Ok. showOkay false hides Ok but leaves Yes and No
                    // in whatever state an earlier Show left them.
                    if (showOkay)
                    {
                        SetControlButtonVisibility();
                    }
                    else
                    {
                        btnOk.Visibility = Visibility.Hidden;
                    }
                    // The exit flag is set only when all of these hold: an exception is given, its
                    // full type name is COMException, the sender's full type name is
                    // SearchDevices, and its message contains the text 80040154. A null sender
                    // with such an exception throws here, and the catch below logs it.
                    if (Exception != null && Exception.GetType().FullName.Equals("System.Runtime.InteropServices.COMException") && sender.GetType().FullName.Equals("TALDENOR.UI.SearchDevices") && Exception.Message.Contains("80040154"))
                    {
                        _boolExitApplication = true;
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Sets the visibility of okay button.
        /// </summary>
        private void SetControlButtonVisibility()
        {
            // The Ok-only layout used by every overload when showOkay is true. If the template
            // lacks any of these buttons, this throws a NullReferenceException, which the calling
            // Show catches and logs.
            this.btnOk.Visibility = Visibility.Visible;
            this.btnNo.Visibility = Visibility.Hidden;
            this.btnYes.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows the connect device exception dialog
        /// </summary>
        /// <param name="State">Error state.</param>
        /// <param name="sender">Sender object.</param>
        /// <param name="showOkay">Show okay button.</param>
        public void ShowConnectDeviceException(FONEnumerators.ErrorState State, object sender, bool showOkay)
        {
            try
            {
                if (CommonClass.HasDisconnectClicked == false)
                {
                    if (txtMessage == null)
                    {
                        InitializeControls();
                    }
                    if (txtMessage != null)
                    {
                        // Each state maps to a string resource. For example,
                        // ServicesDiscoveryApiFailed shows ERR_APIFailed and also sets the exit
                        // flag. Any state without a case, such as NoDeviceFound, falls to
                        // ERR_Unknown.
                        switch (State)
                        {
                            case FONEnumerators.ErrorState.DeviceNotSupported:
                                {
                                    // FindResource throws if the key is missing. The exception is
                                    // caught and logged, and the panel is then not made visible.
                                    txtMessage.Text = FindResource("ERR_DeviceNotSupported").ToString();
                                    
                                    break;
                                }
                            case FONEnumerators.ErrorState.BluetoothConnectionLost:
                                {
                                    txtMessage.Text = FindResource("ERR_ConnectionLost").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.ConnectionFailure:
                                {
                                    txtMessage.Text = FindResource("ERR_ConnFailure").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.Timeout_Exception:
                                {
                                    txtMessage.Text = FindResource("ERR_TimeOut").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.BluetoothNotActive:
                                {
                                    txtMessage.Text = FindResource("ERR_BlueToothIsOff").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.Rejected:
                                {
                                    txtMessage.Text =FindResource("ERR_Rejected").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.AuthenticationFailed:
                                {
                                    txtMessage.Text =FindResource("ERR_AuthenticationFailed").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.StatusDeviceAlreadyPaired:
                                {
                                    txtMessage.Text =FindResource("ERR_DeviceAlreadyPaired").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.OBEXConnectionSetupFailure:
                                {
                                    txtMessage.Text = FindResource("ERR_ObexSetupFailure").ToString();
                                    break;
                                }
                            // TransferRejected and Rejected share the ERR_Rejected text.
                            case FONEnumerators.ErrorState.TransferRejected:
                                {
                                    txtMessage.Text =FindResource("ERR_Rejected").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.RestartBluetooth:
                                {
                                    txtMessage.Text =FindResource("ERR_RestartBluetoothDevice").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.BluetoothDeviceInitializationFailure:
                                {
                                    txtMessage.Text =FindResource("ERR_ProblemInBluetooth").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.ConnectionNotEstablished:
                                {
                                    txtMessage.Text = FindResource("ERR_ConnectionNotEstablished").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.ServicesDiscoveryApiFailed:
                                {
                                    txtMessage.Text = FindResource("ERR_APIFailed").ToString();
                                    // The application shuts down on the next Ok click, as handled
                                    // in btnOk_Click.
                                    _boolExitApplication = true;
                                    break;
                                }
                            case FONEnumerators.ErrorState.PairingFailed:
                                {
                                    txtMessage.Text = FindResource("ERR_AuthenticationFailedFromMobilePhone").ToString();
                                    break;
                                }
                            default:
                                {
                                    txtMessage.Text = FindResource("ERR_Unknown").ToString();
                                    break;
                                }
                        }
                   
                        _objExceptionSender = sender;

                        Visibility = Visibility.Visible;
                    }
                    if (showOkay)
                    {
                        SetControlButtonVisibility();
                    }
                    else
                    {
                        btnOk.Visibility = Visibility.Hidden;
                    }
                    // Set whenever the disconnect guard passes, whatever the state, so every
                    // connect-device error loads the user profile on the next Ok click.
                    _boolShowProfile = true;
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Shows the connect device exception dialog
        /// </summary>
        /// <param name="Status">Error state.</param>
        /// <param name="sender">Sender object.</param>
        /// <param name="showOkay">Show okay button.</param>
        public void Show(FONEnumerators.ErrorState Status, object sender, bool showOkay)
        {
            try
            {
                if (CommonClass.HasDisconnectClicked == false)
                {
                    if (txtMessage == null)
                    {
                        InitializeControls();
                    }
                    if (txtMessage != null)
                    {
                        // Same pattern as ShowConnectDeviceException, but with a wider set of
                        // transfer and file states. PairingFailed, ServicesDiscoveryApiFailed and
                        // others without a case here fall to ERR_Unknown.
                        switch (Status)
                        {
                            case FONEnumerators.ErrorState.BluetoothConnectionLost:
                                {
                                    txtMessage.Text = FindResource("ERR_ConnectionLost").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.ConnectionFailure:
                                {
                                    txtMessage.Text = FindResource("ERR_ConnFailure").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.NoDeviceFound:
                                {
                                    txtMessage.Text = FindResource("ERR_NoDevice").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.DeviceNotSupported:
                                {
                                    txtMessage.Text = FindResource("ERR_DeviceNotSupported").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.DeviceOutsideVicinity:
                                {
                                    txtMessage.Text = FindResource("ERR_DeviceOutofVicnity").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.DestinationInvalid:
                                {
                                    txtMessage.Text = FindResource("ERR_DestinationNotValid").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.FileInUse:
                                {
                                    txtMessage.Text = FindResource("ERR_FileInUse").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.FileExists:
                                {
                                    txtMessage.Text = FindResource("ERR_AlreadyExists").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.InvalidFile:
                                {
                                    txtMessage.Text = FindResource("ERR_FileCorrupted").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.NotFound:
                                {
                                    txtMessage.Text = FindResource("ERR_FileNotFound").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.TransferRejected:
                                {
                                    txtMessage.Text =FindResource("ERR_Rejected").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.FileFormatNotSupported:
                                {
                                    txtMessage.Text = FindResource("ERR_FormatofFileNotSupported").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.DestinationOutofMemory:
                                {
                                    txtMessage.Text = FindResource("ERR_FileofLargeSize").ToString();
                                    // Picked up by btnOk_Click, which goes to the large view once
                                    // and then clears this flag.
                                    _boolNavigateToLargeView = true;
                                    break;
                                }
                            case FONEnumerators.ErrorState.CannotDelete:
                                {
                                    txtMessage.Text = FindResource("ERR_NoFilesorNoConnection").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.Timeout_Exception:
                                {
                                    txtMessage.Text = FindResource("ERR_TimeOut").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.BluetoothNotActive:
                                {
                                    txtMessage.Text = FindResource("ERR_BlueToothIsOff").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.Rejected:
                                {
                                    txtMessage.Text =FindResource("ERR_Rejected").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.AuthenticationFailed:
                                {
                                    txtMessage.Text =FindResource("ERR_AuthenticationFailed").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.StatusDeviceAlreadyPaired:
                                {
                                    txtMessage.Text =FindResource("ERR_DeviceAlreadyPaired").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.BluetoothSwitchOn:
                                {
                                    txtMessage.Text = FindResource("ERR_BlueToothSwitchOn").ToString();
                                    // BluetoothSwitchOn, BluetoothNA and ObexProtocolNotSupported
                                    // are the states here that make the next Ok click shut down
                                    // the application.
                                    _boolExitApplication = true;
                                    break;
                                }
                            case FONEnumerators.ErrorState.BluetoothNA:
                                {
                                    txtMessage.Text =FindResource("ERR_BlueToothIsUnavailable").ToString();
                                    _boolExitApplication = true;
                                    break;
                                }
                            case FONEnumerators.ErrorState.ObexProtocolNotSupported:
                                {
                                    txtMessage.Text = FindResource("ERR_ObexUnsupported").ToString();
                                    _boolExitApplication = true;
                                    break;
                                }
                            case FONEnumerators.ErrorState.AccessDenied:
                                {
                                    txtMessage.Text =FindResource("ERR_AccessDenied").ToString();
                                    break;
                                }
                            case FONEnumerators.ErrorState.CannotRename:
                                {
                                    txtMessage.Text = FindResource("ERR_CannotRename").ToString();
                                    break;
                                }
                            default:
                                {
                                    txtMessage.Text =FindResource("ERR_Unknown").ToString();
                                    break;
                                }
                        }

                        _objExceptionSender = sender;
                        Visibility = Visibility.Visible;
                    }
                    if (showOkay)
                    {
                        SetControlButtonVisibility();
                    }
                    else
                    {
                        btnOk.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Shows the error message with the given status.
        /// </summary>
        /// <param name="Status"></param>
        /// <param name="sender"></param>
        /// <param name="showOkay"></param>
        public void Show(FONEnumerators.TransferStatus Status, object sender, bool showOkay)
        {
            try
            {
                if (CommonClass.HasDisconnectClicked == false)
                {
                    if (txtMessage == null)
                    {
                        InitializeControls();
                    }
                    if (txtMessage != null)
                    {
                        switch (Status)
                        {
                            // Only UserCancelled has its own text. Every other transfer status
                            // shows ERR_Unknown.
                            case FONEnumerators.TransferStatus.UserCancelled:
                                {
                                    txtMessage.Text = FindResource("ERR_CanceledByUser").ToString();
                                    break;
                                }
                            default:
                                {
                                    txtMessage.Text = FindResource("ERR_Unknown").ToString();
                                    break;
                                }
                        }

                        _objExceptionSender = sender;
                        Visibility = Visibility.Visible;
                    }
                    if (showOkay)
                    {
                        SetControlButtonVisibility();
                    }
                    else
                    {
                        btnOk.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// Shows the error message with yes and no buttons.
        /// </summary>
        /// <param name="Exception">exception in which the control is overriden with.</param>
        /// <param name="Message"> message to be displayed with the custum exception.</param>
        /// <param name="sender">object for the sender control.</param>
        /// <param name="showYes">shows the yes button.</param>
        /// <param name="showNo">shows the no button.</param>
        public void Show(Exception Exception, string Message, object sender, bool showYes, bool showNo)
        {
            try
            {
                if (CommonClass.HasDisconnectClicked == false)
                {
                    if (txtMessage == null)
                    {
                        InitializeControls();
                    }
                    if (txtMessage != null)
                    {
                        // The message is lowercased before each test, so matching ignores case.
                        // For example, "0x22222222CUSTOMAUTOSYNC" becomes
                        // "0x22222222customautosync" and takes the third branch. The branches are
                        // tested in order and the first match wins. If nothing matches, the
                        // displayed text and _strExceptionMessage keep their earlier values. A
                        // null Message throws, and the catch below logs it.
                        if (Message.ToLowerInvariant().Contains("0x80072745") ||Message.ToLowerInvariant().Contains("0x80072746")||Message.ToLowerInvariant().Contains("0x80070490"))
                        {
                            txtMessage.Text = FindResource("ERR_ConnectionLost").ToString();
                            // The stored code replaces the raw message. btnYes_Click later passes
                            // this code, not the original text, to HandleYesForError.
                            _strExceptionMessage = "0x77777777CUSTOMCONLOST";
                        }
                        else if (Message.ToLowerInvariant().Contains("0x88888888customobexftp") || Message.ToLowerInvariant().Contains("0x99999999photopath"))
                        {
                            txtMessage.Text = FindResource("ERR_WindowsMobileDeviceFound").ToString();
                            _strExceptionMessage = "0x55555555CUSTOMWINMOB";
                        }
                        else if (Message.ToLowerInvariant().Contains("0x22222222customautosync"))
                        {
                            // Marks the prompt so that No only resets this flag and does not call
                            // HandleNoForError.
                            _boolIsClickedFromTransferAll = true;
                            txtMessage.Text = FindResource("CM_AutoSync").ToString();
                            _strExceptionMessage = "0x22222222CUSTOMAUTOSYNC";
                        }
                        else if (Message.ToLowerInvariant().Contains("0x11111111customdelete"))
                        {
                            _boolIsClickedFromTransferAll = true;
                            txtMessage.Text = FindResource("FP_Delete").ToString();
                            _strExceptionMessage = "0x11111111CUSTOMDELETE";
                        }
                    }
                    // Unlike the other overloads, this one sets the button layout and visibility
                    // even when the message text block was not found.
                    if (showNo)
                    {
                        btnNo.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnNo.Visibility = Visibility.Hidden;
                    }

                    if (showYes)
                    {
                        btnYes.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnYes.Visibility = Visibility.Hidden;
                    }
                    // Stored even when no branch matched, so Yes and No report to whichever sender
                    // made the latest call.
                    _objExceptionSender = sender;
                    // Yes/No prompts never show Ok. Its lost-focus handler therefore stops pulling
                    // focus back, and focus can move between Yes and No.
                    btnOk.Visibility = Visibility.Hidden;
                    Visibility = Visibility.Visible;
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.AppendToLog(exception);
            }
        }

        /// <summary>
        /// close the current control.
        /// </summary>
        private void Close()
        {
            // Collapsed rather than Hidden, so the panel takes no layout space while closed. The
            // Show overloads bring it back by setting Visible.
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the focus to the ok button.
        /// </summary>
        public void SetFocusToOkButton()
        {
            // The null check allows this to be called before the template parts are found, in
            // which case it does nothing.
            if (this.btnOk != null)
            {
                this.btnOk.Focus();
            }
        }

        /// <summary>
        /// Sets the focus to the No button
        /// </summary>
        public void SetFocusToNoButton()
        {
            // Like SetFocusToOkButton, this does nothing before the template lookup has found the
            // No button.
            if (this.btnNo != null)
            {
                this.btnNo.Focus();
            }
        }        
        #endregion
    }
}
