/*
 * Gives the image control one bindable surface. It owns the child view models for zoom, compare
 * visibility and background colour, and copies image, original image, size and processing-state
 * changes from ImageModel and ProcessingStateModel into its own properties. A document and control
 * settings may arrive in either order, and each arrival forwards whatever pair is currently stored
 * to the zoom and compare view models. LoadImageDocument subscribes to the models before loading,
 * and ResetControlSettings undoes both.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.ImageView.Interfaces;
using Common.ImageView.Models;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Events;

namespace Common.ImageView.ViewModels
{
	public class ImageViewModel : ObservableItem
	{
		#region Fields

		private IEventAggregator _eventAggregator;
		
		private IImageDocument _imageDocument;
		private IControlSettings _controlSettings;
		
		/// <summary>
		/// Created once in Init and exposed through properties so that the view can bind to their
		/// own state.
		/// </summary>
		private CompareVisibilityViewModel _compareVisibilityViewModel;
		private ZoomImageViewModel _zoomImageViewModel;
    private BackgroundColorViewModel _backgroundColorViewModel;

    /// <summary>
    /// Unprocessed image for comparison, kept separate from _image, the current processed result.
    /// </summary>
    private BitmapSource _originalImage;
		private BitmapSource _image;
    private double _imageWidth;
    private double _imageHeight;

		private bool _isImageProcessingNow;

		/// <summary>
		/// Source of image, original and size changes; it must be loaded with a document before it
		/// raises them.
		/// </summary>
		private ImageModel _imageModel;
		private ProcessingStateModel _processingStateModel;

		#endregion
		
		#region Constructors

		public ImageViewModel()
		{
			Init();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Set only from ImageSizeChanged; the equality check suppresses notifications when the
		/// size repeats.
		/// </summary>
		public double ImageWidth
		{
			get => _imageWidth;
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
	    get => _imageHeight;
	    set
	    {
		    if (_imageHeight != value)
		    {
			    _imageHeight = value;
			    RaisePropertyChanged(() => ImageHeight);
		    }
	    }
    }

    public BitmapSource OriginalImage
		{
			get => _originalImage;
			set
			{
				if (_originalImage != value)
				{
					_originalImage = value;
					RaisePropertyChanged (() => OriginalImage);
				}
			}
		}

		public BitmapSource Image
    {
			get => _image;
			set
			{
				if (_image != value)
				{
					_image = value;
					RaisePropertyChanged (() => Image);
				}
			}
		}
		
		public bool IsImageProcessingNow
		{
			get => _isImageProcessingNow;
			set
			{
				if (_isImageProcessingNow != value)
				{
					_isImageProcessingNow = value;
					RaisePropertyChanged (() => IsImageProcessingNow);
				}
			}
		}
		
		public CompareVisibilityViewModel CompareVisibilityViewModel
		{
			get => _compareVisibilityViewModel;
			set
			{
				if (_compareVisibilityViewModel != value)
				{
					_compareVisibilityViewModel = value;
					RaisePropertyChanged (() => CompareVisibilityViewModel);
				}
			}
		}
		public ZoomImageViewModel ZoomImageViewModel
		{
			get => _zoomImageViewModel;
			set
			{
				if (_zoomImageViewModel != value)
				{
					_zoomImageViewModel = value;
					RaisePropertyChanged (() => ZoomImageViewModel);
				}
			}
		}
		public BackgroundColorViewModel BackgroundColorViewModel
		{
			get => _backgroundColorViewModel;
			set
			{
				if (_backgroundColorViewModel != value)
				{
					_backgroundColorViewModel = value;
					RaisePropertyChanged (() => BackgroundColorViewModel);
				}
			}
		}

		#endregion
		
		/// <summary>
		/// Handlers are attached before ImageModel.LoadModel, so change events the model raises
		/// while loading already reach the properties. Loading another document without
		/// ResetControlSettings in between adds the += handlers again.
		/// </summary>
		public void LoadImageDocument(IImageDocument document)
		{
			_imageDocument = document;
			Subscribe();
			
			SetUpDocumentAndSettings (_controlSettings, document);

      _imageModel.LoadModel(document);
		}

		/// <summary>
		/// The document stored earlier may still be null here when settings arrive first.
		/// </summary>
		public void LoadControlSettings(IControlSettings controlSettings)
		{
      _controlSettings = controlSettings;
      
			SetUpDocumentAndSettings (controlSettings, _imageDocument);
		}

		/// <summary>
		/// Forwards the stored _controlSettings and the given document; the background colour view
		/// model does not take part.
		/// </summary>
		private void SetUpDocumentAndSettings (IControlSettings controlSettings, IImageDocument document)
		{
			_zoomImageViewModel.LoadControlSettings (_controlSettings, document);
			_compareVisibilityViewModel.LoadControlSettings(_controlSettings, document);
		}

		/// <summary>
		/// Called by the view when the document is cleared. It detaches the handlers first, so
		/// unloading the models cannot push values back into the bound properties.
		/// </summary>
		public void ResetControlSettings()
		{
			Unsubscribe();

			_zoomImageViewModel.ResetControlSettings();
			_compareVisibilityViewModel.ResetControlSettings();

			_imageModel.UnloadModel();
		}

		#region Initialization
		
		private void Init()
		{
			_compareVisibilityViewModel = new CompareVisibilityViewModel();
			_zoomImageViewModel = new ZoomImageViewModel();
			_backgroundColorViewModel = new BackgroundColorViewModel();
			
			_imageModel = new ImageModel();
			_processingStateModel = new ProcessingStateModel();

			// Taken from the shared event container, so every instance uses the same aggregator.
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
		}
		
		#endregion

		#region Subscribe & Unsubscribe

		/// <summary>
		/// ImageSizeChanged is assigned rather than added, so repeated subscription keeps exactly
		/// one size handler.
		/// </summary>
		private void Subscribe()
		{
			_imageModel.ImageCurrentChanged += OnImageCurrentChanged;
      _imageModel.ImageOriginalChanged += OnImageOriginalChanged;
      _imageModel.ImageSizeChanged = ImageSizeChanged; /* only subscribe*/ 
      
      _processingStateModel.ImageProcessingStateChanged += OnImageProcessingStateChanged;
    }

    private void Unsubscribe()
		{
      _imageModel.ImageCurrentChanged -= OnImageCurrentChanged;
      _imageModel.ImageOriginalChanged -= OnImageOriginalChanged;
      // Assigning null drops any size handler, including one set elsewhere.
      _imageModel.ImageSizeChanged = null; /* only unsubscribe */ 
      
      _processingStateModel.ImageProcessingStateChanged -= OnImageProcessingStateChanged;
    }

		#endregion

    #region Handling changes on Model

    /// <summary>
    /// System.Drawing.Size carries integer width and height, which are widened to double for
    /// binding.
    /// </summary>
    private void ImageSizeChanged(Size size)
    {
      ImageWidth = size.Width;
      ImageHeight = size.Height;
    }

    private void OnImageCurrentChanged(BitmapSource image)
    {
	    Image = image;
    }
		
		private void OnImageOriginalChanged(BitmapSource image)
		{
			OriginalImage = image;
		}
		
		/// <summary>
		/// Mirrors the processing model's flag so the view can show a busy state.
		/// </summary>
		private void OnImageProcessingStateChanged(bool isProcessing)
		{
			IsImageProcessingNow = isProcessing;
		}

		#endregion
	}
}
