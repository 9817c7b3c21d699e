/*
 * Drives the application's top menu bar. The constructor builds one model per menu (file, help,
 * layers, tools, edit, filters, account, window, image, view) and then exposes lazily created
 * DelegateCommands. Their execute and can-execute delegates point into those models, or into local
 * mask and brush handlers that forward to a shared command mediator. Each model reports enablement
 * changes through a delegate callback, and Init wires each callback to the matching command's
 * RaiseCanExecuteChanged. Event-aggregator subscriptions keep panel headers, check marks, the
 * compare and clipping flags, and the menu's overall enabled state in step with the rest of the
 * application. Init must create every model before any command property is read, because each
 * command binds its delegates to a model instance at creation.
 */
using Aurora.About;
using Aurora.Core;
using Aurora.Core.Documents;
using Aurora.TopMenu.Models;
using Aurora.UpgradeDialog;
using Common.Core;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Infrastructure.Common;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Settings;
using Common.MVVM;
using Common.Localizer;
using Common.Localizer.Helpers;
using Common.Update;
using CyraTo;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using MenuItem = System.Windows.Controls.MenuItem;
using System.Windows.Forms;
using Point = System.Windows.Point;

namespace Aurora.TopMenu.ViewModels
{
    /// <summary>
    /// Each command property builds its DelegateCommand on first read and stores it in a backing
    /// field, so the view's bindings and the callbacks wired in Init refer to the same instance.
    /// MaskMenuSubMenuOpened is the exception to this. State comes from three places: the menu
    /// models, event-aggregator notifications, and the document's layer and mask managers.
    /// </summary>
    public class TopMenuViewModel : ObservableItem
    {
        /// <summary>
        /// Set only from ClippingVisibilityChangedEvent and exposed through IsClippingVisible,
        /// which raises a notification only on a real change.
        /// </summary>
        private bool _isClippingVisible;
        /// <summary>
        /// Set only from ImageCompareVisibilityChangedEvent, through IsCompareVisible.
        /// </summary>
        private bool _isCompareVisible;
        /// <summary>
        /// Filled once in Init from TopMenuModel.IsPluginMode. It also takes part in
        /// IsBatchVisible.
        /// </summary>
        private bool _isPluginMode;
        /// <summary>
        /// Mirrors the file name that the window menu model reports through its FileNameChanged
        /// callback.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// These header fields each hold one of the paired show and hide texts from ViewMenuModel.
        /// SetDefaultViewMenuHeaders seeds them, and the visibility event handlers switch them.
        /// </summary>
        private string _layersPanelItemMenuHeader;
        private string _histogramPanelItemMenuHeader;
        private string _imageInfoItemMenuHeader;
        private string _presetsMenuItemHeader;
        private string _toolbarMenuItemHeader;
        private string _allToolbarMenuItemHeader;
        /// <summary>
        /// Built once by InitLanguages. Each item carries a CultureInfo as its CommandParameter.
        /// </summary>
        private ObservableCollection<MenuItem> _languages;
        /// <summary>
        /// Built once by InitBackgroundColors. Each item carries a SolidColorBrush as its
        /// CommandParameter, and OnBackgroundColorChanged relies on that type.
        /// </summary>
        private ObservableCollection<MenuItem> _backgroundColors;

        /// <summary>
        /// The menu models own the actual menu work. This view model only wires their methods into
        /// commands and their callbacks back into RaiseCanExecuteChanged.
        /// </summary>
        private FileMenuModel _fileMenuModel;
        private HelpMenuModel _helpMenuModel;
        private FiltersMenuModel _filtersMenuModel;
        private LayersMenuModel _layersMenuModel;
        private ToolsMenuModel _toolsMenuModel;
        private EditMenuModel _editMenuModel;
        private TelmeniaAccountMenuModel _telmeniaAccountMenuModel;
        private WindowMenuModel _windowMenuModel;
        private ImageMenuModel _imageMenuModel;
        private ViewMenuModel _viewMenuModel;

        /// <summary>
        /// Taken from the mediator at the end of Init. The brush size and softness handlers execute
        /// and query its commands.
        /// </summary>
        private ModesCommandManager _modesCommands;
        private TopMenuModel _topMenuModel;
        /// <summary>
        /// Fetched near the end of Init. The mask handlers call MaskCommands on it when they
        /// execute.
        /// </summary>
        private ICommonCommandMediatorContainer _commandMediator;

        /// <summary>
        /// Backs TopMenuEnabled, which the progress events flip.
        /// </summary>
        private bool _topMenuEnabled;
        /// <summary>
        /// Both manager fields start null. The properties below fill them lazily from the current
        /// document, and OnNewDocumentCreated replaces them.
        /// </summary>
        private MaskManager _maskManager;
        private ILayersManager _layersManager;

        #region Commands

        /// <summary>
        /// Every command field stays null until its property is first read. Init reads most of them
        /// while wiring model callbacks.
        /// </summary>
        private DelegateCommand _openFilesCommand;
        private DelegateCommand _saveDocumentCommand;
        private DelegateCommand _addCustomPresetPackCommand;
        private DelegateCommand _installPluginCommand;
        private DelegateCommand<CultureInfo> _selectLanguageCommand;

        private DelegateCommand _exportFilesCommand;
        private DelegateCommand _printCommand;
        private DelegateCommand _exitCommand;
        private DelegateCommand _openBatchProcessingCommand;
        private DelegateCommand _showPresetsFolderCommand;
        private DelegateCommand _undoHistoryCommand;
        private DelegateCommand _redoHistoryCommand;
        private DelegateCommand _addAdjustmentLayerCommand;
        private DelegateCommand _addImageLayerCommand;
        private DelegateCommand _navigateOnMoveModeCommand;
        private DelegateCommand _navigateOnBrushModeCommand;
        private DelegateCommand _navigateOnGradientModeCommand;
        private DelegateCommand _navigateOnRadialModeCommand;
        private DelegateCommand _navigateOnCropModeCommand;
        private DelegateCommand _checkForUpdatesCommand;
        private DelegateCommand _openUserGuideCommand;
        private DelegateCommand _openVideoTutorialsCommand;
        private DelegateCommand _openTelmeniaBlogCommand;
        private DelegateCommand _openAboutWindowCommand;
        private DelegateCommand _createPresetCommand;
        private DelegateCommand _collapseAllCommand;
        private DelegateCommand _resetAllCommand;
        private DelegateCommand _expandAllCommand;

        private DelegateCommand _minimizeCommand;
        private DelegateCommand _zoomCommand;
        private DelegateCommand _logInCommand;
        private DelegateCommand _quickAccessCommand;
        private DelegateCommand _mySoftwareCommand;
        private DelegateCommand _photoContestsCommand;
        private DelegateCommand _exclusiveVideosCommand;
        private DelegateCommand _contactTelmeniaCommand;
        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _pasteMaskCommand;
        private DelegateCommand _increaseBrushSizeCommand;
        private DelegateCommand _decreaseBrushSizeCommand;
        private DelegateCommand _increaseBrushSoftnessCommand;
        private DelegateCommand _decreaseBrushSoftnessCommand;
        private DelegateCommand _rotateCW;
        private DelegateCommand _rotateCCW;
        private DelegateCommand _flipVertical;
        private DelegateCommand _flipHorizontal;

