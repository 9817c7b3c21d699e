/*
 * Exposes a LensCorrection model as eleven sliders split into two groups that can be reset
 * separately. ResetTransform returns the seven transform sliders (Vertical, Horizontal, Rotate,
 * Scale, Aspect, OffsetX, OffsetY) to their defaults. ResetLensCorrection does the same for
 * Distortion, the two chromatic aberration sliders and Vignette. Both resets call SetDefaultValue
 * on the sliders created in Init, so they depend on construction having finished.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class LensCorrectionViewModel : BaseFilterViewModel {
        #region Fields

        private LensCorrection _model;

        #endregion

        #region Constructors

        public LensCorrectionViewModel(LensCorrection model) {
            _model = model;

            this.Init();
        }

        #endregion

        public override FilterModel GetModel() {
            return _model;
        }

        #region Properties

        public SliderViewModel Vertical {
            get; set;
        }

        public SliderViewModel Horizontal {
            get; set;
        }

        public SliderViewModel Rotate {
            get; set;
        }

        public SliderViewModel Scale {
            get; set;
        }

        public SliderViewModel Aspect {
            get; set;
        }

        public SliderViewModel OffsetX {
            get; set;
        }

        public SliderViewModel OffsetY {
            get; set;
        }

        public SliderViewModel Distortion {
            get; set;
        }

        public SliderViewModel ChromaticAberrationR {
            get; set;
        }

        public SliderViewModel ChromaticAberrationB {
            get; set;
        }

        public SliderViewModel Vignette {
            get; set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates all eleven sliders from the model parameters of the same names; both reset
        /// methods assume every one of them is non-null.
        /// </summary>
        private void Init() {
            Vertical = new SliderViewModel(_model.Vertical);
            Horizontal = new SliderViewModel(_model.Horizontal);
            Rotate = new SliderViewModel(_model.Rotate);
            Scale = new SliderViewModel(_model.Scale);
            Aspect = new SliderViewModel(_model.Aspect);
            OffsetX = new SliderViewModel(_model.OffsetX);
            OffsetY = new SliderViewModel(_model.OffsetY);
            Distortion = new SliderViewModel(_model.Distortion);
            ChromaticAberrationR = new SliderViewModel(_model.ChromaticAberrationR);
            ChromaticAberrationB = new SliderViewModel(_model.ChromaticAberrationB);
            Vignette = new SliderViewModel(_model.Vignette);
        }
        
        /// <summary>
        /// Resets only the four lens sliders and leaves the transform values as they are.
        /// </summary>
        public void ResetLensCorrection() {
            Distortion.SetDefaultValue();
            ChromaticAberrationR.SetDefaultValue();
            ChromaticAberrationB.SetDefaultValue();
            Vignette.SetDefaultValue();
        }

        /// <summary>
        /// The two reset groups share no sliders, so calling both resets all eleven.
        /// </summary>
        public void ResetTransform() {
            Vertical.SetDefaultValue();
            Horizontal.SetDefaultValue();
            Rotate.SetDefaultValue();
            Scale.SetDefaultValue();
            Aspect.SetDefaultValue();
            OffsetX.SetDefaultValue();
            OffsetY.SetDefaultValue();
        }
        #endregion
    }
}
