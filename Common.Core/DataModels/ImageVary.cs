/*
 * Holds one render output, either a float mask or a bitmap, with its processed and update
 * rectangles and optional flip/rotate state. A bitmap can be passed in directly or built lazily:
 * the Image getter and CreateBitmap both reach GetImage, which asks MiplImage for a bitmap at
 * ResultSize, freezes it, applies the stored flip/rotate and caches it in _image. FlipRotateImage
 * either transforms the cached bitmap or, before one exists, only records the new info so that the
 * lazy build applies it.
 */
using CyraTo;
using System.Windows.Media.Imaging;
using System.Drawing;
using Common.Core.Models;
using Common.Infrastructure.Models.FlipRotate;
using Common.Infrastructure.Enums.FlipRotate;

namespace Common.Core.DataModels
{
    public class ImageVary
    {
        /// <summary>
        /// Cached bitmap; once it is set, GetImage returns it and no longer consults MiplImage.
        /// </summary>
        protected BitmapSource _image;
        protected float[][] _imageMask;
        protected bool _isMaskRender;
        protected Rectangle _processedRect;
        protected Rectangle _updateRect;

        public float[][] ImageMask
        {
            get
            {
                return _imageMask;
            }
            internal set
            {
                _imageMask = value;
            }
        }

        public bool IsMaskRender
        {
            get
            {
                return _isMaskRender;
            }
            internal set
            {
                _isMaskRender = value;
            }
        }

        public Rectangle ProcessedRect { get { return _processedRect; } }
        public Rectangle UpdateRect { get { return _updateRect; } }
        public Size ResultSize { get; set; }
        public MiplGLImage GLImage { get; set; }
        public MiplGLImageMask GLImageMask { get; set; }
        public MiplImageData MiplImage { get; set; }
        /// <summary>
        /// Must be set before GetRotationAngle or GetFlipRotate is called, since both read its
        /// members without a null check.
        /// </summary>
        protected FlipRotateInfo _flipRotateInfo { get; private set; }

        public RotationAngle GetRotationAngle()
        {
            return _flipRotateInfo.Angle;
        }

        public bool IsLowResolution { get; private set; }

        /// <summary>
        /// Writes all three flip/rotate values through the ref parameters, overwriting whatever the
        /// caller passed in.
        /// </summary>
        public void GetFlipRotate(ref RotationAngle angle, ref bool hFlip, ref bool vFlip)
        {
            angle = _flipRotateInfo.Angle;
            hFlip = _flipRotateInfo.FlipHorizontal;
            vFlip = _flipRotateInfo.FlipVertical;
        }

        public BitmapSource Image
        {
            get
            {
                if (_image != null)
                {
                    return _image;
                }
                else
                {
                    return GetImage();
                }
            }
        }

        /// <summary>
        /// Mask
        /// </summary>
        /// <param name="maskSource"></param>
        /// <param name="isMaskRender"></param>
        public ImageVary(float[][] maskSource, bool isMaskRender, Rectangle processedRect, Rectangle updateRect)
        {
            _imageMask = null;
            _imageMask = maskSource;
            // Mask form: no bitmap and no flip/rotate info are kept, so reading Image here falls
            // through to GetImage and needs MiplImage set.
            _isMaskRender = isMaskRender;
            _processedRect = processedRect;
            _updateRect = updateRect;
            IsLowResolution = false;
        }

        /// <summary>
        /// Image
        /// </summary>
        public ImageVary(BitmapSource source, Rectangle processedRect, Rectangle updateRect, FlipRotateInfo flipRotateInfo = null)
        {
            // Bitmap form: the source is cached at once, so GetImage returns it as is and never
            // applies flipRotateInfo to it.
            _image = source;
            _imageMask = null;
            _isMaskRender = false;
            _processedRect = processedRect;
            _updateRect = updateRect;
            _flipRotateInfo = flipRotateInfo;
            IsLowResolution = false;
        }

        /// <summary>
        /// Image
        /// </summary>
        public ImageVary(Rectangle processedRect, Rectangle updateRect, FlipRotateInfo flipRotateInfo = null, bool isLowResolution = false)
        {
            // Deferred form: MiplImage and ResultSize must be set before Image or CreateBitmap is
            // used, because GetImage reads both.
            _imageMask = null;
            _isMaskRender = false;
            _processedRect = processedRect;
            _updateRect = updateRect;
            _flipRotateInfo = flipRotateInfo;
            IsLowResolution = isLowResolution;
        }


        public void CreateBitmap()
        {
            // Forces the lazy build so the bitmap is cached; the returned bitmap is discarded.
            GetImage();
        }

        public void FlipRotateImage(FlipRotateInfo flipRotateInfo)
        {
            // With no bitmap yet, the full info is kept and applied later by GetImage; with a
            // bitmap, only the difference is applied and _flipRotateInfo keeps its old value.
            if (_image == null)
            {
                _flipRotateInfo = flipRotateInfo;
                return;
            }

            _image = FlipRotateHelper.ApplyFlipRotateTransform(_image, flipRotateInfo.FlipRotateInfoDifference);
        }

        /// <summary>
        /// Получить текущее изображение
        /// </summary>
        BitmapSource GetImage()
        {
            if (_image != null)
            {
                return _image;
            }

            // Freezing, where allowed, makes the bitmap immutable so WPF lets other threads read
            // it.
            BitmapSource tempImage = MiplImage.GetImage(ResultSize);
            if (tempImage != null && tempImage.CanFreeze)
            {
                tempImage.Freeze();
            }
            // A null result is returned without caching, so the next call asks MiplImage again.
            if (tempImage == null)
            {
                return null;
            }

            // The full transform is applied here, whereas FlipRotateImage applies only a
            // difference to a bitmap that already exists.
            if (_flipRotateInfo != null)
            {
                tempImage = FlipRotateHelper.ApplyFlipRotateTransform(tempImage, _flipRotateInfo);
            }

            _image = tempImage;

            return _image;
        }
    }
}
