/*
 * Sizes the zoom view's grids from the visible area, the DPI scale and the image's pixel size.
 * GetFitToScreenGridSize scales the area by DpiScale and removes the vertical margin.
 * CalculateImageGrid shrinks the scaled area to the scaled image, then converts back through
 * RoundSide so each side lands on a whole number of device pixels.
 */
using Common.Core.Models.Image;
using System;
using System.Windows;

namespace Common.Core.Models.Zoom
{
    public class ImagesGridCalculateModel
    {
        ImageStateInfo _imageStateInfo;

        const double _fitToScreenHorizontalMargin = 0;
        const double _fitToScreenVerticalMargin = 40;
        const double _partImageHorizontalMargin = 0;
        const double _partImageVerticalMargin = 0;

        public ImagesGridCalculateModel(ImageStateInfo imageStateInfo)
        {
            _imageStateInfo = imageStateInfo;
        }

        public Size GetFitToScreenGridSize(Size parentGridSize)
        {
            // Only a size with both sides zero gives Empty. One zero side still gets a size,
            // with each side clamped at zero.
            if (parentGridSize.Width == 0 && parentGridSize.Height == 0)
            {
                return Size.Empty;
            }

            // Example: 800x600 at DpiScale 1.5 gives 1200 by 900 - 2*40 = 820. A height of 50 at
            // DpiScale 1 would give -30 and is clamped to 0.
            return new Size(parentGridSize.Width * _imageStateInfo.DpiScale - _fitToScreenHorizontalMargin,
                Math.Max(0, parentGridSize.Height * _imageStateInfo.DpiScale - _fitToScreenVerticalMargin * 2));
        }

        /// <param name="parentGrid">Размер видимой области зума</param>
        /// <param name="scale">Маштаб изображения</param>
        public Size CalculateImageGrid(Size parentGrid, double scale)
        {
            if (parentGrid.Width == 0 || parentGrid.Height == 0)
            {
                return new Size(0, 0);
            }

            double x = parentGrid.Width * _imageStateInfo.DpiScale - _partImageHorizontalMargin;
            double y = parentGrid.Height * _imageStateInfo.DpiScale - _partImageVerticalMargin;

            // If the scaled image fits the area in at least one direction, each side narrower than
            // the area takes the image's side. If it overflows both, the full area is kept.
            // Example at DpiScale 1 with area 1000x800 and a 2000x1000 image: scale 0.5 gives
            // 1000x500, and scale 1 gives 1000x800.
            if (scale * _imageStateInfo.ImagePixelSize.Width <= parentGrid.Width * _imageStateInfo.DpiScale - _partImageHorizontalMargin ||
                scale * _imageStateInfo.ImagePixelSize.Height <= parentGrid.Height * _imageStateInfo.DpiScale - _partImageVerticalMargin)
            {
                if (scale * _imageStateInfo.ImagePixelSize.Width < x)
                {
                    x = scale * _imageStateInfo.ImagePixelSize.Width;
                }

                if (scale * _imageStateInfo.ImagePixelSize.Height < y)
                {
                    y = scale * _imageStateInfo.ImagePixelSize.Height;
                }
            }
            
            return new Size(RoundSide(x / _imageStateInfo.DpiScale), RoundSide(y / _imageStateInfo.DpiScale));
        }

        /// <summary>
        /// Multiplies back to device pixels, rounds to a whole count and divides again. For
        /// example, 333.4 at 1.5 is 500.1, rounds to 500 and is returned as 333.33. Math.Round
        /// sends halves to the even number, so 500.5 also becomes 500.
        /// </summary>
        private double RoundSide(double wpfPoints)
        {
            //-----Игнор округления Wpf--

            double dpiScale = _imageStateInfo.DpiScale;
            double invDpiScale = 1d / dpiScale;

            wpfPoints = Math.Round(wpfPoints * dpiScale);
            wpfPoints *= invDpiScale;

            return wpfPoints;
        }
    }
}
