/*
 * Wraps an Exposure model with one slider built in the constructor. GetModel returns the wrapped
 * model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class ExposureViewModel : BaseFilterViewModel {
        #region Fields

        private Exposure _model;

        #endregion

        #region Constructorss

        public ExposureViewModel(Exposure model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Exposure {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            // The property is named Exposure, but it is built from the model's ExposureEffect
            // member.
            Exposure = new SliderViewModel(_model.ExposureEffect);
        }
        #endregion
    }
}
