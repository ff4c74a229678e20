/*
 * Lets the user pick a folder on a connected mobile device and reports the chosen path to
 * subscribers of the static OnHideMobileFolderBrowser event. The current position is kept in the
 * shared static CommonClass.NavigationPathOfMobile, which Loaded resets to a lone separator.
 * Double-click appends a folder name and Back trims the last segment. Each move empties the list
 * box and refills it through GetMobileImageFolder. Done raises the event with the chosen folder's
 * path relative to the root, while Cancel and device failures raise it with null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Globalization;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using hp.BRANEREX.UI.Controls;

using TALDENOR.BusinessObjects;
using TALDENOR.Common;
using TALDENOR.CommonClasses;
using TALDENOR.ErrorHandling;
using TALDENOR.BusinessLayer;
using TALDENOR.UI.Controls;

namespace TALDENOR.UI
{
    public partial class MobileFolderBrowserControl : UserControl
    {
        #region DependancyProperty
        /// <summary>
        /// Wrapper over the registered dependency property, so bindings, styles and code all see
        /// the same value.
        /// </summary>
        public bool ShowFoldersOnly
        {
            get { return (bool)GetValue(ShowFoldersOnlyProperty); }
            set { SetValue(ShowFoldersOnlyProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the value defaults to false.
        /// </summary>
        public static readonly DependencyProperty ShowFoldersOnlyProperty =
            DependencyProperty.Register("ShowFoldersOnly", typeof(bool), typeof(MobileFolderBrowserControl));
        #endregion

        #region Constructor
        /// <summary>
        /// Wires each input handler once and keeps the device so GetMobileImageFolder can reconnect
        /// to it when the connection status reports it as disconnected.
        /// </summary>
        public MobileFolderBrowserControl(DeviceObject device)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(FolderBrowserControl_Loaded);
            Unloaded += new RoutedEventHandler(FolderBrowserControl_Unloaded);

            lbxFolderBrowser.MouseDoubleClick += new MouseButtonEventHandler(lbxFolderBrowser_MouseDoubleClick);
            lbxFolderBrowser.MouseLeftButtonUp += new MouseButtonEventHandler(lbxFolderBrowser_MouseLeftButtonUp);
            btnBack.Click += new RoutedEventHandler(btnBack_Click);
            btnDone.Click += new RoutedEventHandler(btnDone_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
            this._deviceObjectInstanceOnMobileFolderBrowser = device;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs when the user acknowledges an error shown through CommonClass. It makes Done and
        /// Cancel focusable again after btnDone_Click turned that off, and any exception is only
        /// logged.
        /// </summary>
        private void CommonClass_HandleOkOnError(object sender)
        {
            try
            {
                btnDone.Focusable = true;
                btnCancel.Focusable = true;
            }
            catch(Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
            
        }


        private void FolderBrowserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Pairs with btnDone_Click, which makes Done and Cancel unfocusable while the
                // select-folder error is shown; this handler restores their focus once that error is
                // acknowledged. The event is static, so the handler is attached only while loaded.
                CommonClass.HandleOkOnError += new CommonClass.ErrorMessageOKHandler(CommonClass_HandleOkOnError);
                // Pressing Enter then triggers Done.
                btnDone.IsDefault = true;
                tblFonName.Text = _deviceObjectInstanceOnMobileFolderBrowser.CustomName;
                // Each load starts at the device root, because the path is static and would
                // otherwise keep a previous session's position.
                CommonClass.NavigationPathOfMobile = System.IO.Path.DirectorySeparatorChar.ToString();
                GetMobileImageFolder();
            }
            catch(Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        private void FolderBrowserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added on load.
            CommonClass.HandleOkOnError -= new CommonClass.ErrorMessageOKHandler(CommonClass_HandleOkOnError);
        }

        private void lbxFolderBrowser_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void lbxFolderBrowser_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // At the root the path is just the separator, so the name is appended without
                // another one, and Back becomes usable. For example, the separator followed by
                // DCIM gives \DCIM, and going one level deeper into Camera gives \DCIM\Camera.
                // With no selection the path is unchanged and the same folder is reloaded.
                if (CommonClass.NavigationPathOfMobile.Length == 1 && lbxFolderBrowser.SelectedIndex >= 0)
                {
                    btnBack.IsEnabled = true;
                    CommonClass.NavigationPathOfMobile += ((MultiValueListboxItem)(lbxFolderBrowser.Items[lbxFolderBrowser.SelectedIndex])).ImageName;
                }
                else if (lbxFolderBrowser.SelectedIndex >= 0)
                {
                    CommonClass.NavigationPathOfMobile += System.IO.Path.DirectorySeparatorChar + ((MultiValueListboxItem)(lbxFolderBrowser.Items[lbxFolderBrowser.SelectedIndex])).ImageName;
                }

                lbxFolderBrowser.SelectedIndex = -1;
                // Emptied before reloading because GetMobileImageFolder clears the list only when
                // the device returns folders. Without this, an empty folder would still show the
                // previous entries.
                lbxFolderBrowser.Items.Clear();
                GetMobileImageFolder();
                lbxFolderBrowser.DetachStackPanelContent(false);
            }
            catch(Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cuts at the last separator, so \DCIM\Camera becomes \DCIM. \DCIM becomes an
                // empty string, and the next check turns that back into the root.
                CommonClass.NavigationPathOfMobile = CommonClass.NavigationPathOfMobile.Substring(0, CommonClass.NavigationPathOfMobile.LastIndexOf(System.IO.Path.DirectorySeparatorChar.ToString()));

                if (CommonClass.NavigationPathOfMobile.Length == 0)
                {
                    CommonClass.NavigationPathOfMobile = System.IO.Path.DirectorySeparatorChar.ToString();
                }

                // At the root there is nothing above to cut, so Back is disabled.
                if (CommonClass.NavigationPathOfMobile.Length == 1)
                {
                    btnBack.IsEnabled = false;
                }

                // Emptied first for the same reason as on double-click.
                lbxFolderBrowser.Items.Clear();

                GetMobileImageFolder();
                lbxFolderBrowser.DetachStackPanelContent(false);
            }
            catch(Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        // Done Button Click, pass the selected folder path on
        private void btnDone_Click(object sender, RoutedEventArgs e)
        {
            string syncPath = string.Empty;

            try
            {
                // Without a subscriber nothing happens, so a click neither closes the browser nor
                // shows an error.
                if (OnHideMobileFolderBrowser != null)
                {
                    // A folder must be selected, and the count and bound checks keep the cast
                    // below from reading an out-of-range index.
                    if ((lbxFolderBrowser.Items.Count > 0) && (lbxFolderBrowser.SelectedIndex != -1) && (lbxFolderBrowser.SelectedIndex < lbxFolderBrowser.Items.Count))
                    {
                        // At the root the result is the bare name, such as DCIM. Deeper it is the
                        // path plus a separator plus the name, so \DCIM and Camera give
                        // \DCIM\Camera, which the trim turns into DCIM\Camera.
                        if (CommonClass.NavigationPathOfMobile == System.IO.Path.DirectorySeparatorChar.ToString())
                        {
                            syncPath = ((MultiValueListboxItem)(lbxFolderBrowser.Items[lbxFolderBrowser.SelectedIndex])).ImageName;
                        }
                        else
                        {
                            syncPath = CommonClass.NavigationPathOfMobile + System.IO.Path.DirectorySeparatorChar + ((MultiValueListboxItem)(lbxFolderBrowser.Items[lbxFolderBrowser.SelectedIndex])).ImageName;
                        }
                        //Remove unneccesary back slash
                        syncPath = syncPath.TrimStart(new char[] { '\\' });
                        OnHideMobileFolderBrowser(syncPath);
                    }
                    else
                    {
                        // Done and Cancel lose focusability while the select-folder error is
                        // shown. CommonClass_HandleOkOnError restores it once the message is
                        // confirmed.
                        btnDone.Focusable = false;
                        btnCancel.Focusable = false;
                        CommonClass.ShowErrorControl(null, FindResource("ERR_SelectFolder").ToString(), this, true);
                    }
                }
            }
            catch(Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (OnHideMobileFolderBrowser != null)
                {
                    // The null argument tells the subscriber that no folder was chosen.
                    lbxFolderBrowser.Items.Clear();
                    OnHideMobileFolderBrowser(null);
                }
            }
            catch(Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        #endregion

        /// <summary>
        /// Connects first if the device reports it is not connected, then adds one list item per
        /// folder the device returns. A null or empty result only shows the no-images notice and
        /// leaves the list as it was. Failures either show an error and keep the browser open or
        /// close it through the event.
        /// </summary>
        public void GetMobileImageFolder()
        {
            int dwError;

            try
            {
                if (!DeviceClassInstance.GetConnectedStatus())
                {
                    DeviceClassInstance.ConnectDevice(this._deviceObjectInstanceOnMobileFolderBrowser, out dwError);
                }

                List<DeviceFileObject> lstDeviceImages = DeviceClassInstance.GetDeviceFolders();

                if (lstDeviceImages != null && lstDeviceImages.Count > 0)
                {
                    tblNoImagesOnMobile.Visibility = Visibility.Collapsed;
                    lbxFolderBrowser.Items.Clear();

                    for (int i = 0; i < lstDeviceImages.Count; i++)
                    {
                        MultiValueListboxItem item = new MultiValueListboxItem();
                        item.ImageName = lstDeviceImages[i].Name;
                        // CommonClass converts the size to kilobytes, and the localized KB label
                        // is appended.
                        item.ImageSize = CommonClass.GetImageSizeInKb(lstDeviceImages[i].Size) + " " + FindResource("CM_KB").ToString();
                        // Each entry is marked as a folder with the folder icon, whatever the
                        // device returned.
                        item.FileType = FONEnumerators.FileType.Folder;
                        item.ImagePath = CommonClass.GetImageSource("pack://application:,,,/Images/folderIcon.png");
                        item.ToolTip = FindResource("DB_TooltipFolder").ToString();
                        lbxFolderBrowser.Items.Add(item);
                    }
                }
                else
                {
                    tblNoImagesOnMobile.Visibility = Visibility.Visible;
                }
            }
            catch (FileFormatException)
            {
                // A corrupt-file error is shown, and the browser stays open.
                CommonClass.ShowErrorControl(null, FindResource("ERR_ImageFileCorrupt").ToString(), this, true);
            }
            catch (ArgumentException argEx)
            {
                ExceptionLogger.AppendToLog(argEx);
                // Logged and reported as a disconnected device, and the browser stays open.
                CommonClass.ShowErrorControl(FONEnumerators.ErrorState.CannotOperateDeviceErr, FONEnumerators.TransferStatus.MobileDisconnected, this, true);
            }
            catch (COMException cex)
            {
                // Display Error Messages appropriately and close the folder browser.
                CommonClass.CommonExceptionHandler(cex, _deviceObjectInstanceOnMobileFolderBrowser, this);
                if (OnHideMobileFolderBrowser != null)
                {
                    lbxFolderBrowser.Items.Clear();
                    OnHideMobileFolderBrowser(null);
                }

            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
                // Any other failure is logged and closes the browser with a null path, as Cancel
                // does.
                if (OnHideMobileFolderBrowser != null)
                {
                    lbxFolderBrowser.Items.Clear();
                    OnHideMobileFolderBrowser(null);
                }
            }
        }

        /// <summary>
        /// Folders always pass. Files pass only when the name ends in .jpg, .jpeg, .bmp, .png or
        /// .gif, ignoring case, so photo.JPG qualifies and photo.tiff does not.
        /// </summary>
        private bool IsImageFileOrFolder(DeviceFileObject objDeviceFile)
        {
            bool isImageFile = false;
            string fileName = objDeviceFile.Name;

            if (objDeviceFile.Type == FONEnumerators.FileType.Folder)
            {
                return true;
            }

            if (fileName.EndsWith(".jpg", true, CultureInfo.InvariantCulture))
            {
                isImageFile = true;
            }
            else if (fileName.EndsWith(".jpeg", true, CultureInfo.InvariantCulture))
            {
                isImageFile = true;
            }
            else if (fileName.EndsWith(".bmp", true, CultureInfo.InvariantCulture))
            {
                isImageFile = true;
            }
            else if (fileName.EndsWith(".png", true, CultureInfo.InvariantCulture))
            {
                isImageFile = true;
            }
            else if (fileName.EndsWith(".gif", true, CultureInfo.InvariantCulture))
            {
                isImageFile = true;
            }

            return isImageFile;
        }

        /// <summary>
        /// Static, so it is shared by every instance. A subscriber hears Done, Cancel and failures
        /// from any browser and receives either the relative folder path or null.
        /// </summary>
        public static event HideMobileFolderBrowserEventHandler OnHideMobileFolderBrowser;
        public delegate void HideMobileFolderBrowserEventHandler(string syncPath);

        /// <summary>
        /// Shared device access object taken from DeviceClass.Instance when the control is created.
        /// It is used for the connection check, for connecting and for reading folders.
        /// </summary>
        DeviceClass DeviceClassInstance = DeviceClass.Instance;

        private List<string> _lstDeviceFileNames = new List<string>();
        //Instance of the device passed when constucting this user control.
        private DeviceObject _deviceObjectInstanceOnMobileFolderBrowser;
    }
}
