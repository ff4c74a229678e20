/*
 * A progress panel for one file transfer, hidden by default. Code that may run off the UI thread
 * drives it through IProgressBarControl, so each visual change is posted with
 * Dispatcher.BeginInvoke. The flag _boolWasTransferCanceled links the two sides. The Cancel
 * button's mouse-up or the Return key hides the control, sets the flag and calls
 * CommonClass.NotifyFileTransferCanceled. From then on, UpdateProgress stops moving the bar and
 * hands continueNotification = false back to its caller. Finish and ResetStatus clear the flag for
 * the next transfer, and SetImage shows a small picture of the item being sent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TALDENOR.CommonClasses;

namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for ProgressBarControlDashboard.xaml
    /// </summary>
    public partial class ProgressBarControlDashboard : UserControl, IProgressBarControl
    {
        private bool _isCanceled = false;

        /// <summary>
        /// UpdateProgress reads this on the caller's thread, while the UI handlers, Cancel, Finish
        /// and ResetStatus write it. True means progress updates are dropped.
        /// </summary>
        private bool _boolWasTransferCanceled = false;
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register("FileName", 
                                        typeof(string), 
                                        typeof(ProgressBarControlDashboard));

        /// <summary>
        /// Registered as uint to match the UInt32 wrapper. A value of another numeric type, such as
        /// an int, passed straight to SetValue is rejected because it is not of the property type.
        /// </summary>
        public static readonly DependencyProperty FileSizeProperty =
        DependencyProperty.Register("FileSize", 
                                    typeof(uint), 
                                    typeof(ProgressBarControlDashboard));

        private string _fileName = string.Empty;
        private string _fileSize = string.Empty;
        public ProgressBarControlDashboard()
        {
            InitializeComponent();
            // Loaded can fire again when the control re-enters the visual tree, so the handler
            // hides the control and re-registers KeyUp each time.
            this.Loaded += new RoutedEventHandler(ProgressBarControl_Loaded);
            btnCancel.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(btnCancel_PreviewMouseLeftButtonUp);
        }
        /// <summary>
        /// Hiding is queued at Background priority and runs after pending higher-priority work. The
        /// flag is set and the cancel is notified at once, so an UpdateProgress call made in
        /// between already sees the cancel.
        /// </summary>
        void btnCancel_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new System.Threading.SendOrPostCallback((d) =>
                this.SetValue(ProgressBarControlDashboard.VisibilityProperty, Visibility.Hidden)), null);
            _boolWasTransferCanceled = true;
            CommonClass.NotifyFileTransferCanceled();
        }

        void ProgressBarControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing in this class makes the control visible again; this runs on every load.
            this.Visibility = System.Windows.Visibility.Hidden;
            // Removing first keeps a single KeyUp subscription across repeated Loaded events, so
            // one Return press cancels only once.
            this.KeyUp -= new KeyEventHandler(ProgressBarControlDashboard_KeyUp);
            this.KeyUp += new KeyEventHandler(ProgressBarControlDashboard_KeyUp);
        }

        void ProgressBarControlDashboard_KeyUp(object sender, KeyEventArgs e)
        {
            // Return does the same three steps as the Cancel button.
            if (e.Key == Key.Return)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new System.Threading.SendOrPostCallback((d) =>
                    this.SetValue(ProgressBarControlDashboard.VisibilityProperty, Visibility.Hidden)), null);
                _boolWasTransferCanceled = true;
                CommonClass.NotifyFileTransferCanceled();
            }
        }

        public string FileName
        {
            get
            {
                return (string)GetValue(FileNameProperty);
            }
            set
            {
                SetValue(FileNameProperty, value);
            }
        }

        public UInt32 FileSize
        {
            get
            {
                return (UInt32)GetValue(FileSizeProperty);
            }
            set
            {
                SetValue(FileSizeProperty, value);
            }
        }

        #region IProgressBarControl Members

        /// <summary>
        /// continueNotification is decided at once from the flag, while the bar update is only
        /// queued. For example, after a cancel the next call writes false and the bar keeps its
        /// last value.
        /// </summary>
        public void UpdateProgress(double progress, ref bool continueNotification)
        {
            if (!_boolWasTransferCanceled)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                    new System.Threading.SendOrPostCallback((d) =>
                    this.pbarProgress.SetValue(ProgressBar.ValueProperty, progress)), null);
                continueNotification = true;
            }
            else
            {
                continueNotification = false;
            }
        }

        public void UpdateStatus(string status)
        {
        }

        /// <summary>
        /// The bar reset to 5 and the hiding run together in one queued callback. The flag is
        /// cleared immediately on the calling thread, so a following UpdateProgress is accepted
        /// even before that callback runs.
        /// </summary>
        public void Finish()
        {
            double dblResetValue = 5d;
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                   new System.Threading.SendOrPostCallback((d) =>
                   {
                       this.pbarProgress.SetValue(ProgressBar.ValueProperty, dblResetValue);
                       this.Visibility = System.Windows.Visibility.Hidden;
                   }), null);

            _boolWasTransferCanceled = false;
        }

        public bool IsCanceled
        {
            get { return _isCanceled; }
        }

        #endregion
        public void SetImage(string imagePath)
        {
            BitmapImage bmpimage = new BitmapImage();
            bmpimage.BeginInit();
            // new Uri needs an absolute path or URI here; a relative string throws
            // UriFormatException on the caller's thread.
            bmpimage.UriSource = new Uri(imagePath);
            // Decoding to 50 pixels wide keeps the stored bitmap small. Height follows the
            // source's aspect ratio because DecodePixelHeight is not set.
            bmpimage.DecodePixelWidth = 50;
            bmpimage.EndInit();
            // Frozen, so the dispatcher's thread may use the image this thread made.
            bmpimage.Freeze();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                  new System.Threading.SendOrPostCallback((d) =>
                  this.imgFileBeingTransfered.SetValue(System.Windows.Controls.Image.SourceProperty, bmpimage)), null);
        }

        public void ShowFullProgress(bool transferCanceled)
        {
        }

        /// <summary>
        /// Unlike Finish, this leaves visibility alone; it only clears the flag and queues the bar
        /// reset.
        /// </summary>
        public void ResetStatus()
        {
            _boolWasTransferCanceled = false;
            double dblResetValue = 5d;
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                   new System.Threading.SendOrPostCallback((d) =>
                   this.pbarProgress.SetValue(ProgressBar.ValueProperty, dblResetValue)), null);
        }

        /// <summary>
        /// This only sets the flag, and does so through the dispatcher, so UpdateProgress calls
        /// made before that callback runs still report true. It neither hides the control nor calls
        /// NotifyFileTransferCanceled.
        /// </summary>
        public void Cancel()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                  new System.Threading.SendOrPostCallback((d) =>
                  this._boolWasTransferCanceled = true), null);
        }

        #region IProgressBarControl Members


        /// <summary>
        /// This overload returns at once, leaving both ref arguments as the caller passed them.
        /// </summary>
        public void UpdateProgress(double progress, ref bool continueNotification, ref bool cancelSynchronization)
        {
            return;
        }

        #endregion

        #region IProgressBarControl Members


        public void CancelAll()
        {
        }

        #endregion
    }
}
