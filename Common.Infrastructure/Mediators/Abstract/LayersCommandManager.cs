/*
 * Declares the layer command slots as abstract properties with no base value, so each concrete
 * manager must provide all five mediators and may replace one later through the protected setter.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Layer commands; each is set by a concrete subclass.
    /// </summary>
    public abstract class LayersCommandManager
    {
        public abstract CommandMediator Add { get; protected set; }
        public abstract CommandMediator AddImage { get; protected set; }
        public abstract CommandMediator AddStamped { get; protected set; }
        public abstract CommandMediator MergeVisible { get; protected set; }
        public abstract CommandMediator MergeAll { get; protected set; }
    }
}
