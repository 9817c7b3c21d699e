/*
 * Abstract set of image editing commands: four parameterless rotations and flips, and three
 * adjustments that each carry a double value through a ParametricCommandMediator. Every setter is
 * protected, so only derived classes can assign the mediators and consumers can only read them.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ImageCommandManager
    {
        public abstract CommandMediator RotateRight { get; protected set; }
        public abstract CommandMediator RotateLeft { get; protected set; }
        public abstract CommandMediator FlipVertical { get; protected set; }
        public abstract CommandMediator FlipHorizontal { get; protected set; }
        public abstract ParametricCommandMediator<double> FixLensDistortion { get; protected set; }
        public abstract ParametricCommandMediator<double> RemoveChromaticAberration { get; protected set; }
        public abstract ParametricCommandMediator<double> Defringe { get; protected set; }
    }
}
