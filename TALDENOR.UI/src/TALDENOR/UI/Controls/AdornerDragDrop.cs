using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TALDENOR.UI.Controls
{
    /// <summary>
    /// Shows a picture of the element being dragged over the adorned element, at LeftMargin and
    /// TopMargin from its top left corner.
    /// </summary>
    public class AdornerDragDrop : Adorner
    {
        #region Private variable(s)

        //picture of the dragged element
        Rectangle _rectDraggedElement;

        double _dblLeftMargin;
        double _dblTopMargin;

        #endregion

        #region Constructor

        public AdornerDragDrop(UIElement adornedElement, UIElement elementToShow)
            : base(adornedElement)
        {
            _rectDraggedElement = new Rectangle();
            _rectDraggedElement.Width = elementToShow.RenderSize.Width;
            _rectDraggedElement.Height = elementToShow.RenderSize.Height;
            _rectDraggedElement.Fill = new VisualBrush(elementToShow);
            _rectDraggedElement.Opacity = 0.7;

            // The picture must not take the drop from the elements under it.
            this.IsHitTestVisible = false;
            AddVisualChild(_rectDraggedElement);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Shows or hides the picture
        /// </summary>
        public bool SetAdornerVisibile
        {
            get { return _rectDraggedElement.Visibility == Visibility.Visible; }
            set { _rectDraggedElement.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// Distance of the picture from the left edge of the adorned element
        /// </summary>
        public double LeftMargin
        {
            get { return _dblLeftMargin; }
            set { _dblLeftMargin = value; UpdatePosition(); }
        }

        /// <summary>
        /// Distance of the picture from the top edge of the adorned element
        /// </summary>
        public double TopMargin
        {
            get { return _dblTopMargin; }
            set { _dblTopMargin = value; UpdatePosition(); }
        }

        #endregion

        #region Overrides

        protected override Size MeasureOverride(Size constraint)
        {
            _rectDraggedElement.Measure(constraint);
            return _rectDraggedElement.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _rectDraggedElement.Arrange(new Rect(_rectDraggedElement.DesiredSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _rectDraggedElement;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup _transformGroup = new GeneralTransformGroup();
            _transformGroup.Children.Add(base.GetDesiredTransform(transform));
            _transformGroup.Children.Add(new TranslateTransform(_dblLeftMargin, _dblTopMargin));
            return _transformGroup;
        }

        #endregion

        //makes the adorner layer place the picture again
        private void UpdatePosition()
        {
            AdornerLayer _adornerLayer = this.Parent as AdornerLayer;
            if (_adornerLayer != null)
                _adornerLayer.Update(this.AdornedElement);
        }
    }
}
