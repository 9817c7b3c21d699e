/*
 * Provides the command mediators that the rest of the program uses to adjust the brush and eraser,
 * finish crop, brush, radial, gradient and dodge-and-burn work, rotate and reset the crop, by
 * overriding abstract members of ModesCommandManager. Most properties create their mediator on
 * first read and keep it in a private field, so every reader of one instance shares the same
 * object afterwards. The protected setters let a derived class swap in its own mediator. The two
 * CnS softness properties do not create anything and return null until a setter has run.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    /// <summary>
    /// Execute commands for brush, eraser, gradient, radial and crop modes
    /// </summary>
    public class AuroraModesCommandManager : ModesCommandManager
    {
        #region Brush & Eraser

        /// <summary>
        /// Backing field, null until the property is first read or set.
        /// </summary>
        private CommandMediator _descreaseBrushSize;

        public override CommandMediator DescreaseBrushSize
        {
            // The ?? assignment runs only when the field is null: the first read stores a new
            // mediator, and a second read returns that same stored object instead of making
            // another.
            get { return _descreaseBrushSize ?? (_descreaseBrushSize = new CommandMediator()); }
            // Assigning null here makes the next read build a fresh mediator, so the property
            // never yields null to readers.
            protected set { _descreaseBrushSize = value; }
        }

        private CommandMediator _increaseBrushSize;

        public override CommandMediator IncreaseBrushSize
        {
            get { return _increaseBrushSize ?? (_increaseBrushSize = new CommandMediator()); }
            protected set { _increaseBrushSize = value; }
        }

        /// <summary>
        /// Kept separate from the plain brush-size mediators, so handlers on the DnB pair do not
        /// receive plain brush-size commands.
        /// </summary>
        private CommandMediator _descreaseBrushSizeDnB;

        public override CommandMediator DescreaseBrushSizeDnB
        {
            get { return _descreaseBrushSizeDnB ?? (_descreaseBrushSizeDnB = new CommandMediator()); }
            protected set { _descreaseBrushSizeDnB = value; }
        }

        private CommandMediator _increaseBrushSizeDnB;

        public override CommandMediator IncreaseBrushSizeDnB
        {
            get { return _increaseBrushSizeDnB ?? (_increaseBrushSizeDnB = new CommandMediator()); }
            protected set { _increaseBrushSizeDnB = value; }
        }

        private CommandMediator _descreaseBrushSoftness;

        public override CommandMediator DescreaseBrushSoftness
        {
            get { return _descreaseBrushSoftness ?? (_descreaseBrushSoftness = new CommandMediator()); }
            protected set { _descreaseBrushSoftness = value; }
        }

        private CommandMediator _increaseBrushSoftness;

        public override CommandMediator IncreaseBrushSoftness
        {
            get { return _increaseBrushSoftness ?? (_increaseBrushSoftness = new CommandMediator()); }
            protected set { _increaseBrushSoftness = value; }
        }

        private CommandMediator _descreaseBrushOpacity;

        public override CommandMediator DescreaseBrushOpacity
        {
            get { return _descreaseBrushOpacity ?? (_descreaseBrushOpacity = new CommandMediator()); }
            protected set { _descreaseBrushOpacity = value; }
        }

        private CommandMediator _increaseBrushOpacity;

        public override CommandMediator IncreaseBrushOpacity
        {
            get { return _increaseBrushOpacity ?? (_increaseBrushOpacity = new CommandMediator()); }
            protected set { _increaseBrushOpacity = value; }
        }

        private CommandMediator _changeBrushMode;

        public override CommandMediator ChangeBrushMode
        {
            get { return _changeBrushMode ?? (_changeBrushMode = new CommandMediator()); }
            protected set { _changeBrushMode = value; }
        }

        private CommandMediator _changeEraseMode;

        public override CommandMediator ChangeEraseMode
        {
            get { return _changeEraseMode ?? (_changeEraseMode = new CommandMediator()); }
            protected set { _changeEraseMode = value; }
        }

        #endregion

        #region Crop

        /// <summary>
        /// Lazily created mediator signalled when cropping is completed.
        /// </summary>
        private CommandMediator _cropDone;

        public override CommandMediator CropDone
        {
            get { return _cropDone ?? (_cropDone = new CommandMediator()); }
            protected set { _cropDone = value; }
        }

        #endregion

        #region Done

        /// <summary>
        /// One mediator per mode completion, each created on first read like the brush commands
        /// above.
        /// </summary>
        private CommandMediator _brushDone;
        public override CommandMediator BrushDone
        {
            get { return _brushDone ?? (_brushDone = new CommandMediator()); }
            protected set { _brushDone = value; }
        }

        private CommandMediator _radialDone;
        public override CommandMediator RadialDone
        {
            get { return _radialDone ?? (_radialDone = new CommandMediator()); }
            protected set { _radialDone = value; }
        }

        private CommandMediator _gradientDone;
        public override CommandMediator GradientDone
        {
            get { return _gradientDone ?? (_gradientDone = new CommandMediator()); }
            protected set { _gradientDone = value; }
        }

        private CommandMediator _dodgeAndBurnDone;
        public override CommandMediator DodgeAndBurnDone
        {
            get { return _dodgeAndBurnDone ?? (_dodgeAndBurnDone = new CommandMediator()); }
            protected set { _dodgeAndBurnDone = value; }
        }



        private CommandMediator _decreaseBrushSoftnessCnS;

        public override CommandMediator DecreaseBrushSoftnessCnS
        {
            // Unlike the other getters this has no ?? fallback, so it returns null until a derived
            // class sets it, and callers must check for null.
            get { return _decreaseBrushSoftnessCnS; }
            protected set { _decreaseBrushSoftnessCnS = value; }
        }
        private CommandMediator _increaseBrushSoftnessCnS;

        public override CommandMediator IncreaseBrushSoftnessCnS
        {
            // Also returns null until set, matching the decreasing counterpart.
            get { return _increaseBrushSoftnessCnS; }
            protected set { _increaseBrushSoftnessCnS = value; }
        }
        #endregion

        #region Commands with parameters

        /// <summary>
        /// Typed on double so the rotation value travels with the command.
        /// </summary>
        private ParametricCommandMediator<double> _cropRotate;

        public override ParametricCommandMediator<double> CropRotate
        {
            // Same lazy creation as the plain mediators, but of the parametric kind.
            get { return _cropRotate ?? (_cropRotate = new ParametricCommandMediator<double>()); }
            protected set { _cropRotate = value; }
        }

        #endregion

        /// <summary>
        /// Reset crop control
        /// </summary>
        private CommandMediator _resetCropControl;

        /// <summary>
        /// Lazily created like the others, so reading it never returns null.
        /// </summary>
        public override CommandMediator ResetCropControl
        {
            get { return _resetCropControl ?? (_resetCropControl = new CommandMediator()); }
            protected set { _resetCropControl = value; }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create the manager.
        /// </summary>
        internal AuroraModesCommandManager()
        { }
    }
}
