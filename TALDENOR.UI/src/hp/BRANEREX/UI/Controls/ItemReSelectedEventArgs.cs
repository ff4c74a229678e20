/*
 * Routed event data carrying the item clicked while already selected; the constructor binds it to
 * the given routed event.
 */
using System;
using System.Windows;

namespace hp.BRANEREX.UI.Controls
{
	public class ItemReSelectedEventArgs : RoutedEventArgs
	{
		private Object _reSelectedItem;

		public Object ReSelectedItem
		{
			get { return _reSelectedItem; }
		}

		public ItemReSelectedEventArgs(RoutedEvent id, Object reSelectedItem)
		{
			base.RoutedEvent = id;
			_reSelectedItem = reSelectedItem;
		}
	}
}
