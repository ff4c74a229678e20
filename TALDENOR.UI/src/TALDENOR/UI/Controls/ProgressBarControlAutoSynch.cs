using System.Windows.Controls;
using System.Windows.Threading;

namespace TALDENOR.UI.Controls
{
    /// <summary>
    /// Progress bar of the phone being synchronized in the auto-sync list (the "progressBar" part
    /// of its item template). After Cancel it tells the notifier to stop the synchronization.
    /// </summary>
    public class ProgressBarControlAutoSynch : ProgressBar
    {
        #region Private variable(s)

        /// <summary>
        /// Set by Cancel and cleared by Finish.
        /// </summary>
        bool _boolWasSynchronizationCanceled = false;

        #endregion

        #region Methods

        /// <summary>
        /// Shows the progress, or asks the caller through cancelSynchronization to stop once the
        /// user has cancelled. The notification may come from another thread: the bar is set
        /// through the dispatcher.
        /// </summary>
        public void UpdateProgress(double progress, ref bool continueNotification, ref bool cancelSynchronization)
        {
            if (_boolWasSynchronizationCanceled)
            {
                cancelSynchronization = true;
                return;
            }
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                new System.Threading.SendOrPostCallback((d) => this.SetValue(ProgressBar.ValueProperty, progress)), null);
            continueNotification = true;
        }

        /// <summary>
        /// Ends the synchronization shown: the next one starts uncancelled.
        /// </summary>
        public void Finish()
        {
            _boolWasSynchronizationCanceled = false;
        }

        /// <summary>
        /// Cancels the synchronization shown at its next notification.
        /// </summary>
        public void Cancel()
        {
            _boolWasSynchronizationCanceled = true;
        }

        #endregion
    }
}
