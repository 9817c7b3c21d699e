/*
 * Wraps a sharpening model for its panel. The constructor stores the model and Init builds amount,
 * radius and masking sliders from the model's parts of the same names. The base class reads the
 * shared state through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Sharpening panel with amount, radius and masking sliders.
    /// </summary>
    public class SharpeningViewModel : BaseFilterViewModel {
        #region Fields

        private Sharpening _model;

        #endregion

        #region Constructors

        public SharpeningViewModel(Sharpening model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Radius {
            get; set;
        }

        public SliderViewModel Masking {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The base reset command calls the model's Reset and re-raises the shared state; it does
        /// not recreate these sliders.
        /// </summary>
        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
            Radius = new SliderViewModel(_model.Radius);
            Masking = new SliderViewModel(_model.Masking);
        }
        #endregion
    }
}
