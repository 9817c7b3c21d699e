/*
 * Drives a linear gradient tool: the view model holds the center point, angle and blend distance,
 * and on each gradient command it pushes them into a LinearGradientModel, then previews or applies
 * the gradient. The same model instance is shared with the ToolBarViewModel created alongside it.
 * Navigation sets the working lifetime. OnNavigateTo subscribes to model and toolbar events, hands
 * the document to both, and builds the control settings whose start-draw callback marks the
 * control initialized. OnNavigateFrom releases the document and removes those subscriptions.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.ImageView.Interfaces;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.LinearGradient.Models;
using Common.LinearGradient.Views;
using Common.MVVM;
using Prism.Commands;

namespace Common.LinearGradient.ViewModels {
	internal class LinearGradientViewModel : ObservableItem, INavigateAware {
		LinearGradientModel _gradientModel;
		ImageVary _partImageZoom;
		Dispatcher _uiDispatcher;
		IControlSettings _controlSettings;
		IImageDocument _imageDocument;
		ToolBarViewModel _toolBarViewModel;

		Point _centerPoint;
		double _angleRadians;
		double _blendDistance;
		bool _isControlInitialized;
		double _imageRotateAngle;

		DelegateCommand<bool?> _gradientChangedCommand;

		bool _isMaskVisible;
		double _imageControlWidth;
		double _imageControlHeight;

		FrameworkElement _toolbarView;

		/// <summary>
		/// Each setter in this class returns early when the new value equals the stored one, so
		/// assigning the same value again raises no change notification.
		/// </summary>
		public Point CenterPoint {
			get {
				return _centerPoint;
			}
			set {
				if ( _centerPoint == value) {
					return;
				}
				_centerPoint = value;
				RaisePropertyChanged(() => CenterPoint);
			}
		}
		public double AngleRadians {
			get {
				return _angleRadians;
			}
			set {
				if (_angleRadians == value) {
					return;
				}
				_angleRadians = value;
				RaisePropertyChanged(() => AngleRadians);
			}
		}
		public double BlendDistance {
			get {
				return _blendDistance;
			}
			set {
				if (_blendDistance == value) {
					return;
				}
				_blendDistance = value;
				RaisePropertyChanged(() => BlendDistance);
			}
		}
		public bool IsControlInitialized {
			get {
				return _isControlInitialized;
			}
			set {
				if (_isControlInitialized == value) {
					return;
				}
				_isControlInitialized = value;
				// The model is told before listeners are notified, so anything reacting to the
				// property change sees the model already updated.
				_gradientModel.SetGradientChanged(_isControlInitialized);
				RaisePropertyChanged(() => IsControlInitialized);
			}
		}

		public DelegateCommand<bool?> GradientChangedCommand {
			get {
				// Created on first read and reused afterwards, so every binding shares one command
				// instance.
				return _gradientChangedCommand ?? ( _gradientChangedCommand = new DelegateCommand<bool?>(
					param => GradientChangedCommandExecute(param)
					)
				);
			}
		}

		public ToolBarViewModel ToolBarViewModel {
			get {
				return _toolBarViewModel;
			}
			set {
				if (_toolBarViewModel != value) {
					_toolBarViewModel = value;
					RaisePropertyChanged(() => ToolBarViewModel);
				}
			}
		}
		public ImageVary PartImageZoom {
			get {
				return _partImageZoom;
			}
			private set {
				if ( _partImageZoom != value) {
					_partImageZoom = value;
					RaisePropertyChanged(() => PartImageZoom);
				}
			}
		}
		public IControlSettings ControlSettings {
			get {
				return _controlSettings;
			}
			set {
				if (_controlSettings != value) {
					_controlSettings = value;
					RaisePropertyChanged(() => ControlSettings);
				}
			}
		}
		public IImageDocument ImageDocument {
			get {
				return _imageDocument;
			}
			set {
				if (_imageDocument != value) {
					_imageDocument = value;
					RaisePropertyChanged(() => ImageDocument);
				}
			}
		}

		public FrameworkElement ToolbarView {
			get {
				return _toolbarView;
			}
			set {
				// The static Equals handles null on either side, so setting null twice raises only
				// one notification.
				if ( Equals( _toolbarView, value ) ) {
					return;
				}
				_toolbarView = value;
				RaisePropertyChanged( () => ToolbarView );
			}
		}
		public bool IsMaskVisible {
			get {
				return _isMaskVisible;
			}
			set {
				if ( _isMaskVisible != value ) {
					_isMaskVisible = value;
					RaisePropertyChanged( () => IsMaskVisible );
				}
			}
		}
		public double ImageControlWidth {
			get {
				return _imageControlWidth;
			}
			set {
				if ( _imageControlWidth != value ) {
					_imageControlWidth = value;
					RaisePropertyChanged( () => ImageControlWidth);
				}
			}
		}
		public double ImageControlHeight {
			get {
				return _imageControlHeight;
			}
			set {
				if ( _imageControlHeight != value ) {
					_imageControlHeight = value;
					RaisePropertyChanged( () => ImageControlHeight );
				}
			}
		}

		public LinearGradientViewModel() {
			Init();
		}

		void Init() {
			// Only the two listed application IDs get a toolbar view; for any other ID ToolbarView
			// stays null.
			switch ( ApplicationHelper.Instance.ApplicationID ) {
				case ApplicationIDEnum.AuroraHDR:
					ToolbarView = new ToolBarLinearGradientAuroraView();
					break;
				case ApplicationIDEnum.LuminarHDR:
					ToolbarView = new ToolBarLinearGradientLuminarView();
					break;
			}
			_gradientModel = new LinearGradientModel();
			_uiDispatcher = Dispatcher.CurrentDispatcher;
			// The toolbar view model receives the same model instance as this class, so both act
			// on one gradient state.
			_toolBarViewModel = new ToolBarViewModel(_gradientModel);
		}

		void GradientChangedCommandExecute(bool? isPreview) {
			// A null parameter does nothing; true previews the gradient, false applies it.
			if ( !isPreview.HasValue) {
				return;
			}

			// The gradient tool draws over the image view, so its drag is the start of drawing.
			OnStartDraw(_centerPoint);
			
			// Values reach the model only here, so edits to CenterPoint, AngleRadians and
			// BlendDistance leave the model unchanged until the command runs.
			_gradientModel.UpdateCenterPoint(_centerPoint);
			_gradientModel.UpdateAngleRadians(_angleRadians);
			_gradientModel.UpdateBlendDistance(_blendDistance);
			
			if (isPreview.Value) {
				_gradientModel.PreviewGradient();
			} else {
				_gradientModel.ApplyGradient();

			}
		}

		void OnCurrentLayoutChanged() {
			ReinitControl();
		}

		void ReinitControl() {
			// The flag is false at the end in every case. If it was true, the first assignment
			// clears it and the second is a no-op. If it was false, it goes true then false, so
			// the model sees SetGradientChanged(true) then SetGradientChanged(false) and listeners
			// get two notifications.
			IsControlInitialized = !IsControlInitialized;
			IsControlInitialized = false;
			_toolBarViewModel.RedrawMask();
		}
		void OnPartImageCurrentChanged(ImageVary imageVary) {
			PartImageZoom = imageVary;
		}

		/// <summary>
		/// Of the three draw callbacks, only this one changes state; Drawing and StopDraw do
		/// nothing, and the point argument is not used.
		/// </summary>
		void OnStartDraw(Point point) {
			IsControlInitialized = true;
		}
		void OnDrawing(Point point) {
		}
		void OnStopDraw() {
		}

		IControlSettings CreateControlSettings(IImageDocument imageDocument) {
			var controlSettings = new ControlSettings() {
				ControlType = NavigationToViewEnum.LinearGradient,
				IsCanQuickCompare = true,
				IsCanCompare = false,
				StartZoomMode = ZoomModeEnum.MakeToFit,
				StartDraw = OnStartDraw,
				StopDraw = OnStopDraw,
				Drawing = OnDrawing
			};
			return controlSettings;
		}

		void OnMaskVisibilityChanged( bool isMaskVisible ) {
			IsMaskVisible = isMaskVisible;
		}

		void OnImageSizeChanged( Size size ) {
			// Height is set before width, and each raises its own change notification.
			ImageControlHeight = size.Height;
			ImageControlWidth = size.Width;
		}

		#region INavigateAware
		public void OnNavigateTo(IImageDocument document) {
			if (document == null) {
				return;
			}
			
			// Handlers are attached before NavigateTo, so events the model raises while loading
			// the document reach them. Calling this twice without OnNavigateFrom attaches each
			// handler twice.
			_gradientModel.CurrentLayoutChanged += OnCurrentLayoutChanged;
			_gradientModel.PartImageCurrentChanged += OnPartImageCurrentChanged;
			_gradientModel.ImageSizeChanged += OnImageSizeChanged;

			_toolBarViewModel.ReinitControl += ReinitControl;


			_gradientModel.NavigateTo(document);
			this.ToolBarViewModel.OnNavigateTo( document );

			ControlSettings = CreateControlSettings(document);
			ImageDocument = document;

			// Attached only after the toolbar has navigated, so mask changes raised during its
			// OnNavigateTo are not seen here.
			_toolBarViewModel.MaskVisibilityChanged += OnMaskVisibilityChanged;
		}


		/// <summary>
		/// There is no null check here; removing a handler that was never attached is a no-op for
		/// C# events.
		/// </summary>
		public void OnNavigateFrom() {
			_gradientModel.NavigateFrom();
			this.ToolBarViewModel.OnNavigateFrom();
			ImageDocument = null;

			_gradientModel.CurrentLayoutChanged -= OnCurrentLayoutChanged;
			_gradientModel.PartImageCurrentChanged -= OnPartImageCurrentChanged;
			_gradientModel.ImageSizeChanged -= OnImageSizeChanged;


			_toolBarViewModel.ReinitControl -= ReinitControl;

			_toolBarViewModel.MaskVisibilityChanged -= OnMaskVisibilityChanged;
		}

		#endregion
	}
}
