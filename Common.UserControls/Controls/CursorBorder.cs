/*
 * Draws a content control as a filled callout with rounded corners and a small triangular arrow on
 * its top or bottom edge. OnRender picks the geometry from IsTopArrow and builds it as one closed
 * StreamGeometry from the current ActualWidth and ActualHeight. It fills the shape with Background
 * and strokes it with BorderBrush. All three properties are registered with AffectsRender, so
 * changing any of them redraws the shape.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.UserControls.Controls
{
    public class CursorBorder : ContentControl
    {
        #region Constructors

        /// <summary>
        /// Points the default style key at this type, so a theme style defined for CursorBorder is
        /// applied and not ContentControl's.
        /// </summary>
        static CursorBorder()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CursorBorder), new FrameworkPropertyMetadata(typeof(CursorBorder)));
        }
        #endregion

        #region Static properties

        /// <summary>
        /// X position of the arrow tip; the default 0 means centred, so a tip at exactly x = 0
        /// cannot be requested.
        /// </summary>
        public static DependencyProperty ArrowStartPositionProperty =
            DependencyProperty.Register(
                "ArrowStartPosition",
                typeof(double),
                typeof(CursorBorder),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Used as both arc radii for all four rounded corners.
        /// </summary>
        public static DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                "CornerRadius",
                typeof(double),
                typeof(CursorBorder),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// True puts the arrow on the top edge, false on the bottom edge.
        /// </summary>
        public static DependencyProperty IsTopArrowProperty =
            DependencyProperty.Register(
                "IsTopArrow",
                typeof(bool),
                typeof(CursorBorder),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region Dependency Properies

        public double CornerRadius
        {
            get
            {
                return (double)GetValue(CornerRadiusProperty);
            }

            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        public double ArrowStartPosition
        {
            get
            {
                return (double)GetValue(ArrowStartPositionProperty);
            }

            set
            {
                SetValue(ArrowStartPositionProperty, value);
            }
        }

        public bool IsTopArrow
        {
            get
            {
                return (bool)GetValue(IsTopArrowProperty);
            }

            set
            {
                SetValue(IsTopArrowProperty, value);
            }
        }
        #endregion

        #region Overidable methods

        /// <summary>
        /// The pen width comes only from BorderThickness.Top; the other sides of the thickness are
        /// not read.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            StreamGeometry sg;

            if (IsTopArrow)
            {
                sg = CreateStreamGeometryWithTopArrow();
            }
            else
            {
                sg = CreateStreamGeometryWithBottomArrow();
            }

            dc.DrawGeometry(Background, new Pen(BorderBrush, BorderThickness.Top), sg);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The body starts 8 units down, leaving room for the arrow above it, and the arrow base is
        /// 20 units wide. Example: ActualWidth 200 and ArrowStartPosition 0 put the tip at (100, 0)
        /// and the base corners at (90, 8) and (110, 8).
        /// </summary>
        private StreamGeometry CreateStreamGeometryWithTopArrow()
        {
            Size radiusCorners = new Size(CornerRadius, CornerRadius);
            int arrowHeight = 8;
            var topLeftCorner = new Point(CornerRadius, arrowHeight);
            var topRightCorner = new Point(ActualWidth - CornerRadius, arrowHeight);
            double arrowStartPosition = ActualWidth / 2;

            if (ArrowStartPosition != 0)
            {
                arrowStartPosition = ArrowStartPosition;
            }

            var arrowLeftCorner = new Point(arrowStartPosition - 10, arrowHeight);
            var arrowPoint = new Point(arrowStartPosition, 0);
            var arrowRightCorner = new Point(arrowStartPosition + 10, arrowHeight);
            var rightTopCorner = new Point(ActualWidth, arrowHeight + CornerRadius);
            var bottomRightCorner = new Point(ActualWidth, ActualHeight - CornerRadius);
            var bottomRightRound = new Point(CornerRadius, ActualHeight);
            var bottomLeftRound = new Point(ActualWidth - CornerRadius, ActualHeight);
            var leftBottomCorner = new Point(0, arrowHeight + CornerRadius);
            var leftTopCorner = new Point(0, ActualHeight - CornerRadius);

            var sg = new StreamGeometry();
            using (StreamGeometryContext ctx = sg.Open())
            {
                // Starts where the top-left arc ends and goes clockwise: along the top edge
                // through the arrow, down the right side, along the bottom and up the left side.
                // Each corner is a clockwise small arc of radius CornerRadius, and the figure is
                // filled and closed.
                ctx.BeginFigure(topLeftCorner, true, true);
                var points = new PointCollection { arrowLeftCorner, arrowPoint, arrowRightCorner, topRightCorner };
                ctx.PolyLineTo(points, true, true);
                ctx.ArcTo(rightTopCorner, radiusCorners, 45, false, SweepDirection.Clockwise, true, true);
                ctx.LineTo(bottomRightCorner, true, true);
                ctx.ArcTo(bottomLeftRound, radiusCorners, 45, false, SweepDirection.Clockwise, true, true);
                ctx.LineTo(bottomRightRound, true, true);
                ctx.ArcTo(leftTopCorner, radiusCorners, 45, false, SweepDirection.Clockwise, true, true);
                ctx.LineTo(leftBottomCorner, true, true);
                ctx.ArcTo(topLeftCorner, radiusCorners, 45, false, SweepDirection.Clockwise, true, true);
            }

            // Freezing makes the finished geometry read-only, so WPF does not track changes to it.
            sg.Freeze();
            return sg;
        }

        /// <summary>
        /// Mirrors the top version: the body runs from y = 0 to ActualHeight - 8 and the tip sits
        /// on the bottom edge. Example: ActualHeight 60 puts the body's bottom at y = 52 and the
        /// tip at y = 60.
        /// </summary>
        private StreamGeometry CreateStreamGeometryWithBottomArrow()
        {
            Size radiusCorners = new Size(CornerRadius, CornerRadius);
            int arrowHeight = 8;
            double arrowStartPosition = ActualWidth / 2;

            if (ArrowStartPosition != 0)
            {
                arrowStartPosition = ArrowStartPosition;
            }

            var bottomRightCorner = new Point(ActualWidth - CornerRadius, ActualHeight - arrowHeight);
            var bottomLeftCorner = new Point(CornerRadius, ActualHeight - arrowHeight);
            var arrowRightCorner = new Point(arrowStartPosition + 10, ActualHeight - arrowHeight);
            var arrowPoint = new Point(arrowStartPosition, ActualHeight);
            var arrowLeftCorner = new Point(arrowStartPosition - 10, ActualHeight - arrowHeight);
            var leftBottomCorner = new Point(0, ActualHeight - CornerRadius - arrowHeight);
            var leftTopCorner = new Point(0, CornerRadius);
            var topLeftRound = new Point(CornerRadius, 0);
            var topRightRound = new Point(ActualWidth - CornerRadius, 0);
            var rightTopCorner = new Point(ActualWidth, CornerRadius);
            var rightBottomCorner = new Point(ActualWidth, ActualHeight - CornerRadius - arrowHeight);

            var sg = new StreamGeometry();
            using (StreamGeometryContext ctx = sg.Open())
            {
                // Goes from the bottom-right corner leftward through the arrow, then up the left
                // side, across the top and down the right side, and closes with the bottom-right
                // arc.
                ctx.BeginFigure(bottomRightCorner, true, true);
                var points = new PointCollection { arrowRightCorner, arrowPoint, arrowLeftCorner, bottomLeftCorner };
                ctx.PolyLineTo(points, true, true);
                ctx.ArcTo(leftBottomCorner, radiusCorners, 45, false, SweepDirection.Clockwise, true, true);
                ctx.LineTo(leftTopCorner, true, true);
                ctx.ArcTo(topLeftRound, radiusCorners, 45, false, SweepDirection.Clockwise, true, true);
                ctx.LineTo(topRightRound, true, true);
                ctx.ArcTo(rightTopCorner, radiusCorners, 45, false, SweepDirection.Clockwise, true, true);
                ctx.LineTo(rightBottomCorner, true, true);
                ctx.ArcTo(bottomRightCorner, radiusCorners, 45, false, SweepDirection.Clockwise, true, true);
            }

            sg.Freeze();
            return sg;
        }
        #endregion
    }
}
