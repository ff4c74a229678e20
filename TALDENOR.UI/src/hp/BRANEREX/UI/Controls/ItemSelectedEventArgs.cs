using System.Windows;

namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// class used to pass the selected item along with the <see cref="RoutedEvent"/>.
    /// </summary>
    public class ItemSelectedEventArgs : RoutedEventArgs
    {
        private object _selectedItem;
        /// <summary>
        /// gets the selected item
        /// </summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
        }
        /// <summary>
        /// Sets the routed event on the base so handlers receiving these args see which event
        /// carried the item.
        /// </summary>
        public ItemSelectedEventArgs(RoutedEvent id, object selectedItem)
        {
            base.RoutedEvent = id;
            this._selectedItem = selectedItem;
        }
    }
}
