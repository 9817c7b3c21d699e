/*
 * Wraps a DynamicContrast model with one Boost slider, created during construction. GetModel
 * returns the model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class DynamicContrastViewModel : BaseFilterViewModel {
        #region Fields

        private DynamicContrast _model;

        #endregion

        #region Constructors

        public DynamicContrastViewModel(DynamicContrast model) {
            _model = model;

            this.Init();
        }
        #endregion

        public SliderViewModel Boost {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }

        #region Methods

        private void Init() {
            // Requires _model to be assigned first, which the constructor does.
            Boost = new SliderViewModel(_model.Boost);
        }
        #endregion
    }
}
