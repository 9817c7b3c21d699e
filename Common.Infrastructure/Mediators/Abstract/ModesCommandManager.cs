/*
 * Abstract set of commands for editing modes. It covers brush size, softness and opacity steps;
 * brush and erase mode switches; completion commands for the crop, brush, radial, gradient and
 * dodge-and-burn modes; and a crop rotation that carries a double. Every setter is protected, so
 * only derived classes can assign the mediators.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ModesCommandManager
    {
        public abstract CommandMediator DescreaseBrushSize { get; protected set; }
        public abstract CommandMediator IncreaseBrushSize { get; protected set; }
        /// <summary>
        /// These size steps are kept separate from the pair above under the DnB suffix, so each
        /// pair can be wired on its own.
        /// </summary>
        public abstract CommandMediator DescreaseBrushSizeDnB { get; protected set; }
        public abstract CommandMediator IncreaseBrushSizeDnB { get; protected set; }


        public abstract CommandMediator DescreaseBrushSoftness { get; protected set; }
        public abstract CommandMediator IncreaseBrushSoftness { get; protected set; }
        public abstract CommandMediator DescreaseBrushOpacity { get; protected set; }
        public abstract CommandMediator IncreaseBrushOpacity { get; protected set; }
        public abstract CommandMediator ChangeBrushMode { get; protected set; }
        public abstract CommandMediator ChangeEraseMode { get; protected set; }
        public abstract CommandMediator CropDone { get; protected set; }
        public abstract CommandMediator BrushDone { get; protected set; }
        public abstract CommandMediator RadialDone { get; protected set; }
        public abstract CommandMediator GradientDone { get; protected set; }
        public abstract CommandMediator DodgeAndBurnDone { get; protected set; }

        /// <summary>
        /// These softness steps carry the CnS suffix and are distinct from the softness pair above.
        /// </summary>
        public abstract CommandMediator DecreaseBrushSoftnessCnS { get; protected set; }
        public abstract CommandMediator IncreaseBrushSoftnessCnS { get; protected set; }
       
        public abstract ParametricCommandMediator<double> CropRotate { get; protected set; }
        public abstract CommandMediator ResetCropControl { get; protected set; }

    }
}
