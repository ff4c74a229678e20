using System;
using System.Windows;
using TALDENOR.ErrorHandling;

namespace TALDENOR.UI.Resouces
{
    /// <summary>
    /// Loads the program's strings (Resouces/StringResources.xaml) into the application's
    /// resources, where FindResource and DynamicResource find them.
    /// </summary>
    public static class StringResourceLoader
    {
        #region Private variable(s)

        //the string dictionary merged into the application's resources
        static ResourceDictionary _objStringDictionary;

        #endregion

        #region Methods

        /// <summary>
        /// Merges the string dictionary into the application's resources.
        /// </summary>
        /// <param name="boolReload">true drops a dictionary loaded before and reads it again;
        /// false keeps one already loaded</param>
        /// <param name="boolThrowOnError">true lets a failure to read the dictionary reach the
        /// caller; false only logs it</param>
        public static void LoadStringDictionaries(bool boolReload, bool boolThrowOnError)
        {
            try
            {
                if (_objStringDictionary != null)
                {
                    if (!boolReload)
                        return;
                    Application.Current.Resources.MergedDictionaries.Remove(_objStringDictionary);
                    _objStringDictionary = null;
                }

                ResourceDictionary _objDictionary = new ResourceDictionary();
                _objDictionary.Source = new Uri("pack://application:,,,/Resouces/StringResources.xaml", UriKind.Absolute);
                Application.Current.Resources.MergedDictionaries.Add(_objDictionary);
                _objStringDictionary = _objDictionary;
            }
            catch (Exception ex)
            {
                if (boolThrowOnError)
                    throw;
                ExceptionLogger.AppendToLog(ex);
            }
        }

        #endregion
    }
}
