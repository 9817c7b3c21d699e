/*
 * Takes an image document and control settings, loads the part-image model for the document, and
 * sends mouse input to the brush or the move view model according to the control type. The
 * part-image model reports back through delegates that Subscribe sets and Unsubscribe clears, and
 * these fill the bound image, size and visibility properties. The view sets AvailableWidth and
 * AvailableHeight, and those values reach the image state through OnGetSizeView.
 * ResetControlSettings must run before a new LoadControlSettings, because it reads the control
 * type of the previous load. Every mouse handler does nothing while no image state is loaded.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.ImageView.Interfaces;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;

namespace Common.ImageView.ViewModels
{
    /// <summary>
    /// View model for the zoomed part of the image. It exposes the part images and their size for
    /// binding and sends mouse input to the move and brush view models according to the control
    /// type set in LoadControlSettings.
    /// </summary>
    public class ZoomImageViewModel : ObservableItem
    {
        #region Fields

        /// <summary>
        /// Source of the part images and their size; it calls this view model only through the
        /// delegates set in Subscribe.
        /// </summary>
        private PartImageModel _partImageModel;
        /// <summary>
        /// Init creates both view models once, and every load reuses them; _controlType decides
        /// which one gets the left button and move events.
        /// </summary>
        private MoveViewModel _moveViewModel;
        private BrushViewModel _brushViewModel;

        /// <summary>
        /// Null until LoadControlSettings gets both arguments, and null again after
        /// ResetControlSettings; ZoomMode and Position read through it without a check.
        /// </summary>
        private IImageState _imageState;
        /// <summary>
        /// Kept after ResetControlSettings, so a reset followed by a load reads the old value first
        /// and the new one after.
        /// </summary>
        private NavigationToViewEnum _controlType;
        /// <summary>
        /// Optional actions from the control settings; when the one that matches the click count is
        /// set, it replaces the tool's normal behaviour.
        /// </summary>
        private Action _singleClickAction;
        private Action _doubleClickAction;

        private BitmapSource _partImage;
        private BitmapSource _partOriginalImage;
        private SolidColorBrush _backgroundColor;
        private bool _isZoomImagesVisible;
        /// <summary>
        /// These two values are bound to the width and height of the image grid in ZoomImages; only
        /// OnPartImageSizeChanged sets them.
        /// </summary>
        private double _partImageActualWidth;
        private double _partImageActualHeight;
        /// <summary>
        /// Both stay 0 until the view sets them, so OnGetSizeView reports a zero size before that.
        /// </summary>
        private double _availableWidth;
        private double _availableHeight;

        private DelegateCommand _parentGridSizeChangedCommand;
        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;
        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonUpCommand;
        private DelegateCommand<MouseEventArgs> _mouseMoveCommand;
        private DelegateCommand<MouseEventArgs> _mouseEnterCommand;
        private DelegateCommand<MouseEventArgs> _mouseLeaveCommand;
        private DelegateCommand<MouseWheelEventArgs> _mouseWheelCommand;

        #endregion

        #region Constructors

        public ZoomImageViewModel()
        {
            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Current (processed) image of the visible part.
        /// </summary>
        public BitmapSource PartImage
        {
            get => _partImage;
            set
            {
                if (_partImage != value)
                {
                    _partImage = value;
                    RaisePropertyChanged(() => PartImage);
                }
            }
        }

        /// <summary>
        /// Original image of the visible part.
        /// </summary>
        public BitmapSource PartOriginalImage
        {
            get => _partOriginalImage;
            set
            {
                if (_partOriginalImage != value)
                {
                    _partOriginalImage = value;
                    RaisePropertyChanged(() => PartOriginalImage);
                }
            }
        }

        /// <summary>
        /// Background of the view behind the images, as chosen under View > Background.
        /// </summary>
        public SolidColorBrush BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    RaisePropertyChanged(() => BackgroundColor);
                }
            }
        }

        /// <summary>
        /// Bound to the visibility of both zoom images; hiding them leaves the viewbox at its size,
        /// so brush positions can still be measured.
        /// </summary>
        public bool IsZoomImagesVisible
        {
            get => _isZoomImagesVisible;
            set
            {
                if (_isZoomImagesVisible != value)
                {
                    _isZoomImagesVisible = value;
                    RaisePropertyChanged(() => IsZoomImagesVisible);
                }
            }
        }

        public double PartImageActualWidth
        {
            get => _partImageActualWidth;
            set
            {
                if (_partImageActualWidth != value)
                {
                    _partImageActualWidth = value;
                    RaisePropertyChanged(() => PartImageActualWidth);
                }
            }
        }

        public double PartImageActualHeight
        {
            get => _partImageActualHeight;
            set
            {
                if (_partImageActualHeight != value)
                {
                    _partImageActualHeight = value;
                    RaisePropertyChanged(() => PartImageActualHeight);
                }
            }
        }

        /// <summary>
        /// Width of the space the view has for the image; set by the view before
        /// ParentGridSizeChangedCommand runs.
        /// </summary>
        public double AvailableWidth
        {
            get => _availableWidth;
            set
            {
                if (_availableWidth != value)
                {
                    _availableWidth = value;
                    RaisePropertyChanged(() => AvailableWidth);
                }
            }
        }

        public double AvailableHeight
        {
            get => _availableHeight;
            set
            {
                if (_availableHeight != value)
                {
                    _availableHeight = value;
                    RaisePropertyChanged(() => AvailableHeight);
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first access and then kept, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand ParentGridSizeChangedCommand =>
            _parentGridSizeChangedCommand ??
            (_parentGridSizeChangedCommand = new DelegateCommand(ParentGridSizeChangedCommandExecute));

        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand =>
            _mouseLeftButtonDownCommand ??
            (_mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonDownCommandExecute));

        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonUpCommand =>
            _mouseLeftButtonUpCommand ??
            (_mouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUpCommandExecute));

        public DelegateCommand<MouseEventArgs> MouseMoveCommand =>
            _mouseMoveCommand ??
            (_mouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMoveCommandExecute));

        public DelegateCommand<MouseEventArgs> MouseEnterCommand =>
            _mouseEnterCommand ??
            (_mouseEnterCommand = new DelegateCommand<MouseEventArgs>(MouseEnterCommandExecute));

        public DelegateCommand<MouseEventArgs> MouseLeaveCommand =>
            _mouseLeaveCommand ??
            (_mouseLeaveCommand = new DelegateCommand<MouseEventArgs>(MouseLeaveCommandExecute));

        public DelegateCommand<MouseWheelEventArgs> MouseWheelCommand =>
            _mouseWheelCommand ??
            (_mouseWheelCommand = new DelegateCommand<MouseWheelEventArgs>(MouseWheelCommandExecute));

        #endregion

        #region Public Methods

        public void LoadControlSettings(IControlSettings controlSettings, IImageDocument document)
        {
            // Document and settings arrive separately; nothing is loaded until both are known.
            if (controlSettings == null || document == null)
                return;

            // The callbacks are set before the part model loads, so anything it reports while
            // loading already reaches the properties.
            Subscribe();

            _imageState = document.ImageStorage.ImageState;
            // The image state learns the view's size and DPI scale before any resize reaches it.
            _imageState.LoadMode(OnGetSizeView(), true);
            // Taken from the settings at each load; later changes come through the
            // BackgroundColorChangedEvent subscription made in Init.
            BackgroundColor = CommonSettings.Instance.GetSelectedBackgroundColor();
            _partImageModel.LoadModel(document);

            _controlType = controlSettings.ControlType;
            _singleClickAction = controlSettings.SingleClickAction;
            _doubleClickAction = controlSettings.DoubleClickAction;

            // The move view model is loaded for every control type, because the mouse wheel uses
            // it even when a brush control handles the left button.
            _moveViewModel.LoadControlSettings(controlSettings, document);
            if (IsBrushControl())
            {
                _brushViewModel.LoadControlSettings(controlSettings, document);
            }
        }

        public void ResetControlSettings()
        {
            // Uses the control type of the last load, so it must run before a new load.
            Unsubscribe();
            // Unsubscribe runs first, so nothing the part model does while it unloads reaches the
            // bound properties.
            _partImageModel.UnloadModel();
            _moveViewModel.ResetControlSettings();
            if (IsBrushControl())
            {
                _brushViewModel.ResetControlSettings();
            }

            // With the state cleared, every mouse handler and the resize handler become no-ops
            // until the next load.
            _imageState = null;
        }

        #endregion

        #region Initialization

        private void Init()
        {
            _partImageModel = new PartImageModel();
            _moveViewModel = new MoveViewModel();
            _brushViewModel = new BrushViewModel();
            // Subscribed once per instance and never removed, so background changes reach the view
            // even while no document is loaded; handlers run on the UI thread.
            EventContainer.EventInstance.EventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(color => BackgroundColor = color, ThreadOption.UIThread);
        }

        private void Subscribe()
        {
            _partImageModel.ImageOriginalChanged = OnImageOriginalChanged;
            _partImageModel.PartImageSizeChanged = OnPartImageSizeChanged;
            _partImageModel.PartImagesVisibleChanged = OnPartImagesVisibleChanged;
            _partImageModel.GetSizeView = OnGetSizeView;

            // A drag in the move view model tells the part model when an image change starts and
            // stops.
            _moveViewModel.StartMoveImage = _partImageModel.ImageStartChange;
            _moveViewModel.StopMoveImage = _partImageModel.ImageStopChange;
        }

        private void Unsubscribe()
        {
            // Clearing every delegate means a part model that is later reused by another load
            // cannot update this view model through stale callbacks.
            _partImageModel.ImageOriginalChanged = null;
            _partImageModel.PartImageSizeChanged = null;
            _partImageModel.PartImagesVisibleChanged = null;
            _partImageModel.GetSizeView = null;

            _moveViewModel.StartMoveImage = null;
            _moveViewModel.StopMoveImage = null;
        }

        #endregion

        #region Handling changes on Model

        private void OnImageOriginalChanged(BitmapSource image)
        {
            PartOriginalImage = image;
        }

        private void OnPartImageSizeChanged(Size size)
        {
            PartImageActualWidth = size.Width;
            PartImageActualHeight = size.Height;
        }

        private void OnPartImagesVisibleChanged(bool isVisible)
        {
            IsZoomImagesVisible = isVisible;
        }

        /// <summary>
        /// Example: with AvailableWidth 800 and AvailableHeight 600, this returns a Size of 800 by
        /// 600 for the image state.
        /// </summary>
        private Size OnGetSizeView()
        {
            return new Size(AvailableWidth, AvailableHeight);
        }

        #endregion

        #region Command handlers

        private void ParentGridSizeChangedCommandExecute()
        {
            // A resize that arrives before a load is ignored, because no image state exists yet.
            _imageState?.ParentGridSizeChanged(OnGetSizeView());
        }

        private void MouseLeftButtonDownCommandExecute(MouseButtonEventArgs args)
        {
            if (_imageState == null)
                return;

            // A click action set in the control settings replaces the default tool behaviour.
            Action customAction = args.ClickCount == 2 ? _doubleClickAction : _singleClickAction;
            // Example: a press with ClickCount 2 while a double-click action is set runs that
            // action, and no stroke or image move starts.
            if (customAction != null)
            {
                customAction.Invoke();
                return;
            }

            // The brush view model also skips presses with ClickCount 2 on its own, in case no
            // double-click action is set.
            if (IsBrushControl())
            {
                _brushViewModel.StartMove(ZoomMode, args);
            }
            else
            {
                _moveViewModel.StartMove(ZoomMode, args);
            }
        }

        private void MouseLeftButtonUpCommandExecute(MouseButtonEventArgs args)
        {
            if (_imageState == null)
                return;

            // The release goes to the view model that the press chose, as long as the control type
            // has not changed in between.
            if (IsBrushControl())
            {
                _brushViewModel.StopMove(ZoomMode);
            }
            else
            {
                _moveViewModel.StopMove(ZoomMode);
            }
        }

        private void MouseMoveCommandExecute(MouseEventArgs args)
        {
            if (_imageState == null)
                return;

            // The brush view model measures its position from the event relative to the viewbox
            // and does not use the Position passed here.
            if (IsBrushControl())
            {
                _brushViewModel.Move(Position, args);
            }
            else
            {
                _moveViewModel.Move(Position, args);
            }
        }

        private void MouseEnterCommandExecute(MouseEventArgs args)
        {
            // Only the brush view model uses Enter and Leave; they set and clear the viewbox it
            // uses for hover positions.
            if (_imageState != null && IsBrushControl())
            {
                _brushViewModel.Enter(Position, args);
            }
        }

        private void MouseLeaveCommandExecute(MouseEventArgs args)
        {
            if (_imageState != null && IsBrushControl())
            {
                _brushViewModel.Leave(Position, args);
            }
        }

        private void MouseWheelCommandExecute(MouseWheelEventArgs args)
        {
            // The brush viewers ignore the wheel.
            if (_imageState == null || _controlType == NavigationToViewEnum.BrushViewer ||
                _controlType == NavigationToViewEnum.BrushViewerDrag)
                return;

            // Pixel viewers are brush controls for the left button, but they reach this line and
            // still zoom with the wheel.
            _moveViewModel.ZoomToPoint(args);
        }

        #endregion

        /// <summary>
        /// Both properties dereference _imageState without a null check, so callers check it first,
        /// as every handler here does.
        /// </summary>
        private ZoomModeEnum ZoomMode => _imageState.ImageStateInfo.ZoomMode;

        private Point Position => _imageState.ImageStateInfo.Position;

        /// <summary>
        /// Control types whose left button draws instead of moving the image.
        /// </summary>
        private bool IsBrushControl()
        {
            // Example: PixelViewerHalf returns true, so its left button draws through the brush
            // view model; any type not listed returns false and moves the image.
            switch (_controlType)
            {
                case NavigationToViewEnum.BrushViewer:
                case NavigationToViewEnum.BrushViewerDrag:
                case NavigationToViewEnum.PixelViewer:
                case NavigationToViewEnum.PixelViewerHalf:
                case NavigationToViewEnum.PixelViewerQuarter:
                case NavigationToViewEnum.PixelViewerDrag:
                    return true;
                default:
                    return false;
            }
        }
    }
}
