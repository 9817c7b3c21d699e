namespace Common.Infrastructure.Mediators.DAM
{
    /// <summary>
    /// File commands of the asset library; IDAMCommandMediatorContainer names it, and no command
    /// of it is read yet.
    /// </summary>
    public abstract class DAMFilesCommandManager
    {
    }
}
