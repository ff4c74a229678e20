using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TALDENOR.BusinessLayer;
using TALDENOR.CommonClasses;
using TALDENOR.ErrorHandling;

namespace TALDENOR.UI
{
    public partial class DashboardVisualCue : UserControl
    {
        /// <summary>
        /// Getting the user class instance
        /// </summary>
        UserClass UserClassInstance;
     
        /// <summary>
        /// gets the Device object.
        /// </summary>
        TALDENOR.BusinessObjects.DeviceObject DeviceObjectInstance;

        /// <summary>
        /// Storyboards for the play and replay animations.
        /// </summary>
        private Storyboard sbPlayAnimation;
        private Storyboard sbReplay;

        /// <summary>
        /// Leaves the XAML parts uncreated and hooks no events. Only the device constructor builds
        /// the visual tree and the load handling.
        /// </summary>
        public DashboardVisualCue()
        {

        }
        /// <summary>
        /// Constructor for visual cue.
        /// </summary>
        /// <param name="objDeviceObject">Device object.</param>
        public DashboardVisualCue(TALDENOR.BusinessObjects.DeviceObject objDeviceObject)
        {
            InitializeComponent();
            DeviceObjectInstance = objDeviceObject;
            this.Loaded += new RoutedEventHandler(DashboardVisualCue_Loaded);
            this.Unloaded += new RoutedEventHandler(DashboardVisualCue_Unloaded);

        }


        /// <summary>
        /// Handles the event fired when the control is unloaded
        /// </summary>
        /// <param name="sender">Control that sent the event</param>
        /// <param name="e">Event arguments</param>
        void DashboardVisualCue_Unloaded(object sender, RoutedEventArgs e)
        {
            // These removals pair with the subscriptions in Loaded, which runs again on each
            // reload.
            btnOk.Click -= new RoutedEventHandler(btnOk_Click);
            replay.Click -= new RoutedEventHandler(replay_Click);
            btnPlayAnimation.Click -= new RoutedEventHandler(btnPlayAnimation_Click);
            sbReplay.Completed -= new EventHandler(sbReplay_Completed);
            sbPlayAnimation.Completed -= new EventHandler(sbPlay_Completed);
        }

