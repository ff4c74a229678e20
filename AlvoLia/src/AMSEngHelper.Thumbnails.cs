using System.Collections.Generic;
using System.Threading;

namespace AlvoLia
{
    public partial class AMSEngHelper
    {
        /// <summary>
        /// Ends a running thumbnail pass: the stop event makes obxDev_OnNotify clear bContinue on
        /// the transfer under way, and the call waits until GetThumbnailThread has signalled its
        /// exit. Does nothing when no pass was started.
        /// </summary>
        public void StopGetThumbnail()
        {
            // Callers on two threads (a worker and the dashboard) take turns here, so only one
            // waits for the exit signal.
            lock (_event)
            {
                if (_Thread == null) return;
                _event.Set();
                _ThreadExitEvent.WaitOne();
                // A pass that ended before seeing the stop signal leaves it set; it is cleared so
                // the next pass does not cancel its first transfer.
                _event.Reset();
                _obxDevice.OnNotify -= obxDev_OnNotify;
                _Thread = null;
            }
        }

        /// <summary>
        /// Starts a pass over the names last given, unless one is running or no name is set.
        /// </summary>
        public void StartGetThumbnail()
        {
            lock (_event)
            {
                if (_Thread != null || _imageName.Count == 0) return;
                _obxDevice.OnNotify += obxDev_OnNotify;
                _Thread = new Thread(GetThumbnailThread);
                _Thread.IsBackground = true;
                _Thread.Start();
            }
        }

        /// <summary>
        /// Stops the running pass and starts one for the given names; folder is the local
        /// subfolder under the thumbnail folder and must end with a separator.
        /// </summary>
        public void StartGetThumbnail(string folder, List<string> names)
        {
            lock (_event)
            {
                StopGetThumbnail();
                _imageFolder = folder;
                _imageName = new List<string>(names);
                StartGetThumbnail();
            }
        }
    }
}
