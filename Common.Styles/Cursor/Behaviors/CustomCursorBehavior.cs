/*
 * Lets XAML give a FrameworkElement a cursor made from a vector Drawing: the drawing and hotspot
 * go to CustomCursor.CreateCursorFromDrawing, and the result is assigned to the element's Cursor.
 * The cursor is built when the behavior attaches and rebuilt each time CursorDrawing changes to a
 * non-null Drawing.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using Common.Styles.Cursor.Management;

namespace Common.Styles.Cursor.Behaviors
{
    public class CustomCursorBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Backs CursorDrawingHotspot and defaults to (0,0). It has no change callback, so a new
        /// hotspot only takes effect the next time the drawing is set or the behavior attaches.
        /// </summary>
        public static DependencyProperty CursorDrawingOffsetProperty = DependencyProperty.Register(
            nameof(CursorDrawingHotspot),
            typeof(Point),
            typeof(CustomCursorBehavior),
            new PropertyMetadata(new Point()));

        public Point CursorDrawingHotspot
        {
            get => (Point)GetValue(CursorDrawingOffsetProperty);
            set => SetValue(CursorDrawingOffsetProperty, value);
        }

        public static DependencyProperty CursorDrawingProperty =
            DependencyProperty.Register(
                nameof(CursorDrawing),
                typeof(Drawing),
                typeof(CustomCursorBehavior),
                new FrameworkPropertyMetadata(OnCursorDrawingChanged));

        public Drawing CursorDrawing
        {
            get => (Drawing)GetValue(CursorDrawingProperty);
            set => SetValue(CursorDrawingProperty, value);
        }

        /// <summary>
        /// Applies values set in XAML before attachment, which SetCustomCursor ignored while there
        /// was no element.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            SetCustomCursor(CursorDrawing, CursorDrawingHotspot);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        private static void OnCursorDrawingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not CustomCursorBehavior behavior)
            {
                return;
            }

            // Clearing the drawing leaves the last cursor in place.
            if (e.NewValue is not Drawing drawing)
            {
                return;
            }

            behavior.SetCustomCursor(drawing, behavior.CursorDrawingHotspot);
        }

        private void SetCustomCursor(Drawing drawing, Point offset)
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.Cursor = CustomCursor.CreateCursorFromDrawing(drawing, offset);
        }
    }
}
