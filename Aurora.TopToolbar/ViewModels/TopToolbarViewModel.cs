/*
 * Turns the toolbar models' callbacks into bindable properties and command re-queries, then lets
 * the view drive the models back through lazily built commands. The constructor wires the work
 * model's and the enabled model's delegates to property setters and RaiseCanExecuteChanged calls,
 * then binds the mediator model. History arrives through two callbacks that rebuild or reselect
 * the step list under a guard flag, while a selection made in the view flows out through
 * SelectedHistoryStep. Undo and redo enablement combines the enabled model's answer with the
 * current document's history, and the same two checks are handed to the mediator so every entry
 * point agrees.
 */
using System;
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
using Common.Plugin;
using Prism.Commands;

namespace Aurora.TopToolbar.ViewModels
{
    /// <summary>
    /// View model of the top toolbar. TopToolbarModel does the work, TopToolbarEnabledModel
    /// answers the can-execute checks, and TopToolbarMediatorModel hands both to the shared
    /// command mediators, so the menu and the keyboard reach the same undo, redo, zoom and
    /// compare handlers as the toolbar buttons. The share popup's choices go through
    /// ShareModesModel; in plugin mode the image goes back to the host through ExportToPlugin.
    /// </summary>
    public class TopToolbarViewModel : ObservableItem
    {
        private readonly TopToolbarModel _model;
        private readonly TopToolbarEnabledModel _enabledModel;
        private readonly TopToolbarMediatorModel _mediatorModel;
        private readonly ShareModesModel _shareModesModel;
        /// <summary>
        /// Resolved once in the constructor; the compare commands run through its ContentCommands
        /// instead of calling the work model directly.
        /// </summary>
        private readonly ICommonCommandMediatorContainer _mediatorContainer;

        private bool _isCompareVisible;
        private bool _isQuickCompareVisible;
        private ZoomModeEnum _zoomMode;
        /// <summary>
        /// Starts as an empty collection, so lookups in OnHistoryCurrentStepChanged work before the
        /// first step list arrives.
        /// </summary>
        private ObservableCollection<IHistoryStepInfo> _historySteps = new ObservableCollection<IHistoryStepInfo>();
        private IHistoryStepInfo _selectedHistoryStep;
        /// <summary>
        /// True while the model pushes the list or the current step, so SelectedHistoryStep does
        /// not send that same step back through HistoryStepChange.
        /// </summary>
        private bool _isHistoryStepUpdating;
        private bool _isSharePopupOpen;
        private bool _isShareVisible;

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
        private DelegateCommand<bool?> _sharePopupCommand;
        private DelegateCommand _exportImageCommand;
        private DelegateCommand _shareMailCommand;
        private DelegateCommand _shareTwitterCommand;
        private DelegateCommand _shareFacebookCommand;
        private DelegateCommand _purchaseCommand;
        private DelegateCommand _exportToPluginCommand;

        public TopToolbarViewModel()
        {
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Must exist before the callbacks below, because ZoomScaleChanged and
            // SetFitToScreenValue are taken from it as method groups when they are assigned.
            ZoomMenuValues = new ZoomMenuValuesViewModel();

            _model = new TopToolbarModel();
            _enabledModel = new TopToolbarEnabledModel();
            _mediatorModel = new TopToolbarMediatorModel();
            _shareModesModel = new ShareModesModel();

            // The model reports through these delegates, and most of them go to setters that
            // notify the view only when the value differs.
            _model.CompareIsStateChanged = isVisible => IsCompareVisible = isVisible;
            _model.ZoomModeChanged = zoomMode => ZoomMode = zoomMode;
            _model.ZoomScaleChanged = ZoomMenuValues.ZoomScaleChanged;
            _model.FitToScreenScaleChanged = ZoomMenuValues.SetFitToScreenValue;
            _model.HistoryStepsListChanged = OnHistoryStepsListChanged;
            _model.HistoryCurrentStepChanged = OnHistoryCurrentStepChanged;
            _model.PopupShareClosed = () => IsSharePopupOpen = false;
            // IsTrial has no backing field and reads the model, so the change has to be announced
            // by hand.
            _model.TrialChanged = () => RaisePropertyChanged(() => IsTrial);

            // Reading a command property here builds the command if the view has not read it yet,
            // so the re-query always reaches the instance the view binds to.
            _enabledModel.OpenCanExecuteAction = () => OpenCommand.RaiseCanExecuteChanged();
            // Fit to screen and 100% share one enabled check, so one callback re-queries both.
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
            // IsCropChecked reads the enabled model on every get, so a notification is all it
            // needs.
            _enabledModel.CropIsCheckedChanged = () => RaisePropertyChanged(() => IsCropChecked);
            _enabledModel.ShareVisibilityChanged = isVisible => IsShareVisible = isVisible;
            // A single share-related change re-queries all six share and export commands, because
            // each of them asks the enabled model.
            _enabledModel.SharePopupCanExecuteAction = () =>
            {
                SharePopupCommand.RaiseCanExecuteChanged();
                ExportImageCommand.RaiseCanExecuteChanged();
                ShareMailCommand.RaiseCanExecuteChanged();
                ShareTwitterCommand.RaiseCanExecuteChanged();
                ShareFacebookCommand.RaiseCanExecuteChanged();
                ExportToPluginCommand.RaiseCanExecuteChanged();
            };

            // The mediator copies these delegates when it binds, so they are set before
            // ExecuteModel and CanExecuteModel.
            _mediatorModel.CompareCommandFired = () => _model.ImageCompareExecute(!IsCompareVisible);
            // Quick compare takes the visibility flag the mediator passes and does not call the
            // work model.
            _mediatorModel.QuickCompareCommandFired = isVisible => IsQuickCompareVisible = isVisible;
            // These are the same checks UndoCommand and RedoCommand use, so the menu, the keyboard
            // and the toolbar enable undo and redo together.
            _mediatorModel.UndoCanExecute = GetIsUndoCanExecute;
            _mediatorModel.RedoCanExecute = GetIsRedoCanExecute;
            _mediatorModel.ExecuteModel(_model).CanExecuteModel(_enabledModel);
        }

