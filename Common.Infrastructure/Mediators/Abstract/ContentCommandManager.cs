using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Commands for the image area: compare, zoom and full screen; each is set by a concrete subclass.
    /// </summary>
    public abstract class ContentCommandManager
    {
        public abstract CommandMediator Compare { get; protected set; }
        public abstract CommandMediator QuickCompare { get; protected set; }
        public abstract CommandMediator ZoomIn { get; protected set; }
        public abstract CommandMediator ZoomOut { get; protected set; }
        public abstract CommandMediator FullScreen { get; protected set; }
        public abstract CommandMediator FitToScreen { get; protected set; }
        public abstract CommandMediator Zoom100 { get; protected set; }
        public abstract CommandMediator ChangeZoomMode { get; protected set; }
    }
}
