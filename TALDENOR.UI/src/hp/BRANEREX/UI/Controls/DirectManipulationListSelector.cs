/*
 * An ItemsControl that wraps each item in a ListBoxItem and selects by click or mouse wheel,
 * telling a click from a drag. A preview left-button press records which item was hit and
 * subscribes to CompositionTarget.Rendering, which marks _moved once the pointer leaves
 * MovementThreshold. A button-up without movement raises ItemReSelected if the item was already
 * selected, then ItemSelected, then writes SelectedIndex. Each actual change of SelectedIndex runs
 * SetSelectedIndex, which updates the containers' IsSelected. In Single mode it also raises
 * SelectionChanged with the input type stored just before the write. In Multiple mode it toggles
 * the item and tracks it in SelectedItems.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace hp.BRANEREX.UI.Controls
{
    public class DirectManipulationListSelector : ItemsControl
    {
        public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
        public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);
        public delegate void ItemReSelectedEventHandler(object sender, ItemReSelectedEventArgs e);

        /// <summary>
        /// Pointer position at button-down, relative to this control, against which every rendered
        /// frame measures movement.
        /// </summary>
        private Point _startPosition;
        /// <summary>
        /// Once true it stays true until the next press, so any excursion past the threshold turns
        /// the gesture into a drag even if the pointer returns.
        /// </summary>
        private bool _moved;
        /// <summary>
        /// The item resolved at button-down; button-up acts only if it is non-null and found in
        /// Items.
        /// </summary>
        private object _potentialSelectedItem;
        /// <summary>
        /// Written just before SelectedIndex changes so SetSelectedIndex can attach it to
        /// SelectionChanged. Single mode resets it to Undefined after use; otherwise it stays until
        /// a later Single-mode change reads it.
        /// </summary>
        private UserInputType _userInputType;
        /// <summary>
        /// Kept in a field so the same delegate instance can be removed from
        /// CompositionTarget.Rendering.
        /// </summary>
        private EventHandler CompositionTarget_RenderingHandler;
        private List<ListBoxItem> _lstSelectedItems;
        /// <summary>
        /// Holds the same selections as _lstSelectedItems, by index, and is what button-up checks
        /// for a re-selection outside Single mode.
        /// </summary>
        private List<int> _lstSelectedIndexes;

        public static readonly DependencyProperty SelectedIndexChangeWrapsProperty = DependencyProperty.Register("SelectedIndexChangeWraps", typeof(bool), typeof(DirectManipulationListSelector), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Compared per axis in device-independent units: with 2.0, a move of (3, 0) counts as a
        /// drag, but (2, 2) does not, because the test is strictly greater.
        /// </summary>
        public static readonly DependencyProperty MovementThresholdProperty = DependencyProperty.Register("MovementThreshold", typeof(double), typeof(DirectManipulationListSelector), new FrameworkPropertyMetadata(2.0));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(Object), typeof(DirectManipulationListSelector));

        /// <summary>
        /// -1 means nothing selected. The callback runs only when the new value differs from the
        /// old, so writing the current index does nothing.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(DirectManipulationListSelector), new FrameworkPropertyMetadata(-1, OnSelectedIndexChanged));

        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(DirectManipulationListSelector));

        public static readonly RoutedEvent ItemSelectedEvent = EventManager.RegisterRoutedEvent("ItemSelected", RoutingStrategy.Bubble, typeof(ItemSelectedEventHandler), typeof(DirectManipulationListSelector));

        public static readonly RoutedEvent ItemReSelectedEvent = EventManager.RegisterRoutedEvent("ItemReSelected", RoutingStrategy.Bubble, typeof(ItemReSelectedEventHandler), typeof(DirectManipulationListSelector));

        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(DirectManipulationListSelector), new PropertyMetadata(SelectionMode.Single));

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(List<ListBoxItem>), typeof(DirectManipulationListSelector));

        public DirectManipulationListSelector()
        {
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DirectManipulationListSelector_MouseLeftButtonDown);
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DirectManipulationListSelector_MouseLeftButtonUp);
            this.MouseWheel += new MouseWheelEventHandler(DirectManipulationListSelector_MouseWheel);
            CompositionTarget_RenderingHandler = new EventHandler(CompositionTarget_Rendering);
            this.Loaded += new RoutedEventHandler(DirectManipulationListSelector_Loaded);
        }

        void DirectManipulationListSelector_Loaded(object sender, RoutedEventArgs e)
        {
            // SelectedItems returns null until this has run. A reload keeps the lists, since the
            // containers keep their selection.
            if (_lstSelectedItems == null)
            {
                _lstSelectedItems = new List<ListBoxItem>();
                _lstSelectedIndexes = new List<int>();
            }
            else if (SelectionMode == SelectionMode.Multiple)
            {
                // In Multiple mode SetSelectedIndex toggles, so running it again would flip the
                // item at SelectedIndex.
                return;
            }
            // On first load this applies the current SelectedIndex to the generated containers.
            // Containers not generated yet return null and are skipped.
            SetSelectedIndex();
        }

        void DirectManipulationListSelector_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive delta moves toward index 0. From 0 or -1 it either wraps to the last item
            // or sets 0. For example, with 5 items at index 0, wraps gives 4, and without wraps
            // the index stays 0 and nothing is raised.
            if (e.Delta > 0 && SelectedIndex > 0)
            {
                SelectedIndexAdd(-1, UserInputType.MouseWheel);
            }
            else if (e.Delta > 0)
            {
                if (SelectedIndexChangeWraps)
                {
                    SetSelectedIndex(Items.Count - 1, UserInputType.MouseWheel);
                }
                else
                {
                    SetSelectedIndex(0, UserInputType.MouseWheel);
                }
            }
            else if (e.Delta < 0 && SelectedIndex < Items.Count - 1)
            {
                SelectedIndexAdd(1, UserInputType.MouseWheel);
            }
            else if (e.Delta < 0)
            {
                if (SelectedIndexChangeWraps)
                {
                    SetSelectedIndex(0, UserInputType.MouseWheel);
                }
                else
                {
                    SetSelectedIndex(Items.Count - 1, UserInputType.MouseWheel);
                }
            }
        }

        private void SelectedIndexAdd(int delta, UserInputType userInputType)
        {
            _userInputType = userInputType;
            SelectedIndex = SelectedIndex + delta;
        }

        private void SetSelectedIndex(int value, UserInputType userInputType)
        {
            _userInputType = userInputType;
            SelectedIndex = value;
        }

        void DirectManipulationListSelector_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The hit is resolved in three ways: the source is itself a ListBoxItem, the source is
            // a data item whose container is a ListBoxItem, or the clicked element's
            // TemplatedParent is a ContentPresenter or ListBoxItem.
            if (IsItemItsOwnContainerOverride(e.Source))
            {
                _potentialSelectedItem = e.Source;
            }
            else
            {
                //Check to see if user clicked the text
                DependencyObject dependencyObject = this.ItemContainerGenerator.ContainerFromItem(e.Source);
                // The exact type comparison means a class derived from ListBoxItem or
                // ContentPresenter does not match here.
                if (dependencyObject != null && dependencyObject.GetType() == typeof(ListBoxItem))
                {
                    _potentialSelectedItem = ((ListBoxItem)dependencyObject).Content;
                }
                else
                {
                    //Possibly clicked the items, find the parent content using templatedparent
                    dependencyObject = ((FrameworkElement)e.OriginalSource).TemplatedParent;
                    if (dependencyObject != null && dependencyObject.GetType() == typeof(ContentPresenter))
                    {
                        _potentialSelectedItem = ((ContentPresenter)dependencyObject).Content;
                    }
                    else if (dependencyObject != null && dependencyObject.GetType() == typeof(ListBoxItem))
                    {
                        _potentialSelectedItem = ((ListBoxItem)dependencyObject).Content;
                    }
                    else
                    {
                        _potentialSelectedItem = null;
                    }
                }
            }

            _startPosition = Mouse.GetPosition(this);
            _moved = false;
            // Each press subscribes, and button-up unsubscribes. If button-up never reaches this
            // control, ReleaseTargetRendering is the other place that unsubscribes. Removing first
            // keeps a single subscription when a press follows a missed button-up.
            CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
            CompositionTarget.Rendering += CompositionTarget_RenderingHandler;
        }

		public void DetachStackPanelContent(bool detachOnly)
		{
			// This requires the template's ItemHolder to be a DirectManipulationStackPanel; any
			// other type leaves dmsp null before the call.
			DirectManipulationStackPanel dmsp = Template.FindName("ItemHolder", this) as DirectManipulationStackPanel;
			dmsp.DetachContent(detachOnly);
		}

		public void DetachWrapPanelContent()
		{
			// The same requirement as above applies, for a DirectManipulationWrapPanel.
			DirectManipulationWrapPanel dmwp = Template.FindName("ItemHolder", this) as DirectManipulationWrapPanel;
			dmwp.DetachContent();
		}

        void DirectManipulationListSelector_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A press that moved past the threshold is a drag, so button-up only unsubscribes from
            // rendering.
            if (!_moved && _potentialSelectedItem != null)
            {
                int index = Items.IndexOf(_potentialSelectedItem);
                if (index >= 0)
                {
                    // Outside Single mode, a re-selection means the index is already in
                    // _lstSelectedIndexes.
                    if (SelectionMode != SelectionMode.Single)
                    {
                        if (_lstSelectedIndexes.Contains(index))
                        {
                            ItemReSelectedEventArgs itemReSelectedArgs = new ItemReSelectedEventArgs(ItemReSelectedEvent, _potentialSelectedItem);
                            itemReSelectedArgs.Source = this;
                            RaiseEvent(itemReSelectedArgs);
                        }
                    }
                    else
                    {
                        // In Single mode, a re-selection means clicking the currently selected
                        // index.
                        if (SelectedIndex == index)
                        {
                            ItemReSelectedEventArgs itemReSelectedArgs = new ItemReSelectedEventArgs(ItemReSelectedEvent, _potentialSelectedItem);
                            itemReSelectedArgs.Source = this;
                            RaiseEvent(itemReSelectedArgs);
                        }
                    }

                    ItemSelectedEventArgs itemSelectedEventArgs = new ItemSelectedEventArgs(ItemSelectedEvent, _potentialSelectedItem);
                    itemSelectedEventArgs.Source = this;
                    RaiseEvent(itemSelectedEventArgs);
                    // Raised events come before the index write, so ItemSelected handlers still
                    // see the old SelectedIndex. If index already equals SelectedIndex, the
                    // property does not change and, in Multiple mode, nothing toggles.
                    SetSelectedIndex(index, UserInputType.MouseLeftButtonUp);
                }
            }

            // Unsubscribing here ends frame-by-frame movement checks for this press.
            CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every generated container is a ListBoxItem, which is why SetSelectedIndex casts
            // containers to ListBoxItem.
            return new ListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is ListBoxItem);
        }

        /// <summary>
        /// Runs once per rendered frame between button-down and button-up, polling the pointer
        /// rather than relying on mouse-move events.
        /// </summary>
        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            Point currentPosition = Mouse.GetPosition(this);
            Vector difference = _startPosition - currentPosition;
            if (Math.Abs(difference.X) > MovementThreshold || Math.Abs(difference.Y) > MovementThreshold)
            {
                _moved = true;
            }
        }
        /// <summary>
        /// Compares with == on object, which is reference equality. Unlike Items.IndexOf, which
        /// uses Equals, it returns -1 for an equal but distinct string or boxed value.
        /// </summary>
        public int IndexOf(Object Item)
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i] == Item)
                    return i;
            }
            return -1;
        }

        public bool SelectedIndexChangeWraps
        {
            get { return (bool)GetValue(SelectedIndexChangeWrapsProperty); }
            set { SetValue(SelectedIndexChangeWrapsProperty, value); }
        }

        public double MovementThreshold
        {
            get { return (double)GetValue(MovementThresholdProperty); }
            set { SetValue(MovementThresholdProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Runs synchronously inside the SelectedIndex setter, so the events SetSelectedIndex
        /// raises fire before the setter returns.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DirectManipulationListSelector directManipulationListSelector = (DirectManipulationListSelector)d;
            directManipulationListSelector.SetSelectedIndex();
        }



        public event SelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        public event ItemSelectedEventHandler ItemSelected
        {
            add { AddHandler(ItemSelectedEvent, value); }
            remove { RemoveHandler(ItemSelectedEvent, value); }
        }

        public event ItemReSelectedEventHandler ItemReSelected
        {
            add { AddHandler(ItemReSelectedEvent, value); }
            remove { RemoveHandler(ItemReSelectedEvent, value); }
        }


        /// <summary>
        /// This returns silently when the template has no ItemHolder or it does not implement
        /// IDirectManipulationPanel.
        /// </summary>
        public void ScrollToTop()
        {
            IDirectManipulationPanel dmTemplateItem = this.GetTemplateChild("ItemHolder") as IDirectManipulationPanel;
            if (dmTemplateItem == null)
                return;
            dmTemplateItem.ScrollToTop();
        }

        public void ScrollToBottom()
        {
            IDirectManipulationPanel dmTemplateItem = this.GetTemplateChild("ItemHolder") as IDirectManipulationPanel;
            if (dmTemplateItem == null)
                return;
            dmTemplateItem.ScrollToBottom();
        }

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        /// <summary>
        /// Returns the live internal list rather than the SelectedItemsProperty value, and it is
        /// null before the first Loaded.
        /// </summary>
        public List<ListBoxItem> SelectedItems
        {
            get { return _lstSelectedItems; }
        }

        /// <summary>
        /// Walks every container but acts only on the one at SelectedIndex, plus, in Single mode,
        /// on the others that are selected. In Extended mode neither branch applies and containers
        /// are left unchanged.
        /// </summary>
        private void SetSelectedIndex()
        {

            for (int index = 0; index < Items.Count; index++)
            {
                ListBoxItem listBoxItem = (ListBoxItem)ItemContainerGenerator.ContainerFromIndex(index);

                if (listBoxItem != null)
                {
                    if (SelectionMode == SelectionMode.Multiple)
                    {
                        #region MULTIPLE SELECTION

                        if (index == SelectedIndex)
                        {
                            // The item toggles only when the index list and the container agree:
                            // added when neither marks it, removed when both do. For example, with
                            // a click on index 2 then index 5, both are selected; clicking 2 again
                            // changes SelectedIndex from 5 to 2 and removes it.
                            if (!_lstSelectedIndexes.Contains(index) && !listBoxItem.IsSelected)
                            {
                                listBoxItem.IsSelected = true;
                                _lstSelectedItems.Add(listBoxItem);
                                _lstSelectedIndexes.Add(SelectedIndex);
                            }
                            else if (_lstSelectedIndexes.Contains(SelectedIndex) && listBoxItem.IsSelected)
                            {
                                listBoxItem.IsSelected = false;
                                _lstSelectedItems.Remove(listBoxItem);
                                _lstSelectedIndexes.Remove(SelectedIndex);
                            }
                        }
                        #endregion
                    }
                    else if (SelectionMode.Equals(SelectionMode.Single))
                    {
                        if (index == SelectedIndex)
                        {
                            #region SINGLE SELECTION
                            // SelectedItem becomes the container's Content, the data item for
                            // generated containers. Multiple mode never updates SelectedItem or
                            // raises SelectionChanged.
                            SelectedItem = listBoxItem.Content;
                            listBoxItem.IsSelected = true;
                            SelectionChangedEventArgs selectionChangedEventArgs = new SelectionChangedEventArgs(SelectionChangedEvent, SelectedItem, _userInputType);
                            _userInputType = UserInputType.Undefined;
                            selectionChangedEventArgs.Source = this;
                            RaiseEvent(selectionChangedEventArgs);
                            #endregion
                        }
                        else if (listBoxItem.IsSelected)
                        {
                            listBoxItem.IsSelected = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For callers when button-up never reaches this control; it also clears _moved.
        /// </summary>
        public void ReleaseTargetRendering()
        {
            CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
            _moved = false;
        }
        /// <summary>
        /// Returns null when the first container has not been generated.
        /// </summary>
        public System.Windows.Controls.ListBoxItem GetFirstItemOfCollection()
        {
            return (ListBoxItem)this.ItemContainerGenerator.ContainerFromIndex(0);
        }
        public System.Windows.Controls.ListBoxItem GetLastItemOfCollection()
        {
            return (ListBoxItem)ItemContainerGenerator.ContainerFromIndex(Items.Count - 1);
        }
    }
}
