namespace Aurora.Filters.ViewModels.Filters {
    using System.Collections.Generic;
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Soft focus panel with a type dropdown and amount and brightness sliders.
    /// </summary>
    public class SoftFocusViewModel : BaseFilterViewModel {
        #region Fields

        private SoftFocus _model;

        #endregion

        #region Constructors

        public SoftFocusViewModel(SoftFocus model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public ComboboxViewModel SoftFocusType {
            get; set;
        }

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Brightness {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            // The choices come from the expanded effect data under the effect's name; the cast
            // gives null when that data is missing or is not a List<string>.
            SoftFocusType = new ComboboxViewModel(_model.SoftFocusType, GetExpandedEffectData("SoftFocusType") as List<string>);
            Amount = new SliderViewModel(_model.Amount);
            Brightness = new SliderViewModel(_model.Brightness);
        }
        #endregion
    }
}
