/*
 * Get-only access to the DAM file command manager and the gallery command manager.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.DAM;

namespace Common.Infrastructure.Mediators
{
    public interface IDAMCommandMediatorContainer
    {
        #region Properties

        DAMFilesCommandManager DamFilesCommands { get; }

        GalleryCommandManager GalleryCommands { get; }

        #endregion
    }
}
