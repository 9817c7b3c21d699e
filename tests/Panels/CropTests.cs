using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Cropping;
using Cropping.Enums;
using Xunit;

namespace Tests.Panels
{
    /// <summary>
    /// The crop control's rectangle arithmetic (Cropping), taken in the steps CropControl takes them: a
    /// 4000x3000 image fitted into an 800x600 control with a 20-unit padding, then a ratio preset.
    /// </summary>
    public class CropTests
    {
        private static readonly System.Drawing.Size ImagePx = new System.Drawing.Size(4000, 3000);
        private static readonly Size ControlSize = new Size(800, 600);
        private const double Padding = 20;

        private readonly CropHelper _helper = new CropHelper();
        private readonly Size _imageSize;
        private readonly Point _imageLocation;
        private readonly double _pixelToUnit;

        public CropTests()
        {
            // UpdateImageSize, UpdatePixelToUnitRatio and the image centring of CropControl.
            var imageRatio = _helper.GetWidthToHeightRatio(ImagePx);
            _imageSize = _helper.GetInscribedRect(ControlSize, Padding, imageRatio).Size;
            _imageLocation = _helper.GetCenteredLocation(_imageSize, ControlSize);
            _pixelToUnit = _helper.GetPixelToUnitRatio(ImagePx, _imageSize);
        }

        [Theory]
        [InlineData(CropRatioEnum.Ratio_16_9, 16.0 / 9.0)]
        [InlineData(CropRatioEnum.Ratio_2_3, 2.0 / 3.0)]
        public void RatioPresetGrowsTheCropToTheLargestRectOfThatRatioInsideTheImage(CropRatioEnum preset, double expectedRatio)
        {
            // The image keeps its 4:3 shape and is limited by the control's padded height.
            Assert.Equal(560, _imageSize.Height, 6);
            Assert.Equal(560 * 4.0 / 3.0, _imageSize.Width, 6);

            // UpdateCropRatioRelated: a 100-unit-high start crop, grown towards the inscribed rect.
            var ratio = _helper.GetRatioCoefficient(preset, _helper.GetWidthToHeightRatio(ImagePx), double.NaN, false);
            var desired = _helper.GetInscribedRect(_imageSize, 0, ratio).Size;
            var start = new Size(100 * ratio, 100);
            var startPx = new System.Drawing.Size(_helper.ConvertScreenUnitsToPixels(start.Width, _pixelToUnit), _helper.ConvertScreenUnitsToPixels(start.Height, _pixelToUnit));
            var startLocationPx = new System.Drawing.Point((ImagePx.Width - startPx.Width) / 2, (ImagePx.Height - startPx.Height) / 2);

            Point newImageLocation;
            var crop = _helper.TryIncreaseCropSize(Matrix.Identity, desired, preset, false, double.NaN, ControlSize, 0, start,
                new Rect(_imageLocation, _imageSize), ImagePx, out newImageLocation, _pixelToUnit, startLocationPx, startPx.Width, startPx.Height);

            Assert.Equal(expectedRatio, crop.Width / crop.Height, 6);
            // It grows in half-unit steps to within a step of the inscribed rect, and never past it.
            Assert.InRange(crop.Width, desired.Width - 2, desired.Width);
            Assert.InRange(crop.Height, desired.Height - 2, desired.Height);
            Assert.Equal(_imageLocation, newImageLocation);
            var cropRect = new Rect(_helper.GetCenteredLocation(crop, ControlSize), crop);
            Assert.Equal(RectPointEnum.None, _helper.GetIntersectedPoints(Matrix.Identity, cropRect, ImagePx, _imageLocation, _pixelToUnit));
        }

