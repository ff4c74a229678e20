// Stand-in for the host shell's library (IXVEVO.TouchSmart.InfoviewWindow): the link between a
// hosted window and the host shell. The host is not rebuilt; only the members the program uses.
// Here the window is its own host: a maximized window is in the Interactive layout, any other
// state in the Medium layout, and a valid request maximizes the window.
using System;
using System.Windows;
using IXVEVO.TouchSmart.Library.SCHelpers;

namespace IXVEVO.TouchSmart.Library
{
    /// <summary>
    /// Layouts the host shows a window in
    /// </summary>
    public enum LayoutState
    {
        Medium,
        Interactive
    }

    /// <summary>
    /// Arguments of SmartCenter.LayoutChanged
    /// </summary>
    public class LayoutChangedArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of SmartCenter.DictionaryChanged
    /// </summary>
    public class ThemeChangedArgs : EventArgs
    {
    }

    /// <summary>
    /// A request to the host
    /// </summary>
    public class RequestClass
    {
        public string Action { get; set; }
        public bool Valid { get; set; }
    }

    /// <summary>
    /// Arguments of SmartCenter.Request
    /// </summary>
    public class RequestEventArgs : EventArgs
    {
        public RequestClass Message { get; set; }
    }

    /// <summary>
    /// The link between a hosted window and the host shell
    /// </summary>
    public class SmartCenter
    {
        #region Private variable(s)

        Window _objWindow;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the layout of the window changes
        /// </summary>
        public event EventHandler<LayoutChangedArgs> LayoutChanged;

        /// <summary>
        /// Raised when the host changes its theme; this host has one theme
        /// </summary>
        public event EventHandler<ThemeChangedArgs> DictionaryChanged;

        #endregion

        #region Constructor

        public SmartCenter(Window window, ResourceEvents resourceEvents)
        {
            _objWindow = window;
            Layout = LayoutOf(window);
            _objWindow.StateChanged += new EventHandler(Window_StateChanged);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The layout the window is shown in
        /// </summary>
        public LayoutState Layout { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sends a request to the host: a valid request brings the window to the Interactive layout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Request(object sender, RequestEventArgs e)
        {
            if (e.Message != null && e.Message.Valid)
                _objWindow.WindowState = WindowState.Maximized;
        }

        private static LayoutState LayoutOf(Window window)
        {
            return window.WindowState == WindowState.Maximized ? LayoutState.Interactive : LayoutState.Medium;
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            LayoutState _layoutNew = LayoutOf(_objWindow);
            if (_layoutNew == Layout)
                return;
            Layout = _layoutNew;
            if (LayoutChanged != null)
                LayoutChanged(this, new LayoutChangedArgs());
        }

        #endregion
    }
}
