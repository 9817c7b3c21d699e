using Common.Infrastructure.Mediators.Base;
using Common.Infrastructure.Models.File;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// File commands (open, save, export, print, close); each is set by a concrete subclass
    /// through the protected setter. Opening the presets and workspaces folders is the same for
    /// every application, so those two are made here.
    /// </summary>
    public abstract class FilesCommandManager
    {
        private CommandMediator _openPresetsFolder;
        private CommandMediator _openWorkspacesFolder;

        public abstract CommandMediator Export { get; protected set; }
        public abstract CommandMediator Open { get; protected set; }
        public abstract CommandMediator Print { get; protected set; }
        public abstract CommandMediator Save { get; protected set; }
        public abstract CommandMediator SaveAsync { get; protected set; }
        public abstract CommandMediator Close { get; protected set; }

        public virtual CommandMediator OpenPresetsFolder
        {
            get { return _openPresetsFolder ?? (_openPresetsFolder = new OpenPresetsFolderModel()); }
            protected set { _openPresetsFolder = value; }
        }

        public virtual CommandMediator OpenWorkspacesFolder
        {
            get { return _openWorkspacesFolder ?? (_openWorkspacesFolder = new OpenWorkspacesFolderModel()); }
            protected set { _openWorkspacesFolder = value; }
        }
    }
}
