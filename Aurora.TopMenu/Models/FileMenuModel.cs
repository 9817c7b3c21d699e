/*
 * Backs the file menu by forwarding open, save, close, batch and folder actions to the shared file
 * command set. Open and save availability come straight from those commands' CanExecute. A
 * separate document-command flag follows navigation: it is true only for the eleven editing
 * modules, is seeded at construction from the navigation manager's current module, and is updated
 * on each NavigationToModuleEvent. The latest document announced by NewDocumentCreated is kept for
 * printing. The plugin-install flag is computed once from two permissions.
 */
using System;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Plugin;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class FileMenuModel
    {
        #region Fields

        /// <summary>
        /// Protected, so derived models can publish or subscribe through the same aggregator.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        private readonly IPluginManager _pluginManager;

        private bool _canExecuteDocumentCommand;

        private bool _canShowPluginInstallView;

        /// <summary>
        /// Last document carried by NewDocumentCreated; null until that event arrives, and set to
        /// null again if the event carries null.
        /// </summary>
        private IImageDocument _document;

        /// <summary>
        /// Assigned at the end of Init; OpenFiles, Save, the folder actions and the open/save
        /// getters all dereference it.
        /// </summary>
        private FilesCommandManager _fileCommands;

        #endregion

        #region Events

        /// <summary>
        /// Raised both after navigation and after a new document, so listeners re-read
        /// GetCanExecuteDocumentCommand.
        /// </summary>
        public event Action CanExecuteDocumentCommand;

        public Action CanOpenFilesChanged;

        public Action CanShowPluginInstallViewChanged;

        #endregion Events

        #region Constructors

        public FileMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;

            Init();
        }

        #endregion Constructors

        #region Create Open / Save / SaveAs

        public void OpenFiles()
        {
            _fileCommands.Open.Execute();
        }

        public void Save()
        {
            _fileCommands.Save.Execute();
        }

        public bool GetCanOpenFiles()
        {
            return _fileCommands.Open.CanExecute();
        }

        public bool GetCanSaveDocument()
        {
            return _fileCommands.Save.CanExecute();
        }

        public void AddCustomPresetPack()
        {
            AuroraImageDocumentContainer.Instance.LoadNewGroupPreset();
        }

        public void ShowPluginInstallView()
        {
            _pluginManager.ShowInstallWindow();
        }

        public bool GetCanShowPluginInstallView()
        {
            return _canShowPluginInstallView;
        }

        public void Exit()
        {
            // Resolves the mediator afresh on each call rather than going through _fileCommands,
            // though both point at the container's FilesCommands.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
        }

        public void Export()
        {
            // Publishes with no payload; the dialog is opened by whichever subscriber handles
            // OpenExportDialog.
            _eventAggregator.GetEvent<OpenExportDialog>().Publish();
        }

        public void Print()
        {
            // With no document seen yet, printing does nothing; otherwise the storage's current
            // image is sent to PrintHelper.
            if (_document == null)
                return;

            PrintHelper.Print(_document.ImageStorage.ImageCurrent.Image);
        }

        public void ShowBatch()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().BatchCommands.ShowBatch.Execute();
        }

        #endregion Create Open / Save / SaveAs

        #region Init

        private void Init()
        {
            // Runs before the subscriptions and before _fileCommands is set. During construction
            // no listener can be attached yet, so its raises reach nobody, but the seeded flags
            // are ready for the first query.
            InitCanExecutes();
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged);

            var mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Every file action and the open/save getters depend on this assignment, so they must
            // not be called before Init completes.
            _fileCommands = mediatorContainer.FilesCommands;
        }

        /// <summary>
        /// Only the document reference changes here; the callback is still raised so listeners
        /// re-query with the new document in place.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            _document = document;
            CanExecuteDocumentCommand?.Invoke();
        }

        public bool GetCanExecuteDocumentCommand()
        {
            return _canExecuteDocumentCommand;
        }

        #endregion Init

        #region Event handlers

        private void InitCanExecutes()
        {
            NavigationToViewEnum mode = NavigationManager.Instance.GetCurrentModule();
            SetCanExecuteDocumentCommand(mode);
            SetCanShowPluginInstallView();
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum mode)
        {
            SetCanExecuteDocumentCommand(mode);
        }

        private void SetCanExecuteDocumentCommand(NavigationToViewEnum mode)
        {
            // Reset first because the switch has no default; for example, a module outside the
            // list leaves the flag false.
            _canExecuteDocumentCommand = false;

            switch (mode)
            {
                case NavigationToViewEnum.Workspace:
                case NavigationToViewEnum.Edit:
                case NavigationToViewEnum.Presets:
                case NavigationToViewEnum.ColorCasttingFx:
                case NavigationToViewEnum.ToneFx:
                case NavigationToViewEnum.ColorFx:
                case NavigationToViewEnum.BlackAndWhiteFx:
                case NavigationToViewEnum.DetailsFx:
                case NavigationToViewEnum.AdvancedFx:
                case NavigationToViewEnum.OneClickActionFx:
                case NavigationToViewEnum.PortraitEffect:
                    _canExecuteDocumentCommand = true;
                    break;
            }

            RaiseCanExecuteDocumentCommand();
        }

        private void SetCanShowPluginInstallView()
        {
            // True if either permission is enabled. It is evaluated once at construction, so a
            // permission that changes later is not reflected here.
            _canShowPluginInstallView = ApplicationHelper.Instance.IsEnabled(PermissionEnum.ButtonManager) ||
                                        ApplicationHelper.Instance.IsEnabled(PermissionEnum.ButtonCheckNewProduct);
            CanShowPluginInstallViewChanged?.Invoke();
        }

        private void RaiseCanExecuteDocumentCommand()
        {
            CanExecuteDocumentCommand?.Invoke();
        }

        #endregion Event handlers

        #region Folders

        public void ShowWorkspacesFolder()
        {
            _fileCommands.OpenWorkspacesFolder.Execute();
        }

        public void ShowPresetsFolder()
        {
            _fileCommands.OpenPresetsFolder.Execute();
        }

        #endregion Folders
    }
}
