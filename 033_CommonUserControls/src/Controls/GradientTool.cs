using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Overlay for drawing a linear gradient: the user drags from where the gradient starts to where
    /// it ends. The centre, the angle and the blend width of that line go to the DataContext's
    /// CenterPoint, AngleRadians and BlendDistance (the centre and width as fractions of the
    /// control's size, so they do not depend on the zoom), and GradientChangedCommand runs with true
    /// while dragging (preview) and with false when the button is released (apply).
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

        #endregion

        #region Mouse handling

        private Point _startPoint;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (ActualWidth == 0 || ActualHeight == 0 || !CaptureMouse())
                return;

            _isDrawing = true;
            _startPoint = e.GetPosition(this);
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_isDrawing)
                return;

            SetGradient(_startPoint, e.GetPosition(this));
            ExecuteGradientChanged(true);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!_isDrawing)
                return;

            _isDrawing = false;
            ReleaseMouseCapture();
            SetGradient(_startPoint, e.GetPosition(this));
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
            if (BlendDistance <= 0 || ActualWidth == 0 || ActualHeight == 0)
                return;

            var center = new Point(CenterPoint.X * ActualWidth, CenterPoint.Y * ActualHeight);
            var halfLength = BlendDistance * Diagonal / 2;
            var offset = new Vector(Math.Cos(AngleRadians) * halfLength, Math.Sin(AngleRadians) * halfLength);
            drawingContext.DrawLine(LinePen, center - offset, center + offset);
            drawingContext.DrawEllipse(null, LinePen, center, 3, 3);
        }

        private double Diagonal => Math.Sqrt(ActualWidth * ActualWidth + ActualHeight * ActualHeight);

        private void SetGradient(Point start, Point end)
        {
            var line = end - start;
            CenterPoint = new Point((start.X + end.X) / 2 / ActualWidth, (start.Y + end.Y) / 2 / ActualHeight);
            AngleRadians = Math.Atan2(line.Y, line.X);
            BlendDistance = line.Length / Diagonal;
        }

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
