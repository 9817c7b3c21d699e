/*
 * Backs the load dialog view: it exposes lazily created commands for its buttons and drop target,
 * localized caption strings and the application version, and forwards each action to a
 * LoadDialogModel created in Init. Construction also wires the application-wide File and Batch
 * mediator commands to this instance's handlers, so menu actions elsewhere run here. Files opened
 * from the file dialog or dropped onto the view are tried as a document first and fall back to
 * loading as images. Closing checks for unsaved changes and, when there are some, hands the close
 * action to a modal save dialog.
 */
using Aurora.Core.Documents;
using Aurora.LoadDialog.Models;
using Common.BatchProcessing.Models;
using Common.FileSaveDialog.ViewModels;
using Common.FileSaveDialog.Views;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using System.IO;
using System.Linq;
using System.Windows;
using Forms = System.Windows.Forms;

namespace Aurora.LoadDialog.ViewModels
{
    public class LoadDialogViewModel : ObservableItem
    {
        private LoadDialogModel _model;
        /// <summary>
        /// Created once in Init with the container's open-dialog filter and reused by every
        /// LoadCommandExecute call.
        /// </summary>
        private Forms.OpenFileDialog _openFileDialog;
        private DelegateCommand<object> _dropCommand;
        private DelegateCommand _loadCommand;
        private DelegateCommand _loadSampleImageCommand;
        private DelegateCommand _browseTutorialCommand;
        private DelegateCommand _browseUserGuideCommand;
        private DelegateCommand _browseMorePresetsCommand;
        private DelegateCommand _browseLuminarCommand;
        private DelegateCommand _batchProcessingCommand;

        private string _version;

        #region Command Properties

        /// <summary>
        /// Each command getter creates its command on first access and returns the same instance
        /// afterwards. None is given a can-execute predicate, so all of them stay enabled.
        /// </summary>
        public DelegateCommand<object> DropCommand
        {
            get
            {
                if (_dropCommand == null)
                {
                    _dropCommand = new DelegateCommand<object>(DropCommandExecute);
                }
                return _dropCommand;
            }
        }

        public DelegateCommand LoadCommand
        {
            get
            {
                if (_loadCommand == null)
                {
                    _loadCommand = new DelegateCommand(LoadCommandExecute);
                }
                return _loadCommand;
            }
        }

        public DelegateCommand LoadSampleImageCommand
        {
            get
            {
                if (_loadSampleImageCommand == null)
                {
                    _loadSampleImageCommand = new DelegateCommand(LoadSampleImageCommandExecute);
                }
                return _loadSampleImageCommand;
            }
        }

        public DelegateCommand BrowseTutorialCommand
        {
            get
            {
                if (_browseTutorialCommand == null)
                {
                    _browseTutorialCommand = new DelegateCommand(BrowseTutorialCommandExecute);
                }
                return _browseTutorialCommand;
            }
        }

        public DelegateCommand BrowseUserGuideCommand
        {
            get
            {
                if (_browseUserGuideCommand == null)
                {
                    _browseUserGuideCommand = new DelegateCommand(BrowseUserGuideCommandExecute);
                }
                return _browseUserGuideCommand;
            }
        }

        public DelegateCommand BrowseMorePresetsCommand
        {
            get
            {
                if (_browseMorePresetsCommand == null)
                {
                    _browseMorePresetsCommand = new DelegateCommand(BrowseMorePresetsCommandExecute);
                }
                return _browseMorePresetsCommand;
            }
        }

        public DelegateCommand BrowseLuminarCommand
        {
            get
            {
                if (_browseLuminarCommand == null)
                {
                    _browseLuminarCommand = new DelegateCommand(BrowseLuminarCommandExecute);
                }
                return _browseLuminarCommand;
            }
        }

        /// <summary>
        /// Unlike the other commands, this one binds straight to the model method. _model must
        /// already exist, which holds because the constructor runs Init before any binding can read
        /// this property.
        /// </summary>
        public DelegateCommand BatchProcessingCommand
        {
            get { return _batchProcessingCommand ?? (_batchProcessingCommand = new DelegateCommand(_model.OpenBatchProcessing)); }
        }

        #endregion

        #region Properties

        public string Version { get { return _version; } }
        /// <summary>
        /// The keys contain a literal backslash followed by n, not a newline character, because the
        /// source escapes the backslash.
        /// </summary>
        public string StartVideoTutorials { get { return "Get started with these\\nvideo tutorials".Translate() ; } }
        public string ToolsHumanLanguage { get { return "Tools & features explained\\nin human language".Translate(); } }
        /// <summary>
        /// Translate runs first, and ReplaceAppName is then applied to the translated text.
        /// </summary>
        public string CheckAuroraPresets { get { return "Check out these free &\\npremium <AppName> presets".Translate().ReplaceAppName(); } }
        public string MeetLuminar { get { return "Meet the world's best photo\\neditor".Translate(); } }

        #endregion

        public LoadDialogViewModel()
        {
            Init();
        }

        /// <summary>
        /// The model must be created before the version is read and before the mediators are wired,
        /// since the handlers and BatchProcessingCommand call into it.
        /// </summary>
        private void Init()
        {
            _model = new LoadDialogModel();
            _openFileDialog = OpenFileDialogHelper.CreateMultiOpenFileDialog(AuroraImageDocumentContainer.Instance.GetExtensionFilterForOpenFileDialog());
            _version = _model.GetApplicationVersion();

            InitCommandMediators();
        }