        /// <summary>
        /// Handles the event fired when the control is loaded
        /// </summary>
        /// <param name="sender">Control that sent the event</param>
        /// <param name="e">Event arguments</param>
        void DashboardVisualCue_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes Enter activate OK.
            btnOk.IsDefault = true;
            sbPlayAnimation = this.FindResource("DragDropAnimation") as Storyboard;
            // Both storyboard fields are read from the same resource key.
            sbReplay = this.FindResource("DragDropAnimation") as Storyboard;
            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            replay.Click += new RoutedEventHandler(replay_Click);
            btnPlayAnimation.Click += new RoutedEventHandler(btnPlayAnimation_Click);
            sbReplay.Completed += new EventHandler(sbReplay_Completed);
            sbPlayAnimation.Completed += new EventHandler(sbPlay_Completed);
            UserClassInstance = new UserClass();
            // The checkbox means "do not show again", so it starts as the inverse of the stored
            // flag.
            if (!DeviceObjectInstance.ShowDashboardVisualCue)
            {
                chkDisplayDashboardHelp.IsChecked = true;
            }
        }
        /// <summary>
        /// Handles the event fired when the play animation is clicked
        /// </summary>
        /// <param name="sender">Control that has sent the event</param>
        /// <param name="e">Event arguments</param>
        void btnPlayAnimation_Click(object sender, RoutedEventArgs e)
        {
            if (sbPlayAnimation != null)
            {
                sbPlayAnimation.Begin();
            }
            // After the first play, the replay button takes over through the fade storyboards.
            btnPlayAnimation.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Handles the event fired when the storyboard ends
        /// </summary>
        /// <param name="sender">Control that has sent the event</param>
        /// <param name="e">Event arguments</param>
        void sbPlay_Completed(object sender, EventArgs e)
        {
            Storyboard sb = this.FindResource("FadeInButton") as Storyboard;
            if (sb != null)
            {
                // The second argument makes the storyboard controllable. Starting another
                // storyboard on the same button replaces the running one by default.
                sb.Begin(replay, true);
            }
        }
        /// <summary>
        /// Handles the event fired when the play button is clicked
        /// </summary>
        /// <param name="sender">Control that has sent the event</param>
        /// <param name="e">Event arguments</param>
        void replay_Click(object sender, RoutedEventArgs e)
        {
            if (sbReplay != null)
            {
                sbReplay.Begin();
            }
            btnPlayAnimation.Visibility = Visibility.Hidden;
            Storyboard sb = this.FindResource("FadeOutButton") as Storyboard;
            if (sb != null)
            {
                sb.Begin(replay, true);
            }
        }

        /// <summary>
        /// Fires when the play animation on dashboard ends
        /// </summary>
        /// <param name="sender">Control that has sent the event</param>
        /// <param name="e">Event arguments</param>
        void sbReplay_Completed(object sender, EventArgs e)
        {
            Storyboard sb = this.FindResource("FadeInButton") as Storyboard;
            if (sb != null)
            {
                sb.Begin(replay, true);
            }
        }

        /// <summary>
        /// Fires when the okay button has been clicked
        /// </summary>
        /// <param name="sender">Control that has sent the event</param>
        /// <param name="e">Event arguments</param>
        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TALDENOR.BusinessObjects.DeviceSettings objDeviceSettings = new TALDENOR.BusinessObjects.DeviceSettings();
                objDeviceSettings.DeviceAddress = DeviceObjectInstance.Address;
                objDeviceSettings.DeviceName = DeviceObjectInstance.Name;
                objDeviceSettings.CustomDeviceName = DeviceObjectInstance.CustomName;
                objDeviceSettings.IsAutoConnect = DeviceObjectInstance.IsAutoConnect;
                objDeviceSettings.IsAutoSync = DeviceObjectInstance.IsAutoSync;
                objDeviceSettings.SyncPath = DeviceObjectInstance.SyncPath;
                objDeviceSettings.ShowDashboardVisualCue = DeviceObjectInstance.ShowDashboardVisualCue;
                // Saves only when the checkbox disagrees with the stored setting, and then stores
                // its inverse. Example: stored true and box checked gives saved false; stored true
                // and box unchecked saves nothing. An indeterminate box (null) never equals the
                // flag, so nothing is saved.
                if (DeviceObjectInstance.ShowDashboardVisualCue.Equals(chkDisplayDashboardHelp.IsChecked))
                {
                if (chkDisplayDashboardHelp.IsChecked.Equals(true))
                {
                    objDeviceSettings.ShowDashboardVisualCue = false;
                }
                else
                {
                    objDeviceSettings.ShowDashboardVisualCue = true;
                }
                UserClassInstance.SaveDeviceAttributes(objDeviceSettings);
                }
                // Runs whether or not a save happened. Without a save, the settings carry the
                // stored flag unchanged.
                CommonClass.NotifyDashboardVisualCueUnload(objDeviceSettings);
                CommonClass.UnloadControl(null, this);
                //NOTE: A timer is added as a workaround for the issue that occured now.
                //When the file path is selected from the file path screen automatically device focus in the main view is coming,
                //due to this device focus issue there is some problem in the device setting focus event. So now added a timer upto the file path screen unloaded.
                timerAutotransferMessage = new System.Windows.Threading.DispatcherTimer();
                timerAutotransferMessage.Interval = TimeSpan.FromSeconds(2);
                timerAutotransferMessage.Tick += new EventHandler(_timerAutotransferMessage_Tick);
                timerAutotransferMessage.Start();
            }
            catch(Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }
        /// <summary>
        /// Event fired when the timer finishes counting set time
        /// </summary>
        /// <param name="sender">Control that has sent the event</param>
        /// <param name="e">Event arguments</param>
        private void _timerAutotransferMessage_Tick(object sender, EventArgs e)
        {
            // Runs two seconds after the panel is unloaded and reads the device object, not the
            // saved settings. The message is the marker ErrorMessage shows as the auto-sync yes/no
            // prompt.
            if (DeviceObjectInstance.IsAutoSync && !DeviceObjectInstance.SyncPath.Equals(string.Empty))
            {
                string message="0x22222222CUSTOMAUTOSYNC";
                CommonClass.ShowErrorControl(null,message, this, true, true);
                CommonClass.AddDeviceToAutoSyncControl(DeviceObjectInstance);
            }
            // Stopping on the first tick makes the check run once.
            timerAutotransferMessage.Stop();
        }

        private System.Windows.Threading.DispatcherTimer timerAutotransferMessage;
    }
}
