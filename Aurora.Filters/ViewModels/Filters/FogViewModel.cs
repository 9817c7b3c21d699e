/*
 * Offers a Fog model as a combobox that selects the fog type plus an Amount slider. The combobox's
 * list of choices comes from base-class data looked up by the property name.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class FogViewModel : BaseFilterViewModel {
        #region Fields

        private Fog _model;

        #endregion

        #region Constructors

        public FogViewModel(Fog model) {
            _model = model;

            this.Init();
        }

        #endregion

        #region Properties

        public ComboboxViewModel FogType {
            get; set;
        }

        public SliderViewModel Amount {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        
        #endregion

        #region Methods

        private void Init() {
            // The key passed is the string "FogType"; the as cast yields null when the result is
            // not a List<string>, and that null is passed on to the combobox.
            var typeList = GetExpandedEffectData(nameof(FogType)) as System.Collections.Generic.List<string>;

            FogType = new ComboboxViewModel(_model.FogType, typeList);
            Amount = new SliderViewModel(_model.Amount);
        }
        #endregion
    }
}
