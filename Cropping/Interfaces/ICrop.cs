using Cropping.Enums;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Cropping.Interfaces
{
    /// <summary>
    /// Contract for a crop control: the source image plus crop size, angle and center, with setters
    /// that clamp and return the value actually applied.
    /// </summary>
    public interface ICrop
    {
        /// <summary>
        /// Sets the image with default values based on the input
        /// Assumes the source image is correctly aligned and oriented
        /// </summary>
        /// <param name="source">Source image</param>
        /// <param name="sourcePixelSize">Input image original pixel sizes</param>
        void SetImage(BitmapSource source, Size sourcePixelSize);

        /// <summary>
        /// Sets the input image and crop parameters
        /// Assume the input image is correctly aligned and oriented
        /// </summary>
        void SetImage(BitmapSource source, Size sourcePixelSize, Size cropPixelSize, double cropAngle, Point cropCenter);

        /// <summary>
        /// Sets crop values without replacing the image. Unlike SetImage, no source is passed, so
        /// an image must already be set for the values to apply.
        /// </summary>
        void SetImageData(Size sourcePixelSize, Size cropPixelSize, double cropAngle, Point cropCenter);

        /// <summary>
        /// Updates the image to a new source while leaving the crop values unchanged
        /// The user needs to make sure that the input image is correctly oriented and aligned
        /// </summary>
        /// <param name="source">Source image</param>
        void UpdateImage(BitmapSource source);

        /// <summary>
        /// Clears the crop values without taking a new image, as opposed to UpdateImage, which
        /// keeps them while swapping the source.
        /// </summary>
        void ResetImageData();

        /// <summary>
        /// Sets the crop pixel width to the specified value
        /// Clamps the width based on the image size and rotation angle
        /// </summary>
        /// <param name="width">Crop width [pixels]</param>
        /// <returns>Clamped crop width [pixels]</returns>
        int SetCropPixelWidth(int width);

        /// <summary>
        /// Sets the crop pixel height to the specified value
        /// Clamps the height based on the image size and rotation angle
        /// </summary>
        /// <param name="height">Crop height [pixels]</param>
        /// <returns>Clamped crop height [pixels]</returns>
        int SetCropPixelHeight(int height);

        /// <summary>
        /// Sets the image angle to the specified value
        /// Clamps the angle between -45 and 45 degrees
        /// </summary>
        /// <param name="angle">Rotation angle [degrees]</param>
        /// <returns>Angle after clamping</returns>
        double SetImageAngle(double angle);

        /// <summary>
        /// Sets the current rotation angle (during processing state)
        /// </summary>
        /// <param name="angle">Current rotation angle</param>
        double SetImageAngleProcessing(double angle);

        /// <summary>
        /// Sets the crop ratio. Set to none to disable ratio clamping
        /// </summary>
        /// <param name="ratio">Selected crop ratio</param>
        /// <param name="customRatioWidth">Custom crop ratio width (optional)</param>
        /// <param name="customRatioHeight">Custom crop ratio height (optional)</param>
        void SetCropRatio(CropRatioEnum ratio, double customRatioWidth = double.NaN, double customRatioHeight = double.NaN);

        /// <summary>
        /// Sets the image crop in the golden ratio and center
        /// </summary>
        /// <param name="isGoldenRatio">True to use the golden ratio as input</param>
        void SetGoldenRatio(bool isGoldenRatio);

        /// <summary>
        /// Sets the processing state (rotating or not)
        /// </summary>
        /// <param name="isRotating">True if image is rotating</param>
        void SetIsRotating(bool isRotating);

        /// <summary>
        /// Gets the cropping of the image
        /// </summary>
        /// <returns>A new cropped image</returns>
        BitmapSource GetCroppedImage();

        /// <summary>
        /// Gets the source image
        /// </summary>
        /// <returns>The source image</returns>
        BitmapSource GetSourceImage();
    }
}
