/*
 * Maps a Dramatic model onto five slider view models: Amount, Contrast, LocalContrast, Brightness
 * and Saturation. Init creates them once from the constructor. GetModel returns the wrapped model,
 * so base-class code can reach it without knowing its concrete type.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class DramaticViewModel : BaseFilterViewModel {
        #region Fields

        private Dramatic _model;

        #endregion

        #region Constructors

        public DramaticViewModel(Dramatic model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Contrast {
            get; set;
        }

        public SliderViewModel LocalContrast {
            get; set;
        }

        public SliderViewModel Brightness {
            get; set;
        }

        public SliderViewModel Saturation {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads every parameter from _model, so the constructor must assign the field before
        /// calling this method; each slider is built from the model parameter of the same name.
        /// </summary>
        private void Init() {
            Amount = new SliderViewModel(_model.Amount);
            Contrast = new SliderViewModel(_model.Contrast);
            LocalContrast = new SliderViewModel(_model.LocalContrast);
            Brightness = new SliderViewModel(_model.Brightness);
            Saturation = new SliderViewModel(_model.Saturation);
        }
        #endregion Methods
    }
}
