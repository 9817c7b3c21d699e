/*
 * Wraps a structure model. The constructor stores it and Init builds amount, softness and boost
 * sliders from the model's matching parts. The base class reads the shared filter state through
 * GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Structure panel with amount, softness and boost sliders.
    /// </summary>
    public class StructureViewModel : BaseFilterViewModel {
        #region Fields

        private Structure _model;

        #endregion

        #region Constructors

        public StructureViewModel(Structure model) {
            // Assigned before Init, which dereferences it; a null model throws there.
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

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
            Amount = new SliderViewModel(_model.Amount);
            Softness = new SliderViewModel(_model.Softness);
            Boost = new SliderViewModel(_model.Boost);
        }
        #endregion
    }
}