        #region Properties

        /// <summary>
        /// Assigned once in the constructor and never replaced.
        /// </summary>
        public ZoomMenuValuesViewModel ZoomMenuValues { get; private set; }

        public bool IsCompareVisible
        {
            get { return _isCompareVisible; }
            set
            {
                // An equal value is ignored, so repeated model callbacks cause no redundant view
                // updates.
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
            // Not cached; CropIsCheckedChanged raises the change whenever the enabled model's
            // answer moves.
            get { return _enabledModel.GetCropIsChecked(); }
        }

        /// <summary>
        /// Whether the share popup is open; a choice in it closes it.
        /// </summary>
        public bool IsSharePopupOpen
        {
            get { return _isSharePopupOpen; }
            set
            {
                if (_isSharePopupOpen != value)
                {
                    _isSharePopupOpen = value;
                    RaisePropertyChanged(() => IsSharePopupOpen);
                }
            }
        }

        public bool IsShareVisible
        {
            get { return _isShareVisible; }
            set
            {
                if (_isShareVisible != value)
                {
                    _isShareVisible = value;
                    RaisePropertyChanged(() => IsShareVisible);
                }
            }
        }

        /// <summary>
        /// Purchase is offered while the program runs as a trial.
        /// </summary>
        public bool IsTrial
        {
            get { return _model.IsTrial; }
        }

        /// <summary>
        /// Started by a host editor's plugin, the image goes back to the host instead of being
        /// shared.
        /// </summary>
        public bool IsPluginMode
        {
            // Nothing here raises a change for this property, so a binding keeps the value it read
            // first.
            get { return PluginManager.Instance.IsPluginMode; }
        }

        public ObservableCollection<IHistoryStepInfo> HistorySteps
        {
            get { return _historySteps; }
            // Replaces the whole collection and raises the change every time, even when the same
            // instance is set again.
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
                // Reference comparison; setting the step that is already selected returns early
                // and does nothing.
                if (_selectedHistoryStep == value)
                    return;

                _selectedHistoryStep = value;
                RaisePropertyChanged(() => SelectedHistoryStep);

                // A null selection never moves the history, so a step that disappears after a
                // rebuild only clears the selection.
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
                // Each command is built on first read and cached, so the constructor's re-query
                // callbacks and the view's bindings share one instance.
                return _openCommand ?? (_openCommand = new DelegateCommand(_mediatorModel.OpenImageExecute,
                           _enabledModel.GetIsOpenCanExecute));
            }
        }

        public DelegateCommand UndoCommand
        {
            // The can-execute check adds the document's history to the enabled model's answer; see
            // GetIsUndoCanExecute.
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
                // Execute is bound as a method group when the command is built, so it targets the
                // Compare command object present at that moment.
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
            // The bool? parameter goes to SetCropMode unchanged.
            get { return _cropCommand ?? (_cropCommand = new DelegateCommand<bool?>(_model.SetCropMode, _enabledModel.GetIsCropCanExecute)); }
        }

