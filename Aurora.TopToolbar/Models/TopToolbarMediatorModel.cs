/*
 * Wires the shared command mediator's top-toolbar commands to their actions and their enabling
 * predicates. The owner builds it, then chains ExecuteModel with a TopToolbarModel and
 * CanExecuteModel with a TopToolbarEnabledModel. Each of those calls copies the current delegates
 * into the mediator's commands, so values assigned to the public delegate fields afterwards are
 * not seen by those commands. It also tracks quick-compare visibility from an aggregator event, so
 * the quick-compare command can toggle it, and binds the panel and background commands to the
 * shared settings.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Settings;

namespace Aurora.TopToolbar.Models
{
    public class TopToolbarMediatorModel
    {
        private readonly IEventAggregator _eventAggregator;

        private TopToolbarModel _executeModel;
        private TopToolbarEnabledModel _canExecuteModel;

        private FilesCommandManager _fileCommands;
        private ICommonCommandMediatorContainer _mediatorContainer;

        /// <summary>
        /// Updated only by ImageQuickCompareVisibilityChangedEvent. QuickCompareCommand reads it
        /// but never sets it, so the toggle flips only once that event reports the new state.
        /// </summary>
        private bool _quickCompareVisible;

        public Func<bool> _undoCanExecute;
        public Func<bool> UndoCanExecute
        {
            get { return _undoCanExecute; }
            set
            {
                if (_undoCanExecute != value)
                {
                    _undoCanExecute = value;
                }
            }
        }

        /// <summary>
        /// Read once in BindCanExecute, so set it and UndoCanExecute before calling
        /// CanExecuteModel; otherwise the history commands keep the old or null predicate.
        /// </summary>
        public Func<bool> RedoCanExecute;

        /// <summary>
        /// CompareCommandFired is likewise copied in BindExecute, so assign it before calling
        /// ExecuteModel.
        /// </summary>
        public Action<bool> QuickCompareCommandFired;
        public Action CompareCommandFired;

        public TopToolbarMediatorModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        /// <summary>
        /// Must run before OpenImageExecute, which uses the file commands captured here.
        /// </summary>
        public TopToolbarMediatorModel ExecuteModel(TopToolbarModel executeModel)
        {
            _executeModel = executeModel;
            BindExecute();

            return this;
        }

        public TopToolbarMediatorModel CanExecuteModel(TopToolbarEnabledModel canExecuteModel)
        {
            _canExecuteModel = canExecuteModel;
            BindCanExecute();

            return this;
        }

        public void OpenImageExecute()
        {
            _fileCommands.Open.Execute();
        }

        private void Init()
        {
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Subscribe((args) =>
            {
                _quickCompareVisible = args;
            }, ThreadOption.UIThread);

            // Fetched once here. BindExecute and BindCanExecute assign into this container, so
            // both rely on Init having run in the constructor.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        private void BindExecute()
        {
            // _fileCommands stays null until this runs, so opening an image needs ExecuteModel
            // first.
            _fileCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;

            _mediatorContainer.ContentCommands.Compare.ActionExecute = CompareCommandFired;

            _mediatorContainer.ContentCommands.QuickCompare.ActionExecute = QuickCompareCommand;
            _mediatorContainer.ContentCommands.ZoomIn.ActionExecute = _executeModel.ZoomIn;
            _mediatorContainer.ContentCommands.ZoomOut.ActionExecute = _executeModel.ZoomOut;

            _mediatorContainer.HistoryCommands.Redo.ActionExecute = _executeModel.RedoInHistory;
            _mediatorContainer.HistoryCommands.Undo.ActionExecute = _executeModel.UndoInHistory;

            // Toggles both panels through the execute model, then publishes true if either panel
            // is now visible according to the settings.
            _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.ActionExecute = () =>
            {
                _executeModel.PresetsPanelVisibilityChange();
                _executeModel.RightPanelVisibilityChange();
                _eventAggregator.GetEvent<PanelsVisibilityChanged>().Publish(CommonSettings.Instance.VisibilitySettings.PresetsPanelVisibility || CommonSettings.Instance.VisibilitySettings.RightPanelVisibility);
            };

            _mediatorContainer.ContentCommands.FitToScreen.ActionExecute = _executeModel.FitToScreen;
            _mediatorContainer.ContentCommands.Zoom100.ActionExecute = _executeModel.Zoom100;
            _mediatorContainer.ContentCommands.ChangeZoomMode.ActionExecute = _executeModel.ChangeZoomMode;

            // The settings are read when a command runs, not at bind time. Each panel's flag is
            // flipped and its new state published to whoever shows the panel.
            _mediatorContainer.PanelsVisibilityCommands.ChangeBackground.ActionExecute = color => CommonSettings.Instance.SelectBackgroundColor(color);
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.ActionExecute = () => _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Publish(CommonSettings.Instance.VisibilitySettings.PresetsPanelVisibility = !CommonSettings.Instance.VisibilitySettings.PresetsPanelVisibility);
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.ActionExecute = () => _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Publish(CommonSettings.Instance.VisibilitySettings.RightPanelVisibility = !CommonSettings.Instance.VisibilitySettings.RightPanelVisibility);
        }

        private void BindCanExecute()
        {
            // These method groups become delegates bound to this enabled-model instance, so its
            // current flags are read on each can-execute query.
            _mediatorContainer.ContentCommands.Compare.FunctionCanExecute = _canExecuteModel.GetIsImageCompareCanExecute;

            _mediatorContainer.ContentCommands.QuickCompare.FunctionCanExecute = _canExecuteModel.GetIsImageQuickCompareCanExecute;
            _mediatorContainer.ContentCommands.ZoomIn.FunctionCanExecute = _canExecuteModel.GetIsZoomInCanExecute;
            _mediatorContainer.ContentCommands.ZoomOut.FunctionCanExecute = _canExecuteModel.GetIsZoomOutCanExecute;

            _mediatorContainer.HistoryCommands.Redo.FunctionCanExecute = RedoCanExecute;
            _mediatorContainer.HistoryCommands.Undo.FunctionCanExecute = UndoCanExecute;

            // Evaluated on every query: false in the editing, loading, crop and error modules.
            // Anywhere else, both the right-panel and presets-panel permissions are required.
            _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.FunctionCanExecute = () =>
            {
                switch (NavigationManager.Instance.GetCurrentModule())
                {
                    case NavigationToViewEnum.Main:
                    case NavigationToViewEnum.Edit:
                    case NavigationToViewEnum.ImageError:
                    case NavigationToViewEnum.Loading:
                    case NavigationToViewEnum.Layer:
                    case NavigationToViewEnum.Text:
                    case NavigationToViewEnum.Shapes:
                    case NavigationToViewEnum.Processing:
                    case NavigationToViewEnum.ViewCrop:
                    case NavigationToViewEnum.NoSupportFileView:
                        return false;
                    default:
                        return ApplicationHelper.Instance.IsEnabled(PermissionEnum.RightPanel)
                               && ApplicationHelper.Instance.IsEnabled(PermissionEnum.PresetsPanel);
                }
            };
        }

        /// <summary>
        /// Uses the negation of the last reported visibility: if quick compare was reported hidden,
        /// it executes with true and notifies listeners with true.
        /// </summary>
        private void QuickCompareCommand()
        {
            _executeModel.ImageQuickCompareExecute(!_quickCompareVisible);
            RaiseQuickCompareChanged(!_quickCompareVisible);
        }

        private void RaiseQuickCompareChanged(bool visibility)
        {
            QuickCompareCommandFired?.Invoke(visibility);
        }
    }
}
