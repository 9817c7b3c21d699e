/*
 * Connects the crop screen's view to the event bus and to the current image document. The
 * constructor subscribes to the crop events, and their handlers forward each value to the public
 * delegate callbacks the view assigns. The view's own changes go out through the Crop…Changed
 * methods, which publish them. NavigateTo must supply the document before a crop runs. Running a
 * crop reads the view's adjustment, maps it into the stored image's orientation, and hands it to
 * the document's crop service off the UI thread.
 */
#region

using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Prism.Events;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Events.FlipRotateEvents;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using CyraTo;
using System.Drawing;
using Point = System.Drawing.Point;
using Common.Infrastructure.Enums;

#endregion

namespace Common.Crop.Models
{
    public class CropImageModel
    {
        /// <summary>
        /// Stays null until NavigateTo is called, and CropImage and GetImageWithoutCrop use it
        /// without a null check.
        /// </summary>
        IImageDocument _document;

        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// These callbacks are set from outside, and every invocation uses ?. so an unassigned one
        /// is skipped; an unassigned GetActualCropAdjustment makes CropImage pass a null
        /// adjustment.
        /// </summary>
        public Action<CropMode> CropModeChanging;
        public Action<int> CropWidthChanging;
        public Action<int> CropHeightChanging;
        public Action<double> CropAngleChanging;
        public Action<bool> CropAngleIsChanging;
        public Action<bool> CropIsGoldenRatioChanging;
        public Action ResetCrop;
        public Func<CropAdjustment> GetActualCropAdjustment;
        public Func<BitmapSource, BitmapSource> GetCropImage;
        public Action<FlipRotateInfo> FlipRotateChanged;

        /// <summary>
        /// Subscriptions are made here, so crop events are handled as soon as the instance exists,
        /// even before a document is set.
        /// </summary>
        public CropImageModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        /// <summary>
        /// While cropping, the zoom, compare and quick-compare tools are turned off by publishing
        /// false to their enable events.
        /// </summary>
        public void NavigateTo(IImageDocument document)
        {
            _document = document;
            _document.LayersManager.SetCurrentModeLayout();

            _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(false);
        }

        public void CropModeChanged(CropMode cropMode)
        {
            _eventAggregator.GetEvent<CropModeChangedEvent>().Publish(cropMode);
        }

        public void CropAngleChanged(double angle)
        {
            _eventAggregator.GetEvent<CropAngleChangedEvent>().Publish(angle);
        }

        public void CropWidthChanged(int width)
        {
            _eventAggregator.GetEvent<CropWidthChangedEvent>().Publish(width);
        }

        public void CropHeightChanged(int height)
        {
            _eventAggregator.GetEvent<CropHeightChangedEvent>().Publish(height);
        }

        public void CropIsGoldenRatioChanged(bool isGoldenRatio)
        {
            _eventAggregator.GetEvent<CropIsGoldenRatioChangedEvent>().Publish(isGoldenRatio);
        }

        /// <summary>
        /// Resets the view to no golden-ratio overlay and no angle drag in progress, through the
        /// same callbacks the incoming events use.
        /// </summary>
        public void InitDefaultSettings()
        {
            RaiseCropIsGoldenRatioChanging(false);
            RaiseCropAngleIsChanging(false);
        }

        public IImageDocument GetImageDocument()
        {
            return _document;
        }

        public ImageVary GetImageWithoutCrop()
        {
            var document = GetImageDocument();
            ImageVary image = null;

            // Task.Run(...).Wait() blocks the caller until the async call ends; running the await
            // on a pool thread keeps its continuation off the caller's context. A failure surfaces
            // as an AggregateException from Wait.
            Task.Run(async () => { image = await document.CropService.GetFitToScreenWithoutCropAsync(); }).Wait();

            return image;
        }

