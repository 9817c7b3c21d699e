using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Aurora.Core.Documents;
using Aurora.Filters.ViewModels;
using Aurora.Filters.ViewModels.BaseEffects;
using Aurora.HDRSelectDialog.Views;
using Aurora.LoadDialog.Views;
using Aurora.Models;
using Aurora.TopToolbar.ViewModels;
using Aurora.WebView.Helpers;
using Common.Core.Events.DocumentEvents;
using Common.Brush.Models;
using Common.Brush.ViewModels;
using Common.Brush.Views;
using Common.Core.Interfaces;
using Common.Crop.Views;
using Common.GLImageView.Views;
using Common.Hand.Models;
using Common.Hand.Views;
using Common.DodgeBurn.Models;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using Common.LinearGradient.Views;
using Common.UserControls.Controls.Models;
using CyraTo;
using Prism.Commands;
using Prism.Events;
using ImageViewControl = Common.ImageView.Views.ImageView;

namespace Editor
{
    /// <summary>
    /// The main window: the menu, the toolbar, the panels and one module area that shows the view
    /// of the current module.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly Dictionary<object, FrameworkElement> _moduleViews = new Dictionary<object, FrameworkElement>();
        private readonly List<ImageViewControl> _imageViews = new List<ImageViewControl>();
        private readonly ImageViewControl _imageView;
        private readonly GLImageView _pickerView;
        private readonly ToolBarBrushViewModel _brushToolBar = new ToolBarBrushViewModel();
        private readonly BrushMaskModel _brushModel = new BrushMaskModel();
        private readonly DodgeBurnModel _dodgeBurnModel = new DodgeBurnModel();
        private readonly CloneStampModel _cloneStampModel = new CloneStampModel();
        private readonly EraseModel _eraseModel = new EraseModel();
        private readonly TransformModel _transformModel = new TransformModel();
        private readonly Dictionary<NavigationToViewEnum, HandModel> _paintingImages = new Dictionary<NavigationToViewEnum, HandModel>();
        private readonly WebHelper _webHelper;
        private Action _leaveModule;
        private MainWindowModel _model;

        /// <param name="webHelper">The start's browser helper, which gives the tutorial view.</param>
        public MainWindow(WebHelper webHelper)
        {
            _webHelper = webHelper;
            InitializeComponent();

            TopToolbar.DataContext = new TopToolbarViewModel();
            FiltersPanel.DataContext = new FiltersGroupViewModel();

            // No OpenGL renderer is there, so the image is shown by the plain image view.
            _imageView = new ImageViewControl
            {
                ControlSettings = new ControlSettings
                {
                    ControlType = NavigationToViewEnum.ImageView,
                    IsCanCompare = true,
                    IsCanQuickCompare = true
                }
            };
            _moduleViews[typeof(ImageViewControl)] = _imageView;
            _imageViews.Add(_imageView);

            // The white-balance picker: the image view that picks a pixel under the cursor.
            _pickerView = new GLImageView { ControlSettings = new ControlSettings { ControlType = NavigationToViewEnum.PickerViewer } };
            _moduleViews[typeof(GLImageView)] = _pickerView;

            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(ShowModule, ThreadOption.UIThread);
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            eventAggregator.GetEvent<ShowMask>().Subscribe(OnShowMask, ThreadOption.UIThread);

            // The panels follow the stored visibility, and the menu's and toolbar's changes of it.
            var visibility = CommonSettings.Instance.VisibilitySettings;
            ShowPanel(PresetsPanel, visibility.PresetsPanelVisibility);
            ShowPanel(FiltersPanel, visibility.RightPanelVisibility);
            eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(isVisible => ShowPanel(PresetsPanel, isVisible), ThreadOption.UIThread);
            eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(isVisible => ShowPanel(FiltersPanel, isVisible), ThreadOption.UIThread);

            // The landing screen's view model joins the File commands (Open, Save, Close, the File
            // > Export event, Batch); its view is made here, so that they work on the tutorial and
            // for a file named on the command line, before the landing screen is first shown.
            _moduleViews[typeof(LoadDialogView)] = new LoadDialogView();
            NavigationManager.Instance.NavigateToModule(AppStart.FirstModule);
        }

