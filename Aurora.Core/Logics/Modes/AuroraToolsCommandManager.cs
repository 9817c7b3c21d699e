/*
 * Supplies the tool-selection commands by overriding ToolsCommandManager members. Brush, Crop,
 * Gradient, Move and Radial lazily create a specific navigation model, which must be assignable to
 * CommandMediator, on first read and cache it for later reads. CloneNStamp, Erase and Transform
 * are auto-properties with no default, so they stay null until set. ShowHideClipping lazily
 * creates a plain CommandMediator, and the internal constructor keeps creation within this
 * assembly.
 */
using Common.Core.Models.Navgation;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    public class AuroraToolsCommandManager : ToolsCommandManager
    {
        private CommandMediator _brush;
        public override CommandMediator Brush
        {
            // The cached object is a BrushNavigationModel, while callers see it through the
            // CommandMediator type.
            get { return _brush ?? (_brush = new BrushNavigationModel()); }
            protected set { _brush = value; }
        }

        private CommandMediator _crop;
        public override CommandMediator Crop
        {
            get { return _crop ?? (_crop = new CropNavigationModel()); }
            protected set { _crop = value; }
        }

        private CommandMediator _gradient;
        public override CommandMediator Gradient
        {
            get { return _gradient ?? (_gradient = new GradientNavigationModel()); }
            protected set { _gradient = value; }
        }

        private CommandMediator _move;
        public override CommandMediator Move
        {
            get { return _move ?? (_move = new MoveNavigationModel()); }
            protected set { _move = value; }
        }

        private CommandMediator _panelsVisibility;

        private CommandMediator _radial;
        public override CommandMediator Radial
        {
            get { return _radial ?? (_radial = new RadialNavigationModel()); }
            protected set { _radial = value; }
        }

        /// <summary>
        /// There is no lazy fallback here, so this stays null until a derived class assigns it.
        /// </summary>
        public override CommandMediator CloneNStamp { get; protected set; }

        public override CommandMediator Erase { get; protected set; }

        public override CommandMediator Transform { get; protected set; }

        private CommandMediator _showClipping;
        public override CommandMediator ShowHideClipping
        {
            get
            {
                // Unlike the tool entries above, a plain CommandMediator is created, not a
                // navigation model.
                return _showClipping ??
                       (_showClipping = new CommandMediator());
            }
            protected set 
            {
                _showClipping = value;
            }
        }

        internal AuroraToolsCommandManager()
        { }
    }
}
