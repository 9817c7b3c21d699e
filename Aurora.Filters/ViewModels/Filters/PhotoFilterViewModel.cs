/*
 * Wraps a photo filter model for its panel. The constructor stores the model, then Init builds one
 * slider view model each for amount, hue and saturation, and a checkbox view model for preserve
 * luminosity, from the model's matching parts. The shared base members reach the same model
 * through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Photo filter panel with amount, hue and saturation sliders and a preserve-luminosity checkbox.
    /// </summary>
    public class PhotoFilterViewModel : BaseFilterViewModel {
        #region Fields

        private PhotoFilter _model;

        #endregion

        #region Constructors

        public PhotoFilterViewModel(PhotoFilter model) {
            // Assigned before Init because Init reads the model's parts; a null model fails there
            // with a null reference.
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Hue {
            get; set;
        }

        public SliderViewModel Saturation {
            get; set;
        }

        public CheckboxViewModel PreserveLuminosity {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
            Hue = new SliderViewModel(_model.Hue);
            Saturation = new SliderViewModel(_model.Saturation);
            PreserveLuminosity = new CheckboxViewModel(_model.PreserveLuminosity);
        }
        #endregion
    }
}
