/*
 * Stacks its children in one row or column and lets the user drag the whole strip, shifting every
 * child by LocationOffset. A left press over content larger than the panel starts a drag and
 * subscribes a per-frame rendering handler, which moves the offset with the pointer and damps
 * movement past either end. Release sets TargetOffset to a snapped, clamped throw position; later
 * frames ease the offset toward it, pull back overshoot and unsubscribe. Measure totals child
 * extents, arrange stores stacked locations and places children shifted by the offset, and the
 * edge fade values follow every arrange.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace hp.BRANEREX.UI.Controls
{
    public class DirectManipulationStackPanel : Panel, IDirectManipulationPanel
    {
      
        /// <summary>
        /// Per-child position along the stack, stored by arrange as a local value and measured from
        /// the start of the strip without LocationOffset. Measure and arrange read the local value
        /// to tell already placed children from new ones.
        /// </summary>
        private static readonly DependencyProperty ChildLocationProperty =
            DependencyProperty.RegisterAttached("ChildLocation", typeof(Point), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata(default(Point)));
        
        // Using a DependencyProperty as the backing store for LocationOffset.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LocationOffsetProperty =
            DependencyProperty.Register("LocationOffset", typeof(double), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata((double)(0), FrameworkPropertyMetadataOptions.AffectsArrange));

        // Using a DependencyProperty as the backing store for TargetOffset.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TargetOffsetProperty =
            DependencyProperty.Register("TargetOffset", typeof(double), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata((double)(0)));

        // Using a DependencyProperty as the backing store for Orientation.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsArrange));

        // Using a DependencyProperty as the backing store for Inertia.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InertiaProperty =
            DependencyProperty.Register("Inertia", typeof(double), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata(.2, FrameworkPropertyMetadataOptions.AffectsArrange));

        // Using a DependencyProperty as the backing store for StretchContent.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StretchContentProperty =
            DependencyProperty.Register("StretchContent", typeof(bool), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));

        // Using a DependencyProperty as the backing store for MovementThreshold.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MovementThresholdProperty =
            DependencyProperty.Register("MovementThreshold", typeof(double), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata((double)2));
        
        // Using a DependencyProperty as the backing store for DragContentWhenFullyVisible.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DragContentWhenFullyVisibleProperty =
            DependencyProperty.Register("DragContentWhenFullyVisible", typeof(bool), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));

        // Using a DependencyProperty as the backing store for SelectedIndex.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(OnSelectedIndexChanged)));
        
        // Using a DependencyProperty as the backing store for ShowingListBegin.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ShowingListBeginProperty =
            DependencyProperty.Register("ShowingListBegin", typeof(double), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata((double)(0), FrameworkPropertyMetadataOptions.AffectsArrange));

        // Using a DependencyProperty as the backing store for ShowingListEnd.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ShowingListEndProperty =
            DependencyProperty.Register("ShowingListEnd", typeof(double), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsArrange));
        
        // Using a DependencyProperty as the backing store for EdgeItemFadeNumber.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EdgeItemFadeNumberProperty =
            DependencyProperty.Register("EdgeItemFadeNumber", typeof(double), typeof(DirectManipulationStackPanel), new FrameworkPropertyMetadata(.1, FrameworkPropertyMetadataOptions.AffectsArrange));

        // Using a DependencyProperty as the backing store for DebugInfo.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DebugInfoProperty =
            DependencyProperty.Register("DebugInfo", typeof(string), typeof(DirectManipulationStackPanel));

        /// <summary>
        /// Largest child size across the stack axis, or the available cross size when
        /// StretchContent applies; every child is arranged with this cross size.
        /// </summary>
        double _dimensionExtent;
        /// <summary>
        /// Sum of child desired sizes along the stack axis; the end bound for the offset is the
        /// panel's desired extent minus this value, which is negative when content overflows.
        /// </summary>
        double _totalItemExtent;
        /// <summary>
        /// Pointer position at the press, used only for the movement threshold test.
        /// </summary>
        Point _startPosition;
        /// <summary>
        /// Pointer position at the previous rendering frame; the drag step and the release throw
        /// both use the difference from it.
        /// </summary>
        Point _lastPosition;
        /// <summary>
        /// Pointer change in the last frame, positive when the pointer moves toward the start (left
        /// or up).
        /// </summary>
        double _speed;
        /// <summary>
        /// Becomes true once the pointer passes MovementThreshold; before that a press does not
        /// move content.
        /// </summary>
        bool _moved;
        bool _isDragging;
        /// <summary>
        /// Whether CompositionTarget_RenderingHandler is subscribed, so it is added at most once
        /// and can be re-added after removal.
        /// </summary>
        bool _handlerAssigned;
        /// <summary>
        /// Set by every measure and by a size change, cleared by arrange after it recomputes child
        /// locations.
        /// </summary>
        bool _childLocationInvalidated;
        int _numKids;
        /// <summary>
        /// Size returned by the last measure, compared to detect a change in content size.
        /// </summary>
        Size _oldSize;
        /// <summary>
        /// Held in a field so the same delegate instance can be removed from the static
        /// CompositionTarget.Rendering event.
        /// </summary>
        EventHandler CompositionTarget_RenderingHandler;

        public DirectManipulationStackPanel()
        {
            // Preview (tunnelling) events let the panel see presses and releases before its
            // children handle them.
            PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DirectManipulationStackPanel_MouseLeftButtonDown);
            PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DirectManipulationStackPanel_MouseLeftButtonUp);
            CompositionTarget_RenderingHandler = new EventHandler(CompositionTarget_Rendering);
            ClipToBounds = false;
            // A transparent brush, unlike no background, makes the empty parts of the panel
            // hit-testable so a press there can start a drag.
            Background = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Ends any drag through the release logic, which computes a TargetOffset for the handler
        /// to ease toward; unless detachOnly is true, both offsets then return to the start.
        /// </summary>
        public void DetachContent(bool detachOnly)
        {
            // The release handler does not read its arguments, so nulls are accepted here; it does
            // nothing if no drag is in progress.
            DirectManipulationStackPanel_MouseLeftButtonUp(null, null);
            
            if(!detachOnly)
            {
                LocationOffset = TargetOffset = 0;
            }
        }

        /// <summary>
        /// Starts a drag only when the content extent exceeds the panel's desired size along the
        /// stack axis, or when DragContentWhenFullyVisible forces it. A press during a drag is
        /// ignored.
        /// </summary>
        void DirectManipulationStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        { 
            if (DragContentWhenFullyVisible || (Orientation == Orientation.Horizontal && _totalItemExtent > DesiredSize.Width)
                    ||(Orientation == Orientation.Vertical && _totalItemExtent > DesiredSize.Height))                     
            {
                if (!_isDragging)
                {
                    _isDragging = true;
                    // Both positions start at the press point so the first frame measures movement
                    // from there.
                    _startPosition = _lastPosition = Mouse.GetPosition(this);
                    _moved = false;

                    // The handler may still be attached from an earlier drag's easing; the flag
                    // prevents a second subscription.
                    if (!_handlerAssigned)
                    {
                        _handlerAssigned = true;
                        CompositionTarget.Rendering += CompositionTarget_RenderingHandler;
                    }
                }   
            }
        }

        /// <summary>
        /// Ends the drag and chooses where the content settles. The pointer's change since the last
        /// frame is multiplied by 10 to project a throw, the result is rounded to a whole number of
        /// average item sizes and clamped between 0 and the end bound. Example: 5 items totalling
        /// 500 give 100 per item; offset -130 and a last-frame move of 10 toward the start give 100
        /// × round(-230 / 100) = -200, which stays if the panel's desired width is 300 (end bound
        /// -200).
        /// </summary>
        void DirectManipulationStackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragging)
            {
                _isDragging = false;

                // Capture is taken once the drag moves; releasing it returns mouse input to normal
                // hit testing.
                if (IsMouseCaptured)
                {
                    Mouse.Capture(null);
                }

                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        // No pointer movement in the last frame means no throw: the content stays
                        // where the finger left it. Nor is there one without item extent to snap to.
                        if(_lastPosition.X != Mouse.GetPosition(this).X && _totalItemExtent > 0)
                        {
                            // Average item size, so snapping treats items as equal;
                            // _totalItemExtent > 0 above also means the child count is not zero
                            // here.
                            double itemWidth = _totalItemExtent / (InternalChildren.Count);
                            double checkX = itemWidth * Math.Round((LocationOffset - (_lastPosition.X - Mouse.GetPosition(this).X) * 10) / itemWidth);
                            if (checkX > 0)
                            {
                                TargetOffset = 0;
                            }
                            else if (checkX < DesiredSize.Width - _totalItemExtent)
                            {
                                 TargetOffset = DesiredSize.Width - _totalItemExtent;
                            }
                            else
                            {
                                TargetOffset = checkX;
                            }
                        }
                        else
                        {                            
                            TargetOffset = LocationOffset;
                        }
                        break;
                    case Orientation.Vertical:
                         // Same throw, snap and clamp as the horizontal case, using Y and heights.
                         if(_lastPosition.Y != Mouse.GetPosition(this).Y && _totalItemExtent > 0)
                         {
                            double itemHeight = _totalItemExtent / (InternalChildren.Count);
                            double checkY = itemHeight * Math.Round((LocationOffset - (_lastPosition.Y - Mouse.GetPosition(this).Y) * 10) / itemHeight);
                            if (checkY  > 0)
                            {
                                TargetOffset = 0;
                            }
                            else if (checkY < DesiredSize.Height - _totalItemExtent)
                            {
                                TargetOffset = DesiredSize.Height - _totalItemExtent;
                            }
                            else
                            {
                                TargetOffset = checkY;
                            }
                        }
                        else
                        {                     
                            TargetOffset = LocationOffset;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs once per rendered frame while subscribed. During a drag it moves LocationOffset
        /// with the pointer; otherwise it eases toward TargetOffset and, once there, pulls back
        /// overshoot before unsubscribing itself.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (_isDragging)
            {
                double position;

                if (!_moved)
                {
                    Vector v = _startPosition - Mouse.GetPosition(this);

                    // Movement beyond MovementThreshold on either axis from the press point,
                    // default 2, starts moving content; smaller jitter moves nothing.
                    if (Math.Abs(v.X) > MovementThreshold || Math.Abs(v.Y) > MovementThreshold)
                    {
                        _moved = true;
                    }
                }

                if (_moved)
                {
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            position = Mouse.GetPosition(this).X;
                            _speed = _lastPosition.X - position;
                            // Rubber band: when a step would carry the offset above 0 while moving
                            // toward the end, or below the end bound while moving back, only a
                            // tenth of it applies. Example: offset 0 and a pointer move of 20
                            // toward the end (speed -20) raise the offset to 2, not 20.
                            if ((LocationOffset - _speed > 0 && _speed < 0)
                                || (LocationOffset - _speed < DesiredSize.Width - _totalItemExtent && _speed > 0))
                                LocationOffset -= _speed * .1;
                            else
                                LocationOffset -= _speed;
                            break;
                        case Orientation.Vertical:
                            position = Mouse.GetPosition(this).Y;
                            _speed = _lastPosition.Y - position;
                            // Same damping as the horizontal case, using Y and the panel's desired
                            // height.
                            if ((LocationOffset - _speed > 0 && _speed < 0) 
                                || (LocationOffset - _speed < DesiredSize.Height - _totalItemExtent && _speed > 0))
                                LocationOffset -= _speed * .1;                           
                             else
                                LocationOffset -= _speed;
                            break;
                    }

                    // Capturing while moving keeps pointer positions and the release coming to
                    // this panel when the pointer leaves it.
                    if (!IsMouseCaptured)
                    {
                        Mouse.Capture(this);
                    }
                }

                // Recorded every dragging frame, including before the threshold, so each step and
                // the release throw use a single frame's change.
                _lastPosition = Mouse.GetPosition(this);
            }
            else
            {
                if (LocationOffset != TargetOffset)
                {
                    // Closes a fraction Inertia × 0.5 of the gap each frame; with the default 0.2
                    // that is 10%, so offset -150 heading for -200 becomes -155.
                    LocationOffset -= (LocationOffset - TargetOffset) * (Inertia * .5);
                    // Without this snap the geometric approach would never make the offset exactly
                    // equal to the target.
                    if (Math.Abs(LocationOffset - TargetOffset) < 1)
                    {
                        LocationOffset = TargetOffset;
                    }
                }
                else
                {
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            // At the target, any overshoot past an edge (left by the rubber band)
                            // shrinks by the fraction Inertia each frame. The end edge is never
                            // above 0, so content shorter than the panel returns to the start. The
                            // 0.05 tolerance ends this, and only then is the per-frame handler
                            // removed.
                            if (LocationOffset > .05)
                            {
                                LocationOffset -= LocationOffset * Inertia;
                            }
                            else if (LocationOffset < Math.Min(0, DesiredSize.Width - _totalItemExtent) - .05)
                            {
                                // Example for the end side: with Inertia 0.2, bound -200 and
                                // offset -250, the offset becomes -250 - (-50 × 0.2) = -240.
                                LocationOffset = LocationOffset - (LocationOffset - Math.Min(0, DesiredSize.Width - _totalItemExtent)) * Inertia;
                            }
                            else
                            {
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler; 
                            }
                            break;
                        case Orientation.Vertical:
                            if (LocationOffset > .05)
                            {
                                LocationOffset -= LocationOffset * Inertia;
                            }
                            else if (LocationOffset < Math.Min(0, DesiredSize.Height - _totalItemExtent) - .05)
                            {
                                LocationOffset = LocationOffset - (LocationOffset - Math.Min(0, DesiredSize.Height - _totalItemExtent)) * Inertia;
                            }
                            else
                            {
                                _handlerAssigned = false;
                                CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
                            }
                            break;
                    }
                    // Keeping the target equal to the moved offset sends the next frame back to
                    // this branch rather than the easing one.
                    TargetOffset = LocationOffset;
                }
            }
        }

        public void ScrollToTop()
        {
            // TargetOffset moves too, so an attached rendering handler does not ease the content
            // back.
            LocationOffset = TargetOffset = 0;
        }

        /// <summary>
        /// Places the end of the content at the far edge of the parent, using the parent's actual
        /// size rather than the panel's; the parent must be a FrameworkElement. Example: parent
        /// height 400 and extent 1000 give both offsets -600.
        /// </summary>
        public void ScrollToBottom()
        {
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    LocationOffset = TargetOffset = ((FrameworkElement)Parent).ActualWidth - _totalItemExtent;
                    break;
                case Orientation.Vertical:
                    LocationOffset = TargetOffset = ((FrameworkElement)Parent).ActualHeight - _totalItemExtent;
                    break;
            }
        }

        //call this when you search results get hidden, so the panel stops making child.Arrange()-s
        public void ReleaseTargetRendering()
        {
            // Clearing the flag after removal lets a later press or selection change subscribe the
            // handler again; any easing in progress stops where it is.
            CompositionTarget.Rendering -= CompositionTarget_RenderingHandler;
            _handlerAssigned = false;
        }
       
        /// <summary>
        /// Totals the children's sizes along the stack axis and takes the largest cross size among
        /// children counted as visible. It flags child locations for recomputation and returns the
        /// content's full extent along the axis, not a size limited to the available space.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            _numKids = InternalChildren.Count;
            _childLocationInvalidated = true;
            _totalItemExtent = _dimensionExtent = 0;

            // With no children, both offsets reset so content added later starts at the beginning.
            if (InternalChildren.Count == 0)
            {
                LocationOffset = TargetOffset = 0;
            }

            foreach (FrameworkElement child in InternalChildren)
            {
                // Each child is offered the whole available size, so one child may ask for the
                // full panel in both directions.
                child.Measure(availableSize);

                // A child already placed by arrange counts toward the cross size only if its
                // stored location starts before the available extent; every child still adds to
                // the total extent. New children with no stored location always count.
                if (child.ReadLocalValue(ChildLocationProperty) != DependencyProperty.UnsetValue)
                {
                    Point childLocation = (Point)child.ReadLocalValue(ChildLocationProperty);
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            _totalItemExtent += child.DesiredSize.Width;
                            if ((childLocation.X + child.DesiredSize.Width) > 0 && childLocation.X < availableSize.Width)
                            {
                                if (child.DesiredSize.Height > _dimensionExtent)
                                {
                                    _dimensionExtent = child.DesiredSize.Height;
                                }
                            }
                            break;
                        case Orientation.Vertical:
                            _totalItemExtent += child.DesiredSize.Height;                          
                            if ((childLocation.Y + child.DesiredSize.Height) > 0 && childLocation.Y < availableSize.Height)
                            {
                                if (child.DesiredSize.Width > _dimensionExtent)
                                {
                                    _dimensionExtent = child.DesiredSize.Width;
                                }
                            }
                            break;
                    }                    
                }
                else
                {
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            _totalItemExtent += child.DesiredSize.Width;
                            if (child.DesiredSize.Height > _dimensionExtent)
                            {
                                _dimensionExtent = child.DesiredSize.Height;
                            }
                            break;
                        case Orientation.Vertical:
                            _totalItemExtent += child.DesiredSize.Height;
                            if (child.DesiredSize.Width > _dimensionExtent)
                            {
                                _dimensionExtent = child.DesiredSize.Width;
                            }
                            break;
                    }
                }           
            }

            switch (Orientation)
            {
                case Orientation.Horizontal:
                    // StretchContent fills finite cross space; an infinite size cannot be returned
                    // from measure, so the content's cross size is kept then.
                    if(StretchContent && !Double.IsInfinity(availableSize.Height))
                    {
                        _dimensionExtent = availableSize.Height;
                    }
                    Size horizontalSize = new Size(_totalItemExtent, _dimensionExtent);
                    if (_oldSize != horizontalSize)
                    {
                        _oldSize = horizontalSize;
                        _childLocationInvalidated = true;
                    }
                    return horizontalSize;

                case Orientation.Vertical:
                     if(StretchContent && !Double.IsInfinity(availableSize.Width))
                     {
                        _dimensionExtent = availableSize.Width;
                     }
                    Size verticalSize = new Size(_dimensionExtent, _totalItemExtent);
                    if (_oldSize != verticalSize)
                    {
                        _oldSize = verticalSize;
                        _childLocationInvalidated = true;
                    }
                    return verticalSize;
            }
            // Reached only for an Orientation value outside the two handled ones.
            return default(Size);
        }

        /// <summary>
        /// When flagged, places children end to end by their desired sizes and stores each start as
        /// ChildLocation; then arranges each child at its stored location plus LocationOffset.
        /// Because LocationOffset affects arrange, every frame that changes the offset runs this
        /// pass again.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double start = 0;
            Point location = new Point(0, 0);
    
            if (_childLocationInvalidated)
            {
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        // Example: widths 100, 150 and 80 give stored X locations 0, 100 and 250.
                        for (int i = 0; i < (InternalChildren.Count); i++)
                        {
                            UIElement child = InternalChildren[i];
                            if (child != null)
                            {
                                child.SetValue(ChildLocationProperty, new Point(start, 0));
                                start += child.DesiredSize.Width;
                            }
                        }
                        break;
                    case Orientation.Vertical:
                        for (int i = 0; i < InternalChildren.Count; i++)
                        {
                            UIElement child = InternalChildren[i];
                            if (child != null)
                            {
                                child.SetValue(ChildLocationProperty, new Point(0, start));
                                start += child.DesiredSize.Height;
                            }
                        }
                        break;
                }
        
                start = 0;
                _childLocationInvalidated = false;
            }           
            
            foreach (FrameworkElement child in InternalChildren)
            {
                if (child.ReadLocalValue(ChildLocationProperty) != DependencyProperty.UnsetValue)
                {
                    location = (Point)child.ReadLocalValue(ChildLocationProperty);

                    switch (Orientation)
                    {
                        case Orientation.Horizontal:                          
                            // The test uses the stored, unshifted location, so a child whose start
                            // lies at or past the final width is not arranged in this pass. The
                            // arranged width adds the child's margins to its desired width, and
                            // the height is the shared cross extent.
                            if (location.X + child.DesiredSize.Width > 0 && location.X < finalSize.Width)
                            {
                                child.Arrange(new Rect(LocationOffset + location.X, location.Y, child.DesiredSize.Width + child.Margin.Left + child.Margin.Right, _dimensionExtent));
                            }
                            break;
                        case Orientation.Vertical:
                            // Vertical counterpart, testing the stored Y against the final height.
                            if (location.Y + child.DesiredSize.Height > 0 && location.Y < finalSize.Height)
                            {
                                child.Arrange(new Rect(location.X, LocationOffset + location.Y, _dimensionExtent, child.DesiredSize.Height + child.Margin.Top + child.Margin.Bottom));
                            }
                            break;
                    }
                }
                else
                {
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:                          
                            child.Arrange(new Rect(LocationOffset + location.X, location.Y, child.DesiredSize.Width + child.Margin.Left + child.Margin.Right, _dimensionExtent));
                            break;
                        case Orientation.Vertical:
                            child.Arrange(new Rect(location.X, LocationOffset + location.Y, _dimensionExtent, child.DesiredSize.Height + child.Margin.Top + child.Margin.Bottom));
                            break;
                    }
                }
            }

            // Fade values are refreshed after each arrange, so they follow the offset during drags
            // and easing.
            CheckEdgeBoundaries();

            // Reports the size it was given; overflowing content is shifted by the offset rather
            // than resizing the panel.
            return finalSize;
        }

        /// <summary>
        /// Sets ShowingListBegin and ShowingListEnd between 0 and 1: begin grows as the offset goes
        /// below 0, end grows with the distance of the offset above the end bound, and both are 0
        /// when content fits. The horizontal case scales by EdgeItemFadeNumber × the average item
        /// size; the vertical case scales by EdgeItemFadeNumber × the whole extent.
        /// </summary>
        void CheckEdgeBoundaries()
        {
            double itemDimension;
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    if (_totalItemExtent <= DesiredSize.Width)
                    {
                        ShowingListBegin = ShowingListEnd = 0;
                        break;
                    }
                    itemDimension = _totalItemExtent / (InternalChildren.Count);                   
                    if (LocationOffset >= 0)
                    {
                        ShowingListBegin = 0;
                    }
                    else
                    {
                        // Example: 5 items totalling 500 and EdgeItemFadeNumber 0.1 give a scale
                        // of 10, so offset -5 gives 0.5 and offset -30 is capped at 1.
                        ShowingListBegin = Math.Min(1, (Math.Abs(LocationOffset) / (EdgeItemFadeNumber * itemDimension)));
                    }
                    if (LocationOffset <= DesiredSize.Width - _totalItemExtent)
                    {
                        ShowingListEnd = 0;
                    }
                    else
                    {
                        ShowingListEnd = Math.Min(1, (LocationOffset - (DesiredSize.Width - _totalItemExtent)) / (EdgeItemFadeNumber * itemDimension));
                    }
                    break;
                case Orientation.Vertical:
                    if (_totalItemExtent <= DesiredSize.Height)
                    {
                        ShowingListBegin = ShowingListEnd = 0;
                        break;
                    }
                    if (LocationOffset >= 0)
                    {
                        ShowingListBegin = 0;
                    }
                    else
                    {
                        // Example: extent 500 and EdgeItemFadeNumber 0.1 give a scale of 50, so
                        // offset -25 gives 0.5.
                        ShowingListBegin = Math.Min(1, (Math.Abs(LocationOffset) / (EdgeItemFadeNumber * _totalItemExtent)));
                    }
                    if (LocationOffset <= DesiredSize.Height - _totalItemExtent)
                    {
                        ShowingListEnd = 0;
                    }
                    else
                    {
                        ShowingListEnd = Math.Min(1, ((LocationOffset - (DesiredSize.Height - _totalItemExtent)) / (EdgeItemFadeNumber * _totalItemExtent)));
                    }

                    break;
            }
        }

        /// <summary>
        /// Sums desired size plus both margins along the stack axis for children 0 through the
        /// given index inclusive; an index of -1 gives 0, and the index must be below the child
        /// count.
        /// </summary>
        double SumDimension(int ItemIndexToSumThrough)
        {
            double sum = 0;
            for (int i = 0; i <= ItemIndexToSumThrough; i++)
            {
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        sum += ((FrameworkElement)InternalChildren[i]).DesiredSize.Width 
                            + ((FrameworkElement)InternalChildren[i]).Margin.Left
                            + ((FrameworkElement)InternalChildren[i]).Margin.Right;
                        break;
                    case Orientation.Vertical:
                        sum += ((FrameworkElement)InternalChildren[i]).DesiredSize.Height
                            + ((FrameworkElement)InternalChildren[i]).Margin.Top
                            + ((FrameworkElement)InternalChildren[i]).Margin.Bottom;
                        break;
                }
            }
            return sum;
        }

        /// <summary>
        /// Sets a child's stored location; arrange overwrites it whenever locations are recomputed.
        /// </summary>
        public static void SetChildLocation(UIElement element, Point point)
        {
            element.SetValue(ChildLocationProperty, point);
        }

        public static Point GetChildLocation(UIElement element)
        {
            return (Point)element.GetValue(ChildLocationProperty);
        }

        /// <summary>
        /// Shift applied to all children along the stack axis; 0 shows the start and negative
        /// values bring later content into view. Each change triggers arrange.
        /// </summary>
        public double LocationOffset
        {
            get { return (double)GetValue(LocationOffsetProperty); }
            set { SetValue(LocationOffsetProperty, value); }
        }

        /// <summary>
        /// Offset that the rendering handler eases LocationOffset toward when no drag is active;
        /// setting it alone moves nothing until the handler runs.
        /// </summary>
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

        /// <summary>
        /// Fraction used both for easing (half of it per frame) and for pulling back overshoot (all
        /// of it per frame); default 0.2.
        /// </summary>
        public double Inertia
        {
            get { return (double)GetValue(InertiaProperty); }
            set { SetValue(InertiaProperty, value); }
        }

        public bool StretchContent
        {
            get { return (bool)GetValue(StretchContentProperty); }
            set { SetValue(StretchContentProperty, value); }
        }

        public double MovementThreshold
        {
            get { return (double)GetValue(MovementThresholdProperty); }
            set { SetValue(MovementThresholdProperty, value); }
        }

        /// <summary>
        /// When true, a press starts a drag even if all content fits.
        /// </summary>
        public bool DragContentWhenFullyVisible
        {
            get { return (bool)GetValue(DragContentWhenFullyVisibleProperty); }
            set { SetValue(DragContentWhenFullyVisibleProperty, value); }
        }

        /// <summary>
        /// Index of the item to bring into view; -1, the default, means none.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Adjusts TargetOffset so the selected item lies inside the parent's extent: if its start
        /// is before the visible start, the target rises to put that start at 0; otherwise, if its
        /// end reaches the parent's edge, the target drops to align the end with that edge.
        /// Example: target 0, items through the selection summing 450 and parent width 400 give
        /// target -50. The parent must be a FrameworkElement.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            double NewItemDimension = 0;
            DirectManipulationStackPanel panel = d as DirectManipulationStackPanel;
            if (panel.InternalChildren.Count > 0)
            {
                if (panel.SelectedIndex > -1)
                {
                    // The last child is measured here if it has no size yet, and only then is its
                    // size added to the extent when deciding whether to animate.
                    FrameworkElement NewItem = panel.InternalChildren[panel.InternalChildren.Count - 1] as FrameworkElement;
                    if (NewItem.DesiredSize.Width == 0 && NewItem.DesiredSize.Height == 0)
                        switch (panel.Orientation)
                        {
                            case Orientation.Horizontal:
                                NewItem.Measure(new Size(((FrameworkElement)panel.Parent).ActualWidth, panel._dimensionExtent));
                                NewItemDimension = NewItem.DesiredSize.Width;
                                break;
                            case Orientation.Vertical:
                                NewItem.Measure(new Size(panel._dimensionExtent, ((FrameworkElement)panel.Parent).ActualHeight));
                                NewItemDimension = NewItem.DesiredSize.Height;
                                break;
                        }
                    double SummedItemDimension = panel.SumDimension(panel.SelectedIndex);
                    double SummedOffsetDimension = panel.SumDimension(panel.SelectedIndex - 1);
                    // Example: target -300 with 200 before the item gives -100, so the target
                    // rises by 100 to -200, putting the item's start at 0.
                    if (panel.TargetOffset + SummedOffsetDimension < 0)
                    {
                        panel.TargetOffset += Math.Abs(panel.TargetOffset + SummedOffsetDimension);
                    }
                    else
                    {
                        switch (panel.Orientation)
                        {
                            case Orientation.Horizontal:
                                if ((SummedItemDimension + panel.TargetOffset) >= ((FrameworkElement)panel.Parent).ActualWidth)
                                {
                                    panel.TargetOffset -= (SummedItemDimension + panel.TargetOffset) - ((FrameworkElement)panel.Parent).ActualWidth;
                                }
                                break;
                            case Orientation.Vertical:
                                if ((SummedItemDimension + panel.TargetOffset) >= ((FrameworkElement)panel.Parent).ActualHeight)
                                {
                                    panel.TargetOffset -= (SummedItemDimension + panel.TargetOffset) - ((FrameworkElement)panel.Parent).ActualHeight;
                                }
                                break;
                        }
                    }

                    // Subscribes the handler, if not already, only when content exceeds the
                    // parent; otherwise LocationOffset follows the new target only if the handler
                    // is already running.
                    if ((panel.Orientation == Orientation.Horizontal && ((panel._totalItemExtent + NewItemDimension) > ((FrameworkElement)panel.Parent).ActualWidth))
                        || (panel.Orientation == Orientation.Vertical && ((panel._totalItemExtent + NewItemDimension) > ((FrameworkElement)panel.Parent).ActualHeight)))
                    {
                        if (!panel._handlerAssigned)
                        {
                            panel._handlerAssigned = true;
                            CompositionTarget.Rendering += panel.CompositionTarget_RenderingHandler;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computed by CheckEdgeBoundaries; 0 at the start, up to 1 once the content is scrolled by
        /// the fade distance.
        /// </summary>
        public double ShowingListBegin
        {
            get { return (double)GetValue(ShowingListBeginProperty); }
            set { SetValue(ShowingListBeginProperty, value); }
        }

        /// <summary>
        /// Computed by CheckEdgeBoundaries; 1 while the offset is at least the fade distance above
        /// the end bound, 0 at the end bound.
        /// </summary>
        public double ShowingListEnd
        {
            get { return (double)GetValue(ShowingListEndProperty); }
            set { SetValue(ShowingListEndProperty, value); }
        }

        /// <summary>
        /// Fade distance as a fraction of the average item size (horizontal) or the whole extent
        /// (vertical); default 0.1.
        /// </summary>
        public double EdgeItemFadeNumber
        {
            get { return (double)GetValue(EdgeItemFadeNumberProperty); }
            set { SetValue(EdgeItemFadeNumberProperty, value); }
        }

        public string DebugInfo
        {
            get { return (string)GetValue(DebugInfoProperty); }
            set { SetValue(DebugInfoProperty, value); }
        }
    }
}
