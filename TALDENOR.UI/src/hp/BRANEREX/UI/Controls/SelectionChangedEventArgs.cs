/*
 * Event data for a routed selection-changed event that carries the chosen item and the kind of
 * user input behind the choice. Both values are fixed at construction and can only be read.
 */
#region Using directives

using System.Windows;

#endregion

namespace hp.BRANEREX.UI.Controls
{
  /// <summary>
  /// Provides additional information on the <see cref="SelectionChangedEvent"/> event
  /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
  {
    private object _selectedItem;
    /// <summary>
    /// This stays Undefined when the two-argument constructor is used.
    /// </summary>
    private UserInputType _inputType = UserInputType.Undefined;
    public object SelectedItem
    {
      get { return _selectedItem; }
    }

    public UserInputType InputType
    {
      get { return _inputType; }
    }

    public SelectionChangedEventArgs( RoutedEvent id, object selectedItem ) : this(id, selectedItem, UserInputType.Undefined)
    {
    }

    public SelectionChangedEventArgs( RoutedEvent id, object selectedItem, UserInputType inputType)
    {
      // Setting RoutedEvent ties these arguments to the event being raised. The selected item is
      // stored as given, and null is accepted.
      this.RoutedEvent = id;
      this._selectedItem = selectedItem;
      this._inputType = inputType;
    }
  }
}
