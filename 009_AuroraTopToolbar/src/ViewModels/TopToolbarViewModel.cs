using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Aurora.Core.Documents;
using Aurora.TopToolbar.Models;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;

namespace Aurora.TopToolbar.ViewModels
{
    /// <summary>
    /// View model of the top toolbar. TopToolbarModel does the work, TopToolbarEnabledModel
    /// answers the can-execute checks, and TopToolbarMediatorModel hands both to the shared
    /// command mediators, so the menu and the keyboard reach the same undo, redo, zoom and
    /// compare handlers as the toolbar buttons.
    /// </summary>
    public class TopToolbarViewModel : ObservableItem
    {
        private readonly TopToolbarModel _model;
        private readonly TopToolbarEnabledModel _enabledModel;
        private readonly TopToolbarMediatorModel _mediatorModel;
        private readonly ICommonCommandMediatorContainer _mediatorContainer;

        private bool _isCompareVisible;
        private bool _isQuickCompareVisible;
        private ZoomModeEnum _zoomMode;
        private ObservableCollection<IHistoryStepInfo> _historySteps = new ObservableCollection<IHistoryStepInfo>();
        private IHistoryStepInfo _selectedHistoryStep;
        private bool _isHistoryStepUpdating;

        private DelegateCommand _openCommand;
        private DelegateCommand _undoCommand;
        private DelegateCommand _redoCommand;
        private DelegateCommand _zoomInCommand;
        private DelegateCommand _zoomOutCommand;
        private DelegateCommand _fitToScreenCommand;
        private DelegateCommand _zoom100Command;
        private DelegateCommand _compareCommand;
        private DelegateCommand _quickCompareCommand;
        private DelegateCommand<bool?> _cropCommand;
        private DelegateCommand<ZoomMenuItemModel> _zoomMenuItemCommand;

        public TopToolbarViewModel()
        {
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            ZoomMenuValues = new ZoomMenuValuesViewModel();

            _model = new TopToolbarModel();
            _enabledModel = new TopToolbarEnabledModel();
            _mediatorModel = new TopToolbarMediatorModel();

            _model.CompareIsStateChanged = isVisible => IsCompareVisible = isVisible;
            _model.ZoomModeChanged = zoomMode => ZoomMode = zoomMode;
            _model.ZoomScaleChanged = ZoomMenuValues.ZoomScaleChanged;
            _model.FitToScreenScaleChanged = ZoomMenuValues.SetFitToScreenValue;
            _model.HistoryStepsListChanged = OnHistoryStepsListChanged;
            _model.HistoryCurrentStepChanged = OnHistoryCurrentStepChanged;

            _enabledModel.OpenCanExecuteAction = () => OpenCommand.RaiseCanExecuteChanged();
            _enabledModel.ZoomCanExecuteAction = () =>
            {
                FitToScreenCommand.RaiseCanExecuteChanged();
                Zoom100Command.RaiseCanExecuteChanged();
            };
            _enabledModel.ZoomInCanExecuteAction = () => ZoomInCommand.RaiseCanExecuteChanged();
            _enabledModel.ZoomOutCanExecuteAction = () => ZoomOutCommand.RaiseCanExecuteChanged();
            _enabledModel.ImageCompareCanExecuteAction = () => CompareCommand.RaiseCanExecuteChanged();
            _enabledModel.ImageQuickCompareCanExecuteAction = () => QuickCompareCommand.RaiseCanExecuteChanged();
            _enabledModel.UndoCanExecuteAction = () => UndoCommand.RaiseCanExecuteChanged();
            _enabledModel.RedoCanExecuteAction = () => RedoCommand.RaiseCanExecuteChanged();
            _enabledModel.CropEnabledChanged = () => CropCommand.RaiseCanExecuteChanged();
            _enabledModel.CropIsCheckedChanged = () => RaisePropertyChanged(() => IsCropChecked);

            // The mediator copies these delegates when it binds, so they are set before
            // ExecuteModel and CanExecuteModel.
            _mediatorModel.CompareCommandFired = () => _model.ImageCompareExecute(!IsCompareVisible);
            _mediatorModel.QuickCompareCommandFired = isVisible => IsQuickCompareVisible = isVisible;
            _mediatorModel.UndoCanExecute = GetIsUndoCanExecute;
            _mediatorModel.RedoCanExecute = GetIsRedoCanExecute;
            _mediatorModel.ExecuteModel(_model).CanExecuteModel(_enabledModel);
        }

        #region Properties

        public ZoomMenuValuesViewModel ZoomMenuValues { get; private set; }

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

        public bool IsQuickCompareVisible
        {
            get { return _isQuickCompareVisible; }
            set
            {
                if (_isQuickCompareVisible != value)
                {
                    _isQuickCompareVisible = value;
                    RaisePropertyChanged(() => IsQuickCompareVisible);
                }
            }
        }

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

        public bool IsCropChecked
        {
            get { return _enabledModel.GetCropIsChecked(); }
        }

