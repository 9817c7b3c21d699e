/*
 * Wraps a soft glow model for its panel. The constructor stores the model, then Init builds four
 * slider view models from the model's Amount, Smoothness, Brightness and Warmth. The shared base
 * members use the same model through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Soft glow panel with four sliders.
    /// </summary>
    public class SoftGlowViewModel : BaseFilterViewModel {
        #region Fields

        private SoftGlow _model;

        #endregion

        #region Constructors

        public SoftGlowViewModel(SoftGlow model) {
            // Stored first because Init reads each slider source from it; a null model throws in
            // Init.
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Smoothness {
            get; set;
        }

        public SliderViewModel Brightness {
            get; set;
        }

        public SliderViewModel Warmth {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
            Smoothness = new SliderViewModel(_model.Smoothness);
            Brightness = new SliderViewModel(_model.Brightness);
            Warmth = new SliderViewModel(_model.Warmth);
        }
        #endregion
    }
}
