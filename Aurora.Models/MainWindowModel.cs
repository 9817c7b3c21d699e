/*
 * Gives the main window one set of Execute/CanExecute methods that forward to command managers
 * taken from a shared mediator container. The constructor's Init call captures the event
 * aggregator, the application's main window and the nine managers, so every forwarding method
 * depends on it having run first. Brush and mode commands check the current module in
 * NavigationManager to decide which underlying command runs, or whether any runs. The full-screen
 * command is hooked to a local toggle that opens or closes a separate HandWindow for the current
 * image document, and the Space key state goes out as aggregator events.
 */
using System;
using System.Windows;
using Aurora.Core.Documents;
using Common.Hand.UserControls;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Aurora.Models
{
    /// <summary>
    /// Holds no command logic of its own: each public method delegates to one manager, and
    /// availability comes from that manager's CanExecute unless a method adds a module check.
    /// </summary>
    public class MainWindowModel
    {
        /// <summary>
        /// These managers are all filled by Init from the same mediator container and are never
        /// reassigned afterwards.
        /// </summary>
        private ContentCommandManager _contentCommands;
        private FilesCommandManager _fileCommands;
        private HistoryCommandManager _historyCommands;
        private ModesCommandManager _modesCommands;
        private ToolsCommandManager _toolsCommands;
        private ImageCommandManager _imageCommands;
        private PanelsVisibiltyCommandManager _panelsVisibilityCommands;
        private BatchCommandManager _batchCommands;
        private MaskCommandManager _maskCommands;

        /// <summary>
        /// Comes from the shared EventContainer rather than being injected, so publishers and
        /// subscribers elsewhere share this aggregator instance.
        /// </summary>
        protected IEventAggregator _eventAggregator;

        /// <summary>
        /// Captured once in Init; a main window assigned to the application later is not picked up.
        /// </summary>
        private Window _mainWindow;

        /// <summary>
        /// Every field is set here through Init, so no forwarding method is valid on an instance
        /// built any other way.
        /// </summary>
        public MainWindowModel()
        {
            Init();
        }

        #region Content commands

        public void CompareExecute()
        {
            _contentCommands.Compare.Execute();
        }

        public bool CompareCanExecute()
        {
            return _contentCommands.Compare.CanExecute();
        }

        public void QuickCompareExecute()
        {
            _contentCommands.QuickCompare.Execute();
        }

        public bool QuickCompareCanExecute()
        {
            return _contentCommands.QuickCompare.CanExecute();
        }

        public void ZoomInExecute()
        {
            _contentCommands.ZoomIn.Execute();
        }

        public bool ZoomInCanExecute()
        {
            return _contentCommands.ZoomIn.CanExecute();
        }

        public void ZoomOutExecute()
        {
            _contentCommands.ZoomOut.Execute();
        }

        public bool ZoomOutCanExecute()
        {
            return _contentCommands.ZoomOut.CanExecute();
        }

        public void FitToScreenExecute()
        {
            _contentCommands.FitToScreen.Execute();
        }

        public bool FitToScreenCanExecute()
        {
            return _contentCommands.FitToScreen.CanExecute();
        }

        public void Zoom100Execute()
        {
            _contentCommands.Zoom100.Execute();
        }

        public bool Zoom100CanExecute()
        {
            return _contentCommands.Zoom100.CanExecute();
        }

        public void FullScreenExecute()
        {
            _contentCommands.FullScreen.Execute();
        }

        public bool GetFullScreenCanExecute()
        {
            return _contentCommands.FullScreen.CanExecute();
        }

        #endregion Content commands

        #region File commands

        public void OpenFilesExecute()
        {
            _fileCommands.Open.Execute();
        }

        public bool OpenFilesCanExecute()
        {
            return _fileCommands.Open.CanExecute();
        }

        public void SaveFileExecute()
        {
            _fileCommands.Save.Execute();
        }

        public bool SaveFileCanExecute()
        {
            return _fileCommands.Save.CanExecute();
        }

        public void PrintExecute()
        {
            _fileCommands.Print.Execute();
        }

        public bool PrintCanExecute()
        {
            return _fileCommands.Print.CanExecute();
        }

        public void ExportExecute()
        {
            _fileCommands.Export.Execute();
        }

        public bool ExportCanExecute()
        {
            return _fileCommands.Export.CanExecute();
        }

        /// <summary>
        /// Runs the Close command directly; this class has no matching CanExecute method for it.
        /// </summary>
        public void CloseCommand()
        {
            _fileCommands.Close.Execute();
        }
        #endregion File commands

        #region Batch commands

        public void BatchProcessingExecute()
        {
            _batchCommands.ShowBatch.Execute();
        }

        public bool BatchProcessingCanExecute()
        {
            return _batchCommands.ShowBatch.CanExecute();
        }

        #endregion Batch commands

        #region History commands

        public void UndoExecute()
        {
            _historyCommands.Undo.Execute();
        }

        public bool UndoCanExecute()
        {
            return _historyCommands.Undo.CanExecute();
        }

        public void RedoExecute()
        {
            _historyCommands.Redo.Execute();
        }

        public bool RedoCanExecute()
        {
            return _historyCommands.Redo.CanExecute();
        }

        #endregion History commands

        #region Batch-effects commads

        /// <summary>
        /// Picks the command variant from the current module: EditingBatchEffect uses
        /// DescreaseBrushSize and DodgeAndBurn uses DescreaseBrushSizeDnB. In any other module the
        /// call does nothing.
        /// </summary>
        public void DiscreaseBrushSizeExecute()
        {
            if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.EditingBatchEffect)
                _modesCommands.DescreaseBrushSize.Execute();
            else if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DodgeAndBurn)
                _modesCommands.DescreaseBrushSizeDnB.Execute();
        }

        /// <summary>
        /// Both conditions must hold: the module must be one of the two brush modules, and the
        /// batch-effect DescreaseBrushSize command must allow execution.
        /// </summary>
        public bool DiscreaseBrushSizeCanExecute()
        {
            return BrushCommandsCanExecute() &&
                   _modesCommands.DescreaseBrushSize.CanExecute();
        }

        /// <summary>
        /// Same module routing as the decrease method: batch-effect editing uses IncreaseBrushSize,
        /// dodge-and-burn uses IncreaseBrushSizeDnB, and other modules are ignored.
        /// </summary>
        public void IncreaseBrushSizeExecute()
        {
            if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.EditingBatchEffect)
                _modesCommands.IncreaseBrushSize.Execute();
            else if (NavigationManager.Instance.GetCurrentModule() == NavigationToViewEnum.DodgeAndBurn)
                _modesCommands.IncreaseBrushSizeDnB.Execute();
        }

        public bool IncreaseBrushSizeCanExecute()
        {
            return BrushCommandsCanExecute() &&
                   _modesCommands.IncreaseBrushSize.CanExecute();
        }

        /// <summary>
        /// Unlike brush size, softness has a single command and runs it without checking the
        /// current module.
        /// </summary>
        public void DiscreaseBrushSoftnessExecute()
        {
            _modesCommands.DescreaseBrushSoftness.Execute();
        }

        public bool DiscreaseBrushSoftnessCanExecute()
        {
            return BrushCommandsCanExecute() &&
                   _modesCommands.DescreaseBrushSoftness.CanExecute();
        }

        public void IncreaseBrushSoftnessExecute()
        {
            _modesCommands.IncreaseBrushSoftness.Execute();
        }

        public bool IncreaseBrushSoftnessCanExecute()
        {
            return BrushCommandsCanExecute() &&
                   _modesCommands.IncreaseBrushSoftness.CanExecute();
        }

        /// <summary>
        /// Shared gate for the four brush commands. It returns true only for EditingBatchEffect or
        /// DodgeAndBurn, so in Crop, for example, every brush adjustment reports unavailable.
        /// </summary>
        private bool BrushCommandsCanExecute()
        {
            var navigator = NavigationManager.Instance.GetCurrentModule();

            return navigator == NavigationToViewEnum.EditingBatchEffect || navigator == NavigationToViewEnum.DodgeAndBurn;
        }

        #endregion Batch-effects commads

        #region Mask commands

        public void InvertMaskExecute()
        {
            _maskCommands.InvertMask.Execute();
        }

        public bool InvertMaskCanExecute()
        {
            return _maskCommands.InvertMask.CanExecute();
        }

        #endregion Mask commands

        #region Tools commands

        public void MoveExecute()
        {
            _toolsCommands.Move.Execute();
        }

        /// <summary>
        /// Returns a constant false and does not consult the Move command.
        /// </summary>
        public bool MoveCanExecute()
        {
            return false;
        }

        public void BrushExecute()
        {
            _toolsCommands.Brush.Execute();
        }

        public bool BrushCanExecute()
        {
            return _toolsCommands.Brush.CanExecute();
        }

        public void CropExecute()
        {
            _toolsCommands.Crop.Execute();
        }

        public bool CropCanExecute()
        {
            return _toolsCommands.Crop.CanExecute();
        }

        public void GradientExecute()
        {
            _toolsCommands.Gradient.Execute();
        }

        public bool GradientCanExecute()
        {
            return _toolsCommands.Gradient.CanExecute();
        }

        public void RadialExecute()
        {
            _toolsCommands.Radial.Execute();
        }

        public bool RadialCanExecute()
        {
            return _toolsCommands.Radial.CanExecute();
        }

        // ~Top Menu~ Show/Hide panels
        public void ChangePanelsVisibilityExecute()
        {
            _panelsVisibilityCommands.PanelsVisibilityChange.Execute();
        }

        // ~Mask-Panel~ Show/Hide Clipping
        public void ShowHideClippingExecute()
        {
            // Goes through the tools manager rather than the panel-visibility manager, even though
            // it toggles panel content.
            _toolsCommands.ShowHideClipping.Execute();
        }

        public bool ChangePanelsVisibilityCanExecute()
        {
            return _panelsVisibilityCommands.PanelsVisibilityChange.CanExecute();
        }

        #endregion Tools commands

        #region Mode commands

        /// <summary>
        /// Ends whichever editing mode is active by running that mode's Done command. The three
        /// crop-related modules share CropDone, and any module not listed falls through without
        /// effect.
        /// </summary>
        public void CloseModeExecute()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.EditingBatchEffect:
                    _modesCommands.BrushDone.Execute();
                    break;

                case NavigationToViewEnum.Radial:
                    _modesCommands.RadialDone.Execute();
                    break;

                case NavigationToViewEnum.Gradient:
                    _modesCommands.GradientDone.Execute();
                    break;

                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.CropView:
                case NavigationToViewEnum.ImageCropTool:
                    _modesCommands.CropDone.Execute();
                    break;

                case NavigationToViewEnum.DodgeAndBurn:
                    _modesCommands.DodgeAndBurnDone.Execute();
                    break;
            }
        }

        #endregion Mode commands

        #region Image commands

        public void RotateRightExecute()
        {
            _imageCommands.RotateRight.Execute();
        }

        public bool CanRotateRightExecute()
        {
            return _imageCommands.RotateRight.CanExecute();
        }

        public void RotateLeftExecute()
        {
            _imageCommands.RotateLeft.Execute();
        }

        public bool CanRotateLeftExecute()
        {
            return _imageCommands.RotateLeft.CanExecute();
        }

        #endregion Image commands

        /// <summary>
        /// Turns a key state into one of two events, down for true and up for false. What happens
        /// next depends on the subscribers to SpaceKeyDownEvent and SpaceKeyUpEvent.
        /// </summary>
        public void SetSpacePressed(bool isPressed)
        {
            if (isPressed)
            {
                _eventAggregator.GetEvent<SpaceKeyDownEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<SpaceKeyUpEvent>().Publish();
            }
        }

        #region Private methods

        /// <summary>
        /// Order matters only in that the FullScreen manager must be assigned before its
        /// ActionExecute is set in the last step.
        /// </summary>
        private void Init()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _mainWindow = Application.Current.MainWindow;

            // Every manager below is a property of this one mediator, so all MainWindowModel
            // instances share the same command objects.
            var commandContainer = CommandMediatorContainer.Instance
                .GetMediator<ICommonCommandMediatorContainer>();

            _contentCommands = commandContainer.ContentCommands;
            _fileCommands = commandContainer.FilesCommands;
            _historyCommands = commandContainer.HistoryCommands;
            _modesCommands = commandContainer.ModesCommands;
            _toolsCommands = commandContainer.ToolsCommands;
            _imageCommands = commandContainer.ImageCommands;
            _panelsVisibilityCommands = commandContainer.PanelsVisibilityCommands;
            _batchCommands = commandContainer.BatchCommands;
            _maskCommands = commandContainer.MaskCommands;

            // Makes the shared FullScreen command run this model's toggle. If a second instance is
            // created, its Init assigns the delegate again, pointing it at that instance.
            _contentCommands.FullScreen.ActionExecute = FullScreenView;
        }

        /// <summary>
        /// Non-null while a full-screen window opened by this model is showing. FullScreenView
        /// reads it to decide whether to open or close.
        /// </summary>
        private HandWindow _fullscreenWindow;

        /// <summary>
        /// Toggles full screen. The first call opens a HandWindow and the second closes it, each
        /// step running synchronously on the owning window's dispatcher through Dispatcher.Invoke.
        /// </summary>
        private void FullScreenView()
        {
            if (_fullscreenWindow != null)
            {
                // Closing runs on the full-screen window's own dispatcher because that window owns
                // its UI thread affinity.
                _fullscreenWindow.Dispatcher.Invoke(() =>
                {
                    _fullscreenWindow.Close();

                    // Also cleared by FullscreenWindowOnClosed when Close raises Closed. Clearing
                    // it here as well keeps the field null even if the handler ran first or did
                    // not run.
                    _fullscreenWindow = null;
                });
            }
            else
            {
                // Creating the window on the main window's dispatcher ties the new HandWindow to
                // the same UI thread as its owner.
                _mainWindow.Dispatcher.Invoke(() =>
                {
                    // Receives the document that is current at this moment. Later changes of the
                    // current document do not update this window.
                    _fullscreenWindow = new HandWindow(_mainWindow, AuroraImageDocumentContainer.Instance.CurrentImageDocument);
                    // Set before Show so that navigation state already reports full screen when
                    // the window appears.
                    NavigationManager.Instance.SetFullscreenModeAurora(true);

                    // Subscribing to Closed covers windows closed by the user, not only those
                    // closed through this toggle, so the mode flag is reset either way.
                    _fullscreenWindow.Closed += FullscreenWindowOnClosed;

                    _fullscreenWindow.Show();
                });
            }
        }

        /// <summary>
        /// Resets the full-screen flag and clears the field, so the next FullScreenView call opens
        /// a fresh window instead of trying to close a dead one.
        /// </summary>
        private void FullscreenWindowOnClosed(object sender, EventArgs eventArgs)
        {
            NavigationManager.Instance.SetFullscreenModeAurora(false);

            _fullscreenWindow = null;
        }

        #endregion Private methods
    }
}
