namespace Aurora.Filters.ViewModels.Filters {
    using System.Collections.Generic;
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    /// <summary>
    /// Remove color cast panel with a removal method dropdown, an amount slider and a colour slider.
    /// </summary>
    public class RemoveColorCastViewModel : BaseFilterViewModel {
        #region Fields

        private RemoveColorCast _model;

        #endregion

        #region Constructors

        public RemoveColorCastViewModel(RemoveColorCast model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public ComboboxViewModel RemovalMethod {
            get; set;
        }

        public SliderViewModel Amount {
            get; set;
        }

        public SliderViewModel Color {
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
            RemovalMethod = new ComboboxViewModel(_model.RemovalMethod, GetExpandedEffectData("RemovalMethod") as List<string>);
            Amount = new SliderViewModel(_model.Amount);
            Color = new SliderViewModel(_model.Color);
        }
        #endregion
    }
}
