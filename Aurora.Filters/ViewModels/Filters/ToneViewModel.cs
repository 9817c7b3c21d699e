/*
 * Wraps a tone model for its panel. The constructor stores the model, and Init builds seven slider
 * view models from its Exposure, Contrast, SmartTone, Highlights, Shadows, Whites and Blacks
 * parts. The base class reads name, enabled and changed state through GetModel, and its reset
 * command goes to the model.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Tone panel with seven sliders.
    /// </summary>
    public class ToneViewModel : BaseFilterViewModel {
        #region Fields

        private Tone _model;

        #endregion

        #region Constructors

        public ToneViewModel(Tone model) {
            // Must come before Init, which dereferences the model for each slider; a null model
            // throws there.
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Exposure {
            get; set;
        }

        public SliderViewModel Contrast {
            get; set;
        }

        public SliderViewModel SmartTone {
            get; set;
        }

        public SliderViewModel Highlights {
            get; set;
        }

        public SliderViewModel Shadows {
            get; set;
        }

        public SliderViewModel Whites {
            get; set;
        }

        public SliderViewModel Blacks {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Created once; assigning a property later raises no change notification.
        /// </summary>
        private void Init() {
            Exposure = new SliderViewModel(_model.Exposure);
            Contrast = new SliderViewModel(_model.Contrast);
            SmartTone = new SliderViewModel(_model.SmartTone);
            Highlights = new SliderViewModel(_model.Highlights);
            Shadows = new SliderViewModel(_model.Shadows);
            Whites = new SliderViewModel(_model.Whites);
            Blacks = new SliderViewModel(_model.Blacks);
        }
        #endregion
    }
}
