/*
 * Wraps a QuickDenoise model with Amount, Smooth and Boost sliders, which Init creates once during
 * construction. GetModel returns the model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class QuickDenoiseViewModel : BaseFilterViewModel {
        #region Fields

        private QuickDenoise _model;

        #endregion

        #region Constructors

        public QuickDenoiseViewModel(QuickDenoise model) {
            _model = model;

            this.Init();
        }
        #endregion

        public override FilterModel GetModel() {
            return _model;
        }

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Smooth {
            get; set;
        }

        public SliderViewModel Boost {
            get; set;
        }

        #endregion

        #region Methods

        private void Init() {
            // Each slider is built from the model parameter of the same name, so _model must
            // already be set.
            Amount = new SliderViewModel(_model.Amount);
            Smooth = new SliderViewModel(_model.Smooth);
            Boost = new SliderViewModel(_model.Boost);
        }
        #endregion
    }
}
