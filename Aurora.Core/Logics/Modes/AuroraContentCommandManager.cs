/*
 * Holds the eight content-view commands: compare, quick compare, zoom in, zoom out, fit to screen,
 * full screen, 100 percent zoom and zoom-mode change. Each property pairs one private field with a
 * getter that creates a CommandMediator only when that field is null, so every reader of the same
 * property gets one shared object.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    /// <summary>
    /// Compare and zoom commands are plain mediators; view code handles them, and the lazy getters
    /// keep one instance per command.
    /// </summary>
    public class AuroraContentCommandManager : ContentCommandManager
    {
        /// <summary>
        /// The internal constructor limits creation to code in this assembly, such as the
        /// container.
        /// </summary>
        internal AuroraContentCommandManager()
        {
        }

        private CommandMediator _compare;
        private CommandMediator _quickCompare;
        private CommandMediator _zoomIn;
        private CommandMediator _zoomOut;
        private CommandMediator _fitToScreen;
        private CommandMediator _fullScreen;
        private CommandMediator _zoom100;
        /// <summary>
        /// _changeZoom backs ChangeZoomMode; unlike the other seven, this field's name does not
        /// match its property's.
        /// </summary>
        private CommandMediator _changeZoom;
        public override CommandMediator Compare
        {
            get { return _compare ?? (_compare = new CommandMediator()); }
            protected set { _compare = value; }
        }

        public override CommandMediator QuickCompare
        {
            get { return _quickCompare ?? (_quickCompare = new CommandMediator()); }
            protected set { _quickCompare = value; }
        }

        public override CommandMediator ZoomIn
        {
            get { return _zoomIn ?? (_zoomIn = new CommandMediator()); }
            protected set { _zoomIn = value; }
        }

        public override CommandMediator ZoomOut
        {
            get { return _zoomOut ?? (_zoomOut = new CommandMediator()); }
            protected set { _zoomOut = value; }
        }

        /// <summary>
        /// FullScreen is declared before FitToScreen while their fields run the other way; the
        /// order has no effect, since each getter touches only its own field.
        /// </summary>
        public override CommandMediator FullScreen
        {
            get { return _fullScreen ?? (_fullScreen = new CommandMediator()); }
            protected set { _fullScreen = value; }
        }

        public override CommandMediator FitToScreen
        {
            get { return _fitToScreen ?? (_fitToScreen = new CommandMediator()); }
            protected set { _fitToScreen = value; }
        }

        public override CommandMediator Zoom100
        {
            get { return _zoom100 ?? (_zoom100 = new CommandMediator()); }
            protected set { _zoom100 = value; }
        }

        /// <summary>
        /// Assigning null through the protected setter makes the next read create a fresh mediator,
        /// so code holding the earlier instance and code reading the property afterwards would no
        /// longer point at the same object.
        /// </summary>
        public override CommandMediator ChangeZoomMode
        {
            get { return _changeZoom ?? (_changeZoom = new CommandMediator()); }
            protected set { _changeZoom = value; }
        }
    }
}
