/*
 * Holds a DenoiseLaplacian model and adds no adjustable properties of its own, so its only job is
 * to return that model through GetModel.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;

    public class DenoiseLaplacianViewModel : BaseFilterViewModel {
        #region Fields

        private DenoiseLaplacian _model;

        #endregion

        #region Constructors

        public DenoiseLaplacianViewModel(DenoiseLaplacian model) {
            _model = model;
        }

        #endregion

        public override FilterModel GetModel() {
            return _model;
        }
    }
}
