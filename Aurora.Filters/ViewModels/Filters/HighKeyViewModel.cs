/*
 * Wraps a HighKey model with seven sliders covering amount, glow, the standard and dynamic
 * high-key strengths, saturation, blacks and contrast. Init builds the sliders once during
 * construction, and GetModel returns the model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class HighKeyViewModel : BaseFilterViewModel {
        #region Fields

        private HighKey _model;

        #endregion

        #region Constructors

        public HighKeyViewModel(HighKey model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Glow {
            get; set;
        }

        public SliderViewModel StandardHighKey {
            get; set;
        }

        public SliderViewModel DynamicHighKey {
            get; set;
        }

        public SliderViewModel Saturation {
            get; set;
        }

        public SliderViewModel Blacks {
            get; set;
        }

        public SliderViewModel Contrast {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each slider is built from the model parameter of the same name, so _model must already
        /// be set.
        /// </summary>
        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
            Glow = new SliderViewModel(_model.Glow);
            StandardHighKey = new SliderViewModel(_model.StandardHighKey);
            DynamicHighKey = new SliderViewModel(_model.DynamicHighKey);
            Saturation = new SliderViewModel(_model.Saturation);
            Blacks = new SliderViewModel(_model.Blacks);
            Contrast = new SliderViewModel(_model.Contrast);
        }
        #endregion
    }
}
