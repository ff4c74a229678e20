/*
 * Sets up the WPF application: the constructor applies App.xaml, and startup loads the string
 * dictionaries once the base startup handling has finished.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using TALDENOR.UI.Resouces;

namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // This runs after base.OnStartup, so any Startup event handlers run before the
            // dictionaries load.
            StringResourceLoader.LoadStringDictionaries(false, true);
        }
    }
}
