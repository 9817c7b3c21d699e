/*
 * Get-only properties for the command managers of each area, so consumers reach the batch,
 * content, files, history, modes, tools, image, layers, mask, gallery and panel visibility
 * managers through one object. Unlike the common container, it has a gallery manager but no
 * presets manager.
 */
using Common.Infrastructure.Mediators.Abstract;

namespace Common.Infrastructure.Mediators
{
    public interface ICommandMediatorContainerInstance
    {
        #region Properties

        BatchCommandManager BatchManager { get; }

        ContentCommandManager ContentManager { get; }

        FilesCommandManager FilesManager { get; }

        HistoryCommandManager HistoryManager { get; }

        ModesCommandManager ModesManager { get; }

        ToolsCommandManager ToolsManager { get; }

        ImageCommandManager ImageManager { get; }

        LayersCommandManager LayersManager { get; }

        MaskCommandManager MaskManager { get; }

        GalleryCommandManager GalleryCommandManager { get; }

        PanelsVisibiltyCommandManager PanelsVisibilityManager { get; }

        #endregion
    }
}
