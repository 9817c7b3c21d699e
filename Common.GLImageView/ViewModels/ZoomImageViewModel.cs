/*
 * Acts as the view model behind a zoomable image control whose behaviour depends on its mode:
 * plain zoom and pan, colour picker, pixel viewers or brush viewers. LoadControlSettings attaches
 * handlers to a zoom-state model and a part-image model, loads both from the document, and
 * prepares the move, brush or picker helper that the mode needs; ResetControlSettings undoes that
 * for the same mode. Model callbacks flow into bindable properties such as state, scale, margin,
 * images, visibility and background colour. Mouse commands from the view are routed by mode to
 * those helpers, and holding the space key turns a pixel-viewer press into a pan. Four flags carry
 * the input state between handlers: space held, button held, pan in progress, and a pan waiting to
 * be forced.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.GLImageView.Models;
using Common.ImageView.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.Styles.Helpers;
using Prism.Commands;
using Prism.Events;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Common.GLImageView.ViewModels
{
    /// <summary>
    /// Every bindable property below compares with != before writing, so assigning a value the
    /// property already holds raises no change notification.
    /// </summary>
    public class ZoomImageViewModel : ObservableItem
    {
        #region Models

        /// <summary>
        /// Содержит основную информации об изображении.
        /// </summary>
        private ZoomImageModel _zoomImageModel;

        /// <summary>
        /// Содержит основную информации об изображении.
        /// </summary>
        private PartImageModel _partImageModel;

        /// <summary>
        /// ViewModel кисти.
        /// </summary>
        private BrushViewModel _brushViewModel;

        /// <summary>
        /// ViewModel перемещения изображения.
        /// </summary>
        private MoveViewModel _moveViewModel;

        #endregion

        #region ViewModels

        /// <summary>
        /// Содержит информацию о ширине отображаемого оригинального изображения на экране.
        /// </summary>
        private double _partImageActualWidth;

        /// <summary>
        /// Содержит информацию о высоте отображаемого оригинального изображения на экране.
        /// </summary>
        private double _partImageActualHeight;

        /// <summary>
        /// Содержит информацию о ширине отображаемого текущего изображения на экране.
        /// </summary>
        private double _availableWidth;

        /// <summary>
        /// Содержит информацию о высоте отображаемого текущего изображения на экране.
        /// </summary>
        private double _availableHeight;

        /// <summary>
        /// Содержит информацию о оригинальном изображении.
        /// </summary>
        private ImageVary _partOriginalImage;

        /// <summary>
        /// Содержит информацию о текущем изображении.
        /// </summary>
        private ImageVary _partImage;

        /// <summary>
        /// Определяет видимость второстепенного изображения
        /// </summary>
        private bool _isZoomImagesVisible;

        /// <summary>
        /// Тип конрола.
        /// </summary>
        private NavigationToViewEnum _controlType;

        /// <summary>
        /// Цвет изображений
        /// </summary>
        private SolidColorBrush _backgroundColor;

        /// <summary>
        /// Курсор для перемещения изображения.
        /// </summary>
        private Cursor _handOpen => CursorHelper.Instance.HandOpen;

        /// <summary>
        /// Курсор перемещения заметных изображений.
        /// </summary>
        private Cursor _handClosed => CursorHelper.Instance.HandClosed;

        /// <summary>
        /// Показывает можно ли перемещать изображение.
        /// </summary>
        private bool _isCanMoveImage => _zoomImageModel.IsCanMoveImage;

        /// <summary>
        /// Содержит информацию о контроле действий над изображением.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Размер контрола.
        /// </summary>
        private Size _controlSize;

        /// <summary>
        /// Raised from OnPartImageSizeChanged only after PartImageActualWidth and
        /// PartImageActualHeight hold the new size, so a listener that reads them sees the same
        /// size it was given.
        /// </summary>
        public event Action<Size> PartImageSizeChanged;

        /// <summary>
        /// Действие по одиночному клику.
        /// </summary>
        private Action _singleClickAction;

        /// <summary>
        /// Действие по двойному клику.
        /// </summary>
        private Action _doubleClickAction;

        #endregion ViewModels

        #region Properties

        /// <summary>
        /// Курсорор
        /// </summary>
        /// 

        public Cursor ZoomCursor
        {
            get
            {
                // Outside the ZoomViewer a hand cursor appears only while space is held. For
                // example, a PixelViewer with space up returns null and leaves the cursor unset.
                if (_controlType != NavigationToViewEnum.ZoomViewer && !_isSpacePressed)
                {
                    // если это не ZoomViewer и пробел не зажат, курсор не нужен
                    return null;
                }

                // Even with space held, a model that forbids moving gets no hand cursor at all.
                if (!_isCanMoveImage)
                {
                    // если мы не можем перемещать фигуру ничего не возвращаем
                    return null;
                }

                // Trace: in the ZoomViewer with moving allowed and the button up, this returns the
                // open hand. A press sets _mousePressed, and UpdateCursor makes the view read this
                // getter again, which now returns the closed hand.
                if (!_mousePressed)
                {
                    // если мышка не зажата курсор - ладошка
                    return _handOpen;
                }

                // если зажата то кулак
                return _handClosed;
            }
        }

        /// <summary>
        /// Курсор пипетки
        /// </summary>
        public Cursor PickerCursor => CursorHelper.Instance.Picker;

        /// <summary>
        /// Актуальное состояние объекта
        /// </summary>
        public ImageStateInfo ImageStateInfo
        {
            get { return _imageStateInfo; }
            set
            {
                // This is set only from OnImageStateInfoChanged. The mouse handlers read ZoomMode
                // and Position from it, so it must be non-null before the first press, move, enter
                // or leave reaches them.
                if (_imageStateInfo != value)
                {
                    _imageStateInfo = value;
                    RaisePropertyChanged(() => ImageStateInfo);
                }
            }
        }

        /// <summary>
        /// Содержит информацию о размере рабочей области.
        /// </summary>
        private ImageStateInfo _imageStateInfo;

        /// <summary>
        /// Размер контрола.
        /// </summary>
        public Size ControlSize
        {
            get { return _controlSize; }

            set
            {
                // SetImagesGridSizeChanged also compares before writing, so this check only limits
                // notifications raised through direct assignment.
                if (_controlSize != value)
                {
                    _controlSize = value;
                    RaisePropertyChanged(() => ControlSize);
                }
            }
        }

        /// <summary>
        /// Текущий зум объекта
        /// </summary>
        public double Scale
        {
            get { return _scale; }

            set
            {
                // Scale and ZoomMode copy fields of the latest ImageStateInfo for binding. Nothing
                // in this class writes them back to the model.
                if (_scale != value)
                {
                    _scale = value;
                    RaisePropertyChanged(() => Scale);
                }
            }
        }

        /// <summary>
        /// Текущий зум объекта
        /// </summary>
        private double _scale;

        /// <summary>
        /// Содержит информацию о состоянии зума.
        /// </summary>
        public ZoomModeEnum ZoomMode
        {
            get { return _zoomMode; }

            set
            {
                if (_zoomMode != value)
                {
                    _zoomMode = value;
                    RaisePropertyChanged(() => ZoomMode);
                }
            }
        }

        /// <summary>
        /// Содержит информацию о состоянии зума.
        /// </summary>
        private ZoomModeEnum _zoomMode;

        /// <summary>
        /// Определяет видимость второстепенного изображения
        /// </summary>
        public bool IsZoomImagesVisible
        {
            get { return _isZoomImagesVisible; }
            set
            {
                // Driven by the part-image model through OnPartImagesVisibleChanged.
                if (_isZoomImagesVisible != value)
                {
                    _isZoomImagesVisible = value;
                    RaisePropertyChanged(() => IsZoomImagesVisible);
                }
            }
        }
        /// <summary>
        /// Цвет фона всех изображений
        /// </summary>
        public SolidColorBrush BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                // Pulled once in Subscribe and afterwards updated through BackgroundColorChanged.
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    RaisePropertyChanged(() => this.BackgroundColor);
                }
            }
        }

        /// <summary>
        /// Отступы зума от краев control
        /// </summary>
        public Size ImageMarginSize
        {
            get
            {
                return _imageMarginSize;
            }
            set
            {
                // Holds half the free space on each axis as computed by GetImageMargin, and is
                // recomputed on every state change.
                if (_imageMarginSize != value)
                {
                    _imageMarginSize = value;
                    RaisePropertyChanged(() => ImageMarginSize);
                }
            }
        }

        /// <summary>
        /// Отступы зума от краев control
        /// </summary>
        private Size _imageMarginSize;

        /// <summary>
        /// Содержит информацию о ширине отображаемого оригинального изображения на экране.
        /// </summary>
        public double PartImageActualWidth
        {
            get
            {
                return _partImageActualWidth;
            }

            set
            {
                // The PartImageActual sizes are written only by OnPartImageSizeChanged, one axis
                // per setter, so each axis notifies on its own.
                if (_partImageActualWidth != value)
                {
                    _partImageActualWidth = value;
                    RaisePropertyChanged(() => PartImageActualWidth);
                }
            }
        }

        /// <summary>
        /// Содержит информацию о высоте отображаемого оригинального изображения на экране.
        /// </summary>
        public double PartImageActualHeight
        {
            get
            {
                return _partImageActualHeight;
            }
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
        /// Содержит информацию о ширине отображаемого текущего изображения на экране.
        /// </summary>
        public double AvailableWidth
        {
            get
            {
                return _availableWidth;
            }
            set
            {
                // This class never assigns AvailableWidth or AvailableHeight itself. It only reads
                // them through OnGetSizeView, which both models also use as their view size, so
                // the values reach it through this setter.
                if (_availableWidth != value)
                {
                    _availableWidth = value;
                    RaisePropertyChanged(() => AvailableWidth);
                }
            }
        }

        /// <summary>
        /// Содержит информацию о высоте отображаемого текущего изображения на экране.
        /// </summary>
        public double AvailableHeight
        {
            get
            {
                return _availableHeight;
            }
            set
            {
                if (_availableHeight != value)
                {
                    _availableHeight = value;
                    RaisePropertyChanged(() => AvailableHeight);
                }
            }
        }

        /// <summary>
        /// Содержит информацию о оригинальном изображении.
        /// </summary>
        public ImageVary PartOriginalImage
        {
            get { return _partOriginalImage; }
            set
            {
                // Replaced by OnImageOriginalChanged; PartImage below is replaced by
                // OnImageCurrentChanged in the same way.
                if (_partOriginalImage != value)
                {
                    _partOriginalImage = value;
                    RaisePropertyChanged(() => PartOriginalImage);
                }
            }
        }

        /// <summary>
        /// Содержит информацию об основном изображении.
        /// </summary>
        public ImageVary PartImage
        {
            get { return _partImage; }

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
        /// ViewModel выбора цвета.
        /// </summary>
        private PickerViewModel _pickerViewModel;

        /// <summary>
        /// ViewModel выбора цвета.
        /// </summary>
        public PickerViewModel PickerViewModel
        {
            get
            {
                return _pickerViewModel;
            }
            set
            {
                // LoadControlSettings, ResetControlSettings and the mouse handlers all use the
                // _pickerViewModel field, so an instance assigned here is the one they work on
                // from then on.
                if (_pickerViewModel != value)
                {
                    _pickerViewModel = value;
                    RaisePropertyChanged(() => PickerViewModel);
                }
            }
        }
        #endregion Properties

        #region Commands
        /// <summary>
        /// Команда для реакции на изменение размера родительского grid 
        /// </summary>
        public DelegateCommand ParentGridSizeChangedCommand
        {
            get
            {
                // Each command is created on its first read and then cached, so every binding gets
                // the same instance; all the commands below follow this pattern.
                if (_parentGridSizeChangedCommand == null)
                {
                    _parentGridSizeChangedCommand = new DelegateCommand(ParentGridSizeChangedCommandExecute);
                }
                return _parentGridSizeChangedCommand;
            }
        }
        private DelegateCommand _parentGridSizeChangedCommand;

        /// <summary>
        /// Команда для реакции на кнопку
        /// </summary>
        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand
        {
            get
            {
                if (_mouseLeftButtonDownCommand == null)
                {
                    // The handler receives the raw WPF button args, whose ClickCount decides
                    // between the single-click and double-click actions.
                    _mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonDownCommandExecute);
                }
                return _mouseLeftButtonDownCommand;
            }
        }
        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;

        /// <summary>
        /// Команда для реакции на кнопку
        /// </summary>
        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonUpCommand
        {
            get
            {
                if (_mouseLeftButtonUpCommand == null)
                {
                    _mouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUpCommandExecute);
                }
                return _mouseLeftButtonUpCommand;
            }
        }
        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonUpCommand;

        /// <summary>
        /// Команда для реакции на кнопку.
        /// </summary>
        public DelegateCommand<MouseEventArgs> MouseMoveCommand
        {
            get
            {
                if (_mouseMoveCommand == null)
                {
                    // The handler refreshes the cursor on every move before it dispatches by mode.
                    _mouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMoveCommandExecute);
                }
                return _mouseMoveCommand;
            }
        }

        private DelegateCommand<MouseEventArgs> _mouseMoveCommand;

        /// <summary>
        /// Команда для реакции на кнопку.
        /// </summary>
        public DelegateCommand<MouseEventArgs> MouseEnterCommand
        {
            get
            {
                if (_mouseEnterCommand == null)
                {
                    _mouseEnterCommand = new DelegateCommand<MouseEventArgs>(MouseEnterCommandExecute);
                }
                return _mouseEnterCommand;
            }
        }

        private DelegateCommand<MouseEventArgs> _mouseEnterCommand;

        /// <summary>
        /// Команда для реакции на кнопку.
        /// </summary>
        public DelegateCommand<MouseEventArgs> MouseLeaveCommand
        {
            get
            {
                if (_mouseLeaveCommand == null)
                {
                    _mouseLeaveCommand = new DelegateCommand<MouseEventArgs>(MouseLeaveCommandExecute);
                }
                return _mouseLeaveCommand;
            }
        }

        private DelegateCommand<MouseEventArgs> _mouseLeaveCommand;

        /// <summary>
        /// Команда для реакции на колесико мышки.
        /// </summary>
        public DelegateCommand<MouseWheelEventArgs> MouseWheelCommand
        {
            get
            {
                if (_mouseWheelCommand == null)
                {
                    // The wheel handler gets MouseWheelEventArgs so the move helper can zoom
                    // toward the pointer.
                    _mouseWheelCommand = new DelegateCommand<MouseWheelEventArgs>(MouseWheelCommandExecute);
                }
                return _mouseWheelCommand;
            }
        }

        private DelegateCommand<MouseWheelEventArgs> _mouseWheelCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ZoomImageViewModel()
        {
            // This only creates the collaborators. No handler is attached until
            // LoadControlSettings calls Subscribe, so this view model does not see model changes
            // made before then.
            Init();
        }

        #endregion Constructor

        #region Methods

        #region Public

        /// <summary>
        /// Загружает настройки контрола.
        /// </summary>
        /// <param name="controlSettings">Настройки контрола.</param>
        /// <param name="document">Документ изображения.</param>
        public void LoadControlSettings(IControlSettings controlSettings, IImageDocument document)
        {
            
                // Handlers are attached before the models load, so any change a model reports
                // during LoadModel already reaches this view model. Each load needs
                // ResetControlSettings before the next load, because a second Subscribe would
                // attach the += handlers again.
                Subscribe();
            

            // The document and its ImageStorage are dereferenced without a null check, so a null
            // document throws here after Subscribe has already run.
            _zoomImageModel.LoadModel(document.ImageStorage.ImageState);
            _partImageModel.LoadModel(document);

            // The stored type drives all later mouse routing, and ResetControlSettings branches on
            // the same value to undo this setup.
            _controlType = controlSettings.ControlType;
            // Either click action may be null. In that case the mouse-down handler falls back to
            // the default move or brush behaviour.
            _singleClickAction = controlSettings.SingleClickAction;
            _doubleClickAction = controlSettings.DoubleClickAction;

            // All listed types load the move helper. The picker also gets the document, and the
            // pixel and brush types also load the brush helper with the image state. A type with
            // no case here, such as BrushViewerColor, loads no helper.
            switch (_controlType)
            {
                case NavigationToViewEnum.ZoomViewer:
                {
                    _moveViewModel.LoadControlSettings(controlSettings, document);
                    break;
                }
                case NavigationToViewEnum.PickerViewer:
                {
                    _moveViewModel.LoadControlSettings(controlSettings, document);
                    _pickerViewModel.SetDocument(document);
                    break;
                }

                case NavigationToViewEnum.PixelViewer:
                case NavigationToViewEnum.PixelViewerHalf:
                case NavigationToViewEnum.PixelViewerQuarter:
                case NavigationToViewEnum.PixelViewerDrag:
                case NavigationToViewEnum.BrushViewer:
                    case NavigationToViewEnum.BrushViewerDrag:
                        {
                            _moveViewModel.LoadControlSettings(controlSettings, document);
                            _brushViewModel.LoadControlSettings(controlSettings, document.ImageStorage.ImageState);
                            break;
                        }
            }
        }

        /// <summary>
        /// Сбрасывает настройки контрола.
        /// </summary>
        public void ResetControlSettings()
        {
            // Handlers are detached first, so the models cannot call back into this view model
            // while they unload.
            Unsubscribe();
            _zoomImageModel.UnloadModel();
            _partImageModel.UnloadModel();

            // _controlType still holds the type from the last load, because it is never cleared,
            // so this switch resets exactly the helpers that load prepared.
            switch (_controlType)
            {
                case NavigationToViewEnum.ZoomViewer:
                {
                    _moveViewModel.ResetControlSettings();
                    break;
                }
                case NavigationToViewEnum.PickerViewer:
                {
                    _moveViewModel.ResetControlSettings();
                    _pickerViewModel.ResetDocument();
                    break;
                }

                case NavigationToViewEnum.PixelViewer:
                case NavigationToViewEnum.PixelViewerHalf:
                case NavigationToViewEnum.PixelViewerQuarter:
                case NavigationToViewEnum.PixelViewerDrag:
                case NavigationToViewEnum.BrushViewer:
                    case NavigationToViewEnum.BrushViewerDrag:
                        {
                            _moveViewModel.ResetControlSettings();
                            _brushViewModel.ResetControlSettings();
                            break;
                        }
            }
        }

        #endregion Public

        #region Initialize

        /// <summary>
        /// Инициализирует необходимые переменные и объекты.
        /// </summary>
        private void Init()
        {
            // These objects are created once per instance and kept across load and reset cycles;
            // only their handler hookups change.
            _zoomImageModel = new ZoomImageModel();
            _partImageModel = new PartImageModel();

            _moveViewModel = new MoveViewModel();
            _brushViewModel = new BrushViewModel();

            _pickerViewModel = new PickerViewModel();

            // Takes the aggregator from the shared EventContainer instance.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// Подписывает обработчики.
        /// </summary>
        private void Subscribe()
        {
            // привязка обновления модели состояний и вида 
            _zoomImageModel.ImageStateInfoChanged += OnImageStateInfoChanged;
            // The three model notifications are events attached with +=, while the rest are single
            // delegate slots set with =.
            _zoomImageModel.BackgroundColorChanged += BackgroundColorChanged;
            // GetSizeView is a plain delegate slot, so this assignment replaces any earlier one.
            // Both models receive OnGetSizeView and so read the view's available size.
            _zoomImageModel.GetSizeView = OnGetSizeView;

            _zoomImageModel.SpacePressedChanged += OnSpacePressedChanged;

            //привязка обновления модели состояния и моделей для отрисовки
            _partImageModel.ImageOriginalChanged = OnImageOriginalChanged; //для обоих окон
            // These slots are assigned rather than added, so a repeated Subscribe leaves only one
            // handler in each.
            _partImageModel.ImageCurrentChanged = OnImageCurrentChanged; //для обоих окон
            _partImageModel.PartImageSizeChanged = OnPartImageSizeChanged; //для обоих окон
            _partImageModel.PartImagesVisibleChanged = OnPartImagesVisibleChanged;
            _partImageModel.GetSizeView = OnGetSizeView;

            //привязка посылок событий от view viewmodel
            _moveViewModel.StartMoveImage = StartMoveImage;
            // Through these slots the move helper tells the part-image model when a drag begins
            // and ends.
            _moveViewModel.StopMoveImage = StopMoveImage;

            // The current colour is pulled now, so the background is set even before the model
            // reports any colour change.
            BackgroundColor = _zoomImageModel.GetSelectedColor();
        }

        /// <summary>
        /// Отписывает все обработчики.
        /// </summary>
        private void Unsubscribe()
        {
            // привязка обновления модели состояний и вида 
            _zoomImageModel.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _zoomImageModel.BackgroundColorChanged -= BackgroundColorChanged;
            _zoomImageModel.SpacePressedChanged -= OnSpacePressedChanged;
            // The delegate slots are nulled, matching how they were assigned, while the three
            // events are removed with -=.
            _zoomImageModel.GetSizeView = null;

            //привязка обновления модели состояния и моделей для отрисовки
            _partImageModel.ImageOriginalChanged = null; 
            _partImageModel.ImageCurrentChanged = null; 
            _partImageModel.PartImageSizeChanged = null;
            _partImageModel.PartImagesVisibleChanged = null;
            _partImageModel.GetSizeView = null;

            //привязка посылок событий от view viewmodel
            _moveViewModel.StartMoveImage = null;
            // After this the move helper has no way to reach the part-image model until the next
            // Subscribe.
            _moveViewModel.StopMoveImage = null;
        }

        #endregion Initialize


        private void BackgroundColorChanged(SolidColorBrush color)
        {
            BackgroundColor = color;
        }

        private void OnPartImageSizeChanged(Size size)
        {
            // Both axes are stored before the public event fires, so listeners and bindings agree
            // on the size.
            PartImageActualWidth = size.Width;
            PartImageActualHeight = size.Height;
            PartImageSizeChanged?.Invoke(size);
        }

        /// <summary>
        /// Изменения оригинального изображения.
        /// </summary>
        /// <param name="image">Данные об оригинальном изображении.</param>
        private void OnImageOriginalChanged(ImageVary image)
        {
            PartOriginalImage = image;
        }

        /// <summary>
        /// Изменения состояния вида изображения.
        /// </summary>
        /// <param name="imageStateInfo">Вид.</param>
        private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            // The whole state object is published first, so handlers reading ImageStateInfo see
            // the same state from which Scale, ZoomMode and the margin are taken next.
            ImageStateInfo = imageStateInfo;

            Scale = imageStateInfo.Scale;
            ZoomMode = imageStateInfo.ZoomMode;
            // The grid size is pushed to ControlSize and the part-image model before the margin is
            // computed from that same size.
            SetImagesGridSizeChanged(imageStateInfo.ImagesGridSize);

            // The margin compares the view's available size with the state's grid size. For
            // example, 800x600 available and a 500x700 grid give a margin of 150x0.
            ImageMarginSize = GetImageMargin(OnGetSizeView(), imageStateInfo.ImagesGridSize);
        }

        private bool _isSpacePressed = false;
        private bool _mousePressed = false;

        private void OnSpacePressedChanged()
        {
            // The space state is read from the model rather than passed in, which is why this
            // handler takes no arguments.
            _isSpacePressed = _zoomImageModel.SpacePressed;
            UpdateCursor();

            // When space goes down while the button is already held, no button args exist here to
            // start a pan. The flag defers the start to the next mouse move in a pixel viewer,
            // which builds the args itself.
            if (_isSpacePressed && _mousePressed)
            {
                _forceStartMove = true;
            }

        }

        private void UpdateCursor()
        {
            // Both cursors are announced again because ZoomCursor depends on _isSpacePressed,
            // _mousePressed and the model's move permission, none of which raises its own
            // notification.
            RaisePropertyChanged(() => ZoomCursor);
            RaisePropertyChanged(() => PickerCursor);
        }

        /// <summary>
        /// Иммитирует нажатие левой кнопки мышки.
        /// </summary>
        /// <param name="args">Параметры данных события.</param>
        private void MouseLeftButtonDownCommandExecute(MouseButtonEventArgs args)
        {
            // The flag is set before dispatch, so ZoomCursor returns the closed hand at once and
            // OnSpacePressedChanged can tell that the button is held.
            _mousePressed = true;
            UpdateCursor();

            // A ClickCount of 1 picks the single-click action and 2 picks the double-click action.
            // A count of 3 or more gives null, so a triple click falls back to the default move or
            // brush.
            var action = args.ClickCount == 1 ? _singleClickAction :
                args.ClickCount == 2 ? _doubleClickAction : null;

            // A mode with no case here, such as BrushViewerColor, does nothing on press apart from
            // the cursor update.
            switch (_controlType)
            {
                case NavigationToViewEnum.ZoomViewer:
                    {
                        ExecuteStartMove(action, args);
                        break;
                    }
                case NavigationToViewEnum.PickerViewer:
                    {
                        // In the picker the pixel is selected directly, and neither click action
                        // is consulted.
                        _pickerViewModel.SelectPixel(args);
                        break;
                    }
                case NavigationToViewEnum.BrushViewer:
                    case NavigationToViewEnum.BrushViewerDrag:
                    {
                        ExecuteStartBrush(action, args);
                        break;
                    }
                case NavigationToViewEnum.PixelViewer:
                case NavigationToViewEnum.PixelViewerHalf:
                case NavigationToViewEnum.PixelViewerQuarter:
                case NavigationToViewEnum.PixelViewerDrag:
                    {
                        // The choice between pan and brush is fixed at press time and remembered
                        // in _isPanning, so the release stops the helper that was started even if
                        // space changes in between.
                        _isPanning = _isSpacePressed;
                        if (_isSpacePressed)
                        {
                            ExecuteStartMove(action, args);
                        }
                        else
                        {
                            ExecuteStartBrush(action, args);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Запускает перемещение изображения.
        /// </summary>
        /// <param name="args">Параметры данных события.</param>
        private void ExecuteStartMove(Action customAction, MouseButtonEventArgs args)
        {
            // A custom action replaces the default move for this press entirely.
            if (customAction != null)
            {
                customAction.Invoke();
            }
            else
            {
                // This relies on ImageStateInfo having been set by a model state change; its
                // ZoomMode is handed to the helper.
                _moveViewModel.StartMove(ImageStateInfo.ZoomMode, args);
            }
        }

        private void ExecuteStartBrush(Action customAction, MouseButtonEventArgs args)
        {
            if (customAction != null)
            {
                customAction.Invoke();
            }
            else
            {
                // Follows the same rule as ExecuteStartMove: a custom action replaces the default
                // brush start.
                _brushViewModel.StartBrush(ImageStateInfo.ZoomMode, args);
            }
        }

        private void ExecuteSelectPixel(Action customAction, MouseButtonEventArgs args)
        {
            if (customAction != null)
            {
                customAction.Invoke();
            }
            else
            {
                _pickerViewModel.SelectPixel(args);
            }
        }

        /// <summary>
        /// Иммитирует отжатие левой кнопки мышки.
        /// </summary>
        /// <param name="args">Параметры данных события.</param>
        private void MouseLeftButtonUpCommandExecute(MouseButtonEventArgs args)
        {
            // The flag is cleared for every mode, including modes that have no case in the switch
            // below.
            _mousePressed = false;
            UpdateCursor();

            // PickerViewer has no case here, so a release in the picker only updates the cursor.
            switch (_controlType)
            {
                case NavigationToViewEnum.ZoomViewer:
                    {
                        _moveViewModel.StopMove(ImageStateInfo.ZoomMode, args);
                        break;
                    }
                    case NavigationToViewEnum.BrushViewer:
                    case NavigationToViewEnum.BrushViewerDrag:
                    {
                        _brushViewModel.StopBrush(ImageStateInfo.ZoomMode, args);
                        break;
                    }
                case NavigationToViewEnum.PixelViewer:
                case NavigationToViewEnum.BrushViewerColor:
                case NavigationToViewEnum.PixelViewerHalf:
                case NavigationToViewEnum.PixelViewerQuarter:
                case NavigationToViewEnum.PixelViewerDrag:
                    {
                        // On release, whether a pan was started during this press decides whether
                        // the pan or the brush is stopped.
                        if (_isPanning)
                        {
                            // Clearing the flag ends the pan for this press; the next press
                            // decides again from the space key.
                            _isPanning = false;
                            _moveViewModel.StopMove(ImageStateInfo.ZoomMode, args);
                        }
                        else
                        {
                            _brushViewModel.StopBrush(ImageStateInfo.ZoomMode, args);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Имитирует перемещение мышки.
        /// </summary>
        /// <param name="args">Параметры данных события.</param>
        private void MouseMoveCommandExecute(MouseEventArgs args)
        {
            // The cursor is refreshed on every move, pressed or not.
            UpdateCursor();

            switch (_controlType)
            {
                case NavigationToViewEnum.ZoomViewer:
                    {
                        // Every move is forwarded with the current position from the state info,
                        // whether or not the button is held.
                        _moveViewModel.Move(_imageStateInfo.Position, args);
                        break;
                    }
                case NavigationToViewEnum.PickerViewer:
                    {
                        _moveViewModel.Move(_imageStateInfo.Position, args);
                        // The picker follows the pointer after the move helper has handled the
                        // event.
                        _pickerViewModel.UpdatePickerPosition(args);
                        break;
                    }
                    case NavigationToViewEnum.BrushViewer:
                    case NavigationToViewEnum.BrushViewerDrag:
                    {
                        _brushViewModel.MoveMouse(_imageStateInfo.Position, args);
                        break;
                    }
                case NavigationToViewEnum.PixelViewer:
                case NavigationToViewEnum.BrushViewerColor:
                case NavigationToViewEnum.PixelViewerHalf:
                case NavigationToViewEnum.PixelViewerQuarter:
                case NavigationToViewEnum.PixelViewerDrag:
                    {
                        // This branch runs only on the first move after OnSpacePressedChanged saw
                        // space go down with the button already held.
                        if (_forceStartMove)
                        {
                            //мы нажали пробел и перед этим нажимали мышку. 
                            //генерируем событие мышки нажатой для запуска перемещения.
                            //сброс переместителя кисти

                            _forceStartMove = false;
                            _isPanning = true;

                            // The synthetic args take the device, timestamp and source of this
                            // move and carry the left button and MouseLeftButtonDownEvent, so the
                            // helpers receive the same kind of args a real press would give.
                            var buttonArgs = new MouseButtonEventArgs(args.MouseDevice, args.Timestamp, MouseButton.Left)
                            {
                                RoutedEvent = UIElement.MouseLeftButtonDownEvent,
                                Source = args.Source
                            };

                            // The brush stroke begun at press time is stopped before the pan
                            // starts. ZoomMode here is the copy taken from the state info, so it
                            // matches ImageStateInfo.ZoomMode used elsewhere.
                            _brushViewModel.StopBrush(ZoomMode, buttonArgs);
                            _moveViewModel.StartMove(ZoomMode, buttonArgs);
                        }

                        // With space and the button both held the image pans. If space is released
                        // while the button stays down, moves go to the brush again, yet _isPanning
                        // stays set, so the release still stops the pan.
                        if (_isSpacePressed &&  _mousePressed)
                        {
                            _moveViewModel.Move(_imageStateInfo.Position, args);
                        }
                        else
                        {
                            _brushViewModel.MoveMouse(_imageStateInfo.Position, args);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Показывает все ViewViewer.
        /// </summary>
        /// <param name="args">Параметры данных события.</param>
        private void MouseEnterCommandExecute(MouseEventArgs args)
        {
            // Only PixelViewer and PickerViewer react to the pointer entering; the half, quarter
            // and drag pixel variants and all brush types ignore it.
            switch (_controlType)
            {
                case NavigationToViewEnum.PixelViewer:
                {
                    _brushViewModel.Enter(_imageStateInfo.Position, args);
                    break;
                }
                case NavigationToViewEnum.PickerViewer:
                {
                    // The picker shows its popup on enter and hides it on leave.
                    _pickerViewModel.ShowPopup();
                    break;
                }
            }
        }

        /// <summary>
        /// Скрывает все ViewViewer.
        /// </summary>
        /// <param name="args">Параметры данных события.</param>
        private void MouseLeaveCommandExecute(MouseEventArgs args)
        {
            switch (_controlType)
            {
                case NavigationToViewEnum.PixelViewer:
                {
                    // Leave mirrors enter, for the same two modes only.
                    _brushViewModel.Leave(_imageStateInfo.Position, args);
                    break;
                }
                case NavigationToViewEnum.PickerViewer:
                {
                    _pickerViewModel.HidePopup();
                    break;
                }

            }
        }

        /// <summary>
        /// Иммитирует прокручивание колесика мыши.
        /// </summary>
        /// <param name="args">Параметры данных события.</param>
        private void MouseWheelCommandExecute(MouseWheelEventArgs args)
        {
            switch (_controlType)
            {
                case NavigationToViewEnum.ZoomViewer:
                {
                    // In the zoom viewer every wheel step zooms toward the pointer.
                    _moveViewModel.ZoomToPoint(args);
                    break;
                }
                case NavigationToViewEnum.PickerViewer:
                {
                    _moveViewModel.ZoomToPoint(args);
                    // The picker position is updated after the zoom, so it matches the new scale.
                    _pickerViewModel.UpdatePickerPosition(args);
                    break;
                }
                case NavigationToViewEnum.PixelViewer:
                case NavigationToViewEnum.PixelViewerHalf:
                case NavigationToViewEnum.PixelViewerQuarter:
                {
                    // With either Shift key held, these pixel viewers do nothing on the wheel.
                    // PixelViewerDrag has no case, so it never zooms from the wheel.
                    if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        _moveViewModel.ZoomToPoint(args);
                    }
                    break;
                }
                case NavigationToViewEnum.BrushViewer:
                case NavigationToViewEnum.BrushViewerDrag:
                case NavigationToViewEnum.BrushViewerColor:
                {
                    // Brush types take the wheel without acting; this behaves the same as having
                    // no case.
                    break;
                }
            }
        }

        /// <summary>
        /// Устанавливает размер изображения.
        /// </summary>
        /// <param name="size">Размер.</param>
        private void SetImagesGridSizeChanged(Size size)
        {
            // The early return keeps the model from getting GridSizeChanged again when repeated
            // state updates carry the same grid size.
            if (ControlSize == size)
            {
                return;
            }

            ControlSize = size;
            _partImageModel.GridSizeChanged(size);
        }

        /// <summary>
        /// Получает отступы информации об изображений.
        /// </summary>
        /// <param name="parentGrid">Родительский grid.</param>
        /// <param name="imageGrid">Внутренний grid.</param>
        /// <returns>Отступы grid.</returns>
        private Size GetImageMargin(Size parentGrid, Size imageGrid)
        {
            // If the view has zero width or height, the margin is zero on both axes. This is the
            // case while AvailableWidth and AvailableHeight are still at their default 0.
            if (parentGrid.Width == 0 || parentGrid.Height == 0)
            {
                return new Size(0, 0);
            }

            double width = parentGrid.Width - imageGrid.Width;
            double height = parentGrid.Height - imageGrid.Height;

            // The cast truncates toward zero, so 0.7 of free width becomes 0 and gives no margin,
            // and negative free space, where the grid is larger than the view, also gives 0.
            if ((int)width <= 0)
            {
                width = 0;
            }
            else
            {
                // Halving puts equal space on both sides of the grid along this axis.
                width = width / 2;
            }

            if ((int)height <= 0)
            {
                height = 0;
            }
            else
            {
                height = height / 2;
            }

            // Worked trace: a 1000x500 view and a 600x500 grid give 400 free width, so a margin of
            // 200, and 0 free height, so a margin of 0, which returns (200, 0).
            return new Size(width, height);
        }

        /// <summary>
        /// Обрабатывает команду изменения размера окна.
        /// </summary>
        private void ParentGridSizeChangedCommandExecute()
        {
            // The command takes no parameter, so the size comes from AvailableWidth and
            // AvailableHeight, which the binding must have updated before the command runs.
            _zoomImageModel.SetParentGridSize(OnGetSizeView());
        }

        /// <summary>
        /// Получает размер контрола.
        /// </summary>
        /// <returns>Размер контрола.</returns>
        private Size OnGetSizeView()
        {
            // Both models call this through their GetSizeView slots, so they always see the latest
            // bound size and not a stored copy.
            return new Size(AvailableWidth, AvailableHeight);
        }

        /// <summary>
        /// Изменение текущего изображения.
        /// </summary>
        /// <param name="imageVary">Информация об изображений.</param>
        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            // The setter raises no notification when the model hands back the same instance.
            PartImage = imageVary;
        }

        /// <summary>
        /// Вкл/Выкл отображение информативного слоя
        /// </summary>
        /// <param name="isVisible"></param>
        private void OnPartImagesVisibleChanged(bool isVisible)
        {
            // Called by the part-image model through the slot assigned in Subscribe.
            IsZoomImagesVisible = isVisible;
        }

        ///<summary>
        ///Метод останавливает движение изображения.
        ///</summary>
        private void StopMoveImage()
        {
            // The move helper calls this through its StopMoveImage slot; it is wired in Subscribe
            // and cleared in Unsubscribe.
            _partImageModel.ImageStopChange();
        }

        /// <summary>
        /// запрет событий об изменении информационных слоёв
        /// </summary>
        private void StartMoveImage()
        {
            // The move helper calls this through its StartMoveImage slot at the start of a drag.
            _partImageModel.ImageStartChange();
        }

        /// <summary>
        /// Set by OnSpacePressedChanged when space goes down with the button held, and cleared by
        /// the next move in a pixel viewer. In other modes nothing clears it, so it stays set.
        /// </summary>
        private bool _forceStartMove;

        /// <summary>
        /// Set when a pan is started in the pixel viewers and cleared when it is stopped on release.
        /// </summary>
        private bool _isPanning;


        #endregion Methods
    }
}