        /// <summary>
        /// Needs Application.Current.MainWindow, so the start calls it once this window is set
        /// there.
        /// </summary>
        public void InitializeModel()
        {
            _model = new MainWindowModel();
            var model = _model;

            AddShortcut(Key.O, ModifierKeys.Control, model.OpenFilesExecute, model.OpenFilesCanExecute);
            AddShortcut(Key.S, ModifierKeys.Control, model.SaveFileExecute, model.SaveFileCanExecute);
            AddShortcut(Key.E, ModifierKeys.Control | ModifierKeys.Shift, model.ExportExecute, model.ExportCanExecute);
            AddShortcut(Key.P, ModifierKeys.Control, model.PrintExecute, model.PrintCanExecute);
            AddShortcut(Key.B, ModifierKeys.Control, model.BatchProcessingExecute, model.BatchProcessingCanExecute);
            AddShortcut(Key.W, ModifierKeys.Control, model.CloseCommand, () => true);
            AddShortcut(Key.Z, ModifierKeys.Control, model.UndoExecute, model.UndoCanExecute);
            AddShortcut(Key.Z, ModifierKeys.Control | ModifierKeys.Shift, model.RedoExecute, model.RedoCanExecute);
            AddShortcut(Key.OemPlus, ModifierKeys.Control, model.ZoomInExecute, model.ZoomInCanExecute);
            AddShortcut(Key.OemMinus, ModifierKeys.Control, model.ZoomOutExecute, model.ZoomOutCanExecute);
            AddShortcut(Key.D0, ModifierKeys.Control, model.FitToScreenExecute, model.FitToScreenCanExecute);
            AddShortcut(Key.D1, ModifierKeys.Control, model.Zoom100Execute, model.Zoom100CanExecute);
            AddShortcut(Key.F, ModifierKeys.Control, model.FullScreenExecute, model.GetFullScreenCanExecute);
            AddShortcut(Key.OemBackslash, ModifierKeys.None, model.CompareExecute, model.CompareCanExecute);
            AddShortcut(Key.OemQuestion, ModifierKeys.None, model.QuickCompareExecute, model.QuickCompareCanExecute);
            AddShortcut(Key.OemOpenBrackets, ModifierKeys.None, model.DiscreaseBrushSizeExecute, model.DiscreaseBrushSizeCanExecute);
            AddShortcut(Key.OemCloseBrackets, ModifierKeys.None, model.IncreaseBrushSizeExecute, model.IncreaseBrushSizeCanExecute);
            AddShortcut(Key.OemOpenBrackets, ModifierKeys.Shift, model.DiscreaseBrushSoftnessExecute, model.DiscreaseBrushSoftnessCanExecute);
            AddShortcut(Key.OemCloseBrackets, ModifierKeys.Shift, model.IncreaseBrushSoftnessExecute, model.IncreaseBrushSoftnessCanExecute);
            AddShortcut(Key.I, ModifierKeys.Control, model.InvertMaskExecute, model.InvertMaskCanExecute);
            AddShortcut(Key.V, ModifierKeys.None, model.MoveExecute, model.MoveCanExecute);
            AddShortcut(Key.B, ModifierKeys.None, model.BrushExecute, model.BrushCanExecute);
            AddShortcut(Key.C, ModifierKeys.None, model.CropExecute, model.CropCanExecute);
            AddShortcut(Key.G, ModifierKeys.None, model.GradientExecute, model.GradientCanExecute);
            AddShortcut(Key.R, ModifierKeys.None, model.RadialExecute, model.RadialCanExecute);
            AddShortcut(Key.Tab, ModifierKeys.None, model.ChangePanelsVisibilityExecute, model.ChangePanelsVisibilityCanExecute);
            AddShortcut(Key.J, ModifierKeys.Control, model.ShowHideClippingExecute, () => true);
            AddShortcut(Key.Enter, ModifierKeys.None, model.CloseModeExecute, () => true);
            AddShortcut(Key.OemCloseBrackets, ModifierKeys.Control, model.RotateRightExecute, model.CanRotateRightExecute);
            AddShortcut(Key.OemOpenBrackets, ModifierKeys.Control, model.RotateLeftExecute, model.CanRotateLeftExecute);

            PreviewKeyDown += (sender, e) => { if (e.Key == Key.Space && !e.IsRepeat) _model.SetSpacePressed(true); };
            PreviewKeyUp += (sender, e) => { if (e.Key == Key.Space) _model.SetSpacePressed(false); };
            Closing += OnClosing;
        }