        [Fact]
        public void TurningAPanoramaKeepsTheSmallestCropInsteadOfHanging()
        {
            // A 4000x200 panorama is 38 units high in the control, so even the 100-unit smallest
            // crop, turned by 5 degrees, reaches past the image's pixels when it is asked to grow.
            var imagePx = new System.Drawing.Size(4000, 200);
            var imageSize = _helper.GetInscribedRect(ControlSize, Padding, _helper.GetWidthToHeightRatio(imagePx)).Size;
            var imageRect = new Rect(_helper.GetCenteredLocation(imageSize, ControlSize), imageSize);
            var pixelToUnit = _helper.GetPixelToUnitRatio(imagePx, imageSize);
            var crop = new Size(100, 100);
            int cropPx = _helper.ConvertScreenUnitsToPixels(100, pixelToUnit);
            var locationPx = new System.Drawing.Point((imagePx.Width - cropPx) / 2, (imagePx.Height - cropPx) / 2);

            var turned = Task.Run(() => _helper.TryIncreaseCropSize(Matrix.Identity, new Size(200, 200), CropRatioEnum.Ratio_Free, false, double.NaN,
                ControlSize, 5, crop, imageRect, imagePx, out Point location, pixelToUnit, locationPx, cropPx, cropPx));

            Assert.True(turned.Wait(5000));
            Assert.Equal(crop, turned.Result);
        }

        /// <summary>
        /// A 600x400 crop centred on the image, moved by (dx, dy) or with the image turned by angle
        /// degrees about the crop centre: the corners that leave the image are flagged.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 0, RectPointEnum.None)]
        [InlineData(0, 100, 0, RectPointEnum.TopRight | RectPointEnum.BottomRight)]
        [InlineData(0, -100, 0, RectPointEnum.TopLeft | RectPointEnum.BottomLeft)]
        [InlineData(0, 0, -100, RectPointEnum.TopLeft | RectPointEnum.TopRight)]
        [InlineData(0, -100, 100, RectPointEnum.TopLeft | RectPointEnum.BottomLeft | RectPointEnum.BottomRight)]
        [InlineData(20, 0, 0, RectPointEnum.TopRight | RectPointEnum.BottomLeft)]
        [InlineData(-20, 0, 0, RectPointEnum.TopLeft | RectPointEnum.BottomRight)]
        public void CornersOutsideTheImageAreFlagged(double angle, double dx, double dy, RectPointEnum expected)
        {
            var cropSize = new Size(600, 400);
            var cropLocation = _helper.GetCenteredLocation(cropSize, ControlSize);
            cropLocation.Offset(dx, dy);
            var matrix = Matrix.Identity;
            matrix.RotateAt(angle, _imageSize.Width / 2, _imageSize.Height / 2);

            Assert.Equal(expected, _helper.GetIntersectedPoints(matrix, new Rect(cropLocation, cropSize), ImagePx, _imageLocation, _pixelToUnit));
        }

        [Theory]
        [InlineData(CropRatioEnum.Ratio_16_9, false, 16.0 / 9.0)]
        [InlineData(CropRatioEnum.Ratio_16_9, true, 9.0 / 16.0)]
        [InlineData(CropRatioEnum.Ratio_Original, false, 4.0 / 3.0)]
        [InlineData(CropRatioEnum.Ratio_Transposed, false, 3.0 / 4.0)]
        [InlineData(CropRatioEnum.Ratio_Custom, false, 2.5)]
        [InlineData(CropRatioEnum.Ratio_Custom, true, 0.4)]
        [InlineData(CropRatioEnum.Ratio_11_85, false, 11.0 / 8.5)]
        public void RatioCoefficientFollowsThePresetTheImageAndTheTurn(CropRatioEnum preset, bool isInvert, double expected)
        {
            Assert.Equal(expected, _helper.GetRatioCoefficient(preset, 4.0 / 3.0, 2.5, isInvert), 9);
        }

        [Fact]
        public void DegenerateSizesGiveEmptyOrNoValuesInsteadOfFailing()
        {
            Assert.Equal(new Rect(), _helper.GetInscribedRect(ControlSize, Padding, 0));
            Assert.Equal(new Size(0, 0), _helper.GetInscribedRect(new Size(30, 30), Padding, 1).Size);
            Assert.True(double.IsNaN(_helper.GetWidthToHeightRatio(new System.Drawing.Size(10, 0))));
            Assert.True(double.IsNaN(_helper.GetPixelToUnitRatio(ImagePx, new Size(10, 0))));
            Assert.Equal(0, _helper.ConvertScreenUnitsToPixels(-10, _pixelToUnit));
            Assert.Equal(0, _helper.ConvertScreenUnitsToPixels(10, 0));
        }
    }
}
