/*
 * Wraps a Grain model with Amount, Size and Roughness sliders, which Init creates once during
 * construction. GetModel returns the model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class GrainViewModel : BaseFilterViewModel {
        #region Fields

        private Grain _model;

        #endregion

        #region Constructors

        public GrainViewModel(Grain model) {
            _model = model;

            this.Init();
        }
        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Size {
            get; set;
        }

        public SliderViewModel Roughness {
            get; set;
        }
        #endregion

        public override FilterModel GetModel() {
            return _model;
        }

        #region Methods

        private void Init() {
            // Each slider is built from the model parameter of the same name, so _model must
            // already be set.
            Amount = new SliderViewModel(_model.Amount);
            Size = new SliderViewModel(_model.Size);
            Roughness = new SliderViewModel(_model.Roughness);
        }
        #endregion
    }
}
