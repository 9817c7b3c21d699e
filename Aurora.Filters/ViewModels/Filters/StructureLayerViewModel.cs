/*
 * Wraps a StructureLayer model with five sliders. Two cover the micro amount and softness, and
 * three cover amount, softness and boost. Init builds them once during construction, and GetModel
 * returns the model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class StructureLayerViewModel : BaseFilterViewModel {
        #region Fields

        private StructureLayer _model;

        #endregion

        #region Constructors

        public StructureLayerViewModel(StructureLayer model) {
            _model = model;

            this.Init();
        }
        #endregion

        #region Properties

        public SliderViewModel MicroAmount {
            get; set;
        }

        public SliderViewModel MicroSoftness {
            get; set;
        }

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Softness {
            get; set;
        }

        public SliderViewModel Boost {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            // Each slider is built from the model parameter of the same name, so _model must
            // already be set; the creation order here differs from the order of the property
            // declarations.
            MicroAmount = new SliderViewModel(_model.MicroAmount);
            MicroSoftness = new SliderViewModel(_model.MicroSoftness);
            Amount = new SliderViewModel(_model.Amount);
            Boost = new SliderViewModel(_model.Boost);
            Softness = new SliderViewModel(_model.Softness);
        }
        #endregion
    }
}
