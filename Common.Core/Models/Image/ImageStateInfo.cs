/*
 * Holds the view state of one image: pixel size, position, scale, zoom mode, compare visibility,
 * flip/rotate settings and grid sizes. SetIsUseDpiScale picks the scale factor, which is 1 when
 * scaling is off and the primary monitor's DPI scale otherwise. SetImagesGridSize stores the grid
 * size together with a copy multiplied by that factor, so SetIsUseDpiScale should run first. The
 * scaled copy is not recomputed if the factor changes later. Clone makes a shallow copy that gets
 * its own FlipRotateInfo.
 */
using System;
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Models.Image
{
    public class ImageStateInfo : ICloneable
    {
        private double _dpiScale;
        private Size _imagesGridSize;
        private Size _imagesGridSizeWithDpiScale;

        public System.Drawing.Size ImagePixelSize { get; internal set; }

        public bool IsUseDpiScale { get; private set; }

        public double DpiScale
        {
            get { return _dpiScale; }
        }

        public Point Position { get; internal set; }

        public double Scale { get; internal set; }

        public ZoomModeEnum ZoomMode { get; internal set; }

        public bool IsCompareVisibile { get; internal set; }

        public FlipRotateInfo FlipRotateInfo { get; internal set; }

        public Size ImagesGridSize
        {
            get { return _imagesGridSize; }
        }

        internal Size ParentGridSize { get; set; }

        internal Size ImagesGridSizeWithDpiScale
        {
            get { return _imagesGridSizeWithDpiScale; }
        }

        public object Clone()
        {
            // MemberwiseClone copies the Size and Point structs by value but would share the
            // FlipRotateInfo reference, so the copy gets a new instance built from the same angle
            // and flip flags.
            ImageStateInfo info = (ImageStateInfo) MemberwiseClone();

            if (FlipRotateInfo != null)
            {
                FlipRotateInfo flipRotateInfoNew =
                    new FlipRotateInfo(FlipRotateInfo.Angle, FlipRotateInfo.FlipVertical, FlipRotateInfo.FlipHorizontal);
                info.FlipRotateInfo = flipRotateInfoNew;
            }

            return info;
        }

        internal void SetImagesGridSize(Size imagesGridSize)
        {
            _imagesGridSize = imagesGridSize;
            // Example: a grid of 800x600 with DpiScale 1.5 gives 1200x900. DpiScale stays 0 until
            // SetIsUseDpiScale runs, so calling this earlier yields a zero-sized scaled grid.
            _imagesGridSizeWithDpiScale = new Size(imagesGridSize.Width * DpiScale, imagesGridSize.Height * DpiScale);
        }

        internal void SetIsUseDpiScale(bool isUseDpiScale)
        {
            IsUseDpiScale = isUseDpiScale;

            if (!IsUseDpiScale)
            {
                _dpiScale = 1;
                return;
            }

            _dpiScale = MonitorInfo.ScalePrimaryDpi;
        }
    }
}
