/*
 * Gathers the state a GL image view binds to: current and original ImageVary images, size,
 * orientation, a processing flag, and child view models for zoom, compare visibility and
 * background color. The document and control settings can arrive in either order. Each loader
 * stores its argument, and the shared setup runs only once both are non-null. Setup subscribes to
 * GLImageModel and ProcessingStateModel events, loads the child view models and the image model,
 * and seeds the processing state. The private handlers then copy model events into bindable
 * properties, and ResetControlSettings unloads everything and detaches the handlers.
 */
using System.Drawing;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Common.ImageView.Interfaces;
using Common.MVVM;
using CyraTo;

namespace Common.GLImageView.ViewModels
{
    public class GLImageViewModel : ObservableItem
    {
        #region Fields
        private CompareVisibilityViewModel _compareVisibilityViewModel;
        private ZoomImageViewModel _zoomImageViewModel;
        private BackgroundColorViewModel _backgroundColorViewModel;
        /// <summary>
        /// Last settings passed to LoadControlSettings. It is kept so that a later
        /// LoadImageDocument can complete setup.
        /// </summary>
        private IControlSettings _controlSettings;
        private ImageVary _glImageOriginal;
        private ImageOrientationEnum _imageOrientation;
        /// <summary>
        /// Last document passed to LoadImageDocument. It is kept so that a later
        /// LoadControlSettings can complete setup.
        /// </summary>
        private IImageDocument _document;
        private ImageVary _glImage;
        private double _imageWidth;
        private double _imageHeight;
        private bool _isImageProcessingNow;
        private Size _imageSize;
        /// <summary>
        /// Source of the current image, original image, size and orientation events handled below.
        /// </summary>
        private GLImageModel _imageModel;
        /// <summary>
        /// Backing field for a flag whose value carries no meaning. Only its change, raised on each
        /// completed setup, matters.
        /// </summary>
        private bool _updateControlTrigger;
        /// <summary>
        /// Source of the processing flag. Setup feeds it the document's load state.
        /// </summary>
        private ProcessingStateModel _processingStateModel;
        #endregion

        #region Constructors

        public GLImageViewModel()
        {
            Init();
        }
        #endregion

        #region Properties

        public ImageOrientationEnum ImageOrientation
        {
            get { return _imageOrientation; }
            set
            {
                if (_imageOrientation != value)
                {
                    _imageOrientation = value;
                    RaisePropertyChanged(() => ImageOrientation);
                }
            }
        }

        /// <summary>
        /// Set together with ImageWidth and ImageHeight from the same size event, so all three
        /// agree after a change.
        /// </summary>
        public Size ImageSize
        {
            get { return _imageSize; }
            set
            {
                if (_imageSize != value)
                {
                    _imageSize = value;
                    RaisePropertyChanged(() => ImageSize);
                }
            }
        }

        public double ImageWidth
        {
            get { return _imageWidth; }
            set
            {
                if (_imageWidth != value)
                {
                    _imageWidth = value;
                    RaisePropertyChanged(() => ImageWidth);
                }
            }
        }

        public double ImageHeight
        {
            get { return _imageHeight; }
            set
            {
                if (_imageHeight != value)
                {
                    _imageHeight = value;
                    RaisePropertyChanged(() => ImageHeight);
                }
            }
        }
        public ImageVary GLImageOriginal
        {
            get { return _glImageOriginal; }
            set
            {
                if (_glImageOriginal != value)
                {
                    _glImageOriginal = value;
                    RaisePropertyChanged(() => GLImageOriginal);
                }
            }
        }

        public ImageVary GLImage
        {
            get { return _glImage; }
            set
            {
                if (_glImage != value)
                {
                    _glImage = value;
                    RaisePropertyChanged(() => GLImage);
                }
            }
        }

        public bool IsImageProcessingNow
        {
            get { return _isImageProcessingNow; }
            set
            {
                if (_isImageProcessingNow != value)
                {
                    _isImageProcessingNow = value;
                    RaisePropertyChanged(() => IsImageProcessingNow);
                }
            }
        }

        public CompareVisibilityViewModel CompareVisibilityViewModel
        {
            get { return _compareVisibilityViewModel; }
            set
            {
                if (_compareVisibilityViewModel != value)
                {
                    _compareVisibilityViewModel = value;
                    RaisePropertyChanged(() => CompareVisibilityViewModel);
                }
            }
        }

        public ZoomImageViewModel ZoomImageViewModel
        {
            get { return _zoomImageViewModel; }
            set
            {
                if (_zoomImageViewModel != value)
                {
                    _zoomImageViewModel = value;
                    RaisePropertyChanged(() => ZoomImageViewModel);
                }
            }
        }
        /// <summary>
        /// Setup inverts this instead of assigning a fixed value, so it always differs from its
        /// previous value and PropertyChanged fires on every setup. Views bound to it can then
        /// refresh even if nothing else changed.
        /// </summary>
        public bool UpdateControlTrigger
        {
            get { return _updateControlTrigger; }
            set
            {
                if (_updateControlTrigger != value)
                {
                    _updateControlTrigger = value;
                    RaisePropertyChanged(() => UpdateControlTrigger);
                }
            }
        }

