/*
 * Wraps a split color warmth model. The constructor stores it and Init builds the warm and cool
 * colour sliders from the model's WarmColors and CoolColors. The base class reaches the model
 * through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Split color warmth panel with warm and cool colour sliders.
    /// </summary>
    public class SplitColorWarmthViewModel : BaseFilterViewModel {
        #region Fields

        private SplitColorWarmth _model;

        #endregion

        #region Constructors

        public SplitColorWarmthViewModel(SplitColorWarmth model) {
            // Must precede Init, which dereferences the model for both sliders.
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel WarmColors {
            get; set;
        }

        public SliderViewModel CoolColors {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            WarmColors = new SliderViewModel(_model.WarmColors);
            CoolColors = new SliderViewModel(_model.CoolColors);
        }
        #endregion
    }
}
