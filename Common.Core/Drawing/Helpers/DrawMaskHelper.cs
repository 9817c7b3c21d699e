/*
 * Blends a mask over a 24-bit image pixel by pixel inside a rectangle. Each color is read from one
 * bitmap and the tinted result is written into another at the same byte offset. Mask strength
 * comes from a 2D float array indexed relative to the rectangle, or from a fixed value when that
 * array is null.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Modes.Types;

namespace Common.Core.Drawing.Helpers
{
    public static class DrawMaskHelper
    {
        /// <summary>
        /// Both bitmaps are addressed with image's stride and 3 bytes per pixel, so they must share
        /// dimensions and a 24-bit layout.
        /// </summary>
        public unsafe static void DrawMask(WriteableBitmap image, WriteableBitmap sourceImage, float[][] source, Rectangle rect, bool isMaskVisible, bool hideOnNullSource = false)
        {
            // Draws nothing if the array has fewer rows than the rectangle's height, or if its
            // first row is shorter than the width; only the first row's length is checked.
            if (source != null && (source.Length < rect.Height || (source.Length != 0 && source[0].Length < rect.Width)))
            {
                return;
            }
            var sourceValue = 1f;
            for (int j = rect.Y; rect.Y + rect.Height > j; j++)
            {
                for (int i = rect.X; rect.X + rect.Width > i; i++)
                {

                    // With the mask visible and no array, strength is 1, or 0 when
                    // hideOnNullSource is set.
                    if (isMaskVisible && source == null)
                        sourceValue = hideOnNullSource ? 0 : 1;
                    else if (source != null)
                        sourceValue = source[j - rect.Y][i - rect.X];

                    var startIndex = (long)image.BackBuffer;
                    var startIndexSource = (long) sourceImage.BackBuffer;
                    // Byte offset is j * stride + i * 3; for example, i = 10, j = 2 and stride
                    // 3000 give 6030.
                    var temp = i * 3;
                    var temp2 = j * image.BackBufferStride;
                    var index = startIndex + (temp2 + temp);
                    startIndexSource += temp2 + temp;
                    var sourceColor = *(Int24*)startIndexSource;
                    // 0.00392156862745098 is 1/255, so opacity runs from 1 with no mask down to 0
                    // at full strength; sourceValue 0.5 gives maskValue 127 and opacity about
                    // 0.502.
                    var maskValue = isMaskVisible ? (int)(255 * sourceValue) : 0;
                    var maskOpacity = 1 - (0.00392156862745098 * maskValue);

                    // Red is inverted before scaling and inverted back afterward, so it moves
                    // toward 255 while green and blue move toward 0; opacity 1 copies the color
                    // unchanged.
                    var m1 = new System.Windows.Media.Media3D.Vector3D(255 - sourceColor.Red, sourceColor.Green,
                        sourceColor.Blue);
                    var m2 = new System.Windows.Media.Media3D.Matrix3D(maskOpacity, 0, 0, 0, 
                                               0, maskOpacity, 0, 0, 
                                               0, 0, maskOpacity, 0,
                                               0, 0, 0, 0);
                    var m3 = System.Windows.Media.Media3D.Vector3D.Multiply(m1, m2);
                    *(Int24*)index = new Int24((byte)(255 - m3.X), (byte)m3.Y, (byte)m3.Z);
                }
            }
        }
    }
}
