/*
 * User control with no logic of its own in code-behind; it only applies MediumLayout.xaml, which
 * defines all of its content and layout.
 */
using hp.BRANEREX.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using TALDENOR.UI.Resouces;
using TALDENOR.DataLayer;

namespace TALDENOR.UI
{
    /// <summary>
    /// MediumLayout.xaml 的交互逻辑
    /// </summary>
    public partial class MediumLayout : UserControl
    {
        public MediumLayout()
        {
            InitializeComponent();
        }
    }
}
