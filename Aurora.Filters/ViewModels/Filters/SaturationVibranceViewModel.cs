/*
 * Wraps a saturation and vibrance model. The constructor stores it, and Init builds one slider
 * view model from each of the model's Saturation and Vibrance parts. The base class reads name,
 * enabled and changed state through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Saturation and vibrance panel with two sliders.
    /// </summary>
    public class SaturationVibranceViewModel : BaseFilterViewModel {
        #region Fields

        private SaturationVibrance _model;

        #endregion

        #region Constructors

        public SaturationVibranceViewModel(SaturationVibrance model) {
            // Must come before Init, which dereferences the model; a null model throws there.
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

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            Saturation = new SliderViewModel(_model.Saturation);
            Vibrance = new SliderViewModel(_model.Vibrance);
        }
        #endregion
    }
}
