/*
 * Opens an image file through a CommonWrapper into a MiplImage, using open flags fixed in the
 * constructor from the preview and raw options. After construction, LoadImage or OpenThumbnail
 * fills Image, or sets it to null when the file does not exist. GetImage and CreateImageInfo work
 * from that Image, so one of the loading calls must come first. A static helper picks which axis
 * of a requested size to keep, based on the file's own proportions.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.MiplModels;
using CyraTo;

namespace Common.Core.Models.Image
{
    public class ImageLoader
    {
        #region private fields

        private CommonWrapper _commonWrapper;
        private ImageOpenFlagWrapper _imageOpenFlag;

        #endregion

        #region public

        public string ImagePath { get; private set; }
        public Size RequestedSize { get; private set; }
        public MiplImage Image { get; set; }

        #endregion

        #region constructors

        public ImageLoader(string imagePath, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false)
        {
            ImageOpenFlagWrapper OpenFlag = ImageOpenFlagWrapper.Decode |   /// Decode
                                            ImageOpenFlagWrapper.RawMetadataLoad; /// RawMetadataLoad

            // Preview replaces the decode flags instead of adding to them; example: isPreview and
            // isRawDevelopApply both true give Preview | RawDevelopApply, with no Decode.
            if (isPreview)
            {
                OpenFlag = ImageOpenFlagWrapper.Preview;
            }

            if (isRawDevelopApply)
            {
                OpenFlag |= ImageOpenFlagWrapper.RawDevelopApply;
            }

            if (isFastRawPreview)
            {
                OpenFlag |= ImageOpenFlagWrapper.FastRawPreview;
            }

            ImagePath = imagePath;
            _imageOpenFlag = OpenFlag;

            Init();
        }

        /// <summary>
        /// Runs the other constructor's flag setup first; that constructor alone leaves
        /// RequestedSize at 0 x 0.
        /// </summary>
        public ImageLoader(string imagePath, Size requestedSize, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false) : this(imagePath, isRawDevelopApply, isPreview, isFastRawPreview)
        {
            RequestedSize = requestedSize;
        }

        public static Size GetSizeToFitImageToRequestedSize(string imagePath, Size requestedSize)
        {
            CommonWrapper commonWrapper = new CommonWrapper();

            Size imageSize = commonWrapper.GetImageSize(imagePath);

            // Example: a 4000 x 3000 file with a requested 800 x 600 gives 800 x -1, while a
            // square or portrait file keeps the height instead, giving -1 x 600.
            if (imageSize.Width > imageSize.Height)
            {
                return new Size(requestedSize.Width, -1);
            }

            return new Size(-1, requestedSize.Height);
        }

        #endregion

        #region private methods

        private void Init()
        {
            _commonWrapper = new CommonWrapper();
        }

        #endregion

        #region public methods

        public void LoadImage()
        {
            if (File.Exists(ImagePath))
            {
                Image = _commonWrapper.OpenImage(ImagePath, RequestedSize, _imageOpenFlag);
            }
            else
            {
                Image = null;
            }
        }

        public void OpenThumbnail()
        {
            if (File.Exists(ImagePath))
            {
                Image = _commonWrapper.OpenThumbnail(ImagePath, RequestedSize, _imageOpenFlag);
            }
            else
            {
                Image = null;
            }
        }

        public BitmapSource GetImage()
        {
            return _commonWrapper.GetOriginalImage(Image);
        }

        public ImageInfo CreateImageInfo()
        {
            ImageInfoModel imageInfoModel = new ImageInfoModel();
            ImageInfo imageInfo = imageInfoModel.GetImageInfo(ImagePath, Image);

            // Colour depth is read again from the file path, not taken from the loaded Image.
            imageInfo.ColorDepth = _commonWrapper.GetColorDepth(ImagePath);

            return imageInfo;
        }

        #endregion
    }
}
