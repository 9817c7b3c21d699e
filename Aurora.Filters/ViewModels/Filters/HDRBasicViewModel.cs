/*
 * Presents an HDRBasic model through eight tone sliders, on top of what
 * WhiteBalanceContainerViewModel builds from the same model. The base constructor runs first with
 * the model; this class then stores the model and creates its sliders in Init. GetModel returns
 * the stored model.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class HDRBasicViewModel : WhiteBalanceContainerViewModel {
        #region Fields

        private HDRBasic _model;

        #endregion

        #region Constructors

        /// <summary>
        /// The base class receives the model before _model or any slider here is set, so base
        /// construction cannot use them.
        /// </summary>
        public HDRBasicViewModel(HDRBasic model) : base(model) {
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

        public SliderViewModel Clarity {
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

        #endregion Properties

        #region Methods

        /// <summary>
        /// Exposure through Blacks each wrap the model parameter of the same name, so this must run
        /// after _model is assigned.
        /// </summary>
        private void Init() {
            Exposure = new SliderViewModel(_model.Exposure);
            Contrast = new SliderViewModel(_model.Contrast);
            Clarity = new SliderViewModel(_model.Clarity);
            SmartTone = new SliderViewModel(_model.SmartTone);
            Highlights = new SliderViewModel(_model.Highlights);
            Shadows = new SliderViewModel(_model.Shadows);
            Whites = new SliderViewModel(_model.Whites);
            Blacks = new SliderViewModel(_model.Blacks);
        }
        #endregion Methods
    }
}
