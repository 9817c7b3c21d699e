/*
 * Wraps a vignette model for its panel. The constructor stores the model, then Init builds five
 * slider view models from its Amount, Size, Roundness, Feather and InnerBrightness. The base class
 * reads the shared filter state through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Vignette panel with five sliders.
    /// </summary>
    public class VignetteViewModel : BaseFilterViewModel {
        #region Fields

        private Vignette _model;

        #endregion

        #region Constructors

        public VignetteViewModel(Vignette model) {
            // Assigned before Init, which dereferences the model for each slider; a null model
            // throws there.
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

        public SliderViewModel Roundness {
            get; set;
        }

        public SliderViewModel Feather {
            get; set;
        }

        public SliderViewModel InnerBrightness {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
            Size = new SliderViewModel(_model.Size);
            Roundness = new SliderViewModel(_model.Roundness);
            Feather = new SliderViewModel(_model.Feather);
            InnerBrightness = new SliderViewModel(_model.InnerBrightness);
        }
        #endregion
    }
}
