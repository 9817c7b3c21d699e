/*
 * Keeps the image's flip and rotation state in one FlipRotateInfo object, which the constructor
 * also gives to image storage so both refer to it. Rotate, flip and set calls change that object
 * in place and nothing more. Image size and the UI are refreshed only through UpdateImageSize and
 * RaiseUIUpdate.
 */
using Common.Core.Controllers;
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;

namespace Common.Core.Managers
{
    public class FlipRotateImageManager
    {
        private FlipRotateInfo _flipRotateInfo;
        private IImageStorage _imageStorage;
        private UIController _uiController;

        public FlipRotateInfo FlipRotateInfo { get { return _flipRotateInfo; } }

        public FlipRotateImageManager(
            IImageStorage imageStorage,
            UIController uiController)
        {
            _flipRotateInfo = new FlipRotateInfo();
            _imageStorage = imageStorage;
            // Storage holds this same instance, so later in-place changes reach it without
            // reassigning.
            _imageStorage.FlipRotateInfo = _flipRotateInfo;

            _uiController = uiController;
        }

        public void RotateCW()
        {
            _flipRotateInfo.RotateImageCW();
        }

        public void RotateCCW()
        {
            _flipRotateInfo.RotateImageCCW();
        }

        public void UpdateImageSize()
        {
            _imageStorage.UpdateImageSize(_flipRotateInfo);
        }

        public void FlipVertical()
        {
            _flipRotateInfo.FlipImageVertical();
        }

        public void FlipHorizontal()
        {
            _flipRotateInfo.FlipImageHorizontal();
        }

        public void SetFlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            // The field is never reassigned; the new state is set on the existing instance that
            // storage also holds.
            _flipRotateInfo.SetFlipRotateInfo(flipRotateInfo);
        }

        public void SetFlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            _flipRotateInfo.SetFlipRotateInfo(imageOrientation);
        }

        public void RaiseUIUpdate()
        {
            _uiController.UpdatePresetsPreview();
            _uiController.RaiseFlipRotateChanged(_flipRotateInfo);
        }
    }
}
