/*
 * Supplies the image menu command mediators for the Aurora mode by overriding the base manager's
 * properties with lazily filled backing fields. The four geometry commands are created as the
 * Aurora rotate and flip models, which act on the Aurora container's current document. The three
 * lens corrections are mediators parameterised by a double. Each getter builds its mediator on
 * first read and returns that same instance afterwards, and the protected setters let a subclass
 * swap one in.
 */
using Aurora.Core.Models.Image;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Infrastructure.Logics.Modes
{
    public class AuroraImageMenuCommandManager : ImageCommandManager
    {
        #region private variables

        /// <summary>
        /// These fields stay null until their property is first read. A value assigned through a
        /// protected setter is returned as it is, while assigning null makes the next read create a
        /// fresh default model.
        /// </summary>
        private CommandMediator _rotateRight;
        private CommandMediator _rotateLeft;
        private CommandMediator _flipVertical;
        private CommandMediator _flipHorizontal;

        /// <summary>
        /// Typed with double so the correction amount travels with the command. They are filled
        /// lazily in the same way as the geometry fields.
        /// </summary>
        private ParametricCommandMediator<double> _fixLensDistortion;
        private ParametricCommandMediator<double> _removeChromaticAberration;
        private ParametricCommandMediator<double> _defringe;
        #endregion


        #region Properties

        public override CommandMediator RotateRight
        {
            get { return _rotateRight ?? (_rotateRight = new AuroraRotateRightModel()); }
            protected set { _rotateRight = value; }
        }

        public override CommandMediator RotateLeft
        {
            get { return _rotateLeft ?? (_rotateLeft = new AuroraRotateLeftModel()); }
            protected set { _rotateLeft = value; }
        }

        public override CommandMediator FlipHorizontal
        {
            get { return _flipHorizontal ?? (_flipHorizontal = new AuroraFlipHorizontalModel()); }
            protected set { _flipHorizontal = value; }
        }

        public override CommandMediator FlipVertical
        {
            get { return _flipVertical ?? (_flipVertical = new AuroraFlipVerticalModel()); }
            protected set { _flipVertical = value; }
        }

        /// <summary>
        /// The three lens corrections carry their amount as a double and set it on the current layer
        /// of the Aurora document container's current document.
        /// </summary>
        public override ParametricCommandMediator<double> FixLensDistortion
        {
            get { return _fixLensDistortion ?? (_fixLensDistortion = new AuroraFixLensDistortionModel()); }
            protected set { _fixLensDistortion = value; }
        }

        public override ParametricCommandMediator<double> RemoveChromaticAberration
        {
            get
            {
                return _removeChromaticAberration ??
                       (_removeChromaticAberration = new AuroraRemoveChromaticAberrationModel());
            }
            protected set { _removeChromaticAberration = value; }
        }

        public override ParametricCommandMediator<double> Defringe
        {
            get { return _defringe ?? (_defringe = new AuroraDefringeModel()); }
            protected set { _defringe = value; }
        }
        #endregion
    }
}
