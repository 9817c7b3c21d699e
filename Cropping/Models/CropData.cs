using System.Windows;
using System.Windows.Media;
using Cropping.Enums;

namespace Cropping.Models
{
    /// <summary>
    /// A working copy of the crop control's values, taken once and then changed step by step
    /// while a rotation resizes the crop and moves the image.
    /// </summary>
    public class CropData
    {
        public CropData(Matrix currentMatrix, CropControl control)
        {
            CurrentMatrix = currentMatrix;
            CropSize = control.CropSize;
            ImageLocation = control.ImageLocation;
            ImageSize = control.ImageSize;
            ImagePixelSize = control.ImageSizePx;
            ControlSize = control.ControlSize;
            CropRatio = control.CropRatio;
            IsRatioInvert = control.IsRatioInvert;
            CustomCropWidthToHeightRatio = control.CustomCropWidthToHeightRatio;
            PixelToUnitRatio = control.PixelToUnitRatio;
        }

        public Matrix CurrentMatrix { get; set; }

        public Size CropSize { get; set; }

        public Point ImageLocation { get; set; }

        public Size ImageSize { get; set; }

        public System.Drawing.Size ImagePixelSize { get; set; }

        public Size ControlSize { get; set; }

        /// <summary>
        /// The crop is always centered in the control, so its location follows from its size.
        /// </summary>
        public Point CropLocation
        {
            get { return new Point((ControlSize.Width - CropSize.Width) / 2, (ControlSize.Height - CropSize.Height) / 2); }
        }

        public CropRatioEnum CropRatio { get; set; }

        public bool IsRatioInvert { get; set; }

        public double CustomCropWidthToHeightRatio { get; set; }

        public double PixelToUnitRatio { get; set; }

        /// <summary>
        /// NaN when the image has no pixel height.
        /// </summary>
        public double ImageWidthToHeightRatio
        {
            get { return ImagePixelSize.Height > 0 ? (double)ImagePixelSize.Width / ImagePixelSize.Height : double.NaN; }
        }
    }
}
