/*
 * Opens a file's thumbnail into a MiplImage through a CommonWrapper and converts it to a
 * BitmapSource. The constructors store the path, the open flags and an optional requested size,
 * and create the wrapper. LoadImage must run before GetImage, because GetImage converts whatever
 * Image currently holds. Without a requested size, RequestedSize stays the default empty size.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using Common.Core.MiplModels;
using CyraTo;

namespace Common.Core.Models.Image
{
    public class ThumbnailLoader
    {
        public string ImagePath { get; private set; }

        public Size RequestedSize { get; private set; }

        private CommonWrapper _commonWrapper;

        public MiplImage Image { get; set; }
        private ImageOpenFlagWrapper _imageOpenFlag;

        public ThumbnailLoader(string imagePath, ImageOpenFlagWrapper imageOpenFlag)
        {
            ImagePath = imagePath;
            _imageOpenFlag = imageOpenFlag;
            Init();
        }

        public ThumbnailLoader(string imagePath, Size requestedSize, ImageOpenFlagWrapper imageOpenFlag) : this(imagePath, imageOpenFlag)
        {
            RequestedSize = requestedSize;
        }

        private void Init()
        {
            _commonWrapper = new CommonWrapper();
        }

        public void LoadImage()
        {
            Image = _commonWrapper.OpenThumbnail(ImagePath, RequestedSize, _imageOpenFlag);
            // IsRaw reflects the last loaded image and stays false until LoadImage succeeds.
            IsRaw = Image.GetIsRaw();
        }

        public BitmapSource GetImage()
        {
            return _commonWrapper.GetOriginalImage(Image);
        }

        public bool IsRaw { get; private set; }
    }
}
