/*
 * Turns a WPF Drawing into a native Windows cursor. CreateCursorFromDrawing pads the drawing's
 * bounds to whole multiples of 8 pixels, renders the drawing centred into a bitmap of that size at
 * 96 DPI and reads its BGRA bytes. CreateIconCursor then builds a 32-bit colour bitmap and a 1-bit
 * transparency mask from those bytes and joins them with CreateIconIndirect. The resulting handle
 * is wrapped by CursorInteropHelper; if a native step fails, the Arrow cursor is returned.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Styles.Cursor.Management.Types;
using Common.Styles.Cursor.Native;
using Common.Styles.Cursor.Native.Types;

namespace Common.Styles.Cursor.Management
{
    public static class CustomCursor
    {
        public static System.Windows.Input.Cursor CreateCursorFromDrawing(Drawing drawing, Point hotspot = new Point())
        {
            var cursor = Cursors.Arrow;

            var bounds = drawing.Bounds;
            var drawingWidth = bounds.Width;
            var drawingHeight = bounds.Height;

            var newWidth = AlignToBytes(bounds.Width);
            var newHeight = AlignToBytes(bounds.Height);

            // Grows the bounds equally on each side so they match the centred render below, e.g. a
            // width of 37.2 becomes 40 with 1.4 added left and right.
            bounds.Inflate((newWidth - drawingWidth) / 2, (newHeight - drawingHeight) / 2);

            // The hotspot is given in drawing coordinates and made relative to the padded top-left
            // corner: with an inflated Left of -20, a hotspot X of 0 becomes pixel 20.
            var hotspotX = (int)System.Math.Round(hotspot.X - bounds.Left);
            var hotspotY = (int)System.Math.Round(hotspot.Y - bounds.Top);

            var drawingVisual = CreateCursorDrawingVisual(drawing, newWidth, newHeight);
            var renderedBitmap = RenderVisualToBitmap(drawingVisual, newWidth, newHeight);
            var bitmapColorArray = GetPixels(renderedBitmap, newWidth, newHeight);
            var nativeIconHandle = CreateIconCursor(bitmapColorArray, newWidth, newHeight, hotspotX, hotspotY, false);

            if (nativeIconHandle == null || nativeIconHandle.IsInvalid)
            {
                return cursor;
            }

            cursor = CursorInteropHelper.Create(nativeIconHandle);

            return cursor;
        }

        private static int AlignToBytes(double original, int nBytesCount = 1)
        {
            // Shift binds looser than subtraction, so this is 8 << (n - 1), which is 8 bits for
            // one byte and 16 for two. The value is then rounded up to a multiple of that, e.g.
            // 37.2 gives 38 and then 40, or 40 gives 48 with two bytes.
            var bits = (8 << nBytesCount - 1);
            var divinderCeiling = (int)(System.Math.Ceiling(original) + (bits - 1)) / bits;

            return divinderCeiling * bits;
        }

        private static DrawingVisual CreateCursorDrawingVisual(Drawing drawing, int width, int height)
        {
            // No stretching and centred alignment keep the drawing at its own size in the middle
            // of the padded rectangle, matching the even inflate in CreateCursorFromDrawing.
            var drawingBrush = new DrawingBrush(drawing)
            {
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Center,
                AlignmentY = AlignmentY.Center
            };

            var drawingVisual = new DrawingVisual();
            DrawingContext context = null;

            try
            {
                context = drawingVisual.RenderOpen();
                context.DrawRectangle(drawingBrush, null, new Rect(0, 0, width, height));
            }
            finally
            {
                // Closing the context commits the drawn content to the visual, and the finally
                // block does so even if drawing throws.
                context?.Close();
            }
            return drawingVisual;
        }

        private static RenderTargetBitmap RenderVisualToBitmap(Visual visual, int width, int height)
        {
            // At 96 DPI one device-independent unit is one pixel, so width and height are pixel
            // counts.
            const double dpi = 96d;

            var result = new RenderTargetBitmap(width, height, dpi, dpi, PixelFormats.Pbgra32);
            result.Render(visual);
            return result;
        }

        /// <summary>
        /// Converts premultiplied Pbgra32 to straight Bgra32 and copies the whole image, top row
        /// first, at 4 bytes per pixel.
        /// </summary>
        private static byte[] GetPixels(RenderTargetBitmap rtb, int width, int height)
        {
            var stride = width * 4;
            var bgra32 = new FormatConvertedBitmap();

            bgra32.BeginInit();
            bgra32.Source = rtb;
            bgra32.DestinationFormat = PixelFormats.Bgra32;
            bgra32.EndInit();

            var colorArray = new byte[stride * height];
            bgra32.CopyPixels(Int32Rect.Empty, colorArray, stride, 0);

            return colorArray;
        }

        private static byte[] GenerateMaskArray(int width, int height, byte[] colorArray)
        {
            var maxImagePointsCount = width * height;
            // Mask rows are padded to 16-bit words, e.g. width 40 aligns to 48 bits, which is 6
            // bytes per row.
            var maskStride = (AlignToBytes(width, 2) / 8);

            var maskBits = new byte[maskStride * height];

            for (var i = 0; i < maxImagePointsCount; i++)
            {
                var imagePointX = i % width;
                var imagePointY = i / width;

                var bytePoisition = imagePointX / 8;
                // The leftmost pixel of each byte is its high bit, e.g. x = 10 lands in byte 1
                // under value 32.
                var maskBitPosition = (byte)(128 >> (imagePointX % 8));

                // Fully transparent pixels set the mask bit so the screen shows through; any
                // nonzero alpha clears it so the colour bitmap is used.
                if (colorArray[(i * 4) + 3] == 0)
                {
                    maskBits[bytePoisition + (maskStride * imagePointY)] |= maskBitPosition;
                }
                else
                {
                    maskBits[bytePoisition + (maskStride * imagePointY)] &= (byte)~maskBitPosition;
                }

                if (imagePointX == width - 1 && width == 8) //because if its 8 bit, then 2 of them writen to 1 byte
                {
                    maskBits[1 + (maskStride * imagePointY)] = 255;     //scanlines are zero-padded to be word aligned
                }
            }

            return maskBits;
        }

        private static SafeHandle CreateIconCursor(byte[] colorArray, int width, int height, int xHotspot, int yHotspot, bool isIcon)
        {
            BitmapHandle hBitmap = null;
            BitmapHandle bwBitmap = null;

            try
            {
                // A negative height makes the DIB top-down, matching the row order of the bytes
                // from GetPixels.
                var bitmapInfoHeader = new BITMAPINFOHEADER(width, -height, 32)
                {
                    biCompression = BitmapCompressionMode.BI_RGB
                };

                var bitmapInfo = new BITMAPINFO
                {
                    bmiHeader = bitmapInfoHeader
                };

                hBitmap = NativeFunction.CreateDIBSection(IntPtr.Zero, ref bitmapInfo, 0, out var pRGBABits, IntPtr.Zero, 0);

                if (hBitmap.IsInvalid || (pRGBABits == IntPtr.Zero))
                {
                    return null;
                }

                Marshal.Copy(colorArray, 0, pRGBABits, colorArray.Length);

                var maskArray = GenerateMaskArray(width, height, colorArray);

                bwBitmap = NativeFunction.CreateBitmap(width, height, 1, 1, maskArray);

                if (bwBitmap.IsInvalid)
                {
                    return null;
                }

                // fIcon false makes this a cursor, so the hotspot fields are used.
                var csrIconInfo = new ICONINFO
                {
                    fIcon = isIcon,
                    xHotspot = xHotspot,
                    yHotspot = yHotspot,
                    hbmMask = bwBitmap.DangerousGetHandle(),
                    hbmColor = hBitmap.DangerousGetHandle()
                };

                return NativeFunction.CreateIconIndirect(ref csrIconInfo);
            }
            finally
            {
                // Both bitmaps are deleted here on success and failure alike, after
                // CreateIconIndirect has made its own copies.
                if (hBitmap != null && !hBitmap.IsClosed)
                {
                    hBitmap.Dispose();
                    hBitmap = null;
                }
                if (bwBitmap != null && !bwBitmap.IsClosed)
                {
                    bwBitmap.Dispose();
                    bwBitmap = null;
                }
            }
        }
    }
}
