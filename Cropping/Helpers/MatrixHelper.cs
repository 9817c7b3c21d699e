using System.Windows;
using System.Windows.Media;

namespace Cropping.Helpers
{
    /// <summary>
    /// Matrix operations of the crop control. The image is drawn at its location with the current
    /// matrix as its render transform, so a screen point P shows the image point q where
    /// P = location + M(q); the image transform matrix is the inverse that leads back to q.
    /// </summary>
    public static class MatrixHelper
    {
        public static Matrix CopyMatrixTransform(Matrix matrix)
        {
            return new Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
        }

        /// <summary>
        /// Returns a copy of the matrix with a rotation by angle degrees about center appended.
        /// </summary>
        public static Matrix RotateMatrixTransform(Matrix matrix, double angle, Point center)
        {
            var result = CopyMatrixTransform(matrix);
            result.RotateAt(angle, center.X, center.Y);
            return result;
        }

        /// <summary>
        /// Returns the matrix that maps a point given relative to the image location back into
        /// the unrotated image.
        /// </summary>
        public static Matrix GetImageTransformMatrix(Matrix matrix)
        {
            var result = CopyMatrixTransform(matrix);
            if (result.HasInverse)
                result.Invert();
            return result;
        }

        /// <summary>
        /// Returns the matrix with a shift by minus the image location appended, so that control
        /// points come out relative to the image location.
        /// </summary>
        public static Matrix GetTransformMatrix(Matrix matrix, Point imageLocation)
        {
            var result = CopyMatrixTransform(matrix);
            result.Translate(-imageLocation.X, -imageLocation.Y);
            return result;
        }

        public static Point GetTransformedPoint(Matrix matrix, Point point)
        {
            return matrix.Transform(point);
        }

        /// <summary>
        /// Takes the offset off the point first and then maps it through the matrix.
        /// </summary>
        public static Point GetTransformedPointWithOffset(Matrix matrix, Point point, Point offset)
        {
            return matrix.Transform(new Point(point.X - offset.X, point.Y - offset.Y));
        }
    }
}
