/*
 * Keeps the enabled state of the top toolbar's commands, turning navigation, zoom, compare and
 * panel events from the Prism aggregator into callbacks that tell the view to re-query its
 * commands. Events set private flags, and the Raise methods invoke the matching Action fields. The
 * bound commands read the GetIs... predicates, most of which combine the master flag
 * _isAllButtonEnabled with a per-command flag. A module change drives most of it:
 * OnNavigationToModule sets Open, then RaiseAllEnabledByModuleChanged re-derives the per-module
 * flags and notifies every button at once. All subscriptions use the UI thread, so the callbacks
 * run there too.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Events.ZoomEvents;
using Prism.Events;
using System;
using Common.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Events.Navigation;

namespace Aurora.TopToolbar.Models
{
    public class TopToolbarEnabledModel
    {
        /// <summary>
        /// Read in RaiseAllEnabledByModuleChanged, where in plugin mode it can remove crop after
        /// the per-module rules are applied.
        /// </summary>
        protected readonly IPluginManager _pluginManager;
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// A ZoomEnabled event sets both to the same value, and the scale-change events then narrow
        /// each one separately.
        /// </summary>
        private bool _isEnableZoomIn;
        private bool _isEnableZoomOut;

        private bool _isEnabledZoom;
        /// <summary>
        /// Master switch ANDed into most predicates. Navigation sets it only for some modules, so
        /// the other modules inherit whatever value the previous module left.
        /// </summary>
        private bool _isAllButtonEnabled;
        private bool _isEnabledOpen;

        private bool _isEnabledQuickCompare;
        private bool _isEnabledCompare;
        private bool _isEnabledExport;
        private bool _isEnabledCrop;
        private bool _isEnabledShare;
        private bool _isFullScreenEnabled;

        /// <summary>
        /// Notification hooks set by the owner. Each carries no value, so the receiver must call
        /// the matching GetIs... predicate to learn the new state, and a hook left null is skipped.
        /// </summary>
        public Action OpenCanExecuteAction;
        public Action SharePopupCanExecuteAction;
        public Action ZoomCanExecuteAction;
        public Action ZoomInCanExecuteAction;
        public Action ZoomOutCanExecuteAction;
        public Action ImageCompareCanExecuteAction;
        public Action ImageQuickCompareCanExecuteAction;
        public Action UndoCanExecuteAction;
        public Action RedoCanExecuteAction;
        public Action HistoryCanExecuteAction;
        public Action ResetHistoryCanExecuteAction;
        public Action CropEnabledChanged;
        public Action CancelEnabledChanged;
        public Action ApplyEnabledChanged;

        /// <summary>
        /// Hooks that pass a visibility value on, either forwarded from a panel event or set by the
        /// module rules, as with the presets and adjusters pair.
        /// </summary>
        public Action<bool> RightPanelVisibilityAction;
        public Action<bool> PresetsPanelVisibilityChangedAction;
        public Action<bool> PresetsVisibilityChangedAction;
        public Action<bool> AdjustersVisibilityChangedAction;
        public Action<bool> LayersVisibilityChanged;
        public Action<bool> HistogramVisibilityChanged;
        public Action<bool> ShareVisibilityChanged;
        public Action CropIsCheckedChanged;

        /// <summary>
        /// Subscriptions start here. An event handled before the owner assigns the hook fields
        /// still updates the flags, but no one is notified.
        /// </summary>
        public TopToolbarEnabledModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;

            Init();
        }

        /// <summary>
        /// Unlike most predicates it ignores the master flag. In Print, for example, crop is true
        /// even while the master flag is still false from an earlier module.
        /// </summary>
        public bool GetIsCropCanExecute(bool? isCropModeOn)
        {
            if (!_isEnabledCrop)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Also independent of the master flag, so Open follows navigation alone: true in Loading
        /// and false in Main.
        /// </summary>
        public bool GetIsOpenCanExecute()
        {
            if (!_isEnabledOpen)
            {
                return false;
            }

            return true;
        }

        public bool GetIsExportCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs both the master flag and _isEnabledExport. In ViewCrop the master flag is true but
        /// export is false, so the share popup is disabled.
        /// </summary>
        public bool GetIsSharePopupCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            if (!_isEnabledExport)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Once the master flag is set, it returns the last ZoomEnabled value; scale-change events
        /// do not touch this flag.
        /// </summary>
        public bool GetIsZoomCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return _isEnabledZoom;
        }

        public bool GetIsImageCompareCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            if (!_isEnabledCompare)
            {
                return false;
            }

            return true;
        }

        public bool GetIsImageQuickCompareCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            if (!_isEnabledQuickCompare)
            {
                return false;
            }

            return true;
        }

        public bool GetIsCropModeCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ZoomEnabled(true) followed by IsCanIncreaseScaleChanged(false) leaves zoom in false and
        /// zoom out true; a later ZoomEnabled resets both.
        /// </summary>
        public bool GetIsZoomInCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return _isEnableZoomIn;
        }

        public bool GetIsZoomOutCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return _isEnableZoomOut;
        }

        public bool GetIsShareFacebookCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like the share, undo, redo, cancel and apply checks around it, this depends on the
        /// master flag alone, not on export or share state.
        /// </summary>
        public bool GetIsHistoryCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsUndoCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsRedoCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsCancelCommandCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsApplyCommandCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the current module from NavigationManager rather than this model's flags.
        /// CropIsCheckedChanged is raised after each navigation so the view can re-read it.
        /// </summary>
        public bool GetCropIsChecked()
        {
            if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.ViewCrop)
            {
                return true;
            }

            return false;
        }

        private void Init()
        {
            // Open starts disabled until the first navigation event sets it.
            _isEnabledOpen = false;

            // Scale events only narrow the zoom-in and zoom-out flags that ZoomEnabled sets, so
            // the order in which the events arrive decides the final value.
            _eventAggregator.GetEvent<IsCanReduceScaleChangedEvent>().Subscribe(OnIsCanReduceScaleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<IsCanIncreaseScaleChangedEvent>().Subscribe(OnIsCanIncreaseScaleChanged, ThreadOption.UIThread);

            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Subscribe(OnLayersVisibilityChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent, ThreadOption.UIThread);

            _eventAggregator.GetEvent<ZoomEnabled>().Subscribe(OnZoomEnabledChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CompareEnabled>().Subscribe(OnCompareEnabledChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Subscribe(OnQuickCompareEnabledChangedEvent, ThreadOption.UIThread);

            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);

            // Gives the full-screen command its can-execute predicate, so this model gates that
            // command from construction onward.
            ICommonCommandMediatorContainer mediatorContainer =
                CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            mediatorContainer.ContentCommands.FullScreen.FunctionCanExecute = GetIsFullScreenModeCanExecute;
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            // Views named in the switch below overwrite this. For any other view it stays true,
            // since only the two error views yield false.
            _isEnabledOpen = view != NavigationToViewEnum.ImageError && view != NavigationToViewEnum.NoSupportFileView;
            
            RaiseOpenCanExecute();
            RaiseAllEnabledByModuleChanged(view);
        }

        private void RaiseAllEnabledByModuleChanged(NavigationToViewEnum view)
        {
            // Defaults for every module: export and share on, crop and full screen off.
            // _isAllButtonEnabled is not reset here, so it carries over unless a case sets it.
            _isEnabledExport = true;
            _isEnabledCrop = false;
            _isFullScreenEnabled = false;
            _isEnabledShare = true;

            switch (view)
            {
                // Main, Loading, Edit and ImageError leave the master flag as it was. Going from
                // Home to Edit, for example, keeps undo, redo and history enabled while export and
                // share turn off.
                case NavigationToViewEnum.Main:
                    _isEnabledOpen = false;
                    _isEnabledExport = false;
                    _isEnabledShare = false;
                    break;
                case NavigationToViewEnum.Loading:
                    _isEnabledOpen = true;
                    _isEnabledExport = false;
                    _isEnabledShare = false;
                    break;
                case NavigationToViewEnum.Edit:
                case NavigationToViewEnum.ImageError:
                    _isEnabledOpen = false;
                    _isEnabledExport = false;
                    _isEnabledShare = false;
                    break;
                // The only case that clears the master flag. It then stays false until Home,
                // ViewAdjust, ViewCompare, ViewQuickCompare or ViewCrop sets it again.
                case NavigationToViewEnum.NoSupportFileView:
                    PresetsVisibilityChangedAction?.Invoke(false);
                    AdjustersVisibilityChangedAction?.Invoke(false);
                    _isAllButtonEnabled = false;
                    _isEnabledOpen = false;
                    _isEnabledExport = false;
                    _isEnabledShare = false;
                    break;
                // Home is the only module that turns on _isFullScreenEnabled.
                case NavigationToViewEnum.Home:
                    PresetsVisibilityChangedAction?.Invoke(true);
                    AdjustersVisibilityChangedAction?.Invoke(true);
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    _isFullScreenEnabled = true;
                    break;
                case NavigationToViewEnum.ViewAdjust:
                    PresetsVisibilityChangedAction?.Invoke(true);
                    AdjustersVisibilityChangedAction?.Invoke(true);
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    break;
                case NavigationToViewEnum.ViewCompare:
                    PresetsVisibilityChangedAction?.Invoke(true);
                    AdjustersVisibilityChangedAction?.Invoke(true);
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    break;
                case NavigationToViewEnum.ViewQuickCompare:
                    PresetsVisibilityChangedAction?.Invoke(true);
                    AdjustersVisibilityChangedAction?.Invoke(true);
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    break;
                // Layer, Text, Shapes and Processing keep the defaults: export and share on, crop
                // off, and the master flag inherited from the previous module.
                case NavigationToViewEnum.Layer:
                    _isEnabledOpen = true;
                    break;
                case NavigationToViewEnum.Text:
                    _isEnabledOpen = true;
                    break;
                case NavigationToViewEnum.Shapes:
                    _isEnabledOpen = true;
                    break;
                case NavigationToViewEnum.Processing:
                    _isEnabledOpen = true;
                    break; 
                // Crop keeps the master flag on but turns export off, which disables the share
                // popup while share visibility stays true.
                case NavigationToViewEnum.ViewCrop:
                    PresetsVisibilityChangedAction?.Invoke(false);
                    AdjustersVisibilityChangedAction?.Invoke(false);
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledExport = false;
                    _isEnabledCrop = true;
                    break;
                // Print enables crop but not export, and leaves the master flag unchanged.
                case NavigationToViewEnum.Print:
                    _isEnabledOpen = true;
                    _isEnabledCrop = true;
                    _isEnabledExport = false;
                    break;
            }

            // Applied after the switch, so the plugin can only remove crop, never grant it to a
            // module that left it off.
            if (_pluginManager.IsPluginMode)
            {
                _isEnabledCrop &= _pluginManager.IsCanCrop();
            }

            // Notifications come only after all flags are final, so callbacks that read the
            // predicates see the new module's state.
            CropIsCheckedChanged?.Invoke();
            RaiseAllButtonsCanExecute();
        }

        private void OnQuickCompareEnabledChangedEvent(bool isEnabled)
        {
            _isEnabledQuickCompare = isEnabled;

            RaiseImageQuickCompareCanExecute();
        }

        private void OnCompareEnabledChangedEvent(bool isEnabled)
        {
            _isEnabledCompare = isEnabled;

            RaiseImageCompareCanExecute();
        }

        public bool GetIsFullScreenModeCanExecute()
        {
            // True in Home, or whenever NavigationManager reports full-screen mode, whatever
            // module is current.
            return _isFullScreenEnabled || NavigationManager.Instance.IsFullscreenModeAurora();
        }

        /// <summary>
        /// Sets both directions to the same value; narrower limits come from the scale events that
        /// follow.
        /// </summary>
        private void OnZoomEnabledChangedEvent(bool isEnabled)
        {
            _isEnabledZoom = isEnabled;
            _isEnableZoomIn = isEnabled;
            _isEnableZoomOut = isEnabled;

            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
            RaiseImageZoomCanExecute();
        }

        private void OnLayersVisibilityChangedEvent(bool isVisible)
        {
            LayersVisibilityChanged?.Invoke(isVisible);
        }

        private void OnHistogramVisibilityChangedEvent(bool isVisible)
        {
            HistogramVisibilityChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// Fires every button hook after a module change, because any of the flags may have
        /// changed.
        /// </summary>
        private void RaiseAllButtonsCanExecute()
        {
            RaiseOpenCanExecute();
            RaiseShareVisibilityChanged();
            RaiseSharePopupCanExecute();
            RaiseImageZoomCanExecute();
            RaiseImageCompareCanExecute();
            RaiseImageQuickCompareCanExecute();
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
            CropEnabledChanged?.Invoke();
            CancelEnabledChanged?.Invoke();
            ApplyEnabledChanged?.Invoke();
            UndoCanExecuteAction?.Invoke();
            RedoCanExecuteAction?.Invoke();
            HistoryCanExecuteAction?.Invoke();
            ResetHistoryCanExecuteAction?.Invoke();
        }

        private void RaiseShareVisibilityChanged()
        {
            // Pushes the share flag as a value, unlike the other hooks, which expect the receiver
            // to call a predicate.
            ShareVisibilityChanged?.Invoke(GetIsShareCanExecute());
        }

        public bool GetIsShareCanExecute()
        {
            return _isEnabledShare;
        }

        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            RightPanelVisibilityAction?.Invoke(isVisible);
        }

        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            PresetsPanelVisibilityChangedAction?.Invoke(isVisible);
        }

        private void CropModeChanged()
        {
            RaiseSharePopupCanExecute();
            RaiseImageZoomCanExecute();
            RaiseImageCompareCanExecute();
            RaiseImageQuickCompareCanExecute();
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
        }


        private void ZoomModeIsEnabledChanged()
        {
            RaiseImageZoomCanExecute();
        }

        private void ImageIsChanged()
        {
            RaiseSharePopupCanExecute();
            RaiseImageZoomCanExecute();
            RaiseImageCompareCanExecute();
            RaiseImageQuickCompareCanExecute();
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
        }

        /// <summary>
        /// Only the zoom-out flag changes; zoom in and the general zoom flag stay as they were last
        /// set.
        /// </summary>
        private void OnIsCanReduceScaleChanged(bool isCanReduce)
        {
            _isEnableZoomOut = isCanReduce;

            RaiseZoomOutCanExecute();
        }

        private void OnIsCanIncreaseScaleChanged(bool isCanIncrease)
        {
            _isEnableZoomIn = isCanIncrease;

            RaiseZoomInCanExecute();
        }

        private void OnIsCanIncreaseScaleChanged()
        {
            RaiseZoomOutCanExecute();
        }

        private void RaiseOpenCanExecute()
        {
            OpenCanExecuteAction?.Invoke();
        }

        private void RaiseSharePopupCanExecute()
        {
            SharePopupCanExecuteAction?.Invoke();
        }

        private void RaiseImageZoomCanExecute()
        {
            ZoomCanExecuteAction?.Invoke();
        }

        private void RaiseZoomInCanExecute()
        {
            ZoomInCanExecuteAction?.Invoke();
        }

        private void RaiseZoomOutCanExecute()
        {
            ZoomOutCanExecuteAction?.Invoke();
        }

        private void RaiseImageCompareCanExecute()
        {
            ImageCompareCanExecuteAction?.Invoke();
        }

        private void RaiseImageQuickCompareCanExecute()
        {
            ImageQuickCompareCanExecuteAction?.Invoke();
        }
    }
}
