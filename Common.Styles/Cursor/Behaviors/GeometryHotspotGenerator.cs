/*
 * Builds small vector drawings for cursor hotspots: splitter, plus and minus glyphs, and three
 * circle outlines centred on the origin. Each glyph passes an outer point list and an inner point
 * list through GenerateGeometryDrawing, which fills a white outline shape and a black inner shape.
 * The two shapes are grouped with the black one on top, and the group is shifted so the glyph's
 * middle lies near (0,0). The two brushes are created on first use and then shared by every glyph
 * drawing.
 */
namespace Common.Styles.Cursor.Behaviors
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    public static class GeometryHotspotGenerator
    {
        /// <summary>
        /// Created on first call to its getter; the same instance is then used by every glyph, so
        /// changing it would recolour all of them.
        /// </summary>
        private static Brush _borderBrushHotspot;
        private static Brush _fillBrushHotspot;

        /// <summary>
        /// The outline spans 0..17 by 0..16 and the inner shape sits 1 to 1.5 units inside it,
        /// which leaves a white rim around a black double arrow.
        /// </summary>
        public static Drawing GetSplitter()
        {  
            var geometryBorderStart = new Point(0, 8);
            var geometryBorderCollectionn = new List<Point>() { new Point(5.5, 2.5), new Point(5.5, 6), new Point(6.5, 6), new Point(6.5, 0), new Point(10.5, 0), new Point(10.5, 6), new Point(11.5, 6), new Point(11.5, 2.5), new Point(17, 8), new Point(11.5, 13.5), new Point(11.5, 10), new Point(10.5, 10), new Point(10.5, 16), new Point(6.5, 16), new Point(6.5, 10), new Point(5.5, 10), new Point(5.5, 13.5) };
            var geometryFillStart = new Point(1.5, 8);
            var geometryFillCollection = new List<Point>() { new Point(4.5, 5), new Point(4.5, 7), new Point(7.5, 7), new Point(7.5, 1), new Point(9.5, 1), new Point(9.5, 7), new Point(12.5, 7), new Point(12.5, 5), new Point(15.5, 8), new Point(12.5, 11), new Point(12.5, 9), new Point(9.5, 9), new Point(9.5, 15), new Point(7.5, 15), new Point(7.5, 9), new Point(4.5, 9), new Point(4.5, 11) };

            var fill = GenerateGeometryDrawing(geometryBorderStart, geometryBorderCollectionn, GetBorderBrush(), null);
            var path = GenerateGeometryDrawing(geometryFillStart, geometryFillCollection, GetForegoundBrush(), null);

            // Children draw in order, so the black inner shape covers the white outline. The
            // translation moves point (8,8) to the origin.
            var cursorGeometryDrawing = new DrawingGroup() { Children = new DrawingCollection(new[] { fill, path }), Transform = new TranslateTransform(-8, -8) };
            return cursorGeometryDrawing;
        }

        /// <summary>
        /// Both crosses are centred on (4.5,4.5): the outline has 3-unit-wide arms over 9 by 9, and
        /// the inner cross has 1-unit-wide arms over 7 by 7. The translation then moves (5,5) to
        /// the origin.
        /// </summary>
        public static Drawing GetPlus()
        {
            var geometryBorderStart = new Point(0, 3);
            var geometryBorderCollectionn = new List<Point>() { new Point(3, 3), new Point(3, 0), new Point(6, 0), new Point(6, 3), new Point(9, 3), new Point(9, 6), new Point(6, 6), new Point(6, 9), new Point(3, 9), new Point(3, 6), new Point(0, 6) };
            var geometryFillStart = new Point(1, 4);
            var geometryFillCollection = new List<Point>() { new Point(4, 4), new Point(4, 1), new Point(5, 1), new Point(5, 4), new Point(8, 4), new Point(8, 5), new Point(5, 5), new Point(5, 8), new Point(4, 8), new Point(4, 5), new Point(1, 5) };

            var fill = GenerateGeometryDrawing(geometryBorderStart, geometryBorderCollectionn, GetBorderBrush(), null);
            var path = GenerateGeometryDrawing(geometryFillStart, geometryFillCollection, GetForegoundBrush(), null);

            var cursorGeometryDrawing = new DrawingGroup() { Children = new DrawingCollection(new[] { fill, path }), Transform = new TranslateTransform(-5, -5) };
            return cursorGeometryDrawing;
        }

        /// <summary>
        /// The outline is a 9 by 3 bar and the inner bar is 7 by 1, inset one unit on each side.
        /// The translation moves (5,2) to the origin.
        /// </summary>
        public static Drawing GetMinus()
        {
            var geometryBorderStart = new Point();
            var geometryBorderCollectionn = new List<Point>() { new Point(9, 0), new Point(9, 3), new Point(0, 3) };
            var geometryFillStart = new Point(1, 1);
            var geometryFillCollection = new List<Point>() { new Point(8, 1), new Point(8, 2), new Point(1, 2) };

            var fill = GenerateGeometryDrawing(geometryBorderStart, geometryBorderCollectionn, GetBorderBrush(), null);
            var path = GenerateGeometryDrawing(geometryFillStart, geometryFillCollection, GetForegoundBrush(), null);

            var cursorGeometryDrawing = new DrawingGroup() { Children = new DrawingCollection(new[] { fill, path }), Transform = new TranslateTransform(-5, -2) };
            return cursorGeometryDrawing;
        }

        /// <summary>
        /// Draws an unfilled circle with a half-transparent black 1-unit pen, shrunk by half the
        /// softness taken as a percentage of the radius.
        /// </summary>
        public static Drawing GetInternalСircle(double radius, double softness)
        {
            // Example: radius 20 and softness 40 give 20 * (100 - 20) / 100 = 16. A softness of
            // 200 gives 0, and larger values give a negative radius.
            var internalRadius = (radius * (100d - softness / 2d)) / 100d;

            var result = new GeometryDrawing()
            {
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(133, 0, 0, 0)), 1d),
                Geometry = new EllipseGeometry(new Point(), internalRadius, internalRadius)
            };
            return result;
        }

        /// <summary>
        /// Draws a translucent white disc at the full radius, with an opaque white 1-unit outline.
        /// </summary>
        public static Drawing GetMiddleCircle(double radius)
        {
            var result = new GeometryDrawing()
            {
                Brush = new SolidColorBrush(Color.FromArgb(77, 255, 255, 255)),
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), 1d),
                Geometry = new EllipseGeometry(new Point(), radius, radius)
            };
            return result;
        }

        /// <summary>
        /// Draws only an opaque black 1-unit outline at the full radius, with no fill.
        /// </summary>
        public static Drawing GetExternalСircle(double radius)
        {
            var result = new GeometryDrawing()
            {
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)), 1d),
                Geometry = new EllipseGeometry(new Point(), radius, radius)
            };
            return result;
        }

        private static Brush GetBorderBrush()
        {
            if(_borderBrushHotspot == null)
            {
                _borderBrushHotspot = new SolidColorBrush(Colors.White);
            }
            return _borderBrushHotspot;
        }

        private static Brush GetForegoundBrush()
        {
            if(_fillBrushHotspot == null)
            {
                _fillBrushHotspot = new SolidColorBrush(Colors.Black);
            }
            return _fillBrushHotspot;
        }

        /// <summary>
        /// Builds one figure from the start point through each listed point in order. The segment
        /// is not stroked, and every caller passes a null pen, so only the brush fill shows.
        /// Filling treats the open figure as closed back to the start point. An empty list gives a
        /// figure with no area.
        /// </summary>
        private static GeometryDrawing GenerateGeometryDrawing(Point startPoint, IEnumerable<Point> pointCollection, Brush brush, Pen pen)
        {
            var geomentriesSegment = new PolyLineSegment(pointCollection, false);
            var segmentCollection = new PathSegmentCollection(new[] { geomentriesSegment });
            var pathFigure = new PathFigure { StartPoint = startPoint, Segments = segmentCollection };
            var pathGeometry = new PathGeometry(new[] { pathFigure });
            var result = new GeometryDrawing(brush, pen, pathGeometry);

            return result;
        }
    }
}
