/*
 * Wraps a polarizing filter model. The constructor stores it and Init builds the amount slider
 * from the model's Amount, while the base class reads the shared state through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Polarizing filter panel with one slider.
    /// </summary>
    public class PolarizingFilterViewModel : BaseFilterViewModel {
        #region Fields

        private PolarizingFilter _model;

        #endregion

        #region Constructors

        public PolarizingFilterViewModel(PolarizingFilter model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set once in Init; a later assignment raises no property change notification.
        /// </summary>
        public SliderViewModel Amount {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
        }
        #endregion
    }
}
