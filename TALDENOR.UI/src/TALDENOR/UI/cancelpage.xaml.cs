/*
 * A user control whose close button shuts down the whole application when the mouse button is
 * released over it, logging any exception thrown during shutdown instead of letting it escape.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALDENOR;
using TALDENOR.ErrorHandling;

namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for CancelPage.xaml
    /// </summary>

    public partial class CancelPage : UserControl
    {
        public CancelPage()
        {
            InitializeComponent();
            // PreviewMouseUp is a tunnelling event, so this handler runs before the button itself
            // handles the release.
            btnClose.PreviewMouseUp += new MouseButtonEventHandler(btnClose_PreviewMouseUp);
            btnClose.IsDefault = true;
        }

        private void btnClose_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {                
                Application.Current.Shutdown();
            }
            catch(System.Exception oEx)
            {
                ExceptionLogger.AppendToLog(oEx);
            }
        }
    }
}