        void Init()
        {
            // With keepSubscriberReferenceAlive false, Prism holds these handlers weakly, so the
            // model must be kept alive elsewhere or the subscriptions lapse; the handlers run on
            // the UI thread.
            _eventAggregator.GetEvent<CropExecuteEvent>().Subscribe(OnCropExecuteEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropAngleIsChangingEvent>().Subscribe(OnCropAngleIsChangingEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropAngleChangingEvent>().Subscribe(OnCropAngleChangingEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropModeChangingEvent>().Subscribe(OnCropModeChangingEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropWidthChangingEvent>().Subscribe(OnCropWidthChangingEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropHeightChangingEvent>().Subscribe(OnCropHeightChangingEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropIsGoldenRatioChangingEvent>().Subscribe(OnCropIsGoldenRatioChangingEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropResetEvent>().Subscribe(OnCropResetEvent, ThreadOption.UIThread, false);
            // This subscription uses the default publisher-thread option, so FlipRotateChanged
            // runs on whatever thread published it.
            _eventAggregator.GetEvent<FlipRotateChanged>().Subscribe(FlipRotateChangedEvent);
        }

        void FlipRotateChangedEvent(FlipRotateInfo obj)
        {
            FlipRotateChanged?.Invoke(obj);
        }

        /// <summary>
        /// Runs on a pool thread from OnCropExecuteEvent, so GetActualCropAdjustment is invoked off
        /// the UI thread.
        /// </summary>
        void CropImage()
        {
            var document = GetImageDocument();
            var cropAdjustment = GetActualCropAdjustment?.Invoke();

            var orientation = document.ImageStorage.FlipRotateInfo != null
                ? document.ImageStorage.FlipRotateInfo.GetImageOrientation()
                : ImageOrientationEnum.Normal;
            // The adjustment is in displayed (flipped/rotated) coordinates; for any non-normal
            // orientation its size and center are converted to the stored image's coordinates.
            if (orientation != ImageOrientationEnum.Normal && cropAdjustment != null)
            {
                cropAdjustment.CropSize = MiplFlipRotateHelper.GetFlipRotateSize(cropAdjustment.CropSize, orientation);
                cropAdjustment.CropCenter =
                    MiplFlipRotateHelper.GetFlipRotatePoint(cropAdjustment.CropCenter,
                        document.ImageStorage.ImageInfo.ImageSize, orientation);
                // Location is rebuilt as the top-left corner from the converted center, e.g.
                // center (300,200) with size 200x100 gives (200,150); odd sizes lose half a pixel
                // to integer division.
                cropAdjustment.CropLocation = new Point(
                    cropAdjustment.CropCenter.X - cropAdjustment.CropSize.Width / 2,
                    cropAdjustment.CropCenter.Y - cropAdjustment.CropSize.Height / 2);
            }
            document.CropService.CropImage(cropAdjustment);
        }

        /// <summary>
        /// The argument is ignored; any CropProcessingEvent closes the progress display and returns
        /// to the SizeTemplate module.
        /// </summary>
        void OnCropProcessingChanged(bool isProcessingChanged)
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.SizeTemplate);
        }

        void CropReset()
        {
            RaiseResetCrop();
        }

        async void OnCropExecuteEvent(bool isExecuteCrop)
        {
            if (isExecuteCrop)
            {
                // Unsubscribing first keeps repeated crop executions from stacking duplicate
                // OnCropProcessingChanged handlers.
                _eventAggregator.GetEvent<CropProcessingEvent>().Unsubscribe(OnCropProcessingChanged);
                _eventAggregator.GetEvent<CropProcessingEvent>().Subscribe(OnCropProcessingChanged, ThreadOption.UIThread, false);

                _eventAggregator.GetEvent<ShowProgress>()
                    .Publish(new ProgressInfo(TranslatorExtension.Translate("Applying Crop..."), false));
                // The handler is async void, so the UI thread is freed while the crop runs, and
                // completion is signalled only through CropProcessingEvent.
                await Task.Run(() => CropImage());
                return;
            }

            // A false request cancels the crop and returns to the editing module (SizeTemplate)
            // without changing the image.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.SizeTemplate);
        }

        void OnCropModeChangingEvent(CropMode cropMode)
        {
            CropModeChanging?.Invoke(cropMode);
        }

        void OnCropWidthChangingEvent(int width)
        {
            CropWidthChanging?.Invoke(width);
        }

        void OnCropHeightChangingEvent(int height)
        {
            CropHeightChanging?.Invoke(height);
        }

        void OnCropAngleChangingEvent(double angle)
        {
            CropAngleChanging?.Invoke(angle);
        }

        void OnCropAngleIsChangingEvent(bool isChanging)
        {
            RaiseCropAngleIsChanging(isChanging);
        }

        void RaiseCropAngleIsChanging(bool isChanging)
        {
            CropAngleIsChanging?.Invoke(isChanging);
        }

        void OnCropIsGoldenRatioChangingEvent(bool isGoldenRatio)
        {
            RaiseCropIsGoldenRatioChanging(isGoldenRatio);
        }

        void RaiseCropIsGoldenRatioChanging(bool isGoldenRatio)
        {
            CropIsGoldenRatioChanging?.Invoke(isGoldenRatio);
        }

        void RaiseResetCrop()
        {
            ResetCrop?.Invoke();
        }

        /// <summary>
        /// The event's bool payload is ignored; every reset event resets the crop.
        /// </summary>
        void OnCropResetEvent(bool obj)
        {
            CropReset();
        }
    }
}
