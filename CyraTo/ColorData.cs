/*
 * Holds a WPF Color together with a float RGB copy scaled to the range 0 to 1 for use as pixel
 * data. Disposal does nothing.
 */
using System;
using System.Windows.Media;

namespace CyraTo
{
    public partial class ColorData : IDisposable
    {
        private Color _color;
        private PixelRGBFloat _pixel;

        public Color Color()
        {
            return _color;
        }

        public PixelRGBFloat Pixel()
        {
            return _pixel;
        }

        public ColorData(Color color)
        {
            _color = color;
            // Each byte channel is divided by 255, so 255 becomes 1.0 and 128 becomes about 0.502.
            // Alpha is not carried into the pixel.
            _pixel = new PixelRGBFloat { R = color.R / 255f, G = color.G / 255f, B = color.B / 255f };
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
