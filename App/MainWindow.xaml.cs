using System;
using System.Collections.Generic;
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
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Crop.Views;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using Common.LinearGradient.Views;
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
        private readonly Dictionary<Type, FrameworkElement> _moduleViews = new Dictionary<Type, FrameworkElement>();
        private readonly ImageViewControl _imageView;
        private MainWindowModel _model;

        public MainWindow()
        {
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

            IEventAggregator eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(ShowModule, ThreadOption.UIThread);
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);

            // The panels follow the stored visibility, and the menu's and toolbar's changes of it.
            var visibility = CommonSettings.Instance.VisibilitySettings;
            ShowPanel(PresetsPanel, visibility.PresetsPanelVisibility);
            ShowPanel(FiltersPanel, visibility.RightPanelVisibility);
            eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(isVisible => ShowPanel(PresetsPanel, isVisible), ThreadOption.UIThread);
            eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(isVisible => ShowPanel(FiltersPanel, isVisible), ThreadOption.UIThread);

            ShowModule(NavigationToViewEnum.Landing);
        }

        /// <summary>
        /// Needs Application.Current.MainWindow, so the start calls it once this window is set
        /// there.
        /// </summary>
        public void InitializeModel()
        {
            _model = new MainWindowModel();
            var m = _model;

            AddShortcut(Key.O, ModifierKeys.Control, m.OpenFilesExecute, m.OpenFilesCanExecute);
            AddShortcut(Key.S, ModifierKeys.Control, m.SaveFileExecute, m.SaveFileCanExecute);
            AddShortcut(Key.E, ModifierKeys.Control | ModifierKeys.Shift, m.ExportExecute, m.ExportCanExecute);
            AddShortcut(Key.P, ModifierKeys.Control, m.PrintExecute, m.PrintCanExecute);
            AddShortcut(Key.B, ModifierKeys.Control, m.BatchProcessingExecute, m.BatchProcessingCanExecute);
            AddShortcut(Key.W, ModifierKeys.Control, m.CloseCommand, () => true);
            AddShortcut(Key.Z, ModifierKeys.Control, m.UndoExecute, m.UndoCanExecute);
            AddShortcut(Key.Z, ModifierKeys.Control | ModifierKeys.Shift, m.RedoExecute, m.RedoCanExecute);
            AddShortcut(Key.OemPlus, ModifierKeys.Control, m.ZoomInExecute, m.ZoomInCanExecute);
            AddShortcut(Key.OemMinus, ModifierKeys.Control, m.ZoomOutExecute, m.ZoomOutCanExecute);
            AddShortcut(Key.D0, ModifierKeys.Control, m.FitToScreenExecute, m.FitToScreenCanExecute);
            AddShortcut(Key.D1, ModifierKeys.Control, m.Zoom100Execute, m.Zoom100CanExecute);
            AddShortcut(Key.F, ModifierKeys.Control, m.FullScreenExecute, m.GetFullScreenCanExecute);
            AddShortcut(Key.OemBackslash, ModifierKeys.None, m.CompareExecute, m.CompareCanExecute);
            AddShortcut(Key.OemQuestion, ModifierKeys.None, m.QuickCompareExecute, m.QuickCompareCanExecute);
            AddShortcut(Key.OemOpenBrackets, ModifierKeys.None, m.DiscreaseBrushSizeExecute, m.DiscreaseBrushSizeCanExecute);
            AddShortcut(Key.OemCloseBrackets, ModifierKeys.None, m.IncreaseBrushSizeExecute, m.IncreaseBrushSizeCanExecute);
            AddShortcut(Key.OemOpenBrackets, ModifierKeys.Shift, m.DiscreaseBrushSoftnessExecute, m.DiscreaseBrushSoftnessCanExecute);
            AddShortcut(Key.OemCloseBrackets, ModifierKeys.Shift, m.IncreaseBrushSoftnessExecute, m.IncreaseBrushSoftnessCanExecute);
            AddShortcut(Key.I, ModifierKeys.Control, m.InvertMaskExecute, m.InvertMaskCanExecute);
            AddShortcut(Key.V, ModifierKeys.None, m.MoveExecute, m.MoveCanExecute);
            AddShortcut(Key.B, ModifierKeys.None, m.BrushExecute, m.BrushCanExecute);
            AddShortcut(Key.C, ModifierKeys.None, m.CropExecute, m.CropCanExecute);
            AddShortcut(Key.G, ModifierKeys.None, m.GradientExecute, m.GradientCanExecute);
            AddShortcut(Key.R, ModifierKeys.None, m.RadialExecute, m.RadialCanExecute);
            AddShortcut(Key.Tab, ModifierKeys.None, m.ChangePanelsVisibilityExecute, m.ChangePanelsVisibilityCanExecute);
            AddShortcut(Key.J, ModifierKeys.Control, m.ShowHideClippingExecute, () => true);
            AddShortcut(Key.Enter, ModifierKeys.None, m.CloseModeExecute, () => true);
            AddShortcut(Key.OemCloseBrackets, ModifierKeys.Control, m.RotateRightExecute, m.CanRotateRightExecute);
            AddShortcut(Key.OemOpenBrackets, ModifierKeys.Control, m.RotateLeftExecute, m.CanRotateLeftExecute);

            PreviewKeyDown += (sender, e) => { if (e.Key == Key.Space && !e.IsRepeat) _model.SetSpacePressed(true); };
            PreviewKeyUp += (sender, e) => { if (e.Key == Key.Space) _model.SetSpacePressed(false); };
        }

        private void AddShortcut(Key key, ModifierKeys modifiers, Action execute, Func<bool> canExecute)
        {
            InputBindings.Add(new KeyBinding(new DelegateCommand(execute, canExecute), key, modifiers));
        }

        private void ShowModule(NavigationToViewEnum module)
        {
            switch (module)
            {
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
                case NavigationToViewEnum.FullscreenView:
                case NavigationToViewEnum.BatchView:
                    // The full-screen preview and the batch window are windows of their own.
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

            ((ModuleHost.Content as FrameworkElement)?.DataContext as INavigateAware)?.OnNavigateFrom();
            ModuleHost.Content = view;
            (view.DataContext as INavigateAware)?.OnNavigateTo(AuroraImageDocumentContainer.Instance.CurrentImageDocument);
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

        private void OnNewDocumentCreated(IImageDocument document)
        {
            _imageView.ImageDocument = document;
        }
    }
}
