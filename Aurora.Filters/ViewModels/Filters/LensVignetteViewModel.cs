/*
 * Holds a LensVignette model with no adjustable properties of its own and returns it through
 * GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Models.Filters;

    public class LensVignetteViewModel : BaseFilterViewModel {
        #region Fields

        private LensVignette _model;

        #endregion

        #region Constructors

        public LensVignetteViewModel(LensVignette model) {
            _model = model;
        }

        #endregion

        public override FilterModel GetModel() {
            return _model;
        }
    }
}
