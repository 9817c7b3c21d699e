/*
 * Keeps the zoom scale, pan position, zoom mode and grid sizes of the displayed image in one
 * ImageStateInfo. Init shares it by reference with the position, part-image and grid calculators,
 * so they always see the latest values. Each public change method first takes a cloned snapshot
 * and edits the state through ScaleChange, PositionChange and the recalculation helpers. It then
 * hands the snapshot to RaiseEvents, which fires only the events whose values differ and ends with
 * ImageStateInfoChanged. Scale changes also publish can-increase and can-reduce flags on the Prism
 * event aggregator.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Zoom;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ZoomEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using Prism.Events;
using System;
using System.Drawing;
using System.Windows;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.Models.Image
{
    public class ImageState : IImageState
    {
        #region fields

        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Target scale for Manual mode and for ZoomToPointWithZoomModeChange; this class never
        /// changes it from 1.
        /// </summary>
        private double _defaultScale = 1;

        private ZoomScaleCalculateModel _zoomScaleCalculateModel;
        private ImagesGridCalculateModel _imagesGridCalculateModel;
        private ZoomPositionCalculateModel _zoomPositionCalculateModel;
        private PartImageCalculateModel _partImageCalculateModel;

        /// <summary>
        /// The single mutable state object; the three calculators built in Init hold this same
        /// reference.
        /// </summary>
        private ImageStateInfo _imageStateInfo;
        private ImageResizing _imageResizing;

        #endregion

        public ImageStateInfo ImageStateInfo
        {
            get
            {
                // Returning a clone stops callers from editing the state directly and lets each
                // method's snapshot keep the old values; handing out the live object would make
                // every comparison in RaiseEvents equal.
                return (ImageStateInfo)_imageStateInfo.Clone();
            }
        }

        #region events

        public event Action<ImageStateInfo> ImageStateInfoChanged;
        public event Action<Point> PositionChanged;
        public event Action<double> ScaleChanged;
        public event Action<ZoomModeEnum> ZoomModeChanged;
        public event Action<bool> IsCompareVisibleChanged;
        public event Action<System.Windows.Size> ImagesGridSizeChanged;
        public event Action ImageUpdating;
        public event Action ImageUpdated;
        public event Action<double> FitToScreenScaleChanged;

        #endregion

        #region constructors

        public ImageState()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        #endregion
        public ImageLoadState ImageLoadState { get; set; }

        #region public methods

        /// <summary>
        /// ZoomModeChange raises events from its own snapshot, and the outer RaiseEvents then
        /// compares against the state before the new size, so one change can be announced twice and
        /// ImageStateInfoChanged fires at least twice.
        /// </summary>
        public void InitImageState(Size fullImageSize)
        {
            ImageStateInfo prevImageStateInfo = ImageStateInfo;
            _imageStateInfo.ImagePixelSize = fullImageSize;
            ReCalculateScale();
            ZoomModeChange(GetDefaultZoomMode());
            RaiseEvents(prevImageStateInfo);
        }

        public void LoadMode(System.Windows.Size parentGridSize, bool isUseDpiScale)
        {
            // Set before ParentGridSizeChanged so the recalculation it triggers already sees the
            // DPI setting.
            _imageStateInfo.SetIsUseDpiScale(isUseDpiScale);
            ParentGridSizeChanged(parentGridSize);
        }

        /// <summary>
        /// Unlike InitImageState, this keeps the current zoom mode; ImageUpdating comes before
        /// every state event and ImageUpdated after all of them.
        /// </summary>
        public void UpdateImageState(Size fullImageSize, FlipRotateInfo flipRotateInfo)
        {
            RaiseImageUpdating();

            ImageStateInfo prevImageStateInfo = ImageStateInfo;
            _imageStateInfo.ImagePixelSize = fullImageSize;
            _imageStateInfo.FlipRotateInfo = flipRotateInfo;

            ReCalculateScale();

            RaiseEvents(prevImageStateInfo);

            RaiseImageUpdated();
        }

        public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            ImageStateInfo prevImageStateInfo = ImageStateInfo;

            // The calculator turns the delta and current scale into the target scale;
            // SetZoomScaleAndPosition then repositions around newPosition using the image pixel
            // that lay under it before the change.
            double newScale = _zoomScaleCalculateModel.ScaleCalculate(scaleDelta, _imageStateInfo.Scale);

            SetZoomScaleAndPosition(newScale, newPosition);

            RaiseEvents(prevImageStateInfo);
        }

        public void ZoomImageToPoint(Point newZoomPosition)
        {
            ImageStateInfo prevImageStateInfo = ImageStateInfo;

            // The pixel is taken at the current scale and passed back with that same scale, so
            // only the position changes.
            System.Drawing.Point mousePositionInPixel = GetImagePointInPixel(newZoomPosition);

            ZoomImageToPoint(newZoomPosition, mousePositionInPixel, _imageStateInfo.Scale);

            RaiseEvents(prevImageStateInfo);
        }

        public void MoveImage(Vector offset, Point currentPosition)
        {
            ImageStateInfo prevImageStateInfo = ImageStateInfo;

            // The returned position is stored without going through CheckZoomPosition.
            PositionChange(_zoomPositionCalculateModel.MoveImage(offset, currentPosition, _imageStateInfo.Scale));

            RaiseEvents(prevImageStateInfo);
        }

        public void ParentGridSizeChanged(System.Windows.Size size)
        {
            ImageStateInfo prevImageStateInfo = ImageStateInfo;
            _imageStateInfo.ParentGridSize = size;

            // The fit-to-screen scale is computed and broadcast before CalculateMinScale, which
            // rescales to it in Fit mode; grid size and position are then rechecked against the
            // resulting scale.
            CalculateFitToScreenScale();

            CalculateMinScale();

            CheckImagesGridSizeChanged(size);

            CheckZoomPosition();
            RaiseEvents(prevImageStateInfo);
        }

        public void SetIsCompareVisible(bool isVisible)
        {
            // Bypasses RaiseEvents; both events fire only when the value actually changes.
            if (_imageStateInfo.IsCompareVisibile != isVisible)
            {
                _imageStateInfo.IsCompareVisibile = isVisible;

                RaiseIsCompareVisibleChanged(_imageStateInfo.IsCompareVisibile);

                RaiseImageStateInfoChanged();
            }
        }

        public void ZoomScaleStepChange(bool isIncrease)
        {
            ImageStateInfo prevImageStateInfo = ImageStateInfo;

            if (isIncrease)
            {
                ScaleChange(_zoomScaleCalculateModel.ScaleIncrease(_imageStateInfo.Scale));
            }
            else
            {
                ScaleChange(_zoomScaleCalculateModel.ScaleReduce(_imageStateInfo.Scale));
            }

            RaiseEvents(prevImageStateInfo);
        }

        public void ZoomScaleChange(double scale)
        {
            // Zero and negative scales throw here, whereas ScaleChange silently ignores them.
            if (scale <= 0)
            {
                throw new System.ArgumentOutOfRangeException("Zoom scale cannot be less then 0");
            }

            ImageStateInfo prevImageStateInfo = ImageStateInfo;

            // The stored value is whatever ScaleSetValue returns for the requested and current
            // scale.
            ScaleChange(_zoomScaleCalculateModel.ScaleSetValue(scale, _imageStateInfo.Scale));

            RaiseEvents(prevImageStateInfo);
        }

        public void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            ImageStateInfo prevImageStateInfo = ImageStateInfo;

            _imageStateInfo.ZoomMode = zoomMode;

            // Scale first, then the position resets to the origin. Example: choosing Manual while
            // the fit-to-screen scale is exactly 1 and the current scale differs sets scale 1, and
            // CheckZoomMode then switches the mode back to Fit.
            SetDefaultScale();
            SetDefaultPosition();

            RaiseEvents(prevImageStateInfo);
        }

        public void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newPosition)
        {
            ImageStateInfo prevImageStateInfo = ImageStateInfo;

            _imageStateInfo.ZoomMode = zoomMode;

            // If the scale is already 1, nothing moves; otherwise CheckZoomMode inside ScaleChange
            // may replace the mode just set.
            SetZoomScaleAndPosition(_defaultScale, newPosition);

            RaiseEvents(prevImageStateInfo);
        }

        public bool IsCanMoveImage()
        {
            return _zoomPositionCalculateModel.IsCanMoveImage(_imageStateInfo.Scale);
        }

        public ZoomModeEnum GetDefaultZoomMode()
        {
            return ZoomModeEnum.Fit;
        }

        public Rectangle GetVisibleImageRect()
        {
            return _partImageCalculateModel.GetVisibleImageRect(_imageStateInfo.Scale, _imageStateInfo.Position);
        }

        public System.Drawing.Point GetImagePointInPixel(Point mousePosition)
        {
            return _partImageCalculateModel.GetImagePointInPixel(_imageStateInfo.Scale, _imageStateInfo.Position, mousePosition);
        }

        public System.Windows.Point GetPixelPointFromImagePoint(Point imagePoint)
        {
            return _partImageCalculateModel.GetPixelPointFromImagePoint(_imageStateInfo.Scale, _imageStateInfo.Position, imagePoint);
        }

        public Point GetImagePoint(Point mousePosition)
        {
            return _partImageCalculateModel.GetImagePoint(_imageStateInfo.Scale, _imageStateInfo.Position, mousePosition);
        }

        public Size GetImageSize()
        {
            return _imageStateInfo.ImagePixelSize;
        }

        public Rectangle GetLowImageRect()
        {
            return _partImageCalculateModel.GetVisibleImageRect(_imageStateInfo.Scale, _imageStateInfo.Position);
        }

        public System.Windows.Size GetPartImageSize()
        {
            return _partImageCalculateModel.GetPartImageSize(_imageStateInfo.Scale);
        }
        public double GetFitToScreenScale()
        {
            return _zoomScaleCalculateModel.GetFitToScreenScale();
        }

        public Size GetLowImageSize(Size imageSize)
        {
            // Grid size is scaled by DpiScale and rounded; example: an 800 x 600 grid at DpiScale
            // 1.25 gives limits of 1000 x 750.
            return _imageResizing.GetLowImageSize(imageSize,
                                                                     (int)Math.Round(_imageStateInfo.ImagesGridSize.Width * _imageStateInfo.DpiScale),
                                                                     (int)Math.Round(_imageStateInfo.ImagesGridSize.Height * _imageStateInfo.DpiScale));
        }

        public Size GetZoomImageSize(Size imageSize)
        {
            // A 0 x 0 or Empty grid gives no usable limit, so fit-to-screen sizing is used
            // instead.
            if (_imageStateInfo.ImagesGridSize == new System.Windows.Size(0, 0) || _imageStateInfo.ImagesGridSize == System.Windows.Size.Empty)
            {
                return _imageResizing.GetFitToScreenImageSize(imageSize);
            }

            return _imageResizing.GetMaxPossibleImageSize(imageSize,
                                                          (int)Math.Round(_imageStateInfo.ImagesGridSize.Width * _imageStateInfo.DpiScale),
                                                          (int)Math.Round(_imageStateInfo.ImagesGridSize.Height * _imageStateInfo.DpiScale));

        }

        public Size GetZoomImageSize()
        {
            var visibleImageRect = GetVisibleImageRect();

            return GetZoomImageSize(visibleImageRect.Size);
        }

        public Size GetFitToScreenImageSize(Size imageSize)
        {                                                              
            return _imageResizing.GetFitToScreenImageSize(imageSize);
        }

        #endregion

        #region private methods

        private void Init()
        {
            // Created first because the position, part-image and grid calculators take it in their
            // constructors; the zoom scale calculator gets values per call instead.
            _imageStateInfo = new ImageStateInfo();
            _zoomScaleCalculateModel = new ZoomScaleCalculateModel();
            _zoomPositionCalculateModel = new ZoomPositionCalculateModel(_imageStateInfo);
            _partImageCalculateModel = new PartImageCalculateModel(_imageStateInfo);
            _imagesGridCalculateModel = new ImagesGridCalculateModel(_imageStateInfo);
            _imageResizing = new ImageResizing();
        }

        private void CheckImagesGridSizeChanged(System.Windows.Size size)
        {
            System.Windows.Size newImagesGridSize = _imagesGridCalculateModel.CalculateImageGrid(size, _imageStateInfo.Scale);
            // Only the stored size changes here; ImagesGridSizeChanged is raised later by
            // RaiseEvents.
            if (_imageStateInfo.ImagesGridSize == newImagesGridSize)
            {
                return;
            }

            _imageStateInfo.SetImagesGridSize(newImagesGridSize);
        }

        private void ScaleChange(double newScale)
        {
            // Non-positive and unchanged scales are ignored, so nothing below, including the flag
            // events, runs for them.
            if (newScale <= 0)
            {
                return;
            }

            if (newScale == _imageStateInfo.Scale)
            {
                return;
            }

            // Minimum and maximum only decide the published flags; the scale is stored even
            // outside them. Example: with a minimum of 0.1, a new scale of 0.1 publishes
            // can-reduce false.
            if (newScale <= _zoomScaleCalculateModel.GetMinScale())
            {
                RaiseIsCanReduceScaleEvent(false);
            }
            else
            {
                RaiseIsCanReduceScaleEvent(true);
            }

            if (newScale >= _zoomScaleCalculateModel.GetMaxScale())
            {
                RaiseIsCanIncreaseScaleEvent(false);
            }
            else
            {
                RaiseIsCanIncreaseScaleEvent(true);
            }

            // Grid size, zoom mode and position are then rechecked in that order, each using the
            // new scale.
            _imageStateInfo.Scale = newScale;

            CheckImagesGridSizeChanged(_imageStateInfo.ParentGridSize);

            CheckZoomMode();

            CheckZoomPosition();
        }


        private void PositionChange(Point newPosition)
        {
            _imageStateInfo.Position = newPosition;
        }

        private bool CheckZoomMode()
        {

            // If AutoFit mode is on , checks, the Scale is fitting to screen scale.If is not sets to Manual.
            // If AutoFit mode is off , checks, the Scale is not fitting to screen scale.If it is - sets ITself to AutoFit.
            switch (_imageStateInfo.ZoomMode)
            {
                case ZoomModeEnum.Fit:
                    // Exact double comparison, so any difference from the fit-to-screen scale,
                    // however small, switches Fit to Manual.
                    if (_imageStateInfo.Scale != _zoomScaleCalculateModel.GetFitToScreenScale())
                    {
                        _imageStateInfo.ZoomMode = ZoomModeEnum.Manual;
                        return false;
                    }
                    break;

                case ZoomModeEnum.Manual:
                    if (_imageStateInfo.Scale == _zoomScaleCalculateModel.GetFitToScreenScale())
                    {
                        _imageStateInfo.ZoomMode = ZoomModeEnum.Fit;
                        return false;
                    }
                    break;
            }

            return true;
        }

        private void SetDefaultScale()
        {
            // Zoom modes other than Fit and Manual leave the scale untouched.
            switch (_imageStateInfo.ZoomMode)
            {
                case ZoomModeEnum.Fit:
                    ScaleChange(_zoomScaleCalculateModel.GetFitToScreenScale());
                    break;
                case ZoomModeEnum.Manual:
                    ScaleChange(_defaultScale);
                    break;
            }
        }

        private void SetDefaultPosition()
        {
            // Set after the scale change, so this origin does not pass through CheckZoomPosition.
            PositionChange(new Point(0, 0));
        }

        private void CalculateMinScale()
        {
            double minScale = _zoomScaleCalculateModel.CalculateMinScale();

            // Fit mode always follows the fit-to-screen scale; Manual is only raised to the
            // minimum. Example: Manual at 0.05 with a minimum of 0.1 becomes 0.1, while Manual at
            // 2 stays at 2.
            switch (_imageStateInfo.ZoomMode)
            {
                case ZoomModeEnum.Fit:
                    ScaleChange(_zoomScaleCalculateModel.GetFitToScreenScale());
                    break;
                case ZoomModeEnum.Manual:
                    if (_imageStateInfo.Scale < minScale)
                    {
                        ScaleChange(minScale);
                    }
                    break;
            }
        }

        private void CalculateFitToScreenScale()
        {
            // Derived from the image pixel size and the fit grid within the parent;
            // FitToScreenScaleChanged fires every time, changed or not.
            double auditToScreenScale = _zoomScaleCalculateModel.GetFitToScreenScale(_imageStateInfo.ImagePixelSize,
                                                                                     _imagesGridCalculateModel.GetFitToScreenGridSize(_imageStateInfo.ParentGridSize));

            RaiseFitToScreenScaleChanged(auditToScreenScale);
        }

        private void CheckZoomPosition()
        {
            PositionChange(_zoomPositionCalculateModel.CheckPositionImage(_imageStateInfo.Position, _imageStateInfo.Scale));
        }

        private void SetZoomScaleAndPosition(double newScale, Point scaleToPoint)
        {
            // An unchanged scale also skips the position update, so zooming to a new point at the
            // same scale does nothing.
            if (newScale == _imageStateInfo.Scale)
            {
                return;
            }

            // Read before ScaleChange because GetImagePointInPixel uses the stored scale;
            // afterwards it would map the point at the new scale.
            System.Drawing.Point mousePositionInPixel = GetImagePointInPixel(scaleToPoint);

            ScaleChange(newScale);

            ZoomImageToPoint(scaleToPoint, mousePositionInPixel, newScale);
        }

        private void ZoomImageToPoint(Point scaleToPoint, System.Drawing.Point mousePositionInPixel, double scale)
        {
            PositionChange(_zoomPositionCalculateModel.ZoomImageToPoint(scale, mousePositionInPixel, scaleToPoint));
        }

        private void ReCalculateScale()
        {
            // Skipped while the grid size is Empty; otherwise it runs the same steps as
            // ParentGridSizeChanged with the stored parent size.
            if (_imageStateInfo.ImagesGridSize == System.Windows.Size.Empty)
            {
                return;
            }

            CalculateFitToScreenScale();

            CalculateMinScale();

            CheckImagesGridSizeChanged(_imageStateInfo.ParentGridSize);

            CheckZoomPosition();
        }

        private void RaiseEvents(ImageStateInfo oldImageStateInfo)
        {
            // Fires grid size, zoom mode, scale and position in that order, each only when it
            // differs from the snapshot.
            if (oldImageStateInfo.ImagesGridSize != _imageStateInfo.ImagesGridSize)
            {
                RaiseImagesGridSizeChanged(_imageStateInfo.ImagesGridSize);
            }
            if (oldImageStateInfo.ZoomMode != _imageStateInfo.ZoomMode)
            {
                RaiseZoomModeChanged(_imageStateInfo.ZoomMode);
            }
            if (oldImageStateInfo.Scale != _imageStateInfo.Scale)
            {
                RaiseScaleChanged(_imageStateInfo.Scale);
            }
            if (oldImageStateInfo.Position != _imageStateInfo.Position)
            {
                RaisePositionChanged(_imageStateInfo.Position);
            }

            RaiseImageStateInfoChanged();
        }

        private void RaisePositionChanged(Point position)
        {
            if (PositionChanged != null)
            {
                PositionChanged(position);
            }
        }

        private void RaiseScaleChanged(double scale)
        {
            if (ScaleChanged != null)
            {
                ScaleChanged(scale);
            }
        }

        private void RaiseFitToScreenScaleChanged(double scale)
        {
            if (FitToScreenScaleChanged != null)
            {
                FitToScreenScaleChanged(scale);
            }
        }

        private void RaiseIsCompareVisibleChanged(bool isCompareVisible)
        {
            if (IsCompareVisibleChanged != null)
            {
                IsCompareVisibleChanged(isCompareVisible);
            }
        }

        private void RaiseZoomModeChanged(ZoomModeEnum zoomMode)
        {
            if (ZoomModeChanged != null)
            {
                ZoomModeChanged(zoomMode);
            }
        }

        private void RaiseImagesGridSizeChanged(System.Windows.Size size)
        {
            if (ImagesGridSizeChanged != null)
            {
                ImagesGridSizeChanged(size);
            }
        }

        private void RaiseImageStateInfoChanged()
        {
            if (ImageStateInfoChanged != null)
            {
                // Handlers receive a fresh clone, so they cannot alter the live state.
                ImageStateInfoChanged(ImageStateInfo);
            }
        }

        private void RaiseImageUpdating()
        {
            if (ImageUpdating != null)
            {
                ImageUpdating();
            }
        }

        private void RaiseImageUpdated()
        {
            if (ImageUpdated != null)
            {
                ImageUpdated();
            }
        }

        /// <summary>
        /// Published on the shared Prism aggregator rather than as a member event, so any
        /// subscriber to that aggregator receives it.
        /// </summary>
        private void RaiseIsCanReduceScaleEvent(bool isCanReduce)
        {
            (_eventAggregator.GetEvent<IsCanReduceScaleChangedEvent>() as PubSubEvent<bool>).Publish(isCanReduce);
        }

        private void RaiseIsCanIncreaseScaleEvent(bool isCanReduce)
        {
            (_eventAggregator.GetEvent<IsCanIncreaseScaleChangedEvent>() as PubSubEvent<bool>).Publish(isCanReduce);
        }

        #endregion
    }
}
