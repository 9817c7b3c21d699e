/*
 * Provides five layer commands: add, add image, add stamped, merge visible and merge all. Each
 * getter returns its cached CommandMediator and creates it only when the field is null.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    /// <summary>
    /// Layer commands are plain lazily created mediators with no Aurora model behind them.
    /// </summary>
    public class AuroraLayersCommandManager : LayersCommandManager
    {
        /// <summary>
        /// Unlike the batch, content and history managers, this class declares no constructor, so
        /// it gets a public parameterless one and can be created outside the assembly as well.
        /// </summary>
        private CommandMediator _add;
        private CommandMediator _addImage;
        private CommandMediator _addStamped;
        private CommandMediator _mergeVisible;
        private CommandMediator _mergeAll;

        public override CommandMediator Add
        {
            get { return _add ?? (_add = new CommandMediator()); }
            protected set { _add = value; }
        }

        public override CommandMediator AddImage
        {
            get { return _addImage ?? (_addImage = new CommandMediator()); }
            protected set { _addImage = value; }
        }

        public override CommandMediator AddStamped
        {
            get { return _addStamped ?? (_addStamped = new CommandMediator()); }
            protected set { _addStamped = value; }
        }

        /// <summary>
        /// MergeVisible and MergeAll hold distinct instances, so a handler must be attached to each
        /// command it should serve.
        /// </summary>
        public override CommandMediator MergeVisible
        {
            get { return _mergeVisible ?? (_mergeVisible = new CommandMediator()); }
            protected set { _mergeVisible = value; }
        }

        public override CommandMediator MergeAll
        {
            get { return _mergeAll ?? (_mergeAll = new CommandMediator()); }
            protected set { _mergeAll = value; }
        }
    }
}
