/*
 * Exposes a ColorFilter model to the view as three slider view models for saturation, vibrance and
 * color contrast. The sliders are built once from the model's parameters during construction.
 * GetModel returns that same model instance to code that only knows the base filter type.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class ColorFilterViewModel : BaseFilterViewModel {
        #region Fields

        /// <summary>
        /// Both Init and GetModel read this field, so the constructor must assign it before it
        /// calls Init.
        /// </summary>
        private ColorFilter _model;

        #endregion

        #region Constructors.

        public ColorFilterViewModel(ColorFilter model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Saturation {
            get; set;
        }

        public SliderViewModel Vibrance {
            get; set;
        }

        public SliderViewModel ColorContrast {
            get; set;
        }

        #endregion

        public override FilterModel GetModel() {
            return _model;
        }

        #region Methods

        private void Init() {
            this.Saturation = new SliderViewModel(_model.Saturation);
            this.Vibrance = new SliderViewModel(_model.Vibrance);
            this.ColorContrast = new SliderViewModel(_model.ColorContrast);
        }
        #endregion
    }
}
