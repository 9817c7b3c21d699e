/*
 * Supplies the file command mediators for the Aurora mode. It does this by overriding each
 * property of the base manager with a lazily filled backing field. Export and Print get Aurora
 * models that work on the current Aurora image document, while Open, Save, SaveAsync and Close get
 * plain CommandMediator instances. A getter creates its mediator on first read and returns that
 * same instance afterwards. A protected setter can replace it, and setting null makes the next
 * read build a new default.
 */
using Aurora.Core.Models.Files;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    public class AuroraFilesCommandManager : FilesCommandManager
    {
        private CommandMediator _export;
        private CommandMediator _open;
        private CommandMediator _print;
        private CommandMediator _notify;
        private CommandMediator _save;
        private CommandMediator _close;

        public override CommandMediator Export
        {
            get { return _export ?? (_export = new AuroraFileExportModel()); }
            protected set { _export = value; }
        }

        public override CommandMediator Open
        {
            get { return _open ?? (_open = new CommandMediator()); }
            protected set { _open = value; }
        }

        public override CommandMediator Print
        {
            get { return _print ?? (_print = new AuroraFilePrintModel()); }
            protected set { _print = value; }
        }

        public override CommandMediator Save
        {
            // Save is backed by the _notify field, while SaveAsync uses the _save field.
            get { return _notify ?? (_notify = new CommandMediator()); }
            protected set { _notify = value; }
        }

        public override CommandMediator SaveAsync
        {
            get { return _save ?? (_save = new CommandMediator()); }
            protected set { _save = value; }
        }

        public override CommandMediator Close
        {
            get { return _close ?? (_close = new CommandMediator()); }
            protected set { _close = value; }
        }
    }
}
