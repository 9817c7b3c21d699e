/*
 * Wraps a top and bottom lighting model. The constructor stores it and Init builds six slider view
 * models from the model's Top, Bottom, Blend, HorizontalShift, VerticalShift and Rotation. The
 * shared base state is read through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Top and bottom lighting panel with six sliders.
    /// </summary>
    public class TopBottomLightingViewModel : BaseFilterViewModel {
        #region Fields

        private TopBottomLighting _model;

        #endregion

        #region Constructors

        public TopBottomLightingViewModel(TopBottomLighting model) {
            // Stored before Init because Init reads every slider source from it; a null model
            // throws in Init.
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public SliderViewModel Top {
            get; set;
        }

        public SliderViewModel Bottom {
            get; set;
        }

        public SliderViewModel Blend {
            get; set;
        }

        public SliderViewModel HorizontalShift {
            get; set;
        }

        public SliderViewModel VerticalShift {
            get; set;
        }

        public SliderViewModel Rotation {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Built once; these auto-properties raise no change when reassigned.
        /// </summary>
        private void Init() {
            Top = new SliderViewModel(_model.Top);
            Bottom = new SliderViewModel(_model.Bottom);
            Blend = new SliderViewModel(_model.Blend);
            HorizontalShift = new SliderViewModel(_model.HorizontalShift);
            VerticalShift = new SliderViewModel(_model.VerticalShift);
            Rotation = new SliderViewModel(_model.Rotation);
        }
        #endregion
    }
}
