using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Common.Core.Interfaces;
using Common.MVVM.Helper;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Overlay for drawing a linear gradient: the user drags from where the gradient starts to where
    /// it ends. The centre, the angle and the blend width of that line go to the DataContext's
    /// CenterPoint, AngleRadians and BlendDistance (the centre as a fraction of the image's size and
    /// the width of its diagonal, measured over the image view's "ZoomViewbox" as the painting
    /// modules' points are, so they do not depend on the zoom or the margins), and
    /// GradientChangedCommand runs with true while dragging (preview) and with false when the button
    /// is released (apply).
    /// </summary>
    public class GradientTool : Control
    {
        #region Dependency properties

        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.Register(nameof(CenterPoint), typeof(Point), typeof(GradientTool),
                new FrameworkPropertyMetadata(default(Point), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty AngleRadiansProperty =
            DependencyProperty.Register(nameof(AngleRadians), typeof(double), typeof(GradientTool),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty BlendDistanceProperty =
            DependencyProperty.Register(nameof(BlendDistance), typeof(double), typeof(GradientTool),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty GradientChangedCommandProperty =
            DependencyProperty.Register(nameof(GradientChangedCommand), typeof(ICommand), typeof(GradientTool));

        public static readonly DependencyProperty ImageStateProperty =
            DependencyProperty.Register(nameof(ImageState), typeof(IImageState), typeof(GradientTool));

        #endregion

        private static readonly Pen LinePen = new Pen(Brushes.White, 1);

        private bool _isDrawing;

        public GradientTool()
        {
            // A transparent background makes the whole area take the mouse.
            Background = Brushes.Transparent;

            SetBinding(CenterPointProperty, new Binding("CenterPoint") { Mode = BindingMode.TwoWay });
            SetBinding(AngleRadiansProperty, new Binding("AngleRadians") { Mode = BindingMode.TwoWay });
            SetBinding(BlendDistanceProperty, new Binding("BlendDistance") { Mode = BindingMode.TwoWay });
            SetBinding(GradientChangedCommandProperty, new Binding("GradientChangedCommand"));
            SetBinding(ImageStateProperty, new Binding("ImageDocument.ImageStorage.ImageState"));
        }

        #region Properties

        public Point CenterPoint
        {
            get => (Point)GetValue(CenterPointProperty);
            set => SetValue(CenterPointProperty, value);
        }

        public double AngleRadians
        {
            get => (double)GetValue(AngleRadiansProperty);
            set => SetValue(AngleRadiansProperty, value);
        }

        public double BlendDistance
        {
            get => (double)GetValue(BlendDistanceProperty);
            set => SetValue(BlendDistanceProperty, value);
        }

        public ICommand GradientChangedCommand
        {
            get => (ICommand)GetValue(GradientChangedCommandProperty);
            set => SetValue(GradientChangedCommandProperty, value);
        }

        public IImageState ImageState
        {
            get => (IImageState)GetValue(ImageStateProperty);
            set => SetValue(ImageStateProperty, value);
        }

        #endregion

        #region Mouse handling

        private Point _startPoint;

        private FrameworkElement _zoomElement;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _zoomElement = UIHelper.FindChild(Parent, "ZoomViewbox");
            if (ImageState == null || _zoomElement == null || !CaptureMouse())
                return;

            _isDrawing = true;
            _startPoint = e.GetPosition(_zoomElement);
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_isDrawing)
                return;

            SetGradient(_startPoint, e.GetPosition(_zoomElement));
            ExecuteGradientChanged(true);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!_isDrawing)
                return;

            _isDrawing = false;
            ReleaseMouseCapture();
            SetGradient(_startPoint, e.GetPosition(_zoomElement));
            ExecuteGradientChanged(false);
            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// Draws the gradient line: through the centre, across the angle, as long as the blend
        /// width.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
            if (BlendDistance <= 0 || ImageState == null || _zoomElement == null)
                return;

            var size = ImageState.GetImageSize();
            var halfLength = BlendDistance * Diagonal(size) / 2;
            var offset = new Vector(Math.Cos(AngleRadians) * halfLength / size.Width, Math.Sin(AngleRadians) * halfLength / size.Height);
            drawingContext.DrawLine(LinePen, ToView(CenterPoint - offset), ToView(CenterPoint + offset));
            drawingContext.DrawEllipse(null, LinePen, ToView(CenterPoint), 3, 3);
        }

        /// <summary>
        /// A point of the image (fractions of its size) where it shows in this control.
        /// </summary>
        private Point ToView(Point imagePoint)
        {
            return _zoomElement.TranslatePoint(ImageState.GetPixelPointFromImagePoint(imagePoint), this);
        }

        private void SetGradient(Point start, Point end)
        {
            (CenterPoint, AngleRadians, BlendDistance) = Measure(ImageState, start, end);
        }

        /// <summary>
        /// The gradient of a drag between two positions over the image view's ZoomViewbox: its
        /// centre in fractions of the image, its direction, and its length in fractions of the
        /// image's diagonal, as the engine takes them.
        /// </summary>
        public static (Point Center, double Angle, double BlendDistance) Measure(IImageState imageState, Point start, Point end)
        {
            var size = imageState.GetImageSize();
            Point from = imageState.GetImagePoint(start);
            Point to = imageState.GetImagePoint(end);
            var line = new Vector((to.X - from.X) * size.Width, (to.Y - from.Y) * size.Height);
            return (new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2), Math.Atan2(line.Y, line.X), line.Length / Diagonal(size));
        }

        private static double Diagonal(System.Drawing.Size size) => Math.Sqrt(size.Width * size.Width + size.Height * size.Height);

        private void ExecuteGradientChanged(bool isPreview)
        {
            var command = GradientChangedCommand;
            if (command != null && command.CanExecute(isPreview))
            {
                command.Execute(isPreview);
            }
        }
    }
}