        /// <summary>
        /// The first entry of the zoom menu is Fit to screen; the others carry their scale.
        /// </summary>
        public DelegateCommand<ZoomMenuItemModel> ZoomMenuItemCommand
        {
            get
            {
                // No can-execute delegate is given, so the zoom menu items are always enabled; a
                // null item is ignored.
                return _zoomMenuItemCommand ?? (_zoomMenuItemCommand = new DelegateCommand<ZoomMenuItemModel>(item =>
                {
                    if (item == null)
                        return;

                    // If the list is empty, FirstOrDefault gives null, so every non-null item then
                    // takes the scale path.
                    if (item == ZoomMenuValues.ZoomMenuItemsList.FirstOrDefault())
                        _model.FitToScreen();
                    else
                        _model.ZoomValueChange(item.Value);
                }));
            }
        }

        /// <summary>
        /// The parameter is the share button's checked state: the popup opens or closes with it.
        /// </summary>
        public DelegateCommand<bool?> SharePopupCommand
        {
            get
            {
                return _sharePopupCommand ?? (_sharePopupCommand = new DelegateCommand<bool?>(isShow =>
                {
                    // Both null and false close the popup; only true opens it.
                    IsSharePopupOpen = isShow == true;
                    _model.ShowPopup(IsSharePopupOpen);
                }, isShow => _enabledModel.GetIsSharePopupCanExecute()));
            }
        }

        public DelegateCommand ExportImageCommand
        {
            get { return _exportImageCommand ?? (_exportImageCommand = new DelegateCommand(() => SelectShareMode(_shareModesModel.ExportImage), _enabledModel.GetIsExportCanExecute)); }
        }

        public DelegateCommand ShareMailCommand
        {
            get { return _shareMailCommand ?? (_shareMailCommand = new DelegateCommand(() => SelectShareMode(_shareModesModel.ShareMail), _enabledModel.GetIsShareCanExecute)); }
        }

        public DelegateCommand ShareTwitterCommand
        {
            get { return _shareTwitterCommand ?? (_shareTwitterCommand = new DelegateCommand(() => SelectShareMode(_shareModesModel.ShareTwitter), _enabledModel.GetIsShareCanExecute)); }
        }

        public DelegateCommand ShareFacebookCommand
        {
            get { return _shareFacebookCommand ?? (_shareFacebookCommand = new DelegateCommand(() => SelectShareMode(_shareModesModel.ShareFacebook), _enabledModel.GetIsShareFacebookCanExecute)); }
        }

        public DelegateCommand PurchaseCommand
        {
            // No can-execute delegate is given, so purchase is always enabled.
            get { return _purchaseCommand ?? (_purchaseCommand = new DelegateCommand(_model.Purchase)); }
        }

        /// <summary>
        /// Writes the edited image to the result file the host named; enabled as the export is.
        /// </summary>
        public DelegateCommand ExportToPluginCommand
        {
            // DelegateCommand takes an Action, so this async lambda returns to the caller at its
            // first await and Execute does not wait for the file to be written.
            get { return _exportToPluginCommand ?? (_exportToPluginCommand = new DelegateCommand(async () => await _model.ExportToPlugin(), _enabledModel.GetIsExportCanExecute)); }
        }

        #endregion

        #region Private Methods

        private void SelectShareMode(Action shareMode)
        {
            // The popup is closed before the chosen action runs, so it is already closed whatever
            // the action does next.
            IsSharePopupOpen = false;
            shareMode();
        }

        private bool GetIsUndoCanExecute()
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            // All three conditions must hold: with no document or no history the answer is false,
            // and GetCanUndo is only reached when a history exists.
            return _enabledModel.GetIsUndoCanExecute() && document?.History != null && document.History.GetCanUndo();
        }

        private bool GetIsRedoCanExecute()
        {
            var document = AuroraImageDocumentContainer.Instance.CurrentImageDocument;
            return _enabledModel.GetIsRedoCanExecute() && document?.History != null && document.History.GetCanRedo();
        }

        private void OnHistoryStepsListChanged(IEnumerable<IHistoryStepInfo> steps)
        {
            // The ID is saved before the list is replaced, because the old step objects are gone
            // after that.
            var currentId = SelectedHistoryStep?.ID;

            _isHistoryStepUpdating = true;
            // A null step list gives an empty collection rather than a null one.
            HistorySteps = new ObservableCollection<IHistoryStepInfo>(steps ?? Enumerable.Empty<IHistoryStepInfo>());
            // The selection is matched again by ID: if step 5 was selected and the new list holds
            // a step with ID 5, that new object is selected; if not, the selection becomes null.
            SelectedHistoryStep = currentId.HasValue ? HistorySteps.FirstOrDefault(x => x.ID == currentId.Value) : null;
            _isHistoryStepUpdating = false;

            // A new step list can change whether undo or redo is possible, so both are re-queried.
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        private void OnHistoryCurrentStepChanged(uint id)
        {
            _isHistoryStepUpdating = true;
            // An ID that is not in the current list clears the selection.
            SelectedHistoryStep = HistorySteps.FirstOrDefault(x => x.ID == id);
            _isHistoryStepUpdating = false;

            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
