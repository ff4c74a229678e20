/*
 * A user control that shows one image file enlarged under its file name and hides itself when its
 * close button is clicked. LoadImage queues the display on the control's dispatcher, so callers on
 * other threads can use it, while the close handler and Refresh both clear the image.
 */
namespace TALDENOR.UI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.IO;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using TALDENOR.BusinessLayer;
    using TALDENOR.CommonClasses;
    using TALDENOR.ErrorHandling;

    /// <summary>
    /// Interaction logic for EnlargedImagePopup.xaml
    /// </summary>
    public partial class EnlargedImagePopup : UserControl
    {
        private DeviceClass DeviceClassInstance;   
     
        public EnlargedImagePopup()
        {
            InitializeComponent();
            this.Loaded+=new RoutedEventHandler(EnlargedImagePopup_Loaded);
        }

        private void EnlargedImagePopup_Loaded(object sender, RoutedEventArgs e)
        {
            DeviceClassInstance = DeviceClass.Instance;
            // The close handler is attached only when Loaded fires, so the button does nothing
            // before the control first loads.
            btnClose.Click+=new RoutedEventHandler(btnClose_Click);
        }

        #region Control Events

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the source before collapsing drops the control's reference to the shown
                // bitmap.
                imgEnlarged.Source = null;
                this.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        #endregion

        #region Internal Methods

        internal void Refresh()
        {
            imgEnlarged.Source = null;           
        }

        internal void LoadImage(string pathEnlargedImage)
        {
            // Send is the highest dispatcher priority, so this update runs ahead of other queued
            // work; LoadImage returns without waiting.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new System.Threading.SendOrPostCallback(delegate
            {
                this.Visibility = Visibility.Visible;
               
                // For "C:\pics\a.jpg" the caption shows "a.jpg".
                tblImageName.Text = Path.GetFileName(pathEnlargedImage);                    
                BitmapImage imgSource = CommonClass.GetImageSource(pathEnlargedImage);
                imgEnlarged.Source = imgSource;                   
            }),
            null);
        }

        #endregion
    }
}
