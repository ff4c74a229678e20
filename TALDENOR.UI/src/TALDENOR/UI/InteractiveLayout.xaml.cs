/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace TALDENOR.UI
{
    public partial class InteractiveLayout : UserControl
    {
        public InteractiveLayout()
        {
            InitializeComponent();
        }
    }
}
