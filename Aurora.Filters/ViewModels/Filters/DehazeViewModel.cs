/*
 * Wraps a Dehaze model for the view with a single Amount slider built in the constructor. GetModel
 * returns the wrapped model unchanged to code that works with the base filter type.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;

    public class DehazeViewModel : BaseFilterViewModel {
        #region Fields

        private Dehaze _model;

        #endregion

        #region Constructors

        public DehazeViewModel(Dehaze model) {
            _model = model;

            this.Init();
        }
        #endregion

        #region Properties

        public SliderViewModel Amount {
            get; set;
        }

        public override FilterModel GetModel() {
            return _model;
        }
        #endregion

        #region Methods

        private void Init() {
            // Depends on _model, which the constructor assigns first.
            Amount = new SliderViewModel(_model.Amount);
        }
        #endregion
    }
}