        private DelegateCommand _fitToScreenCommand;
        private DelegateCommand _zoom100Command;
        private DelegateCommand _zoomInCommand;
        private DelegateCommand _zoomOutCommand;
        private DelegateCommand _compareCommand;
        private DelegateCommand _fullScreenPreviewCommand;
        private DelegateCommand _showHidePanelsCommand;
        private DelegateCommand _showHidePresetsPanelCommand;
        private DelegateCommand _showHideRightPanelCommand;
        private DelegateCommand _showHideLayersPanelCommand;
        private DelegateCommand _showHideHistogramPanel;
        private DelegateCommand<SolidColorBrush> _backgroundCommand;
        private DelegateCommand _showHideImageInfoCommand;
        private DelegateCommand _showClippingCommand;
        #endregion

        /// <summary>
        /// The setter raises a notification on every assignment, even when the value does not
        /// change. OnShowProgress and OnHideProgress are the only callers shown.
        /// </summary>
        public bool TopMenuEnabled
        {
            get { return _topMenuEnabled; }
            set
            {
                _topMenuEnabled = value;
                RaisePropertyChanged(() => TopMenuEnabled);
            }
        }

        #region Properties

        /// <summary>
        /// OnNewDocumentCreated writes the document's mask manager through this setter, so later
        /// reads skip the fallback lookup.
        /// </summary>
        private MaskManager MaskManager
        {
            get
            {
                // The first read falls back to the current document's manager and caches it. If no
                // document exists yet, CurrentImageDocument may throw here. OnNewDocumentCreated
                // replaces the cached value for each new document.
                _maskManager = _maskManager ?? AuroraImageDocumentContainer.Instance.CurrentImageDocument.MaskManager;
                return _maskManager;
            }
            set { _maskManager = value; }
        }

        /// <summary>
        /// The mask can-execute methods read this property. It starts null and is resolved on first
        /// use or assigned when a document is created.
        /// </summary>
        private ILayersManager LayersManager
        {
            get
            {
                // The same lazy caching is used as for MaskManager. The can-execute checks for the
                // mask commands read this property, so they depend on the fallback document until
                // a NewDocumentCreated event arrives.
                _layersManager = _layersManager ?? AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersManager;
                return _layersManager;
            }
            set { _layersManager = value; }
        }

        /// <summary>
        /// The setter replaces the whole collection and always notifies. InitBackgroundColors
        /// assigns it once before adding items, so the view sees the same collection grow.
        /// </summary>
        public ObservableCollection<MenuItem> BackgroundColors
        {
            get { return _backgroundColors; }
            set
            {
                _backgroundColors = value;
                RaisePropertyChanged(() => BackgroundColors);
            }
        }

        /// <summary>
        /// The header setters compare the value with the stored one first. A repeated visibility
        /// event with an unchanged state therefore raises no notification.
        /// </summary>
        public string LayersPanelItemMenuHeader
        {
            get { return _layersPanelItemMenuHeader; }
            set
            {
                if (_layersPanelItemMenuHeader != value)
                {
                    _layersPanelItemMenuHeader = value;
                    RaisePropertyChanged(() => LayersPanelItemMenuHeader);
                }
            }
        }

        public string HistogramPanelItemMenuHeader
        {
            get { return _histogramPanelItemMenuHeader; }
            set
            {
                if (_histogramPanelItemMenuHeader != value)
                {
                    _histogramPanelItemMenuHeader = value;
                    RaisePropertyChanged(() => HistogramPanelItemMenuHeader);
                }
            }
        }

        public string ImageInfoItemMenuHeader
        {
            get { return _imageInfoItemMenuHeader; }
            set
            {
                if (_imageInfoItemMenuHeader != value)
                {
                    _imageInfoItemMenuHeader = value;
                    RaisePropertyChanged(() => ImageInfoItemMenuHeader);
                }
            }
        }

        /// <summary>
        /// Seeded with the show text, and switched by PresetsPanelVisibilityChanged.
        /// </summary>
        public string PresetsMenuItemHeader
        {
            get { return _presetsMenuItemHeader; }
            set
            {
                if (_presetsMenuItemHeader != value)
                {
                    _presetsMenuItemHeader = value;
                    RaisePropertyChanged(() => PresetsMenuItemHeader);
                }
            }
        }

        /// <summary>
        /// Despite its name, this header follows RightPanelVisibilityChanged, as wired in
        /// OnRightPanelVisibilityChanged.
        /// </summary>
        public string ToolbarMenuItemHeader
        {
            get { return _toolbarMenuItemHeader; }
            set
            {
                if (_toolbarMenuItemHeader != value)
                {
                    _toolbarMenuItemHeader = value;
                    RaisePropertyChanged(() => ToolbarMenuItemHeader);
                }
            }
        }

        /// <summary>
        /// Set only by ImageCompareVisibilityChangedEvent. The setter notifies only when the flag
        /// actually flips.
        /// </summary>
        public bool IsCompareVisible
        {
            get { return _isCompareVisible; }
            set
            {
                if (_isCompareVisible != value)
                {
                    _isCompareVisible = value;
                    RaisePropertyChanged(() => IsCompareVisible);
                }
            }
        }

        public bool IsClippingVisible
        {
            get { return _isClippingVisible; }
            set
            {
                if (_isClippingVisible != value)
                {
                    _isClippingVisible = value;
                    RaisePropertyChanged(() => IsClippingVisible);
                }
            }
        }

        /// <summary>
        /// Seeded with the show-all text, and switched by PanelsVisibilityChanged.
        /// </summary>
        public string AllToolbarMenuItemHeader
        {
            get { return _allToolbarMenuItemHeader; }
            set
            {
                if (_allToolbarMenuItemHeader != value)
                {
                    _allToolbarMenuItemHeader = value;
                    RaisePropertyChanged(() => AllToolbarMenuItemHeader);
                }
            }
        }

        /// <summary>
        /// The value is recomputed from the permission helper on each read. It is true when either
        /// the general Enable permission or the plugins-menu permission is on.
        /// </summary>
        public bool IsPluginsVisible
        {
            get
            {
                return ApplicationHelper.Instance.IsEnabled(PermissionEnum.Enable) ||
                       ApplicationHelper.Instance.IsEnabled(PermissionEnum.EnablePluginsMenu);
            }
        }

