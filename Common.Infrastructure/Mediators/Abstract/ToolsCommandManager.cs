/*
 * Abstract set of tool selection commands, with one parameterless mediator for each tool, plus a
 * command that shows or hides clipping. Each setter is protected, so only derived classes assign
 * them.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ToolsCommandManager
    {
        public abstract CommandMediator Brush { get; protected set; }

        public abstract CommandMediator Crop { get; protected set; }

        public abstract CommandMediator Move { get; protected set; }

        public abstract CommandMediator Gradient { get; protected set; }

        public abstract CommandMediator Radial { get; protected set; }

        public abstract CommandMediator CloneNStamp { get; protected set; }

        public abstract CommandMediator Erase { get; protected set; }

        public abstract CommandMediator Transform { get; protected set; }

        public abstract CommandMediator ShowHideClipping { get; protected set; }
    }
}
