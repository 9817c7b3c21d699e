/*
 * Wraps an HDRToneLayer model with four sliders (Highlights, Shadows, Whites, Blacks), built once
 * from the constructor. GetModel returns the model to base-class callers.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Models.Filters;
    using BaseEffects;

    public class HDRToneLayerViewModel : BaseFilterViewModel {
        #region Fields

        private HDRToneLayer _model;

        #endregion

        #region Constructors

        public HDRToneLayerViewModel(HDRToneLayer model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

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

        #endregion Properties

        #region Methods

        /// <summary>
        /// Each slider is built from the model parameter of the same name, so _model must already
        /// be set.
        /// </summary>
        private void Init() {
            Highlights = new SliderViewModel(_model.Highlights);
            Shadows = new SliderViewModel(_model.Shadows);
            Whites = new SliderViewModel(_model.Whites);
            Blacks = new SliderViewModel(_model.Blacks);
        }
        #endregion Methods
    }
}
