using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Mask commands for the current layer; each is set by a concrete subclass.
    /// </summary>
    public abstract class MaskCommandManager
    {
        public abstract CommandMediator ClearMask { get; protected set; }
        public abstract CommandMediator InvertMask { get; protected set; }
        public abstract CommandMediator FillMask { get; protected set; }
        public abstract CommandMediator CopyMask { get; protected set; }
        public abstract CommandMediator PasteMask { get; protected set; }
        public abstract CommandMediator ShowMask { get; protected set; }
        public abstract CommandMediator HideMask { get; protected set; }
    }
}