        /// <summary>
        /// ViewModel для цвета фона изображения
        /// </summary>
        public BackgroundColorViewModel BackgroundColorViewModel
        {
            get { return _backgroundColorViewModel; }
            set
            {
                if (_backgroundColorViewModel != value)
                {
                    _backgroundColorViewModel = value;
                    RaisePropertyChanged(() => BackgroundColorViewModel);
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Passing null stores null and skips setup, but it does not unload the previous document
        /// or detach the handlers.
        /// </summary>
        public void LoadImageDocument(IImageDocument document)
        {
            _document = document;
            SetUpDocumentAndSettings(_controlSettings, document);
        }

        /// <summary>
        /// Same rule as LoadImageDocument. Setup runs only if a document has already been stored.
        /// </summary>
        public void LoadControlSettings(IControlSettings controlSettings)
        {
            _controlSettings = controlSettings;
            SetUpDocumentAndSettings(controlSettings, _document);
        }

        /// <summary>
        /// Subscribe runs before the child view models and models load, so events raised while they
        /// load reach the handlers. The trigger flips before the children load.
        /// </summary>
        private void SetUpDocumentAndSettings(IControlSettings controlSettings, IImageDocument document)
        {
            if (controlSettings == null || document == null)
                return;
            Subscribe();
            UpdateControlTrigger = !UpdateControlTrigger;
            _zoomImageViewModel.LoadControlSettings(controlSettings, document);
            _compareVisibilityViewModel.LoadControlSettings(controlSettings, document);
            _imageModel.LoadModel(document);
            // Passes the document's current load state to the processing model. Its
            // ImageProcessingStateChanged handler was attached just above and sets
            // IsImageProcessingNow.
            _processingStateModel.OnImageLoadStateChanged(document.ImageStorage.ImageState.ImageLoadState);
        }

        /// <summary>
        /// Unloads the image model, then the child view models, then detaches the handlers.
        /// _document and _controlSettings are kept, so calling either loader afterwards runs setup
        /// again with the stored other value.
        /// </summary>
        public void ResetControlSettings()
        {
            _imageModel.UnloadModel();
            _zoomImageViewModel.ResetControlSettings();
            _compareVisibilityViewModel.ResetControlSettings();
            Unsubscribe();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Child view models and models are created once here. Setup and reset reuse the same
        /// instances, and the background color view model is created but not loaded by setup.
        /// </summary>
        private void Init()
        {
            _compareVisibilityViewModel = new CompareVisibilityViewModel();
            _zoomImageViewModel = new ZoomImageViewModel();
            _backgroundColorViewModel = new BackgroundColorViewModel();
            _imageModel = new GLImageModel();
            _processingStateModel = new ProcessingStateModel();
        }

        private void Subscribe()
        {
            _imageModel.ImageCurrentChanged += OnImageCurrentChanged;
            _imageModel.ImageOriginalChanged += OnImageOriginalChanged;
            // Assigned rather than added to, so this replaces whatever handler the model held.
            // Unsubscribe clears it by setting null.
            _imageModel.ImageSizeChanged = ImageSizeChanged;
            _imageModel.ImageOrientationChanged += OnImageOrientationChanged;
            _processingStateModel.ImageProcessingStateChanged += OnImageProcessingStateChanged;
        }

        private void Unsubscribe()
        {
            _imageModel.ImageCurrentChanged -= OnImageCurrentChanged;
            _imageModel.ImageOriginalChanged -= OnImageOriginalChanged;
            _imageModel.ImageOrientationChanged -= OnImageOrientationChanged;
            _imageModel.ImageSizeChanged = null;
            _processingStateModel.ImageProcessingStateChanged -= OnImageProcessingStateChanged;
        }

        /// <summary>
        /// System.Drawing.Size holds integers, which are widened to double here. A 640×480 size
        /// gives ImageWidth 640 and ImageHeight 480, then ImageSize, and each raises its own
        /// notification if changed.
        /// </summary>
        private void ImageSizeChanged(Size size)
        {
            ImageWidth = size.Width;
            ImageHeight = size.Height;
            ImageSize = size;
        }

        private void OnImageOrientationChanged(ImageOrientationEnum imageOrientation)
        {
            ImageOrientation = imageOrientation;
        }

        /// <summary>
        /// Replaces the bound current image. The original image is handled separately by
        /// OnImageOriginalChanged.
        /// </summary>
        private void OnImageCurrentChanged(ImageVary image)
        {
            GLImage = image;
        }

        private void OnImageOriginalChanged(ImageVary image)
        {
            GLImageOriginal = image;
        }

        /// <summary>
        /// Mirrors the processing model's state into the bindable flag, which raises a notification
        /// only on an actual change.
        /// </summary>
        private void OnImageProcessingStateChanged(bool isProcessing)
        {
            IsImageProcessingNow = isProcessing;
        }
        #endregion
    }
}
