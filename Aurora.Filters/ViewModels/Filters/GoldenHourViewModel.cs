/*
 * Wraps a GoldenHour model with Amount and Saturation sliders created in the constructor. GetModel
 * returns the model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class GoldenHourViewModel : BaseFilterViewModel {
        #region Fields

        private GoldenHour _model;

        #endregion

        #region Constructors

        public GoldenHourViewModel(GoldenHour model) {
            _model = model;

            this.Init();
        }
        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Saturation {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            // Each slider is built from the model parameter of the same name, so _model must
            // already be set.
            Amount = new SliderViewModel(_model.Amount);
            Saturation = new SliderViewModel(_model.Saturation);
        }
        #endregion
    }
}
