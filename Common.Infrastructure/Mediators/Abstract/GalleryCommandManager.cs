namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Gallery commands of the asset library; the container interfaces name it, and no command of
    /// it is read yet.
    /// </summary>
    public abstract class GalleryCommandManager
    {
    }
}
