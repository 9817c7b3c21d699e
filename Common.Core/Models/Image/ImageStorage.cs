using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using Size = System.Drawing.Size;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// Holds the original, current and zoom variants of the image together with crop, rotation and
    /// info, and raises their change events on the UI thread.
    /// </summary>
    public class ImageStorage : IImageStorage
    {
        #region fields

        private FlipRotateInfo _flipRotateInfo;

        #endregion

        #region Props

        public ImageVary ImageOriginal { get; set; }
        public ImageVary ImageCurrent { get; set; }
        public ImageVary ImageOriginalZoom { get; set; }
        public ImageVary ImageCurrentZoom { get; set; }
        public HistogramImages HistogramImages { get; set; }
        public ICropAdjustment CropAdjustment { get; set; }
        public IImageState ImageState { get; set; }
        public ImageInfo ImageInfo { get; set; }
        public FlipRotateInfo FlipRotateInfo
        {
            get { return _flipRotateInfo; }
            set { _flipRotateInfo = value; }
        }

        #endregion

        #region events

        public event Action<ImageVary> ImageOriginalChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> ImageOriginalZoomChanged;
        public event Action<ImageVary> ImageCurrentZoomChanged;
        public event Action<HistogramImages> HistogramImagesChanged;
        public event Action<ImageVary> ImageCurrentPartZoomChanged;

        #endregion

        #region constructors

        public ImageStorage()
        {
            FlipRotateInfo = new FlipRotateInfo();
        }

        public void SetImageSize(Size imageSize)
        {
            // Result is not used; the unresized size is what gets stored and passed on.
            Size imageSizeToSet = new ImageResizing().GetMaxPossibleImageSize(imageSize);
            ImageInfo.CurrentImageSize = imageSize;

            ImageState.UpdateImageState(imageSize, _flipRotateInfo);
        }

        public void UpdateImageSize(FlipRotateInfo flipRotateInfo = null)
        {
            if (flipRotateInfo != null)
            {
                _flipRotateInfo = flipRotateInfo;
            }

            // With no crop the full image size is used; otherwise the crop size.
            var cropSize = CropAdjustment == null ? ImageInfo.ImageSize : CropAdjustment.CropSize;
            RotationAngle cropAngle = _flipRotateInfo.Angle;

            // Quarter turns swap width and height; e.g. a 3000x2000 crop at 90 degrees gives
            // 2000x3000.
            if (cropAngle == RotationAngle.Degrees90 || cropAngle == RotationAngle.Degrees270)
            {
                cropSize = new Size(cropSize.Height, cropSize.Width);
            }

            SetImageSize(cropSize);
        }

        /// <summary>
        /// ImageState must be set before this call, since SetImageSize updates it.
        /// </summary>
        public void SetImageInfo(ImageInfo _imageInfo)
        {
            ImageInfo = _imageInfo;

            SetImageSize(ImageInfo.CurrentImageSize);
        }
        #endregion

        #region Event triggers

        public void OnImageOriginalChanged(ImageVary imageVary)
        {
            // since setter might be called from background thread we mustn't have any UI stuff in there, so central dispatcher helps us here.
            System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    ImageOriginalChanged?.Invoke(imageVary);
                });
        }

        public void OnImageCurrentChanged(ImageVary imageVary)
        {
           
            // since setter might be called from background thread we mustn't have any UI stuff in there, so central dispatcher helps us here.
            System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                    {
                        ImageCurrentChanged?.Invoke(imageVary);
                    });                  
        }

        public void OnImageOriginalZoomChanged(ImageVary imageVary)
        {
            // since setter might be called from background thread we mustn't have any UI stuff in there, so central dispatcher helps us here.
            System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    ImageOriginalZoomChanged?.Invoke(imageVary);
                });
        }

        public void OnImageCurrentZoomChanged(ImageVary imageVary)
        {
            // since setter might be called from background thread we mustn't have any UI stuff in there, so central dispatcher helps us here.
            System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    ImageCurrentZoomChanged?.Invoke(imageVary);
                });
        }

        public void OnHistogramImagesChanged(HistogramImages histogramImages)
        {
            // since setter might be called from background thread we mustn't have any UI stuff in there, so central dispatcher helps us here.
            System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    HistogramImagesChanged?.Invoke(histogramImages);
                });
        }

        public void OnImageCurrentPartZoomChanged(ImageVary imageVary)
        {
            // since setter might be called from background thread we mustn't have any UI stuff in there, so central dispatcher helps us here.
            System.Windows.Application.Current.Dispatcher.Invoke(
                () =>
                {
                    ImageCurrentPartZoomChanged?.Invoke(imageVary);
                });
        }

        #endregion

        #region public methods

        public ImageInfo GetImageInfo(ILayer layer)
        {
            // Only image layers are accepted; any other type throws with the type name as message.
            if (layer.LayerType != LayerTypeEnum.Image)            
            {
                throw new ArgumentException(layer.LayerType.ToString());
            }
            var imageInfoService = new Common.Core.MiplModels.ImageInfoModel();
            // The document's file name is preferred and the layer name is used only when no info
            // or file name is present.
            return imageInfoService.GetImageInfo(ImageInfo?.FileName ?? layer.Name, layer.ImageSource);
        }
        #endregion
    }
}