        /// <summary>
        /// Each permission-driven flag is read fresh on every access. It changes in the view only
        /// when something raises its property name, which Init does once for most of them.
        /// </summary>
        public bool IsLinearGradientMaskVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(Common.Infrastructure.Enums.PermissionEnum.EnableLGM); }
        }

        public bool IsRadialGradientMaskVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(Common.Infrastructure.Enums.PermissionEnum.EnableRGM); }
        }

        public bool IsLayersVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(Common.Infrastructure.Enums.PermissionEnum.EnableLayers); }
        }

        /// <summary>
        /// Two conditions must both hold. For example, with batch permission on but plugin mode
        /// true, the result is false. With the permission off, it is false regardless of the mode.
        /// </summary>
        public bool IsBatchVisible
        {
            get { return ApplicationHelper.Instance.IsEnabled(Common.Infrastructure.Enums.PermissionEnum.EnableBatchProcessing) && !IsPluginMode; }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// All models, commands, menu item lists and event subscriptions are created synchronously
        /// in Init during construction.
        /// </summary>
        public TopMenuViewModel()
        {
            Init();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Execute goes through a local wrapper, while can-execute comes straight from the file
        /// menu model. The model raises CanOpenFilesChanged to request a refresh.
        /// </summary>
        public DelegateCommand OpenFilesCommand
        {
            get
            {
                return _openFilesCommand ?? (_openFilesCommand = new DelegateCommand(OpenFilesCommandExecute,
                           _fileMenuModel.GetCanOpenFiles));
            }
        }

        /// <summary>
        /// Only OnNewDocumentCreated refreshes this command's can-execute. The file model has no
        /// separate callback for it in Init.
        /// </summary>
        public DelegateCommand SaveDocumentCommand
        {
            get
            {
                return _saveDocumentCommand ?? (_saveDocumentCommand = new DelegateCommand(SaveDocumentCommandExecute,
                           _fileMenuModel.GetCanSaveDocument));
            }
        }

        /// <summary>
        /// There is no can-execute delegate, so the command reports itself as always executable.
        /// Only TopMenuEnabled or the view can disable it.
        /// </summary>
        public DelegateCommand AddCustomPresetPackCommand
        {
            get { return _addCustomPresetPackCommand ?? (_addCustomPresetPackCommand = new DelegateCommand(_fileMenuModel.AddCustomPresetPack)); }
        }

        /// <summary>
        /// The command simply forwards to the file model's Exit, with no can-execute gate.
        /// </summary>
        public DelegateCommand ExitCommand
        {
            get { return _exitCommand ?? (_exitCommand = new DelegateCommand(_fileMenuModel.Exit)); }
        }

        /// <summary>
        /// Export and Print share GetCanExecuteDocumentCommand. Init subscribes both refreshes to
        /// the same model notification.
        /// </summary>
        public DelegateCommand ExportCommand
        {
            get
            {
                return _exportFilesCommand ?? (_exportFilesCommand =
                           new DelegateCommand(_fileMenuModel.Export, _fileMenuModel.GetCanExecuteDocumentCommand));
            }
        }

        public DelegateCommand PrintCommand
        {
            get
            {
                return _printCommand ?? (_printCommand = new DelegateCommand(_fileMenuModel.Print,
                           _fileMenuModel.GetCanExecuteDocumentCommand));
            }
        }

        /// <summary>
        /// Enablement follows GetCanShowPluginInstallView, which the model refreshes through
        /// CanShowPluginInstallViewChanged.
        /// </summary>
        public DelegateCommand InstallPluginCommand
        {
            get
            {
                return _installPluginCommand ?? (_installPluginCommand = new DelegateCommand(_fileMenuModel.ShowPluginInstallView,
                           _fileMenuModel.GetCanShowPluginInstallView));
            }
        }

        /// <summary>
        /// This command has no can-execute gate. Whether batch processing is offered is controlled
        /// by IsBatchVisible instead.
        /// </summary>
        public DelegateCommand OpenBatchProcessingCommand
        {
            get { return _openBatchProcessingCommand ?? (_openBatchProcessingCommand = new DelegateCommand(_fileMenuModel.ShowBatch)); }
        }

        /// <summary>
        /// A single instance serves every language menu item. The item's CommandParameter supplies
        /// the chosen culture.
        /// </summary>
        public DelegateCommand<CultureInfo> SelectLanguageCommand
        {
            get { return _selectLanguageCommand ?? (_selectLanguageCommand = new DelegateCommand<CultureInfo>(SelectLanguageCommandExecute)); }
        }

        /// <summary>
        /// The command opens the presets folder through the file model and has no can-execute gate.
        /// </summary>
        public DelegateCommand ShowPresetsFolderCommand
        {
            get { return _showPresetsFolderCommand ?? (_showPresetsFolderCommand = new DelegateCommand(_fileMenuModel.ShowPresetsFolder)); }
        }

        /// <summary>
        /// Undo and redo read their availability from the edit model's history. The model raises
        /// CanUndoInHistoryChanged and CanRedoInHistoryChanged, which Init wires to these commands.
        /// </summary>
        public DelegateCommand UndoHistoryCommand
        {
            get
            {
                return _undoHistoryCommand ?? (_undoHistoryCommand = new DelegateCommand(_editMenuModel.UndoInHistory,
                           _editMenuModel.GetCanUndoInHistory));
            }
        }

        public DelegateCommand RedoHistoryCommand
        {
            get
            {
                return _redoHistoryCommand ?? (_redoHistoryCommand = new DelegateCommand(_editMenuModel.RedoInHistory,
                           _editMenuModel.GetCanRedoInHistory));
            }
        }

        /// <summary>
        /// Both add-layer commands are refreshed together by OnEnabledAddLayersChanged.
        /// </summary>
        public DelegateCommand AddAdjustmentLayerCommand
        {
            get
            {
                return _addAdjustmentLayerCommand ?? (_addAdjustmentLayerCommand = new DelegateCommand(_layersMenuModel.AddAdjustmentLayer,
                           _layersMenuModel.GetCanAddAdjustmentLayer));
            }
        }

        /// <summary>
        /// Unlike the adjustment layer, this command runs a local handler, because a file must be
        /// chosen before the layer model is called.
        /// </summary>
        public DelegateCommand AddImageLayerCommand
        {
            get
            {
                return _addImageLayerCommand ?? (_addImageLayerCommand = new DelegateCommand(AddImageLayerCommandExecute,
                           _layersMenuModel.GetCanAddImageLayer));
            }
        }

        /// <summary>
        /// The five navigation commands take both delegates from the tools model.
        /// OnEnabledToolsChanged refreshes them as a group.
        /// </summary>
        public DelegateCommand NavigateOnMoveModeCommand
        {
            get
            {
                return _navigateOnMoveModeCommand ?? (_navigateOnMoveModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnMoveMode,
                           _toolsMenuModel.GetCanNavigateOnMoveMode));
            }
        }

        public DelegateCommand NavigateOnBrushModeCommand
        {
            get
            {
                return _navigateOnBrushModeCommand ?? (_navigateOnBrushModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnBrushMode,
                           _toolsMenuModel.GetCanNavigateOnBrushMode));
            }
        }

        public DelegateCommand NavigateOnGradientModeCommand
        {
            get
            {
                return _navigateOnGradientModeCommand ?? (_navigateOnGradientModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnGradientMode,
                           _toolsMenuModel.GetCanNavigateOnGradientMode));
            }
        }

        public DelegateCommand NavigateOnRadialModeCommand
        {
            get
            {
                return _navigateOnRadialModeCommand ?? (_navigateOnRadialModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnRadialMode,
                           _toolsMenuModel.GetCanNavigateOnRadialMode));
            }
        }

        public DelegateCommand NavigateOnCropModeCommand
        {
            get
            {
                return _navigateOnCropModeCommand ?? (_navigateOnCropModeCommand = new DelegateCommand(_toolsMenuModel.NavigateOnCropMode,
                           _toolsMenuModel.GetCanNavigateOnCropMode));
            }
        }

        /// <summary>
        /// The zoom and fit commands take both delegates from the view model and are refreshed
        /// together by OnEnabledViewMenuChanged.
        /// </summary>
        public DelegateCommand FitToScreenCommand
        {
            get
            {
                return _fitToScreenCommand ?? (_fitToScreenCommand = new DelegateCommand(_viewMenuModel.FitToScreen,
                           _viewMenuModel.GetCanFitToScreen));
            }
        }

        public DelegateCommand Zoom100Command
        {
            get
            {
                return _zoom100Command ?? (_zoom100Command = new DelegateCommand(_viewMenuModel.Zoom100,
                           _viewMenuModel.GetCanZoom100));
            }
        }

        public DelegateCommand ZoomInCommand
        {
            get
            {
                return _zoomInCommand ?? (_zoomInCommand = new DelegateCommand(_viewMenuModel.ZoomIn,
                           _viewMenuModel.GetCanZoomIn));
            }
        }

        public DelegateCommand ZoomOutCommand
        {
            get
            {
                return _zoomOutCommand ?? (_zoomOutCommand = new DelegateCommand(_viewMenuModel.ZoomOut,
                           _viewMenuModel.GetCanZoomOut));
            }
        }

        /// <summary>
        /// Compare has no can-execute delegate. OnEnabledViewMenuChanged still raises a refresh for
        /// it, but the result stays executable.
        /// </summary>
        public DelegateCommand CompareCommand
        {
            get { return _compareCommand ?? (_compareCommand = new DelegateCommand(_viewMenuModel.Compare)); }
        }

        public DelegateCommand FullScreenPreviewCommand
        {
            get
            {
                return _fullScreenPreviewCommand ?? (_fullScreenPreviewCommand = new DelegateCommand(_viewMenuModel.FullScreenView,
                           _viewMenuModel.GetCanFullScreenView));
            }
        }

        /// <summary>
        /// The show/hide-panels command runs the view model's HideAllToolbars. The matching header
        /// text comes from PanelsVisibilityChanged.
        /// </summary>
        public DelegateCommand ShowHidePanelsCommand
        {
            get
            {
                return _showHidePanelsCommand ?? (_showHidePanelsCommand = new DelegateCommand(_viewMenuModel.HideAllToolbars,
                           _viewMenuModel.GetCanHideAllToolbars));
            }
        }

        public DelegateCommand ShowHidePresetsPanelCommand
        {
            get
            {
                return _showHidePresetsPanelCommand ?? (_showHidePresetsPanelCommand = new DelegateCommand(_viewMenuModel.ShowHidePresetsPanel,
                           _viewMenuModel.GetCanShowHidePresetsPanel));
            }
        }

        public DelegateCommand ShowHideRightPanelCommand
        {
            get
            {
                return _showHideRightPanelCommand ?? (_showHideRightPanelCommand = new DelegateCommand(_viewMenuModel.ShowHideRightPanel,
                           _viewMenuModel.GetCanShowHideRightPanel));
            }
        }

        public DelegateCommand ShowHideLayersPanelCommand
        {
            get
            {
                return _showHideLayersPanelCommand ?? (_showHideLayersPanelCommand = new DelegateCommand(_viewMenuModel.ShowHideLayersPanel,
                           _viewMenuModel.GetCanShowHideLayersPanel));
            }
        }

        public DelegateCommand ShowHideHistogramPanelCommand
        {
            get
            {
                return _showHideHistogramPanel ?? (_showHideHistogramPanel = new DelegateCommand(_viewMenuModel.ShowHideHistogram,
                           _viewMenuModel.GetCanShowHideHistogram));
            }
        }

        /// <summary>
        /// The parameter is the SolidColorBrush stored in the clicked background menu item.
        /// </summary>
        public DelegateCommand<SolidColorBrush> ChangeBackgroundCommand
        {
            get { return _backgroundCommand ?? (_backgroundCommand = new DelegateCommand<SolidColorBrush>(_viewMenuModel.ChangeBackground)); }
        }

        /// <summary>
        /// The command toggles the image-info panel. The header text is updated separately, when
        /// ImageInfoVisibilityChangedEvent reports the new state.
        /// </summary>
        public DelegateCommand ShowHideImageInfoCommand
        {
            get
            {
                return _showHideImageInfoCommand ?? (_showHideImageInfoCommand = new DelegateCommand(_viewMenuModel.ShowHideImageInfo,
                           _viewMenuModel.GetCanShowHideImageInfo));
            }
        }

        /// <summary>
        /// This command has no can-execute gate. Whether the item shows is controlled by
        /// IsClippingVisible.
        /// </summary>
        public DelegateCommand ShowClippingCommand
        {
            get { return _showClippingCommand ?? (_showClippingCommand = new DelegateCommand(_viewMenuModel.ShowClipping)); }
        }

        /// <summary>
        /// The help commands forward to the help model with no can-execute gates.
        /// </summary>
        public DelegateCommand CheckForUpdatesCommand
        {
            get { return _checkForUpdatesCommand ?? (_checkForUpdatesCommand = new DelegateCommand(_helpMenuModel.CheckForUpdates)); }
        }

        public DelegateCommand OpenUserGuideCommand
        {
            get { return _openUserGuideCommand ?? (_openUserGuideCommand = new DelegateCommand(_helpMenuModel.OpenUserGuide)); }
        }

        public DelegateCommand OpenVideoTutorialsCommand
        {
            get { return _openVideoTutorialsCommand ?? (_openVideoTutorialsCommand = new DelegateCommand(_helpMenuModel.OpenVideoTutorials)); }
        }

        public DelegateCommand OpenTelmeniaBlogCommand
        {
            get { return _openTelmeniaBlogCommand ?? (_openTelmeniaBlogCommand = new DelegateCommand(_helpMenuModel.OpenTelmeniaBlog)); }
        }

        public DelegateCommand OpenAboutWindowCommand
        {
            get { return _openAboutWindowCommand ?? (_openAboutWindowCommand = new DelegateCommand(_helpMenuModel.OpenAboutWindow)); }
        }

        /// <summary>
        /// The filter commands are refreshed individually through the four filter-model callbacks
        /// that Init assigns.
        /// </summary>
        public DelegateCommand CreatePresetCommand
        {
            get
            {
                return _createPresetCommand ?? (_createPresetCommand = new DelegateCommand(_filtersMenuModel.CreatePreset,
                           _filtersMenuModel.GetCanCreatePreset));
            }
        }

        public DelegateCommand CollapseAllCommand
        {
            get
            {
                return _collapseAllCommand ?? (_collapseAllCommand = new DelegateCommand(_filtersMenuModel.CollapseAll,
                           _filtersMenuModel.GetCanCollapseAll));
            }
        }

        public DelegateCommand ResetAllCommand
        {
            get
            {
                return _resetAllCommand ?? (_resetAllCommand = new DelegateCommand(_filtersMenuModel.ResetAll,
                           _filtersMenuModel.GetCanResetAll));
            }
        }

        public DelegateCommand ExpandAllCommand
        {
            get
            {
                return _expandAllCommand ?? (_expandAllCommand = new DelegateCommand(_filtersMenuModel.ExpandAll,
                           _filtersMenuModel.GetCanExpandeAll));
            }
        }

        /// <summary>
        /// The window commands forward to the window model and are always executable.
        /// </summary>
        public DelegateCommand MinimizeCommand
        {
            get { return _minimizeCommand ?? (_minimizeCommand = new DelegateCommand(_windowMenuModel.Minimize)); }
        }

        public DelegateCommand ZoomCommand
        {
            get { return _zoomCommand ?? (_zoomCommand = new DelegateCommand(_windowMenuModel.Zoom)); }
        }

        /// <summary>
        /// The account commands forward to the account menu model and have no can-execute gates.
        /// </summary>
        public DelegateCommand LogInCommand
        {
            get { return _logInCommand ?? (_logInCommand = new DelegateCommand(_telmeniaAccountMenuModel.LogIn)); }
        }

        public DelegateCommand QuickAccessCommand
        {
            get { return _quickAccessCommand ?? (_quickAccessCommand = new DelegateCommand(_telmeniaAccountMenuModel.QuickAccess)); }
        }

        public DelegateCommand MySoftwareCommand
        {
            get { return _mySoftwareCommand ?? (_mySoftwareCommand = new DelegateCommand(_telmeniaAccountMenuModel.MySoftware)); }
        }

        public DelegateCommand PhotoContestsCommand
        {
            get { return _photoContestsCommand ?? (_photoContestsCommand = new DelegateCommand(_telmeniaAccountMenuModel.PhotoContests)); }
        }

        public DelegateCommand ExclusiveVideosCommand
        {
            get { return _exclusiveVideosCommand ?? (_exclusiveVideosCommand = new DelegateCommand(_telmeniaAccountMenuModel.ExclusiveVideos)); }
        }

        public DelegateCommand ContactTelmeniaCommand
        {
            get { return _contactTelmeniaCommand ?? (_contactTelmeniaCommand = new DelegateCommand(_telmeniaAccountMenuModel.ContactTelmenia)); }
        }

        /// <summary>
        /// The mask commands run local wrappers that forward to the mediator. Their can-execute
        /// checks read the cached LayersManager.
        /// </summary>
        public DelegateCommand FillMaskCommand
        {
            get { return _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(FillMaskExecute, FillMaskCanExecute)); }
        }

        public DelegateCommand CopyMaskCommand
        {
            get { return _copyMaskCommand ?? (_copyMaskCommand = new DelegateCommand(CopyMaskExecute, CopyMaskCanExecute)); }
        }

        public DelegateCommand PasteMaskCommand
        {
            get
            {
                return _pasteMaskCommand ?? (_pasteMaskCommand = new DelegateCommand(PasteMaskExecute, PasteMaskCanExecute));
            }
        }

        /// <summary>
        /// The brush commands pair local execute and can-execute methods that choose between the
        /// brush and dodge-and-burn variants by current module.
        /// </summary>
        public DelegateCommand IncreaseBrushSize
        {
            get
            {
                return _increaseBrushSizeCommand ?? (_increaseBrushSizeCommand =
                           new DelegateCommand(IncreaseBrushSizeExecute, IncreaseBrushSizeCanExecute));
            }
        }

        public DelegateCommand DecreaseBrushSize
        {
            get
            {
                return _decreaseBrushSizeCommand ?? (_decreaseBrushSizeCommand =
                           new DelegateCommand(DecreaseBrushSizeExecute, DecreaseBrushSizeCanExecute));
            }
        }

        public DelegateCommand IncreaseBrushSoftness
        {
            get
            {
                return _increaseBrushSoftnessCommand ?? (_increaseBrushSoftnessCommand =
                           new DelegateCommand(IncreaseBrushSoftnessExecute, IncreaseBrushSoftnessCanExecute));
            }
        }

        public DelegateCommand DecreaseBrushSoftness
        {
            get
            {
                return _decreaseBrushSoftnessCommand ?? (_decreaseBrushSoftnessCommand =
                           new DelegateCommand(DecreaseBrushSoftnessExecute, DecreaseBrushSoftnessCanExecute));
            }
        }

        /// <summary>
        /// The image transform commands use the image model for both delegates, with one model
        /// callback per command wired in Init.
        /// </summary>
        public DelegateCommand RotateCW
        {
            get { return _rotateCW ?? (_rotateCW = new DelegateCommand(_imageMenuModel.RotateCW, _imageMenuModel.GetCanRotateCW)); }
        }

        public DelegateCommand RotateCCW
        {
            get { return _rotateCCW ?? (_rotateCCW = new DelegateCommand(_imageMenuModel.RotateCCW, _imageMenuModel.GetCanRotateCCW)); }
        }

        public DelegateCommand FlipVertical
        {
            get { return _flipVertical ?? (_flipVertical = new DelegateCommand(_imageMenuModel.FlipVertical, _imageMenuModel.GetCanFlipVertival)); }
        }

        public DelegateCommand FlipHorizontal
        {
            get
            {
                return _flipHorizontal ?? (_flipHorizontal = new DelegateCommand(_imageMenuModel.FlipHorizontal,
                           _imageMenuModel.GetCanFlipHorizontal));
            }
        }

        /// <summary>
        /// Command need to cause update top meu view command can execute overrided method
        /// </summary>
        public DelegateCommand MaskMenuSubMenuOpened
        {
            // A new command instance is built on every read, and it only refreshes
            // CopyMaskCommand. Opening the mask submenu re-queries whether the current layer has a
            // mask, which ordinary notifications do not cover.
            get
            {
                return new DelegateCommand(CopyMaskCommand.RaiseCanExecuteChanged);
            }
        }

        /// <summary>
        /// This forwards to the mediator, which is only assigned at the end of Init. Executing
        /// earlier would find it null.
        /// </summary>
        private void FillMaskExecute()
        {
            _commandMediator.MaskCommands.FillMask.Execute();
        }

        /// <summary>
        /// Only a current layer is required, not an existing mask. The first call can resolve
        /// LayersManager from the current document.
        /// </summary>
        private bool FillMaskCanExecute()
        {
            return LayersManager.CurrentLayer != null;
        }

        private void CopyMaskExecute()
        {
            _commandMediator.MaskCommands.CopyMask.Execute();
        }

        /// <summary>
        /// Both a current layer and an existing mask are required. For example, a selected layer
        /// without a mask yields false, and no layer at all yields false before any cast.
        /// </summary>
        private bool CopyMaskCanExecute()
        {
            // The current layer is cast to ILayout without a type check. A current layer that does
            // not implement ILayout throws InvalidCastException instead of disabling the item.
            return LayersManager.CurrentLayer != null && ((ILayout)LayersManager.CurrentLayer).Mask != null;
        }

        private void PasteMaskExecute()
        {
            _commandMediator.MaskCommands.PasteMask.Execute();
        }

        /// <summary>
        /// Pasting needs only a current layer. Whether anything is available to paste is not
        /// checked here.
        /// </summary>
        private bool PasteMaskCanExecute()
        {
            return LayersManager.CurrentLayer != null;
        }

        /// <summary>
        /// Only the brush and dodge-and-burn modules act on this command. In any other module the
        /// call does nothing, which matches BrushCommandsCanExecute.
        /// </summary>
        public void IncreaseBrushSizeExecute()
        {
            // The current module is queried once per branch. Any module other than these two falls
            // through with no action.
            if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.BrushViewModel)
            {
                _modesCommands.IncreaseBrushSize.Execute();
            }
            else if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DodgeNBurnSettingsVM)
            {
                _modesCommands.IncreaseBrushSizeDnB.Execute();
            }
        }

        public bool IncreaseBrushSizeCanExecute()
        {
            // Enablement checks only the plain brush command's CanExecute, even when the
            // dodge-and-burn variant is the one that will run.
            return BrushCommandsCanExecute() && _modesCommands.IncreaseBrushSize.CanExecute();
        }

        /// <summary>
        /// This mirrors IncreaseBrushSizeExecute, using the mediator's decrease commands under
        /// their own names.
        /// </summary>
        public void DecreaseBrushSizeExecute()
        {
            if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.BrushViewModel)
            {
                _modesCommands.DescreaseBrushSize.Execute();
            }
            else if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DodgeNBurnSettingsVM)
            {
                _modesCommands.DescreaseBrushSizeDnB.Execute();
            }
        }

        /// <summary>
        /// The same rule applies as for increase: the dodge-and-burn module is gated on the plain
        /// brush command's CanExecute.
        /// </summary>
        public bool DecreaseBrushSizeCanExecute()
        {
            return BrushCommandsCanExecute() && _modesCommands.DescreaseBrushSize.CanExecute();
        }

        /// <summary>
        /// Softness has no dodge-and-burn variant here. The same command runs in either allowed
        /// module.
        /// </summary>
        public void IncreaseBrushSoftnessExecute()
        {
            // The command executes without re-checking the module. It relies on the can-execute
            // gate having disabled the item elsewhere.
            _modesCommands.IncreaseBrushSoftness.Execute();
        }
        /// <summary>
        /// The item is enabled only when the module is brush or dodge-and-burn and the mediator's
        /// softness command also allows it.
        /// </summary>
        public bool IncreaseBrushSoftnessCanExecute()
        {
            return BrushCommandsCanExecute() && _modesCommands.IncreaseBrushSoftness.CanExecute();
        }

        /// <summary>
        /// The command forwards to the mediator's decrease-softness command with no module check of
        /// its own.
        /// </summary>
        public void DecreaseBrushSoftnessExecute()
        {
            _modesCommands.DescreaseBrushSoftness.Execute();
        }

        /// <summary>
        /// Both conditions must hold. The module check comes first, so the mediator command is not
        /// queried in other modules.
        /// </summary>
        public bool DecreaseBrushSoftnessCanExecute()
        {
            return BrushCommandsCanExecute() && _modesCommands.DescreaseBrushSoftness.CanExecute();
        }

        /// <summary>
        /// These are the only two modules in which the brush size and softness menu items can be
        /// enabled.
        /// </summary>
        private bool BrushCommandsCanExecute()
        {
            // The module is read once here, so both comparisons use the same value.
            var currentModule = NavigationManager.Instance.GetCurrentModule();
            return currentModule == NavigationToViewEnum.BrushViewModel ||
                   currentModule == NavigationToViewEnum.DodgeNBurnSettingsVM;
        }
        #endregion

        /// <summary>
        /// The value is assigned once in Init. Its change notification does not re-raise
        /// IsBatchVisible.
        /// </summary>
        public bool IsPluginMode
        {
            get { return _isPluginMode; }
            set
            {
                if (_isPluginMode != value)
                {
                    _isPluginMode = value;
                    RaisePropertyChanged(() => IsPluginMode);
                }
            }
        }

        /// <summary>
        /// The value comes from the window model through OnFileNameChanged, and a notification is
        /// raised only when it differs.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(() => FileName);
                }
            }
        }

        /// <summary>
        /// The setter replaces the collection and always notifies. InitLanguages assigns it once
        /// before filling it.
        /// </summary>
        public ObservableCollection<MenuItem> Languages
        {
            get { return _languages; }
            set
            {
                _languages = value;
                RaisePropertyChanged(() => Languages);
            }
        }
        #region Private methods

        /// <summary>
        /// The order matters. The models come first, then the values and lists derived from them,
        /// then the command callbacks that create commands bound to the models, then the mediator,
        /// and finally the event subscriptions.
        /// </summary>
        private void Init()
        {
            // TopMenuModel is only used here to decide plugin mode.
            _topMenuModel = new TopMenuModel();
            _fileMenuModel = new FileMenuModel();
            _helpMenuModel = new HelpMenuModel();
            _layersMenuModel = new LayersMenuModel();
            _toolsMenuModel = new ToolsMenuModel();
            _editMenuModel = new EditMenuModel();
            _filtersMenuModel = new FiltersMenuModel();
            _telmeniaAccountMenuModel = new TelmeniaAccountMenuModel();
            _windowMenuModel = new WindowMenuModel();
            _imageMenuModel = new ImageMenuModel();
            _viewMenuModel = new ViewMenuModel();
            // The plugin-mode flag is set before anything else reads it. IsBatchVisible depends on
            // it, and so it must be settled before binding.
            IsPluginMode = _topMenuModel.IsPluginMode();
            // Permission-based visibility is computed on every read and never cached. These
            // notifications ask bindings to re-read the values once the models exist.
            RaisePropertyChanged(() => IsPluginsVisible);
            RaisePropertyChanged(() => IsLinearGradientMaskVisible);
            RaisePropertyChanged(() => IsRadialGradientMaskVisible);
            RaisePropertyChanged(() => IsLayersVisible);
            // The language items capture SelectLanguageCommand, which needs no model.
            InitLanguages();
            // Background items capture ChangeBackgroundCommand, which binds to _viewMenuModel, so
            // this must follow the model creation above.
            InitBackgroundColors();
            // The headers read text constants from _viewMenuModel, so this call also depends on it
            // existing.
            SetDefaultViewMenuHeaders();

            // Every can-execute callback below is wired by reading the command property, so
            // reading it here also creates the command. The callbacks are wired only after all the
            // menu models exist, because each command's can-execute delegate is bound to a model
            // instance.
            _fileMenuModel.CanOpenFilesChanged = OpenFilesCommand.RaiseCanExecuteChanged;
            _fileMenuModel.CanShowPluginInstallViewChanged = InstallPluginCommand.RaiseCanExecuteChanged;
            // Print and Export share one notification, so it is combined with += rather than
            // assigned. Assigning it a second time would silently drop the first command's
            // refresh.
            _fileMenuModel.CanExecuteDocumentCommand += PrintCommand.RaiseCanExecuteChanged;
            _fileMenuModel.CanExecuteDocumentCommand += ExportCommand.RaiseCanExecuteChanged;
            _editMenuModel.CanUndoInHistoryChanged = UndoHistoryCommand.RaiseCanExecuteChanged;
            _editMenuModel.CanRedoInHistoryChanged = RedoHistoryCommand.RaiseCanExecuteChanged;
            // A single layers-model callback refreshes both add-layer commands through
            // OnEnabledAddLayersChanged.
            _layersMenuModel.EnabledAddLayersChanged = OnEnabledAddLayersChanged;
            // The tools callback refreshes the navigation, brush and mask commands together,
            // because all of them depend on the active tool or module.
            _toolsMenuModel.EnabledToolsdChanged = OnEnabledToolsChanged;
            // This is wrapped in a lambda so the model's delegate type can differ from the
            // handler's signature.
            _windowMenuModel.FileNameChanged = o => OnFileNameChanged(o);
            _filtersMenuModel.CanExecuteCreatePresetCommand = CreatePresetCommand.RaiseCanExecuteChanged;
            _filtersMenuModel.CanExecuteResetAllCommand = ResetAllCommand.RaiseCanExecuteChanged;
            _filtersMenuModel.CanExecuteCollapseAllCommand = CollapseAllCommand.RaiseCanExecuteChanged;
            _filtersMenuModel.CanExecuteExpandAllCommand = ExpandAllCommand.RaiseCanExecuteChanged;
            _imageMenuModel.CanRotateCWChanged = RotateCW.RaiseCanExecuteChanged;
            _imageMenuModel.CanRotateCCWChanged = RotateCCW.RaiseCanExecuteChanged;
            _imageMenuModel.CanFlipHorizontalChanged = FlipHorizontal.RaiseCanExecuteChanged;
            _imageMenuModel.CanFlipVerticalChanged = FlipVertical.RaiseCanExecuteChanged;
            // One view-model callback refreshes all twelve view commands through
            // OnEnabledViewMenuChanged.
            _viewMenuModel.EnabledViewsChanged = OnEnabledViewMenuChanged;

            // The mediator is fetched after the commands are created. This is safe because the
            // brush and mask delegates only read _commandMediator and _modesCommands when they
            // run, not when they are built.
            _commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // The modes command set is read once and kept, so later brush calls do not go back
            // through the mediator.
            _modesCommands = _commandMediator.ModesCommands;

            // keepSubscriberReferenceAlive is false, so Prism holds these handlers weakly. The
            // subscriptions last only as long as something else keeps this view model alive.
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
            // Progress events are subscribed without ThreadOption.UIThread, so TopMenuEnabled may
            // be set on the publisher's thread.
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress);
            // HideProgress carries no payload. The handler takes no arguments and simply
            // re-enables the menu.
            EventContainer.EventInstance.EventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress);
            // The remaining subscriptions are delivered on the UI thread, because they change
            // bound headers, flags and check marks.
            EventContainer.EventInstance.EventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(OnBackgroundColorChanged, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibilityChanged, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<LayersVisibilityChangedEvent>().Subscribe(OnLayersVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageInfoVisibilityChangedEvent>().Subscribe(OnImageInfoVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Subscribe(OnCompareVisibilityChangedEvent, ThreadOption.UIThread, false);
            EventContainer.EventInstance.EventAggregator.GetEvent<ClippingVisibilityChangedEvent>().Subscribe(OnClippingVisibilityChangedEvent, ThreadOption.UIThread, false);
            // PanelsVisibilityChanged drives the show-all or hide-all toolbars header.
            EventContainer.EventInstance.EventAggregator.GetEvent<PanelsVisibilityChanged>().Subscribe(OnAllToolbarsVisibilityChanged, ThreadOption.UIThread, false);

            // This writes the field directly, so no change notification is raised. Binding reads
            // the initial true when the view first attaches.
            _topMenuEnabled = true;
        }

        /// <summary>
        /// One checkable item is produced per culture the translator offers. Its header is the
        /// culture's native name with its first letter uppercased.
        /// </summary>
        private void InitLanguages()
        {
            // The current culture is read once. It marks which entry starts checked, and later
            // changes are applied only by SelectLanguageCommandExecute.
            var currentCulture = Translator.Instance.GetCurrentCulture();
            Languages = new ObservableCollection<MenuItem>();

            foreach (var info in Translator.Instance.GetCultureInfos())
            {
                // Each item carries its CultureInfo as the parameter, so one shared command can
                // tell which language was picked.
                Languages.Add(new MenuItem
                {
                    Header = info.NativeName.ToFirstLetterUppercaseString(),
                    IsChecked = Equals((object)info, (object)currentCulture),
                    Command = SelectLanguageCommand,
                    CommandParameter = info
                });
            }
        }

        /// <summary>
        /// One checkable item is produced per entry in BackgroundColorList. Each is labelled by the
        /// entry's name and checked against the saved setting.
        /// </summary>
        private void InitBackgroundColors()
        {
            BackgroundColors = new ObservableCollection<MenuItem>();
            var list = new BackgroundColorList();
            // The saved brush is matched by Color value, not by reference. Two list entries with
            // the same colour would therefore both appear checked.
            var selectedBrush = CommonSettings.Instance.GetSelectedBackgroundColor();

            foreach (var color in list)
            {
                // The brush is stored as the parameter both for ChangeBackgroundCommand and for
                // the Color comparison in OnBackgroundColorChanged.
                BackgroundColors.Add(new MenuItem
                {
                    Header = color.Name,
                    IsChecked = color.Color.Color == selectedBrush.Color,
                    Command = ChangeBackgroundCommand,
                    CommandParameter = color.Color
                });
            }
        }

        /// <summary>
        /// The initial headers assume the image-info, layers and histogram panels start shown,
        /// while the presets panel and toolbars start hidden. The visibility events correct them
        /// afterward.
        /// </summary>
        private void SetDefaultViewMenuHeaders()
        {
            // Each header is assigned through its property, so the comparison in the setter runs
            // and the first assignment notifies.
            ImageInfoItemMenuHeader = _viewMenuModel.HIDE_IMAGEINFO_PANEL;
            LayersPanelItemMenuHeader = _viewMenuModel.HIDE_LAYERS_PANEL;
            HistogramPanelItemMenuHeader = _viewMenuModel.HIDE_HISTOGRAM_PANEL;
            PresetsMenuItemHeader = _viewMenuModel.SHOW_PRESETS_PANEL;
            ToolbarMenuItemHeader = _viewMenuModel.SHOW_TOOLBAR;
            AllToolbarMenuItemHeader = _viewMenuModel.SHOW_ALL_TOOLBARS;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// The check marks are updated immediately and the choice is saved. The visible language
        /// itself is left as is.
        /// </summary>
        private void SelectLanguageCommandExecute(CultureInfo culture)
        {
            var selectedCulture = culture;
            // A null parameter, for example from a binding that has not been resolved yet, leaves
            // both the check marks and the saved culture unchanged.
            if (selectedCulture == null)
            {
                return;
            }
            foreach (var lang in Languages)
            {
                // Exactly one item stays checked, the one whose parameter equals the chosen
                // culture. If no item matches, all of them end up unchecked.
                lang.IsChecked = Equals(lang.CommandParameter, selectedCulture);
            }

            // The culture is only saved here, and the running UI keeps its current language until
            // restart. The message box tells the user so.
            Translator.Instance.SaveCulture(selectedCulture);
            // The notice text is passed through the translator, so it appears in the language
            // currently in use, not the newly chosen one.
            System.Windows.MessageBox.Show(TranslatorExtension.Translate("The language will be changed after you restart the application."));
        }

        /// <summary>
        /// The new document's managers replace the cached ones. A document that arrives before any
        /// mask check means the fallback lookup in the getters never runs.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            // Replacing both managers makes the mask can-execute checks follow the new document
            // instead of the lazily cached one.
            LayersManager = document.LayersManager;
            MaskManager = document.MaskManager;
            // Only Save is refreshed here. The other document commands rely on their model
            // callbacks.
            SaveDocumentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The callback fires when the layers model's enablement changes, and it refreshes both
        /// add-layer commands.
        /// </summary>
        private void OnEnabledAddLayersChanged()
        {
            AddAdjustmentLayerCommand.RaiseCanExecuteChanged();
            AddImageLayerCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Besides the tool navigation commands, the brush and mask commands are refreshed here
        /// too. Their can-execute checks depend on the current module and layer, which change along
        /// with the tools.
        /// </summary>
        private void OnEnabledToolsChanged()
        {
            NavigateOnMoveModeCommand.RaiseCanExecuteChanged();
            NavigateOnBrushModeCommand.RaiseCanExecuteChanged();
            NavigateOnGradientModeCommand.RaiseCanExecuteChanged();
            NavigateOnRadialModeCommand.RaiseCanExecuteChanged();
            NavigateOnCropModeCommand.RaiseCanExecuteChanged();
            IncreaseBrushSize.RaiseCanExecuteChanged();
            DecreaseBrushSize.RaiseCanExecuteChanged();
            IncreaseBrushSoftness.RaiseCanExecuteChanged();
            DecreaseBrushSoftness.RaiseCanExecuteChanged();
            FillMaskCommand.RaiseCanExecuteChanged();
            CopyMaskCommand.RaiseCanExecuteChanged();
            PasteMaskCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Every view command is refreshed in one pass, including ones without a can-execute
        /// delegate, such as Compare.
        /// </summary>
        private void OnEnabledViewMenuChanged()
        {
            FitToScreenCommand.RaiseCanExecuteChanged();
            Zoom100Command.RaiseCanExecuteChanged();
            ZoomInCommand.RaiseCanExecuteChanged();
            ZoomOutCommand.RaiseCanExecuteChanged();
            FullScreenPreviewCommand.RaiseCanExecuteChanged();
            CompareCommand.RaiseCanExecuteChanged();
            ShowHideHistogramPanelCommand.RaiseCanExecuteChanged();
            ShowHideImageInfoCommand.RaiseCanExecuteChanged();
            ShowHidePresetsPanelCommand.RaiseCanExecuteChanged();
            ShowHidePanelsCommand.RaiseCanExecuteChanged();
            ShowHideLayersPanelCommand.RaiseCanExecuteChanged();
            ShowHideRightPanelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// These wrappers forward to the file model. The command pairs them with the model's own
        /// can-execute methods.
        /// </summary>
        private void OpenFilesCommandExecute()
        {
            _fileMenuModel.OpenFiles();
        }

        private void SaveDocumentCommandExecute()
        {
            _fileMenuModel.Save();
        }

        /// <summary>
        /// The flow runs in a fixed order. It first asks for a file, then lets the raw dialog
        /// decide whether to handle it, and only otherwise adds it as an image layer.
        /// </summary>
        private void AddImageLayerCommandExecute()
        {
            var openFileDialog = OpenFileDialogHelper.CreateOpenFileDialog();
            // Cancelling the dialog adds nothing.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // When the raw dialog handles the file, it is not added as a layer here. This
                // prevents the layer from being added twice.
                if (Dialog.ShowRawIfNecessary(openFileDialog.FileName))
                {
                    return;
                }

                // The layer model receives the chosen path directly. The file is not validated
                // here.
                _layersMenuModel.AddImageLayer(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// This handler receives the name from the window model's callback and stores it through
        /// the FileName setter, which ignores repeats.
        /// </summary>
        private void OnFileNameChanged(string fileName)
        {
            FileName = fileName;
        }

        private void OnShowProgress(ProgressInfo obj)
        {
            // The whole menu is disabled while progress is shown. Nothing counts nested progress,
            // so the first HideProgress re-enables it.
            TopMenuEnabled = false;
        }

        /// <summary>
        /// The handler re-enables the whole menu, whatever the state was before progress started.
        /// </summary>
        private void OnHideProgress()
        {
            TopMenuEnabled = true;
        }

        /// <summary>
        /// Check marks are matched by Color value against the new background. For example, if the
        /// event brings the same colour as an existing entry, that entry becomes checked and all
        /// others are cleared.
        /// </summary>
        private void OnBackgroundColorChanged(SolidColorBrush background)
        {
            foreach (var menuItem in BackgroundColors)
            {
                // Every item's parameter must be a SolidColorBrush. A null cast result would throw
                // here.
                menuItem.IsChecked = background.Color == (menuItem.CommandParameter as SolidColorBrush).Color;
            }
        }

        /// <summary>
        /// The handler stores the state as received. The setter notifies only when the value
        /// changes.
        /// </summary>
        private void OnCompareVisibilityChangedEvent(bool state)
        {
            IsCompareVisible = state;
        }
        private void OnHistogramVisibilityChangedEvent(bool state)
        {
            // true means the panel is visible, so the item offers to hide it. The same convention
            // holds for the header handlers below.
            HistogramPanelItemMenuHeader = state ? _viewMenuModel.HIDE_HISTOGRAM_PANEL : _viewMenuModel.SHOW_HISTOGRAM_PANEL;
        }

        /// <summary>
        /// When the state is true, the toolbars are shown, so the item offers to hide all of them.
        /// When false, it offers to show them.
        /// </summary>
        private void OnAllToolbarsVisibilityChanged(bool state)
        {
            AllToolbarMenuItemHeader = state ? _viewMenuModel.HIDE_ALL_TOOLBARS : _viewMenuModel.SHOW_ALL_TOOLBARS;
        }

        /// <summary>
        /// The handler forwards the state as received to IsClippingVisible.
        /// </summary>
        private void OnClippingVisibilityChangedEvent(bool state)
        {
            IsClippingVisible = state;
        }

        private void OnImageInfoVisibilityChangedEvent(bool state)
        {
            ImageInfoItemMenuHeader = state ? _viewMenuModel.HIDE_IMAGEINFO_PANEL : _viewMenuModel.SHOW_IMAGEINFO_PANEL;
        }

        private void OnLayersVisibilityChangedEvent(bool state)
        {
            LayersPanelItemMenuHeader = state ? _viewMenuModel.HIDE_LAYERS_PANEL : _viewMenuModel.SHOW_LAYERS_PANEL;
        }

        private void OnPresetsPanelVisibilityChanged(bool state)
        {
            PresetsMenuItemHeader = state ? _viewMenuModel.HIDE_PRESETS_PANEL : _viewMenuModel.SHOW_PRESETS_PANEL;
        }

        /// <summary>
        /// Right-panel visibility drives the toolbar header. For example, a visible right panel
        /// shows the hide-toolbar text.
        /// </summary>
        private void OnRightPanelVisibilityChanged(bool state)
        {
            ToolbarMenuItemHeader = state ? _viewMenuModel.HIDE_TOOLBAR : _viewMenuModel.SHOW_TOOLBAR;
        }
        #endregion
    }
}
