/*
 * User control that applies its XAML and exposes one bool dependency property that markup can
 * bind, style or animate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for PreLoader.xaml
    /// </summary>
    public partial class PreLoader : UserControl
    {
        

        /// <summary>
        /// The property is registered as DisplayAnimation, and XAML and bindings use that name. No
        /// metadata is given, so its default value is false.
        /// </summary>
        public static readonly DependencyProperty DisplayAnimationPropertyProperty =
            DependencyProperty.Register("DisplayAnimation", typeof(bool), typeof(PreLoader));

        /// <summary>
        /// The wrapper only calls GetValue and SetValue, so code and bindings see the same stored
        /// value.
        /// </summary>
        public bool DisplayAnimationProperty
        {
            get { return (bool)GetValue(DisplayAnimationPropertyProperty); }
            set { SetValue(DisplayAnimationPropertyProperty, value); }
        }

        public PreLoader()
        {
            InitializeComponent();
        }
    }
}
