/*
 * Draws a translucent live copy of a dragged element on its parent's adorner layer and moves it by
 * offsets the caller sets. The constructor dims the element, builds a rectangle painted with a
 * VisualBrush of it, and registers itself with the layer; RemoveSelf undoes both steps. Offsets
 * reach the screen through GetDesiredTransform, which the layer queries again when UpdateLocation
 * calls Update.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Common.BatchProcessing.UserControls
{
    /// <summary>
    /// An adorner that will track with the mouse. See <see cref="CreateAdorner"/> for obtaining an instance of this class.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private const double ElementOpacity = 0.35;
        private readonly Rectangle _child;
        private double _offsetLeft;
        private double _offsetTop;

        /// <summary>
        /// The copy takes the item's current RenderSize, so an item not yet laid out gives an empty
        /// copy.
        /// </summary>
        public static DragAdorner CreateAdorner(UIElement parent, UIElement item)
        {
            return new DragAdorner(parent, item, item.RenderSize);
        }

        private DragAdorner(UIElement parent, UIElement adornerElement, Size size)
            : base(adornerElement)
        {
            VisualBrush visualBrush = new VisualBrush(adornerElement);

            // The element stays in place at 0.35 opacity while the copy follows the pointer.
            AdornedElement.Opacity = ElementOpacity;


            // Not hit-testable, so mouse and drop events reach the elements beneath the copy.
            Rectangle rectangle = new Rectangle
            {
                Fill = visualBrush,
                Width = size.Width,
                Height = size.Height,
                IsHitTestVisible = false
            };
            _child = rectangle;

            // The layer is found from parent, while the adorner is bound to the dragged item.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(parent);
            layer.Add(this);
        }

        /// <summary>
        /// Removes the adorner from the adorner layer.
        /// </summary>
        public void RemoveSelf()
        {
            // Opacity is set back to 1, not to whatever value it had before the drag.
            AdornedElement.Opacity = 1;

            if (Parent is AdornerLayer layer)
            {
                layer.Remove(this);
            }
        }

        /// <summary>
        /// The translation is appended after the layer's own transform, so the offsets are relative
        /// to the adorned element's position.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_offsetLeft, _offsetTop));
            return result;
        }

        #region Setter

        /// <summary>
        /// Update the X location.
        /// </summary>
        public double OffsetLeft
        {
            get { return _offsetLeft; }
            set
            {
                _offsetLeft = value;
                UpdateLocation();
            }
        }

        /// <summary>
        /// Update the Y location.
        /// </summary>
        public double OffsetTop
        {
            get { return _offsetTop; }
            set
            {
                _offsetTop = value;
                UpdateLocation();
            }
        }

        /// <summary>
        /// Updates the location of the adorner in one atomic operation
        /// </summary>
        public void SetOffsets(double left, double top)
        {
            // Setting both fields before a single UpdateLocation avoids the second layer update
            // that two setters would trigger.
            _offsetLeft = left;
            _offsetTop = top;
            UpdateLocation();
        }

        #endregion Setter

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// There is only one child, so every index returns it.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _child;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        private void UpdateLocation()
        {
            // Does nothing before the adorner joins a layer or after RemoveSelf.
            if (Parent is AdornerLayer adornerLayer)
            {
                adornerLayer.Update(AdornedElement);
            }
        }

        private System.Windows.Media.Brush CreateVisualSnapshot(Visual target)
        {
            var bounds = VisualTreeHelper.GetDescendantBounds(target);
            var bmp = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 90, 90, PixelFormats.Pbgra32);

            var vis = new DrawingVisual();
            using (var dc = vis.RenderOpen())
            {
                var brush = new VisualBrush(target);
                dc.DrawRectangle(brush, null, new Rect(new Point(), bounds.Size));
            }

            bmp.Render(vis);

            return new ImageBrush(bmp);
        }
    }
}
