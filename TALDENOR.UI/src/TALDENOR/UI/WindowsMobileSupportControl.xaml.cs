using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

using TALDENOR.BusinessLayer;
using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using TALDENOR.CommonClasses;
using TALDENOR.ErrorHandling;

namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for WindowsMobileSupportControl.xaml: shown when a phone lacks OBEX FTP
    /// support; sends the phone the setup file (CommonClass.ObexFTPSetupPath).
    /// </summary>
    public partial class WindowsMobileSupportControl : UserControl
    {
        #region Private Variables

        //the phone to send the setup file to
        DeviceObject _deviceObject = null;

        #endregion

        #region Constructor

        public WindowsMobileSupportControl(DeviceObject objectDevice)
        {
            InitializeComponent();

            _deviceObject = objectDevice;

            btnSend.Click += new RoutedEventHandler(btnSend_Click);
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Event handler for btnSend: pushes the setup file to the phone
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnSend_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DeviceClass.Instance.PushObexSupport();

                btnSend.IsEnabled = false;
                tblObexFTPSent.Visibility = Visibility.Visible;
            }
            catch (COMException comException)
            {
                CommonClass.CommonExceptionHandler(comException, _deviceObject, this);
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        /// <summary>
        /// Event handler for btnClose: back to the home page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CommonClass.UnloadControl(null, this);
                CommonClass.LoadControlObjParam(null, FONEnumerators.LoadControl.Homepage);
            }
            catch (Exception Ex)
            {
                ExceptionLogger.AppendToLog(Ex);
            }
        }

        #endregion
    }
}
