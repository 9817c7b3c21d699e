/*
 * Wraps a FoliageEnhancer model with Hue and Amount sliders created in the constructor. GetModel
 * returns the model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class FoliageEnhancerViewModel : BaseFilterViewModel {
        #region Fields

        private FoliageEnhancer _model;

        #endregion

        #region Constructors

        public FoliageEnhancerViewModel(FoliageEnhancer model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Hue {
            get; set;
        }

        public SliderViewModel Amount {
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
            Hue = new SliderViewModel(_model.Hue);
            Amount = new SliderViewModel(_model.Amount);
        }
        #endregion
    }
}
