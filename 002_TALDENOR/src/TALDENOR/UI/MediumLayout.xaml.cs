using hp.BRANEREX.UI.Controls;
using hp.SmartCenter.Lib;
using System.Windows;
using TALDENOR.Utils;
using TALDENOR.Model;
using System.Windows.Controls;
using TALDENOR.Model.SerializationEntity;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using TALDENOR.Type;
using TALDENOR.Logs;
using System.Windows.Interop;
using TALDENOR.UI.Utils;
using hp.SmartCenter.ControlInterface.Base;
using TALDENOR.UI.Resouces;
using TALDENOR.DataLayer;
using TALDENOR.UI.Custom;
using hp.BRANEREX.SmartCenterHelperLib;
using TALDENOR.Process;
using hp.SmartCenter.Helper;

namespace TALDENOR.UI
{
    /// <summary>
    /// MediumLayout.xaml 的交互逻辑
    /// </summary>
    public partial class MediumLayout : UserControl
    {
        /// <summary>
        /// Both panels share one grid cell and nothing here sets their visibility, so both start
        /// visible and overlap until something else hides one.
        /// </summary>
        public MediumLayout()
        {
            InitializeComponent();
        }
    }
}
