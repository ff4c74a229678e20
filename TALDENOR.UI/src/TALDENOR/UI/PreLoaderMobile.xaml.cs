/*
 * User control whose markup is loaded by InitializeComponent; it exposes one bool dependency
 * property that bindings, styles and code can set.
 */
using System.Windows;
using System.Windows.Controls;

namespace TALDENOR.UI
{
    public partial class PreLoaderMobile : UserControl
    {
        public PreLoaderMobile()
        {
            InitializeComponent();
        }

        public bool DisplayAnimationProperty
        {
            get { return (bool)GetValue(DisplayAnimationPropertyProperty); }
            set { SetValue(DisplayAnimationPropertyProperty, value); }
        }

        /// <summary>
        /// Registered under the name "DisplayAnimation" with no metadata, so its default value is
        /// false.
        /// </summary>
        public static readonly DependencyProperty DisplayAnimationPropertyProperty =
            DependencyProperty.Register("DisplayAnimation", typeof(bool), typeof(PreLoaderMobile));
    }
}