        /// <summary>
        /// The close button takes the path of File > Exit, which asks to save unsaved changes and,
        /// once the answer lets it, cleans the document and closes this window again.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (AuroraImageDocumentContainer.Instance.CurrentImageDocument?.HistoryManager == null)
            {
                return;
            }

            e.Cancel = true;
            // A window cannot be closed while it is closing, so the path runs after.
            Dispatcher.BeginInvoke(new Action(_model.CloseCommand));
        }

        private void AddShortcut(Key key, ModifierKeys modifiers, Action execute, Func<bool> canExecute)
        {
            InputBindings.Add(new KeyBinding(new DelegateCommand(execute, canExecute), key, modifiers));
        }

        private void ShowModule(NavigationToViewEnum module)
        {
            switch (module)
            {
                case NavigationToViewEnum.Tutorial:
                    LeaveModule();
                    ModuleHost.Content = _webHelper.GetTutorialView();
                    break;
                case NavigationToViewEnum.None:
                case NavigationToViewEnum.Landing:
                    Show<LoadDialogView>();
                    break;
                case NavigationToViewEnum.ImageLoadingView:
                    Show<HDRSelectView>();
                    break;
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.CropView:
                case NavigationToViewEnum.ImageCropTool:
                    Show<CropImageView>();
                    break;
                case NavigationToViewEnum.Gradient:
                case NavigationToViewEnum.GradientMask:
                    Show<LinearGradientView>();
                    break;
                case NavigationToViewEnum.Workspace:
                    Show<HandView>();
                    break;
                case NavigationToViewEnum.WhiteBalanceLayerModule:
                    Show<GLImageView>();
                    break;
                case NavigationToViewEnum.Brush:
                    ShowPainting(module, _brushModel.NavigateTo, _brushModel.NavigateFrom, _brushModel.SetBrushSettings,
                        point => { _brushModel.StartStroke(); _brushModel.Stroke(point); }, _brushModel.Stroke, _brushModel.StopStroke);
                    break;
                case NavigationToViewEnum.DodgeBurnLayerModule:
                    ShowPainting(module, _dodgeBurnModel.NavigateTo, _dodgeBurnModel.NavigateFrom, _dodgeBurnModel.SetBrushSettings,
                        point => { _dodgeBurnModel.StartStroke(); _dodgeBurnModel.Stroke(point); }, _dodgeBurnModel.Stroke, _dodgeBurnModel.StopStroke);
                    break;
                case NavigationToViewEnum.Radial:
                    ShowPainting(module, _brushModel.NavigateTo, _brushModel.NavigateFrom, null,
                        _brushModel.StartRadial, _brushModel.DragRadial, _brushModel.StopRadial);
                    break;
                case NavigationToViewEnum.Clone:
                    ShowPainting(module, _cloneStampModel.NavigateTo, _cloneStampModel.NavigateFrom, _cloneStampModel.SetBrushSettings,
                        _cloneStampModel.StartStroke, _cloneStampModel.Stroke, _cloneStampModel.StopStroke);
                    break;
                case NavigationToViewEnum.MaskEraser:
                    ShowPainting(module, _eraseModel.NavigateTo, _eraseModel.NavigateFrom, _eraseModel.SetBrushSettings,
                        point => { _eraseModel.StartStroke(); _eraseModel.Stroke(point); }, _eraseModel.Stroke, _eraseModel.StopStroke);
                    break;
                case NavigationToViewEnum.Transform:
                    ShowPainting(module, _transformModel.NavigateTo, _transformModel.NavigateFrom, null,
                        _transformModel.StartMove, _transformModel.Move, _transformModel.StopMove);
                    break;
                case NavigationToViewEnum.FullscreenView:
                    // The full-screen preview is a window of its own, which gives the shared zoom
                    // state its size; the editing view is left, so that it gives its own size back
                    // when it is shown again.
                    LeaveModule();
                    ModuleHost.Content = null;
                    break;
                case NavigationToViewEnum.BatchView:
                    // The batch window is a window of its own.
                    break;
                default:
                    Show<ImageViewControl>();
                    break;
            }
        }

        /// <summary>
        /// Each module view is built once; a view whose model wants to know tells it when it is
        /// left and when it is shown with the current document.
        /// </summary>
        private void Show<TView>() where TView : FrameworkElement, new()
        {
            if (!_moduleViews.TryGetValue(typeof(TView), out FrameworkElement view))
            {
                view = new TView();
                _moduleViews[typeof(TView)] = view;
            }

            if (ModuleHost.Content == view)
            {
                return;
            }

            LeaveModule();
            ModuleHost.Content = view;
            (view.DataContext as INavigateAware)?.OnNavigateTo(AuroraImageDocumentContainer.Instance.CurrentImageDocument);
        }

        /// <summary>
        /// A painting module shows an image view whose drags, in image pixels, go to the module,
        /// under the brush toolbar when the module takes brush settings; the toolbar's settings
        /// go to the module while it is shown.
        /// </summary>
        private void ShowPainting(NavigationToViewEnum module, Action<IImageDocument> navigateTo, Action navigateFrom,
            Action<BrushSettingWrapper> setBrushSettings, Action<Point> startDraw, Action<Point> drawing, Action stopDraw)
        {
            if (!_moduleViews.TryGetValue(module, out FrameworkElement view))
            {
                var imageView = new ImageViewControl
                {
                    ControlSettings = PaintingViewSettings.Create(startDraw, drawing, stopDraw),
                    ImageDocument = _imageView.ImageDocument
                };
                _imageViews.Add(imageView);
                // The zoomed part of the edited image, as the hand view gets it.
                var handModel = new HandModel();
                handModel.ImageCurrentChanged += image => imageView.WritableImage = image;
                _paintingImages[module] = handModel;
                var panel = new DockPanel();
                if (setBrushSettings != null)
                {
                    var toolBar = new ToolBarBrushAuroraView { DataContext = _brushToolBar };
                    DockPanel.SetDock(toolBar, Dock.Top);
                    panel.Children.Add(toolBar);
                }
                panel.Children.Add(imageView);
                view = panel;
                _moduleViews[module] = view;
            }

            if (ModuleHost.Content == view)
            {
                return;
            }

            LeaveModule();
            ModuleHost.Content = view;
            IImageDocument document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            navigateTo(document);
            _paintingImages[module].FromFullScreenNavigateTo(document);
            // Without an image (the landing screen) there is no brush to set.
            if (setBrushSettings != null && document != null)
            {
                setBrushSettings(_brushToolBar.BrushSettings);
                _brushToolBar.BrushSettingsChanged = setBrushSettings;
            }
            _leaveModule = () =>
            {
                _brushToolBar.BrushSettingsChanged = null;
                _paintingImages[module].NavigateFrom();
                navigateFrom();
            };
        }

        private void LeaveModule()
        {
            _leaveModule?.Invoke();
            _leaveModule = null;
            ((ModuleHost.Content as FrameworkElement)?.DataContext as INavigateAware)?.OnNavigateFrom();
        }

        private static void ShowPanel(UIElement panel, bool isVisible)
        {
            panel.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A slider's value is stored and committed to its filter once the drag ends.
        /// </summary>
        private void OnEffectSliderDragCompleted(object sender, DragCompletedEventArgs e)
        {
            var slider = (Slider)sender;
            ((SliderViewModel)slider.DataContext).UpdateValueCommand.Execute(slider.Value);
        }

        /// <summary>
        /// Mask > Show: the image shows the mask of the current layout, received through the
        /// brush service as the tools receive it (the gradient tool follows the event itself). In
        /// the editing screen no brush is made yet, so one is made on the current layout.
        /// </summary>
        private void OnShowMask(bool isShow)
        {
            IImageDocument document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            if (document == null || ModuleHost.Content is LinearGradientView)
            {
                return;
            }

            if (!isShow)
            {
                document.BrushService.StopReceiveMask();
                return;
            }

            if (ModuleHost.Content is HandView)
            {
                document.BrushService.CreateMiplBrushController(document.LayersManager.CurrentLayout);
            }
            document.BrushService.StartReceiveMask();
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            _imageViews.ForEach(imageView => imageView.ImageDocument = document);
            _pickerView.ImageDocument = document;
        }
    }
}