        /// <summary>
        /// The mediator commands are shared, and plain assignment overwrites any handler set
        /// before, so the most recently constructed view model handles the File and Batch actions.
        /// The Export subscription passes true as its last argument, which keeps the subscriber
        /// strongly referenced.
        /// </summary>
        private void InitCommandMediators()
        {
            ICommonCommandMediatorContainer commonCommandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            commonCommandMediator.FilesCommands.Open.ActionExecute = LoadCommandExecute;
            commonCommandMediator.FilesCommands.Open.FunctionCanExecute = LoadCommandCanCanExecute;
            commonCommandMediator.FilesCommands.SaveAsync.ActionExecute = SaveDocumentAsync;
            commonCommandMediator.FilesCommands.SaveAsync.FunctionCanExecute = CanSaveDocument;
            commonCommandMediator.FilesCommands.Save.ActionExecute = SaveDocument;
            commonCommandMediator.FilesCommands.Close.ActionExecute = CloseApplication;
            // The File menu's Export asks for the export dialog by event.
            EventContainer.EventInstance.EventAggregator.GetEvent<OpenExportDialog>().Subscribe(commonCommandMediator.FilesCommands.Export.Execute, ThreadOption.UIThread, true);

            // All three batch delegates are bound to one NavigationModel instance created here.
            NavigationModel navigationModel = new NavigationModel();
            commonCommandMediator.BatchCommands.CloseBatch.ActionExecute = navigationModel.CloseBatch;
            commonCommandMediator.BatchCommands.ShowBatch.ActionExecute = navigationModel.ShowBatch;
            commonCommandMediator.BatchCommands.ShowBatch.FunctionCanExecute = navigationModel.CanShowBatch;
        }

        #region Command Handlers

        /// <summary>
        /// Cancel does nothing. On OK, the selected names are first offered as a document; only if
        /// that fails are they passed to AddImage, without the image-type check that drops go
        /// through.
        /// </summary>
        private void LoadCommandExecute()
        {
            if (_openFileDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                if (!_model.OpenDocument(_openFileDialog.FileNames)) _model.AddImage(_openFileDialog.FileNames);
            }
        }

        private bool LoadCommandCanCanExecute()
        {
            return _model.CanLoadFile();
        }

        /// <summary>
        /// The can-save check is repeated here as well as being registered as FunctionCanExecute,
        /// so an Execute that bypasses CanExecute still does nothing when saving is not allowed.
        /// The suggested name drops the extension, so "Photo.xyz" becomes "Photo".
        /// </summary>
        private void SaveDocumentAsync()
        {
            if (!CanSaveDocument())
                return;

            Forms.SaveFileDialog saveFileDialog = SaveFileDialogHelper.CreateSaveDialog(_model.GetExtensionForDocument());
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(_model.GetDocumentName());

            if (saveFileDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                _model.SaveDocumentAsync(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Save has no FunctionCanExecute registered, so this guard is its only permission and view
        /// check. Unlike SaveDocumentAsync, it blocks until the model's save returns.
        /// </summary>
        private void SaveDocument()
        {
            if (!CanSaveDocument())
                return;

            Forms.SaveFileDialog saveFileDialog = SaveFileDialogHelper.CreateSaveDialog(_model.GetExtensionForDocument());
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(_model.GetDocumentName());

            if (saveFileDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                _model.SaveDocument(saveFileDialog.FileName);
            }
        }

        private bool CanSaveDocument()
        {
            return _model.GetCanSaveDocument();
        }

        /// <summary>
        /// With unsaved changes, _model.Close is given to the save dialog as a callback and the
        /// dialog is shown modally over the main window, so whether Close runs is up to that
        /// dialog. Without changes, the model closes at once.
        /// </summary>
        private void CloseApplication()
        {
            if (_model.GetUnsavedChangesPresent())
            {
                var dialogView = new FileSaveDialogView();
                var dialogViewModel = new FileSaveDialogViewModel(_model.GetDocumentName(), _model.Close);
                dialogView.DataContext = dialogViewModel;
                dialogView.Owner = Application.Current.MainWindow;
                dialogView.ShowDialog();
            }
            else
            {
                _model.Close();
            }
        }

        private void LoadSampleImageCommandExecute()
        {
            _model.OpenSampleImage();
        }

        /// <summary>
        /// Expects the raw DragEventArgs from the view; any other argument, or args without data,
        /// is ignored. A document file opens and ends the handling. Otherwise the paths load as
        /// images only when at least one passes the image-type filter, and then the whole
        /// unfiltered array is passed on.
        /// </summary>
        private void DropCommandExecute(object file)
        {
            DragEventArgs dragEventArgs = file as DragEventArgs;
            IDataObject dataObject = dragEventArgs?.Data;
            if (dataObject == null) return;

            string[] pathes = dataObject.GetData(Forms.DataFormats.FileDrop, true) as string[];
            if (_model.OpenDocument(pathes))
                return;

            if (_model.CheckPathes(pathes).Any())
            {
                _model.AddImage(pathes);
            }
        }

        private void BrowseTutorialCommandExecute()
        {
            _model.BrowseTutorial();
        }

        private void BrowseUserGuideCommandExecute()
        {
            _model.BrowseUserGuide();
        }

        private void BrowseMorePresetsCommandExecute()
        {
            _model.BrowseMorePresets();
        }

        private void BrowseLuminarCommandExecute()
        {
            _model.BrowseLuminar();
        }
        #endregion

        /// <summary>
        /// True only when the helper's ApplicationVersion equals the Express value of
        /// ApplicationVersionEnum.
        /// </summary>
        public bool IsAuroraExpress => ApplicationHelper.Instance.ApplicationVersion == ApplicationVersionEnum.AuroraHDRExpress;
    }
}
