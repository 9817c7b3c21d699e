/*
 * Wraps a split toning model for its panel. The constructor stores the model, and Init then builds
 * six slider view models from the model's parts of the same names: amount, hue and saturation for
 * highlights and shadows, and balance. The shared base members read name, enabled and changed
 * state through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Split toning panel with amount, highlight and shadow hue and saturation, and balance sliders.
    /// </summary>
    public class SplitToningViewModel : BaseFilterViewModel {
        #region Fields

        private SplitToning _model;

        #endregion

        #region Constructors

        public SplitToningViewModel(SplitToning model) {
            _model = model;

            // Init runs after the model is stored because every slider reads its source from it.
            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel HighlightsHue {
            get; set;
        }

        public SliderViewModel HighlightsSaturation {
            get; set;
        }

        public SliderViewModel ShadowsHue {
            get; set;
        }

        public SliderViewModel ShadowsSaturation {
            get; set;
        }

        public SliderViewModel Balance {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The sliders are created once here; their properties have no change notification, so
        /// replacing one later is not announced.
        /// </summary>
        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
            HighlightsHue = new SliderViewModel(_model.HighlightsHue);
            HighlightsSaturation = new SliderViewModel(_model.HighlightsSaturation);
            ShadowsHue = new SliderViewModel(_model.ShadowsHue);
            ShadowsSaturation = new SliderViewModel(_model.ShadowsSaturation);
            Balance = new SliderViewModel(_model.Balance);
        }
        #endregion
    }
}