        public ObservableCollection<IHistoryStepInfo> HistorySteps
        {
            get { return _historySteps; }
            set
            {
                _historySteps = value;
                RaisePropertyChanged(() => HistorySteps);
            }
        }

        /// <summary>
        /// A step the user selects becomes the current step of the document's history; a step
        /// selected because the history moved is not sent back.
        /// </summary>
        public IHistoryStepInfo SelectedHistoryStep
        {
            get { return _selectedHistoryStep; }
            set
            {
                if (_selectedHistoryStep == value)
                    return;

                _selectedHistoryStep = value;
                RaisePropertyChanged(() => SelectedHistoryStep);

                if (!_isHistoryStepUpdating && value != null)
                    _model.HistoryStepChange(value.ID);
            }
        }

        #endregion

        #region Commands

        public DelegateCommand OpenCommand
        {
            get
            {
                return _openCommand ?? (_openCommand = new DelegateCommand(_mediatorModel.OpenImageExecute,
                           _enabledModel.GetIsOpenCanExecute));
            }
        }

        public DelegateCommand UndoCommand
        {
            get { return _undoCommand ?? (_undoCommand = new DelegateCommand(_model.UndoInHistory, GetIsUndoCanExecute)); }
        }

        public DelegateCommand RedoCommand
        {
            get { return _redoCommand ?? (_redoCommand = new DelegateCommand(_model.RedoInHistory, GetIsRedoCanExecute)); }
        }

        public DelegateCommand ZoomInCommand
        {
            get { return _zoomInCommand ?? (_zoomInCommand = new DelegateCommand(_model.ZoomIn, _enabledModel.GetIsZoomInCanExecute)); }
        }

        public DelegateCommand ZoomOutCommand
        {
            get { return _zoomOutCommand ?? (_zoomOutCommand = new DelegateCommand(_model.ZoomOut, _enabledModel.GetIsZoomOutCanExecute)); }
        }

        public DelegateCommand FitToScreenCommand
        {
            get { return _fitToScreenCommand ?? (_fitToScreenCommand = new DelegateCommand(_model.FitToScreen, _enabledModel.GetIsZoomCanExecute)); }
        }

        public DelegateCommand Zoom100Command
        {
            get { return _zoom100Command ?? (_zoom100Command = new DelegateCommand(_model.Zoom100, _enabledModel.GetIsZoomCanExecute)); }
        }

        /// <summary>
        /// Compare and quick compare go through the shared mediator, which runs the handlers
        /// TopToolbarMediatorModel bound to it, as the menu does.
        /// </summary>
        public DelegateCommand CompareCommand
        {
            get
            {
                return _compareCommand ?? (_compareCommand = new DelegateCommand(_mediatorContainer.ContentCommands.Compare.Execute,
                           _enabledModel.GetIsImageCompareCanExecute));
            }
        }

        public DelegateCommand QuickCompareCommand
        {
            get
            {
                return _quickCompareCommand ?? (_quickCompareCommand = new DelegateCommand(_mediatorContainer.ContentCommands.QuickCompare.Execute,
                           _enabledModel.GetIsImageQuickCompareCanExecute));
            }
        }

        public DelegateCommand<bool?> CropCommand
        {
            get { return _cropCommand ?? (_cropCommand = new DelegateCommand<bool?>(_model.SetCropMode, _enabledModel.GetIsCropCanExecute)); }
        }

        /// <summary>
        /// The first entry of the zoom menu is Fit to screen; the others carry their scale.
        /// </summary>
        public DelegateCommand<ZoomMenuItemModel> ZoomMenuItemCommand
        {
            get
            {
                return _zoomMenuItemCommand ?? (_zoomMenuItemCommand = new DelegateCommand<ZoomMenuItemModel>(item =>
                {
                    if (item == null)
                        return;

                    if (item == ZoomMenuValues.ZoomMenuItemsList.FirstOrDefault())
                        _model.FitToScreen();
                    else
                        _model.ZoomValueChange(item.Value);
                }));
            }
        }

        #endregion

        #region Private Methods

        private bool GetIsUndoCanExecute()
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            return _enabledModel.GetIsUndoCanExecute() && document?.History != null && document.History.GetCanUndo();
        }

        private bool GetIsRedoCanExecute()
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            return _enabledModel.GetIsRedoCanExecute() && document?.History != null && document.History.GetCanRedo();
        }

        private void OnHistoryStepsListChanged(IEnumerable<IHistoryStepInfo> steps)
        {
            var currentId = SelectedHistoryStep?.ID;

            _isHistoryStepUpdating = true;
            HistorySteps = new ObservableCollection<IHistoryStepInfo>(steps ?? Enumerable.Empty<IHistoryStepInfo>());
            SelectedHistoryStep = currentId.HasValue ? HistorySteps.FirstOrDefault(x => x.ID == currentId.Value) : null;
            _isHistoryStepUpdating = false;

            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        private void OnHistoryCurrentStepChanged(uint id)
        {
            _isHistoryStepUpdating = true;
            SelectedHistoryStep = HistorySteps.FirstOrDefault(x => x.ID == id);
            _isHistoryStepUpdating = false;

            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
