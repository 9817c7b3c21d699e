using System;
using System.Collections.Generic;
using System.Windows;

namespace Common.Filters.Helpers
{
    public class SplineHelper
    {
        /// <summary>
        /// Maps a 0-1 control value to an exponent. For example, 0.5 gives 1, 1 gives 0.25 and 0
        /// gives 3.5.
        /// </summary>
        public static double PowerFunction(double power)
        {
            double val = (power) - (0.5f);
            if (val > 0)
                return 1 - val * 1.5f;
            else
                return 1 - val * 5;

        }

        /// <summary>
        /// Solves the tridiagonal system for natural cubic spline second derivatives, with both
        /// ends fixed at zero. Returns null for fewer than two points. X values must strictly
        /// increase, or the slopes divide by zero.
        /// </summary>
        public static double[] SecondDerivative(List<Point> points)
        {
            int n = points.Count;
            if (n <= 0 || n == 1)
            {
                // At least two points are needed.
                return null;
            }
            double[,] matrix = new double[n, 3];
            double[] result = new double[n];
            matrix[0, 1] = 1;
            matrix[0, 0] = 0;
            matrix[0, 2] = 0;
            for (int i = 1; i < n - 1; i++)
            {
                Point P1 = points[(i - 1)];
                Point P2 = points[(i)];
                Point P3 = points[(i + 1)];
                matrix[i, 0] = (double)(P2.X - P1.X) / 6;
                matrix[i, 1] = (double)(P3.X - P1.X) / 3;
                matrix[i, 2] = (double)(P3.X - P2.X) / 6;
                result[i] = (double)(P3.Y - P2.Y) / (P3.X - P2.X) -
                                    (double)(P2.Y - P1.Y) / (P2.X - P1.X);
            }
            // End points
            result[0] = 0;
            result[n - 1] = 0;
            matrix[n - 1, 1] = 1;
            matrix[n - 1, 0] = 0;
            matrix[n - 1, 2] = 0;
            // Forward elimination clears the sub-diagonal row by row.
            for (int i = 1; i < n; i++)
            {
                double k = matrix[i, 0] / matrix[i - 1, 1];
                matrix[i, 1] -= k * matrix[i - 1, 2];
                matrix[i, 0] = 0;
                result[i] -= k * result[i - 1];
            }
            // Back substitution clears the super-diagonal, leaving a diagonal system divided out
            // below.
            for (int i = n - 2; i >= 0; i--)
            {
                double k = matrix[i, 2] / matrix[i + 1, 1];
                matrix[i, 1] -= k * matrix[i + 1, 0];
                matrix[i, 2] = 0;
                result[i] -= k * result[i + 1];
            }
            double[] y2 = new double[n];
            for (int i = 0; i < n; i++)
            {
                double yp1 = result[i] / matrix[i, 1];
                y2[i] = yp1;
            }
            return y2;
        }

        /// <summary>
        /// Returns numElements + 1 values scaled to 0-1. Point X and Y are expected in the range
        /// 0..numElements.
        /// </summary>
        public static double[] CreateSplineCurve(List<Point> points, int numElements)
        {

            /* The second derivative is computed for the points between
             * the ends of the curve; outside the range of the data
             * Y'' is taken to be zero. */

            double[] y2 = SecondDerivative(points);
            // SecondDerivative returns null for fewer than two points, which the length check
            // below treats as empty.
            int n = y2 == null ? 0 : y2.Length;
            if (n < 1)
                return null;
            double[] secondDiff = new double[n];
            for (int i = 0; i < n; i++)
                secondDiff[i] = y2[i];

            double[] curve = new double[numElements + 1];
            for (int i = 0; i < n - 1; i++)
            {
                Point currentPoint = points[i];
                Point nextPoint = points[i + 1];

                /* Find all the y-value on the cubic spline's
                 * curve for this diff*/

                for (int j = (int)currentPoint.X; j < (int)nextPoint.X; j++)
                {
                    double t2 = (((double)j - currentPoint.X) / (nextPoint.X - currentPoint.X));
                    double t1 = (1 - t2);
                    double t3 = t2;
                    double sden = (nextPoint.X - currentPoint.X);
                    double yj = t1 * currentPoint.Y + t2 * nextPoint.Y
                                 + (sden * sden) / 6
                                 * ((t1 * t1 * t1 - t1) * secondDiff[i]
                                     + (t3 * t3 * t3 - t3) * secondDiff[i + 1]);
                    // Clamps to 0..numElements before normalising. For example, yj 300 with 256
                    // elements becomes 1.0.
                    yj = Math.Max(0, Math.Min(numElements, yj));
                    curve[j] = yj / numElements;
                }
            }
            int left = (int)points[0].X;
            int right = (int)points[points.Count - 1].X;
            double a = (points[0].Y) / numElements;
            double b = (points[points.Count - 1].Y) / numElements;
            // Indices before the first knot take the first knot's Y, flat.
            if (left > 0)
            {
                for (int i = 0; i < left; i++)
                {
                    curve[i] = a;
                }
            }
            if (right < numElements - 1)
            {
                // Indices after the last knot take the last knot's Y.
                for (int i = right; i < numElements; i++)
                {
                    curve[i] = b;
                }
            }
            curve[numElements] = b;
            return curve;

            /* Each "pair" of points generates a set of y-values
             * on a curve. The second diff for each pair should
             * be different, but the last point of one pair
             * is the first point of the next. So on the cubic spline
             * curve the end of one pair and the start of the next pair
             * should give the same value by using difference
             second diffs.
             * To avoid generating two values for the same point a
             * slight technique is used where you end the y value
             * calculation at nextPoint.X - 1; */
        }
        /// <summary>
        /// Knot coordinates are clamped to 0-1, and X is warped by the 1/power root before the
        /// spline is built. Sampling reverses the warp. Returns null when there are fewer than two knots.
        /// </summary>
        public static List<Point> CreatePreparedSplineCurve(List<Point> knots, int numElements, double power)
        {
            if (knots.Count <= 0)
                return null;

            List<Point> points = new List<Point>(knots.Count);
            foreach (var knot in knots)
            {
                var xx = Math.Min(1, Math.Max(0, knot.X));
                var yy = Math.Min(1, Math.Max(0, knot.Y));
                xx = Math.Pow(xx, (double)1 / power);

                xx *= numElements;
                yy *= numElements;
                points.Add(new Point(xx, yy));
            }
            var curve = CreateSplineCurve(points, numElements);
            if (curve == null)
                return null;

            List<Point> points2 = new List<Point>(numElements + 1);
            for (int i = 0; i < numElements + 1; ++i)
            {
                // Applies the same root to the output position, so sample i reads the curve at the
                // warped index.
                var in1 = Math.Floor(Math.Pow((double)i / numElements, (double)1 / power) * numElements);
                points2.Add(new Point((double)i / numElements, curve[(int)in1]));
            }
            return points2;
        }
    }
}
