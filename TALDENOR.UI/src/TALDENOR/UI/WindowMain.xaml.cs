using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using TALDENOR.CommonClasses;
using TALDENOR.BusinessObjects;
using TALDENOR.BusinessLayer;
using IXVEVO.TouchSmart.Library;
using IXVEVO.TouchSmart.Library.SCHelpers;
using TALDENOR.Common;
using TALDENOR.ErrorHandling;


namespace TALDENOR.UI
{
    /// <summary>
    /// Interaction logic for WindowMain.xaml
    /// </summary>
    public partial class WindowMain : IXVEVO.TouchSmart.Library.InfoviewWindow
    {
        #region Private variable(s)

        //The core class of 'Smart Center' library
        SmartCenter InstanceSmartCenter;

        #endregion

        #region Constructor

        public WindowMain()
        {
            InitializeComponent();

            //get an instance of SmartCenter class
            InstanceSmartCenter = new SmartCenter(this, IXVEVO.TouchSmart.Library.SCHelpers.ResourceEvents.Xaml);

            // This must follow the SmartCenter construction, because HookEvents subscribes to
            // InstanceSmartCenter's events.
            HookEvents();

            this.SizeChanged += new SizeChangedEventHandler(WindowMain_SizeChanged);
            this.Loaded += new RoutedEventHandler(WindowMain_Loaded);
            this.Unloaded += new RoutedEventHandler(WindowMain_Unloaded);
            
            CommonClass.OnNavigateToLargeView += new CommonClass.NavigateToLargeViewEventHandler(CommonClass_OnNavigateToLargeView);

            // Runs inside the constructor, before the window loads. A failure either shows an
            // error or is logged, and construction continues either way.
            CacheData();
        }

        void CommonClass_OnNavigateToLargeView()
        {
            NavigateToLargeView();
        }

        private void NavigateToLargeView()
        {
            try
            {
                //Attempt to navigate to large view when user closes insufficient space for
                //auto synch notification message box
                RequestEventArgs _eAutosyncRequest = new RequestEventArgs();
                _eAutosyncRequest.Message = new RequestClass();
                _eAutosyncRequest.Message.Action = "9e43a3de-6f6b-4ead-9990-46f7c01a7fb9";
                _eAutosyncRequest.Message.Valid = true;
                // Sent through the base window's SmartCenterSupport, not through
                // InstanceSmartCenter. A failure is only logged, so the view stays as it is.
                this.SmartCenterSupport.Request(this, _eAutosyncRequest);
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }

        /// <summary>
        /// WindowMain_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowMain_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// WindowMain_Unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowMain_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exceptions raised while detaching are logged and not rethrown.
                UnHookEvents();
            }
            catch (Exception ex)
            {
                ExceptionLogger.AppendToLog(ex);
            }
        }


        #endregion

        #region "Event Handlers"

        /// <summary>
        /// Layout change event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SmartCenterSupport_LayoutChanged(object sender, LayoutChangedArgs e)
        {
            // This handler never shows InteractiveLayout. Entering Interactive hides it and shows
            // LargeLayout instead, Medium only hides LargeLayout, and other states change nothing
            // here.
            if (InstanceSmartCenter.Layout.Equals(LayoutState.Interactive))
            {
                this.InteractiveLayout.Visibility = Visibility.Collapsed;
                this.LargeLayout.Visibility = Visibility.Visible;
            }
            else if (InstanceSmartCenter.Layout.Equals(LayoutState.Medium))
                this.LargeLayout.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Theme change event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InstanceSmartCenter_DictionaryChanged(object sender, ThemeChangedArgs e)
        {
        }

        private void WindowMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        //hook to smart center events
        private void HookEvents()
        {
            //hook to layout state change events
            InstanceSmartCenter.LayoutChanged += new EventHandler<LayoutChangedArgs>(SmartCenterSupport_LayoutChanged);

            //hook to theme changes
            InstanceSmartCenter.DictionaryChanged += new EventHandler<ThemeChangedArgs>(InstanceSmartCenter_DictionaryChanged);
        }

        //unhook from smart center events
        private void UnHookEvents()
        {
            //unhook from layout state change events
            InstanceSmartCenter.LayoutChanged -= new EventHandler<LayoutChangedArgs>(SmartCenterSupport_LayoutChanged);
            
            //unhook from theme changes
            InstanceSmartCenter.DictionaryChanged -= new EventHandler<ThemeChangedArgs>(InstanceSmartCenter_DictionaryChanged);

            // Removing with new delegates works because delegates compare equal by target and
            // method. A reloaded window no longer runs these handlers.
            this.Loaded -= new RoutedEventHandler(WindowMain_Loaded);
            this.Unloaded -= new RoutedEventHandler(WindowMain_Unloaded);
            this.SizeChanged -= new SizeChangedEventHandler(WindowMain_SizeChanged);           
        }
        
        #endregion

        /// <summary>
        /// This method performs all initial checks, creates data files if required
        /// and loads all cached data
        /// </summary>
        private void CacheData()
        {
            try
            {
                //Get the RestoreData instance that holds the data cache
                RestoreData _objRestoreData = RestoreData.Instance;
                _objRestoreData.CheckAllDataFiles();
                // The data files are checked first, so the cache loads only after
                // CheckAllDataFiles has run.
                _objRestoreData.LoadCacheData();
            }
            catch (System.IO.IOException)
            {
                // Only I/O failures reach the user. Any other exception is only logged.
                CommonClass.ShowErrorControl(null, FindResource("ERR_ReadWriteOperation").ToString(), this, true);
            }
            catch (Exception _excpCommon)
            {
                ExceptionLogger.AppendToLog(_excpCommon);
            }
        }
    }
}
