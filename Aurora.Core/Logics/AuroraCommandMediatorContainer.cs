/*
 * Gives callers one object through which they reach every command-manager family: batch, content,
 * files, history, modes, tools, image, layers, mask, presets and panel visibility. Each property
 * checks its backing field and builds the Aurora subclass only on the first read, so later reads
 * return the same manager and therefore the same mediators inside it. Managers are created in
 * whatever order their properties are first read, and this class has no setter that resets a
 * field.
 */
using Aurora.Core.Logics.Modes;
using Aurora.Infrastructure.Logics.Modes;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;

namespace Aurora.Core.Logics
{
    /// <summary>
    /// Single access point for all command managers; each is created on first read and cached for
    /// the container's lifetime.
    /// </summary>
    public class AuroraCommandMediatorContainer : ICommonCommandMediatorContainer
    {
        /// <summary>
        /// The fields are typed as the abstract managers, so callers see only the shared interface;
        /// each field is null until its property is first read.
        /// </summary>
        private BatchCommandManager _batchCommands;
        private ContentCommandManager _contentCommands;
        private FilesCommandManager _fileCommands;
        private HistoryCommandManager _historyCommands;
        private ModesCommandManager _modesCommands;
        private ToolsCommandManager _toolsCommands;
        private ImageCommandManager _imageCommands;
        private LayersCommandManager _layersCommands;
        private MaskCommandManager _maskCommands;
        private PanelsVisibiltyCommandManager _panelsCommands;
        private PresetsCommandManager _presetsCommands;

        public BatchCommandManager BatchCommands => _batchCommands ?? (_batchCommands = new AuroraBatchCommandManager());
        public ContentCommandManager ContentCommands => _contentCommands ?? (_contentCommands = new AuroraContentCommandManager());
        public FilesCommandManager FilesCommands => _fileCommands ?? (_fileCommands = new AuroraFilesCommandManager());
        public HistoryCommandManager HistoryCommands => _historyCommands ?? (_historyCommands = new AuroraHistoryCommandManager());
        public ModesCommandManager ModesCommands => _modesCommands ?? (_modesCommands = new AuroraModesCommandManager());
        public ToolsCommandManager ToolsCommands => _toolsCommands ?? (_toolsCommands = new AuroraToolsCommandManager());
        /// <summary>
        /// ImageCommands is built from AuroraImageMenuCommandManager, whose name adds Menu while
        /// the property's does not, which matters when searching for where image commands are
        /// defined.
        /// </summary>
        public ImageCommandManager ImageCommands => _imageCommands ?? (_imageCommands = new AuroraImageMenuCommandManager());
        public LayersCommandManager LayersCommands => _layersCommands ?? (_layersCommands = new AuroraLayersCommandManager());
        public MaskCommandManager MaskCommands => _maskCommands ?? (_maskCommands = new AuroraMaskCommandManager());
        public PresetsCommandManager PresetsCommands => _presetsCommands ?? (_presetsCommands = new AuroraPresetsCommandManager());
        /// <summary>
        /// PanelsVisibilityCommands is backed by _panelsCommands, and its return type keeps the
        /// spelling PanelsVisibilty, so search for that spelling when tracing it.
        /// </summary>
        public PanelsVisibiltyCommandManager PanelsVisibilityCommands => _panelsCommands ?? (_panelsCommands = new AuroraPanelsVisibilityCommandManager());
    }
}
