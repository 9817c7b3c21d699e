/*
 * Exposes five DetailsEnhancer parameters as slider view models. The constructor stores the model
 * first and builds the sliders only when the model is non-null and has at least one effect.
 * Otherwise every slider property stays null, while GetModel still returns the stored model, which
 * may itself be null.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class DetailsEnhancerViewModel : BaseFilterViewModel {
        #region Fields

        private DetailsEnhancer _model;

        #endregion

        #region Constructors

        public DetailsEnhancerViewModel(DetailsEnhancer model) {
            _model = model;

            // For example, a model whose Effects collection is empty returns here, so a view bound
            // to SmallDetails or any other slider finds null.
            if(model == null || model.Effects.Count == 0)
                return;

            this.Init();
        }
        #endregion

        #region Properties

        public SliderViewModel SmallDetails {
            get; set;
        }

        public SliderViewModel MediumDetails {
            get; set;
        }

        public SliderViewModel LargeDetails {
            get; set;
        }

        public SliderViewModel HighlightsProtection {
            get; set;
        }

        public SliderViewModel Masking {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The null and empty-effects checks in the constructor guarantee that _model is usable
        /// here.
        /// </summary>
        private void Init() {
            SmallDetails = new SliderViewModel(_model.SmallDetails);
            MediumDetails = new SliderViewModel(_model.MediumDetails);
            LargeDetails = new SliderViewModel(_model.LargeDetails);
            HighlightsProtection = new SliderViewModel(_model.HighlightsProtection);
            Masking = new SliderViewModel(_model.Masking);
        }
        #endregion
    }
}
