/*
 * Get-only access to the shared command managers. It covers the same areas as the instance
 * container, adds presets and leaves out gallery, which is on the DAM container instead. Its
 * properties are named with a Commands suffix rather than Manager.
 */
using Common.Infrastructure.Mediators.Abstract;

namespace Common.Infrastructure.Mediators
{
    public interface ICommonCommandMediatorContainer
    {
        #region Properties

        BatchCommandManager BatchCommands { get; }

        ContentCommandManager ContentCommands { get; }

        FilesCommandManager FilesCommands { get; }

        HistoryCommandManager HistoryCommands { get; }

        ModesCommandManager ModesCommands { get; }

        ToolsCommandManager ToolsCommands { get; }

        LayersCommandManager LayersCommands { get; }

        MaskCommandManager MaskCommands { get; }

        ImageCommandManager ImageCommands { get; }

        PanelsVisibiltyCommandManager PanelsVisibilityCommands { get; }

        PresetsCommandManager PresetsCommands { get; }

        #endregion
    }
}
