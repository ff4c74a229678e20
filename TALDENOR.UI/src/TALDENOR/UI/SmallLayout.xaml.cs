using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace TALDENOR.UI
{
    /// <summary>
    /// This class defines UI for Small layout.
    /// </summary>
    public partial class SmallLayout : UserControl
    {
        #region Constructor

        /// <summary>
        /// Intialize the component
        /// </summary>
        public SmallLayout()
        {
            // Builds the elements declared in SmallLayout.xaml; this layout holds only an empty
            // grid.
            InitializeComponent();
        }
        #endregion
    }
}
