/*
 * Sets the attached element's cursor to a rotated copy of a cursor image taken from this
 * assembly's resources. The static constructor registers RotationAngle and loads the image once
 * into a shared ImageDrawing. Each change of RotationAngle, and the element's Loaded event, calls
 * SetCursor. SetCursor builds a new cursor from a group that moves image point (15,10) to the
 * origin and turns the image there by the angle in degrees. Subclasses can override SetCursor to
 * send the cursor to another element.
 */
namespace Common.Styles.Cursor.Behaviors
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using System.Windows.Media;

    using Common.Styles.Cursor.Management;

    public class RotatingCursorBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Registered without a default value, so an unset angle reads as 0.
        /// </summary>
        public static DependencyProperty RotationAngleProperty;

        private static string _resourcesPath;
        private static string _scale;
        private static string _cursorName;
        private static Rect _imageRect;
        private static Point _imageCenter;
        private static ImageDrawing _rotateCursor;

        public double RotationAngle
        {
            get => (double)this.GetValue(RotationAngleProperty);
            set => SetValue(RotationAngleProperty, value);
        }

        /// <summary>
        /// A change made before the behavior is attached does nothing, because SetCursor returns
        /// early while AssociatedObject is null.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            if (!(dp is RotatingCursorBehavior behavior))
            {
                return;
            }

            behavior.SetCursor(behavior.RotationAngle);
        }

        static RotatingCursorBehavior()
        {
            _resourcesPath = ";component/Resources/Cursors/";
            _scale = "32/";
            _cursorName = "Rotate.cur";
            _imageRect = new Rect(0, 0, 30, 30);
            _imageCenter = new Point(15, 10);

            RotationAngleProperty = DependencyProperty.Register(
                "RotationAngle",
                typeof(double),
                typeof(RotatingCursorBehavior),
                new FrameworkPropertyMetadata(OnPropertyChanged));

            var cursorUri = $"{Assembly.GetExecutingAssembly().GetName().Name}{_resourcesPath}{_scale}{_cursorName}";
            _rotateCursor = new ImageDrawing()
            {
                Rect = _imageRect,
                ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri($"pack://application:,,,/{cursorUri}", UriKind.Absolute))
            };
        }

        /// <summary>
        /// Hooking Loaded applies the current angle once the element is ready, even if the angle
        /// was set earlier.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += OnLoad;
        }

        /// <summary>
        /// Only unhooks Loaded; the last cursor stays on the element.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded -= OnLoad;
            }
        }

        /// <summary>
        /// Returns the arrow cursor when not attached. The offset is applied first and Rotate is
        /// appended after it, so rotation turns the image about the moved pivot. Example at 90°:
        /// image point (15,0) shifts to (0,-10) and rotates to (10,0).
        /// </summary>
        private Cursor GetNewCursor(double angle)
        {
            if (AssociatedObject == null)
            {
                return Cursors.Arrow;
            }

            // The shared static drawing becomes a child of each new group.
            var cursorGeometryDrawing = _rotateCursor;
            var matrix = Matrix.Identity;

            matrix.OffsetX = -_imageCenter.X;
            matrix.OffsetY = -_imageCenter.Y;
            matrix.Rotate(angle);

            var cursorGeometryTransform = new MatrixTransform(matrix);
            var newCursorGeometryDrawing = new DrawingGroup() { Children = { cursorGeometryDrawing }, Transform = cursorGeometryTransform };

            var result = CustomCursor.CreateCursorFromDrawing(newCursorGeometryDrawing);
            return result;
        }

        protected virtual void SetCursor(double angle)
        {
            this.SetCursor(this.AssociatedObject, angle);
        }

        protected void SetCursor(FrameworkElement frameworkElement, double angle)
        {
            if (frameworkElement == null)
            {
                return;
            }

            frameworkElement.Cursor = this.GetNewCursor(angle);
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            this.SetCursor(this.RotationAngle);
        }
    }
}
