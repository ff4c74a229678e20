/*
 * Lays out children on a uniform grid whose cell is the largest measured child, and scrolls that
 * grid along one axis by dragging, with easing and bounce-back. Horizontal fills rows left to
 * right and scrolls vertically; Vertical fills columns top to bottom and scrolls horizontally. A
 * press subscribes CompositionTarget_Rendering. While dragging, that handler moves LocationOffset
 * with the pointer; after release it eases the offset toward the TargetOffset chosen on release,
 * pulls it back inside the content and unsubscribes. Each LocationOffset change re-runs
 * ArrangeOverride, which places children at their cached ChildLocation plus the offset and updates
 * the fade outputs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// _handlerAssigned is the flag that every subscribe and unsubscribe path below keeps in step
    /// with the Rendering subscription.
    /// </summary>
    public class DirectManipulationWrapPanel : Panel, IDirectManipulationPanel
    {
        /// <summary>
        /// Cell origin of a child before scrolling, set by ArrangeOverride; read with
        /// ReadLocalValue so MeasureOverride can tell a child never placed by its UnsetValue.
        /// </summary>
        private static readonly DependencyProperty ChildLocationProperty =
            DependencyProperty.RegisterAttached("ChildLocation", typeof(Point),
            typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(new Point()));

        /// <summary>
        /// Current scroll along the scroll axis in pixels; 0 shows the first row or column, and
        /// in-bounds values run down to the viewport extent minus the content extent.
        /// AffectsArrange makes every change re-arrange the children.
        /// </summary>
        public static readonly DependencyProperty LocationOffsetProperty =
            DependencyProperty.Register("LocationOffset", typeof(double),
            typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(0.0,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Value the idle Rendering step eases LocationOffset toward; setting it alone does not
        /// re-arrange anything.
        /// </summary>
        public static readonly DependencyProperty TargetOffsetProperty =
            DependencyProperty.Register("TargetOffset", typeof(double),
            typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Horizontal fills rows and scrolls vertically; Vertical fills columns and scrolls
        /// horizontally.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(DirectManipulationWrapPanel),
            new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Per-frame fraction used for bounce-back, and half of it for easing toward TargetOffset;
        /// the default 0.3 closes 15% of the remaining gap each frame.
        /// </summary>
        public static readonly DependencyProperty InertiaProperty =
            DependencyProperty.Register("Inertia", typeof(double), typeof(DirectManipulationWrapPanel),
            new FrameworkPropertyMetadata(0.3, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Pixels the pointer must travel from the press, on either axis, before a press turns into
        /// a drag.
        /// </summary>
        public static readonly DependencyProperty MovementThresholdProperty =
            DependencyProperty.Register("MovementThreshold", typeof(double),
            typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(2.0));

        /// <summary>
        /// When true, a press starts a drag even if all content fits in the viewport.
        /// </summary>
        public static readonly DependencyProperty DragContentWhenFullyVisibleProperty =
            DependencyProperty.Register("DragContentWhenFullyVisible", typeof(bool),
            typeof(DirectManipulationWrapPanel), new FrameworkPropertyMetadata(false,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Changing it scrolls the selected item's row or column into view through
        /// OnSelectedIndexChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(DirectManipulationWrapPanel),
            new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(OnSelectedIndexChanged)));

        /// <summary>
        /// Output in 0..1 giving how far the content is scrolled past its start, measured in
        /// EdgeItemFadeNumber cells; set by CheckEdgeBoundaries.
        /// </summary>
        public static readonly DependencyProperty ShowingListBeginProperty =
            DependencyProperty.Register("ShowingListBegin", typeof(double), typeof(DirectManipulationWrapPanel),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Output in 0..1 giving how much content remains beyond the viewport's far end, measured
        /// in EdgeItemFadeNumber cells.
        /// </summary>
        public static readonly DependencyProperty ShowingListEndProperty =
            DependencyProperty.Register("ShowingListEnd", typeof(double), typeof(DirectManipulationWrapPanel),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Number of cells over which ShowingListBegin and ShowingListEnd ramp from 0 to 1.
        /// </summary>
        public static readonly DependencyProperty EdgeItemFadeNumberProperty =
            DependencyProperty.Register("EdgeItemFadeNumber", typeof(int), typeof(DirectManipulationWrapPanel),
            new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Cell width and height, taken as the largest DesiredSize seen in MeasureOverride. They
        /// only ever grow, so the cell stays as large as the largest child measured so far.
        /// </summary>
        private double _w = 0;
        private double _h = 0;
        /// <summary>
        /// Grid dimensions set in ArrangeOverride; the count along the scroll axis is the child
        /// count divided by the other dimension, rounded up.
        /// </summary>
        private int _numColumns;
        private int _numRows;

        /// <summary>
        /// Pointer position at the press, used only to test MovementThreshold.
        /// </summary>
        private Point _startPosition;
        /// <summary>
        /// Pointer position on the previous frame; its difference to the current position gives the
        /// per-frame movement and, at release, the fling speed.
        /// </summary>
        private Point _lastPosition;
        private double _speed;
        /// <summary>
        /// Becomes true once the threshold is crossed and stays true for the rest of the drag.
        /// Until then the offset does not change and the mouse is not captured, so a plain click
        /// still reaches the child.
        /// </summary>
        private bool _moved;
        private bool _isDragging;
        /// <summary>
        /// True while the Rendering handler is subscribed; it is checked before each += so the
        /// handler never runs twice per frame.
        /// </summary>
        private bool _handlerAssigned;
        /// <summary>
        /// Set by each measure so that the next arrange rebuilds every ChildLocation.
        /// </summary>
        private bool _childLocationInvalidated = false;

        /// <summary>
        /// One delegate instance, kept for both subscribing and unsubscribing.
        /// </summary>
        private EventHandler CompositionTarget_RenderingHandler;

        public DirectManipulationWrapPanel()
            : base()
        {
            // Preview events let the panel see presses before child elements handle them.
            this.PreviewMouseLeftButtonDown +=
                    new MouseButtonEventHandler(DirectManipulationWrapPanel_MouseLeftButtonDown);
            this.PreviewMouseLeftButtonUp +=
                new MouseButtonEventHandler(DirectManipulationWrapPanel_MouseLeftButtonUp);
            CompositionTarget_RenderingHandler =
                new EventHandler(CompositionTarget_Rendering);
            // Clipping hides rows scrolled outside the panel; the transparent brush makes empty
            // areas hit-testable, so a press there still starts a drag.
            this.ClipToBounds = true;
            this.Background = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// A drag starts only when content overflows along the scroll axis (e.g. 10 rows of 50 in a
        /// 300-high panel) or when DragContentWhenFullyVisible is set. The handler ignores sender
        /// and e, which lets DetachContent call it with null.
        /// </summary>
        private void DirectManipulationWrapPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DragContentWhenFullyVisible || (this.Orientation == Orientation.Horizontal &&
                _h * _numRows > this.ActualHeight) || this.Orientation == Orientation.Vertical &&
                _w * _numColumns > this.ActualWidth)
            {
                // A second press during a drag keeps the original start point.
                if (!_isDragging)
                {
                    _isDragging = true;
                    _startPosition = _lastPosition = Mouse.GetPosition(this);
                    _moved = false;
                    if (!_handlerAssigned)
                    {
                        _handlerAssigned = true;
                        CompositionTarget.Rendering += CompositionTarget_RenderingHandler;
                    }
                }
            }
        }

        /// <summary>
        /// On release the offset is projected ten frames ahead at the last frame's speed, snapped
        /// to a whole cell and clamped to the scroll range; the Rendering handler then eases toward
        /// that value.
        /// </summary>
        private void DirectManipulationWrapPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragging)
            {
                _isDragging = false;
                if (this.IsMouseCaptured)
                    Mouse.Capture(null);


                switch (this.Orientation)
                {
                    case Orientation.Horizontal:

                        // Example: _h 50, LocationOffset -120, pointer 8 px higher than on the
                        // last frame gives (-120 - 80) / 50 = -4, so TargetOffset is -200 before
                        // clamping between ActualHeight - _numRows * _h and 0.
                        if (_lastPosition.Y != Mouse.GetPosition(this).Y && _h > 0)
                        {
                            TargetOffset = _h * Math.Round((LocationOffset -
                                          ((_lastPosition.Y -
                                           Mouse.GetPosition(this).Y) * 10)) / _h);

                            if (TargetOffset > 0)
                                TargetOffset = 0;
                            else if (TargetOffset < this.ActualHeight - _numRows * _h)
                                TargetOffset = this.ActualHeight - _numRows * _h;

                        }
                        else
                            TargetOffset = LocationOffset;
                        break;

                    case Orientation.Vertical:

                        // If the pointer did not move on the last frame, or no cell has a size
                        // yet, no snap is chosen. The target stays at the current offset and only
                        // the bounce-back runs.
                        if (_lastPosition.X != Mouse.GetPosition(this).X && _w > 0)
                        {
                            TargetOffset = _w * Math.Round((LocationOffset -
                                          ((_lastPosition.X -
                                           Mouse.GetPosition(this).X) * 10)) / _w);

                            if (TargetOffset > 0)
                                TargetOffset = 0;
                            else if (TargetOffset < this.ActualWidth - _numColumns * _w)
                                TargetOffset = this.ActualWidth - _numColumns * _w;
                        }
                        else
                            TargetOffset = LocationOffset;
                        break;

                }
            }
        }

        /// <summary>
        /// Runs once per rendered frame while subscribed. While dragging it moves LocationOffset by
        /// the pointer's per-frame movement; otherwise it first eases toward TargetOffset and then
        /// pulls the offset back inside the content bounds.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (_isDragging)
            {
                double coordinate;

                // Once the threshold is crossed _moved is not tested again, so small later
                // movements still scroll.
                if (!_moved)
                {
                    Vector totalOffset = _startPosition - Mouse.GetPosition(this);
                    if (Math.Abs(totalOffset.X) > this.MovementThreshold ||
                        Math.Abs(totalOffset.Y) > this.MovementThreshold)
                        _moved = true;
                }

                switch (this.Orientation)
                {

                    case Orientation.Horizontal:
                        if (_moved)
                        {
                            // The row count is refreshed each frame from the current child count,
                            // keeping the lower scroll bound current.
                            _numRows = (int)Math.Ceiling((double)this.InternalChildren.Count / _numColumns);

                            coordinate = Mouse.GetPosition(this).Y;

                            // A positive speed means the pointer moved up, which lowers the offset
                            // and moves the content up.
                            _speed = _lastPosition.Y - coordinate;

                            // Movement that pushes further past either end is damped to 10%.
                            // Example: at offset 0, a pointer moving down 20 px gives _speed -20;
                            // 0 + 20 > 0, so the offset becomes 2, not 20.
                            if ((this.LocationOffset - _speed > 0 && _speed < 0) ||
                                (this.LocationOffset - _speed < this.ActualHeight - _numRows * _h &&
                                _speed > 0))
                                LocationOffset -= (_speed * 0.1);
                            else
                                LocationOffset -= _speed;

                            // Capture starts only after the threshold, so the drag keeps receiving
                            // input when the pointer leaves the panel.
                            if (!this.IsMouseCaptured)
                                Mouse.Capture(this);

                        }
                        break;

                    // Mirrors the horizontal case with X, widths and columns.
                    case Orientation.Vertical:
                        if (_moved)
                        {
                            _numColumns = (int)Math.Ceiling((double)this.InternalChildren.Count / _numRows);

                            coordinate = Mouse.GetPosition(this).X;

                            _speed = _lastPosition.X - coordinate;

                            if ((this.LocationOffset - _speed > 0 && _speed < 0) ||
                                (this.LocationOffset - _speed < this.ActualWidth - _numColumns * _w &&
                                _speed > 0))
                                LocationOffset -= (_speed * 0.1);
                            else
                                LocationOffset -= _speed;

                            if (!this.IsMouseCaptured)
                                Mouse.Capture(this);
                        }
                        break;

                }
                // Stored every frame, even before _moved is set, so the first scrolling step holds
                // only the last frame's movement and not the travel before the threshold.
                _lastPosition = Mouse.GetPosition(this);
            }
            else
            {
                // Easing removes Inertia * 0.5 of the gap each frame. Example: Inertia 0.3, offset
                // 0, target -200 gives -30, then -55.5, and so on, snapping to the target once
                // within 1 px.
                if (LocationOffset != TargetOffset)
                {
                    LocationOffset -= (LocationOffset - TargetOffset) *
                                     (Inertia * 0.5);
                    if (Math.Abs(LocationOffset - TargetOffset) < 1)
                        LocationOffset = TargetOffset;
                }
                else
                {
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            // Offsets past either end decay by Inertia per frame. The end is
                            // never above 0, so content that fits returns to the start. The 0.05
                            // tolerance lets the loop end, and once in bounds the handler
                            // unsubscribes.
                            if (LocationOffset > 0.05)
                                LocationOffset -= (LocationOffset) * Inertia;
                            else
                                if (LocationOffset < Math.Min(0, this.ActualHeight - _numRows * _h) - 0.05)
                                LocationOffset -= (LocationOffset -
                                    Math.Min(0, this.ActualHeight - _numRows * _h)) * Inertia;
                            else
                            {
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                            break;
                        case Orientation.Vertical:
                            // Same bounce-back as Horizontal, using width and columns.
                            if (LocationOffset > 0.05)
                                LocationOffset -= (LocationOffset) * Inertia;
                            else
                              if (LocationOffset < Math.Min(0, this.ActualWidth - _numColumns * _w) - 0.05)
                                LocationOffset -= (LocationOffset -
                                    Math.Min(0, this.ActualWidth - _numColumns * _w)) * Inertia;
                            else
                            {
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                            break;

                    }
                    // Keeping the target equal to the bounced offset makes the next frame take
                    // this branch again rather than easing back toward an older target.
                    TargetOffset = LocationOffset;
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Measures children and grows the cell size to the largest DesiredSize; marking locations
        /// invalid makes the following arrange recompute the grid.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            _childLocationInvalidated = true;

            foreach (FrameworkElement child in this.InternalChildren)
            {
                // Children already placed are measured only when their unscrolled cell starts
                // within the available extent along the scroll axis; children never placed are
                // always measured.
                if (child.ReadLocalValue(ChildLocationProperty) != DependencyProperty.UnsetValue)
                {
                    Point childLocation = (Point)child.ReadLocalValue(ChildLocationProperty);

                    switch (this.Orientation)
                    {
                        case Orientation.Horizontal:

                            if (childLocation.Y + _h > 0 && childLocation.Y < availableSize.Height)
                            {
                                child.Measure(availableSize);
                                if (child.DesiredSize.Width > _w) _w = child.DesiredSize.Width;
                                if (child.DesiredSize.Height > _h) _h = child.DesiredSize.Height;
                            }
                            break;


                        case Orientation.Vertical:

                            if (childLocation.X + _w > 0 && childLocation.X < availableSize.Width)
                            {
                                child.Measure(availableSize);
                                if (child.DesiredSize.Width > _w) _w = child.DesiredSize.Width;
                                if (child.DesiredSize.Height > _h) _h = child.DesiredSize.Height;
                            }
                            break;
                    }
                }
                else
                {
                    child.Measure(availableSize);
                    if (child.DesiredSize.Width > _w) _w = child.DesiredSize.Width;
                    if (child.DesiredSize.Height > _h) _h = child.DesiredSize.Height;
                }
            }

            // The panel claims all available space; an infinite dimension, as inside a scrolling
            // parent, is reported as one cell.
            if (Double.IsInfinity(availableSize.Width))
                availableSize.Width = _w;
            if (Double.IsInfinity(availableSize.Height))
                availableSize.Height = _h;

            return availableSize;
        }

        /// <summary>
        /// Rebuilds the grid after a measure, then places each child at its cell plus
        /// LocationOffset along the scroll axis, and refreshes the fade outputs.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_childLocationInvalidated)
            {
                switch (this.Orientation)
                {
                    case Orientation.Horizontal:
                        // Example: width 310 and _w 100 give 3 columns; 7 children then need
                        // ceil(7 / 3) = 3 rows.
                        _numColumns = (int)((finalSize.Width) / _w);
                        _numRows = (int)Math.Ceiling((double)InternalChildren.Count / _numColumns);
                        break;

                    case Orientation.Vertical:
                        _numRows = (int)((finalSize.Height) / _h);
                        _numColumns = (int)Math.Ceiling((double)InternalChildren.Count / _numRows);
                        break;
                }

                int counter = 0;
                switch (this.Orientation)
                {
                    // Rows are filled one by one, so child 4 in 3 columns sits at row 1, column 1,
                    // which is (100, 50) for 100 by 50 cells.
                    case Orientation.Horizontal:
                        for (int rows = 0; rows < _numRows; rows++)
                        {
                            for (int columns = 0; columns < _numColumns; columns++)
                            {
                                if (counter < this.InternalChildren.Count)
                                    if (this.InternalChildren[counter] != null)
                                        this.InternalChildren[counter].SetValue(ChildLocationProperty,
                                            new Point(columns * _w, rows * _h));
                                counter++;
                            }
                        }
                        break;

                    // Columns are filled one by one; counter still advances over unused cells past
                    // the last child.
                    case Orientation.Vertical:
                        for (int columns = 0; columns < _numColumns; columns++)
                        {
                            for (int rows = 0; rows < _numRows; rows++)
                            {
                                if (counter < this.InternalChildren.Count)
                                    if (this.InternalChildren[counter] != null)
                                        this.InternalChildren[counter].SetValue(ChildLocationProperty,
                                            new Point(columns * _w, rows * _h));
                                counter++;
                            }
                        }
                        break;
                }
                _childLocationInvalidated = false;
            }


            // Only children whose cell lies within the panel along the non-scrolling axis are
            // arranged, and each one arranged gets the full cell size.
            foreach (FrameworkElement child in InternalChildren)
            {
                Point childLocation = (Point)child.ReadLocalValue(ChildLocationProperty);
                switch (this.Orientation)
                {
                    case Orientation.Horizontal:
                        if (childLocation.X + _w > 0 && childLocation.X < finalSize.Width)
                            child.Arrange(new Rect(childLocation.X, this.LocationOffset + childLocation.Y, _w, _h));
                        break;

                    case Orientation.Vertical:
                        if (childLocation.Y + _h > 0 && childLocation.Y < finalSize.Height)
                            child.Arrange(new Rect(this.LocationOffset + childLocation.X, childLocation.Y, _w, _h));
                        break;
                }
            }
            // Runs after every arrange, so the fade outputs follow each LocationOffset change.
            CheckEdgeBoundaries();
            return finalSize;
        }

        #endregion

        #region Attached Properties

        public static void SetChildLocation(UIElement element, Point point)
        {
            element.SetValue(DirectManipulationWrapPanel.ChildLocationProperty, point);
        }
        public static Point GetChildLocation(UIElement element)
        {
            return (Point)element.GetValue(DirectManipulationWrapPanel.ChildLocationProperty);
        }

        #endregion

        #region Properties

        public double LocationOffset
        {
            get { return (double)GetValue(LocationOffsetProperty); }
            set { SetValue(LocationOffsetProperty, value); }
        }
        public double TargetOffset
        {
            get { return (double)GetValue(TargetOffsetProperty); }
            set { SetValue(TargetOffsetProperty, value); }
        }
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        public double Inertia
        {
            get { return (double)GetValue(InertiaProperty); }
            set { SetValue(InertiaProperty, value); }
        }
        public double MovementThreshold
        {
            get { return (double)GetValue(MovementThresholdProperty); }
            set { SetValue(MovementThresholdProperty, value); }
        }
        public Boolean DragContentWhenFullyVisible
        {
            get { return (Boolean)GetValue(DragContentWhenFullyVisibleProperty); }
            set { SetValue(DragContentWhenFullyVisibleProperty, value); }
        }
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Scrolls the selected item into view by setting TargetOffset and subscribing the
        /// Rendering handler to ease there. The item's row (or column) is SelectedIndex divided by
        /// the other grid dimension, and its extent is the child's actual size.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DirectManipulationWrapPanel panel = d as DirectManipulationWrapPanel;

            if (panel.InternalChildren.Count > 0 && panel.SelectedIndex > -1 && panel._numColumns > 0)
            {
                FrameworkElement child = panel.InternalChildren[panel.SelectedIndex] as FrameworkElement;
                switch (panel.Orientation)
                {
                    case Orientation.Horizontal:
                        // For a row above the viewport the expression reduces to TargetOffset +
                        // (|TargetOffset| - rowTop), which aligns the row's top with the top edge.
                        // Example: 3 columns, index 4, height 50, TargetOffset -120 gives row top
                        // 50 and a new target of -50.
                        if ((panel.SelectedIndex / panel._numColumns) * child.ActualHeight <
                            Math.Abs(panel.TargetOffset))
                        {
                            panel.TargetOffset += child.ActualHeight - (child.ActualHeight -
                                (Math.Abs(panel.TargetOffset) - (panel.SelectedIndex / panel._numColumns) *
                                child.ActualHeight));
                            if (!panel._handlerAssigned)
                            {
                                panel._handlerAssigned = true;
                                CompositionTarget.Rendering += panel.CompositionTarget_RenderingHandler;
                            }
                        }
                        else if ((panel.SelectedIndex / panel._numColumns) * child.ActualHeight +
                                child.ActualHeight - Math.Abs(panel.TargetOffset) > panel.ActualHeight)
                        {
                            // For a row below the viewport the target aligns the row's bottom with
                            // the panel's bottom; e.g. with TargetOffset 0, a row bottom of 400 in
                            // a 300-high panel gives -100.
                            panel.TargetOffset = panel.ActualHeight - ((panel.SelectedIndex / panel._numColumns) *
                                child.ActualHeight + child.ActualHeight);
                            if (!panel._handlerAssigned)
                            {
                                panel._handlerAssigned = true;
                                CompositionTarget.Rendering += panel.CompositionTarget_RenderingHandler;
                            }
                        }
                        break;

                    case Orientation.Vertical:
                        // Same logic using columns, widths and _numRows.
                        if ((panel.SelectedIndex / panel._numRows) * child.ActualWidth <
                            Math.Abs(panel.TargetOffset))
                        {
                            panel.TargetOffset += child.ActualWidth - (child.ActualWidth -
                                (Math.Abs(panel.TargetOffset) - (panel.SelectedIndex / panel._numRows) *
                                child.ActualWidth));
                            if (!panel._handlerAssigned)
                            {
                                panel._handlerAssigned = true;
                                CompositionTarget.Rendering += panel.CompositionTarget_RenderingHandler;
                            }
                        }
                        else if ((panel.SelectedIndex / panel._numRows) * child.ActualWidth +
                                child.ActualWidth - Math.Abs(panel.TargetOffset) > panel.ActualWidth)
                        {
                            panel.TargetOffset = panel.ActualWidth - ((panel.SelectedIndex / panel._numRows) *
                                child.ActualWidth + child.ActualWidth);
                            if (!panel._handlerAssigned)
                            {
                                panel._handlerAssigned = true;
                                CompositionTarget.Rendering += panel.CompositionTarget_RenderingHandler;
                            }
                        }
                        break;
                }
            }
        }

        public double ShowingListBegin
        {
            get { return (double)GetValue(ShowingListBeginProperty); }
            set { SetValue(ShowingListBeginProperty, value); }
        }
        public double ShowingListEnd
        {
            get { return (double)GetValue(ShowingListEndProperty); }
            set { SetValue(ShowingListEndProperty, value); }
        }
        public int EdgeItemFadeNumber
        {
            get { return (int)GetValue(EdgeItemFadeNumberProperty); }
            set { SetValue(EdgeItemFadeNumberProperty, value); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets ShowingListBegin and ShowingListEnd from how far the offset lies from each end, in
        /// units of EdgeItemFadeNumber cells and capped at 1; both are 0 when all content fits.
        /// </summary>
        private void CheckEdgeBoundaries()
        {
            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    if (_numRows * _h <= this.ActualHeight)
                    {
                        ShowingListBegin = ShowingListEnd = 0;
                        return;
                    }
                    // Example: _h 50, EdgeItemFadeNumber 2, offset -40 gives begin = 40 / 100 =
                    // 0.4. With 10 rows in a 300-high panel the end limit is -200, so end = min(1,
                    // 160 / 100) = 1.
                    if (LocationOffset >= 0)
                        ShowingListBegin = 0;
                    else
                        ShowingListBegin = Math.Min(1,
                            Math.Abs(LocationOffset) / (EdgeItemFadeNumber * _h));

                    if (LocationOffset <= this.ActualHeight - _numRows * _h)
                        ShowingListEnd = 0;
                    else
                        ShowingListEnd = Math.Min(1,
                            ((LocationOffset - (this.ActualHeight - _numRows * _h)) /
                            (EdgeItemFadeNumber * _h)));
                    break;

                case Orientation.Vertical:
                    if (_numColumns * _w <= this.ActualWidth)
                    {
                        ShowingListBegin = ShowingListEnd = 0;
                        return;
                    }
                    if (LocationOffset >= 0)
                        ShowingListBegin = 0;
                    else
                        ShowingListBegin = Math.Min(1,
                            Math.Abs(LocationOffset) / (EdgeItemFadeNumber * _w));

                    if (LocationOffset <= this.ActualWidth - _numColumns * _w)
                        ShowingListEnd = 0;
                    else
                        ShowingListEnd = Math.Min(1,
                            ((LocationOffset - (this.ActualWidth - _numColumns * _w)) /
                            (EdgeItemFadeNumber * _w)));
                    break;

                default: break;
            }
        }

        /// <summary>
        /// TargetOffset moves too, so a subscribed Rendering handler does not ease the content
        /// back.
        /// </summary>
        public void ScrollToTop()
        {
            TargetOffset = LocationOffset = 0;
        }

        /// <summary>
        /// Jumps without easing by setting both offsets at once, from the first child's size, the
        /// SelectedIndex row or column, the current TargetOffset and the parent's extent. It does
        /// nothing when there are no children or the first child is not a FrameworkElement.
        /// </summary>
        public void ScrollToBottom()
        {
            if (this.InternalChildren.Count < 1)
                return;
            FrameworkElement child = this.InternalChildren[0] as FrameworkElement;
            if (child == null)
                return;

            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    TargetOffset = LocationOffset = (SelectedIndex / _numColumns) * child.ActualHeight +
                        child.ActualHeight - Math.Abs(TargetOffset) -
                        (this.Parent as FrameworkElement).ActualHeight;
                    break;
                case Orientation.Vertical:
                    TargetOffset = LocationOffset = (SelectedIndex / _numRows) * child.ActualWidth +
                        child.ActualWidth - Math.Abs(TargetOffset) -
                        (this.Parent as FrameworkElement).ActualWidth;

                    break;
            }
        }

        /// <summary>
        /// Unsubscribes the Rendering handler and clears the flag, so the next press or selection
        /// change can subscribe again.
        /// </summary>
        public void ReleaseTargetRendering()
        {
            CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
            _handlerAssigned = false;
        }

        /// <summary>
        /// Resets the scroll, then runs a press and a release. The release sees no pointer movement
        /// since the press, so TargetOffset stays 0; if the press subscribed the handler, the
        /// handler settles and unsubscribes on the following frames.
        /// </summary>
        public void DetachContent()
        {
            TargetOffset = LocationOffset = 0;
            DirectManipulationWrapPanel_MouseLeftButtonDown(null, null);
            DirectManipulationWrapPanel_MouseLeftButtonUp(null, null);
        }
        #endregion
    }
}
