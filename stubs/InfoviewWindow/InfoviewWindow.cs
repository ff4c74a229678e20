// Stand-in for the host shell's library (IXVEVO.TouchSmart.InfoviewWindow): the window the host
// shell gives its applications. The host is not rebuilt; only the members the program uses.
using System.Windows;
using IXVEVO.TouchSmart.Library.SCHelpers;

namespace IXVEVO.TouchSmart.Library
{
    /// <summary>
    /// A window hosted by the shell; its SmartCenterSupport carries the requests and layout changes
    /// between the window and the host.
    /// </summary>
    public class InfoviewWindow : Window
    {
        #region Constructor

        public InfoviewWindow()
        {
            SmartCenterSupport = new SmartCenter(this, ResourceEvents.Xaml);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The host support of this window
        /// </summary>
        public SmartCenter SmartCenterSupport { get; private set; }

        #endregion
    }
}
